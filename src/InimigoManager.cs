/*
 * Drives the enemy waves of each round and keeps enemies in step across the network. On the master
 * client, StartSpawn schedules Spawnar. Spawnar places one enemy near a reference player and
 * reschedules itself until the round total is reached or the simultaneous cap pauses it.
 * InimigoMorto restarts the chain, and starts the next round once every enemy has spawned and
 * died. Live enemies sit in a set used for nearest-target aiming and, online, in an ID-keyed
 * dictionary that the master serializes on each view sync so other clients can interpolate
 * positions in Update.
 */
using UnityEngine;
using Photon.Pun;
using EZObjectPools;
using System.Collections.Generic;
using UnityEngine.AI;
using Photon.Realtime;

public class InimigoManager : MonoBehaviourPunCallbacks, IPunObservable
{
    /// <summary>
    /// Raised only on the client that has just become master, after it has resumed spawning in
    /// OnMasterClientSwitched.
    /// </summary>
    public delegate void ActionMasterChanged();
    public static event ActionMasterChanged OnMasterChanged;

    [SerializeField]
    public Inimigo [] inimigos;

    public Transform regiaoInicial;
    public float tempoSpawnRound = 3;
    public GameObject inimigoHUDTemplate;

    Transform[] pontosSpawn;

    /// <summary>
    /// Candidate spawn points that Spawnar draws from at random; AddSpawns appends new points and
    /// skips duplicates.
    /// </summary>
    private List<Transform> listaSpawn;

    /// <summary>
    /// Live enemy transforms, filled and emptied by AddInimigoSpawnado and RemoverInimigoSpawnado
    /// and scanned by GetInimigoMaisProximo.
    /// </summary>
    private HashSet<Transform> inimigosSpawnados;

    /// <summary>
    /// nInimigosSpawnados counts the enemies spawned this round and is compared with RoundManager's
    /// total; inimigosAtual counts those still alive.
    /// </summary>
    private int nInimigosSpawnados;
    private int inimigosAtual, maximoSimultaneo = 24;

    /// <summary>
    /// Set when the alive count reaches maximoSimultaneo. While it is set no Spawnar call is
    /// pending, and the next InimigoMorto clears it and schedules one.
    /// </summary>
    private bool esperandoMorrer;

    private const string tagInimigo = "Inimigo"; //evitar carregar string na memoria toda vez que checar a tag

    /// <summary>
    /// The last entry is the current chase target. SetPerseguindo(null) removes the first entry,
    /// while CancelarPerseguir removes the last.
    /// </summary>
    private List<Transform> filaPerseguindo;

    public Transform perseguindo;

    [HideInInspector]
    public bool perseguindoOutro;

    [HideInInspector]
    public Transform[] jogadores;

    /// <summary>
    /// Indexed like jogadores; InimigoMorto credits each non-null entry.
    /// </summary>
    private Ultimate[] ultimateJogadores;

    [HideInInspector]
    public List<Posicionamento> posicionamentos;

    [HideInInspector]
    public int nPombasGigante;
    /// <summary>
    /// Counted through the pombaFilhote flag of Add/RemoverInimigoSpawnado and capped by
    /// MaxFilhotes in PodeSpawnarFilhote.
    /// </summary>
    private int nFilhotesSpawnados;

    private EZObjectPool[] poolsInimigos;
    public bool ResetarAtaqueOnEnter { get; set; }
    public int MaxFilhotes { get; private set; }
    public EZObjectPool PoolInimigoHUD { get; set; }

    /// <summary>
    /// Scratch fields reused by GetInimigoMaisProximo instead of locals.
    /// </summary>
    Transform inimigoMaisProximo;
    float menorDistanciaInimigo;
    Vector3 origemAteAlvo;
    float sqrMagnitudeInimigo;
    RaycastHit miraHit;

    //sincronizar
    float[,] correctData;
    /// <summary>
    /// correctData holds one row per enemy (x, y, z, yaw), and correctIDs holds the matching ID for
    /// each row. The master fills both in GetEnemiesPosition; other clients receive them and read
    /// them every frame in UpdateEnemiesPosition.
    /// </summary>
    int[] correctIDs;
    /// <summary>
    /// Next enemy ID. GetNextId hands it out on the master, and AddInimigoSpawnado advances it on
    /// other clients so both counters move together.
    /// </summary>
    int currentID;

    public static InimigoManager Instance;

    /// <summary>
    /// Builds the spawn list and the player arrays, sized by PlayerManager.MaxPlayers. Offline
    /// there is one player, found by tag, and one pool per enemy type. Online, enemies come from
    /// network instantiation, so only the ID dictionary is created.
    /// </summary>
    void Awake()
    {
        Instance = this;
        inimigosAtual = 0;
        nInimigosSpawnados = 0;
        listaSpawn = new List<Transform>();
        posicionamentos = new List<Posicionamento>();
        inimigosSpawnados = new HashSet<Transform>();

        if (regiaoInicial != null)
        {
            // The array is one shorter than childCount because child 0 is skipped; with 5 children
            // the points are children 1 to 4.
            pontosSpawn = new Transform[regiaoInicial.childCount - 1];
            for (int i = 0; i < pontosSpawn.Length; i++)
            {
                //pontos de spawn a partir do filho um
                pontosSpawn[i] = regiaoInicial.GetChild(i + 1);
            }
        }

        // Runs even when regiaoInicial is null; AddSpawns then adds nothing.
        AddSpawns(pontosSpawn);

        ultimateJogadores = new Ultimate[PlayerManager.Instance.MaxPlayers];
        jogadores = new Transform[PlayerManager.Instance.MaxPlayers];

        perseguindo = null;
        filaPerseguindo = new List<Transform>();

        if (PhotonNetwork.OfflineMode)
        {
            // Offline, the first object tagged Player fills slot 0 and also becomes the spawn
            // reference.
            ultimateJogadores[0] = GameObject.FindGameObjectsWithTag("Player")[0].GetComponent<Ultimate>();
            jogadores[0] = ultimateJogadores[0].transform;
            jogadorRefSpawn = jogadores[0];

            poolsInimigos = new EZObjectPool[inimigos.Length];
            for (int i = 0; i < inimigos.Length; i++)
            {
                poolsInimigos[i] = EZObjectPool.CreateObjectPool(inimigos[i].prefab, inimigos[i].name, inimigos[i].poolSize, true, true, false); //gerar pool offline
            }
        }
        else
        {
            vidaInimigosSpawnados = new Dictionary<int, VidaInimigo>();
        }

        // The HUD pool of 10 is created in both modes.
        PoolInimigoHUD = EZObjectPool.CreateObjectPool(inimigoHUDTemplate, inimigoHUDTemplate.name, 10, false, true, false);
        MaxFilhotes = 12;
    }

    private void Start()
    {
        if (GameManager.personagemSelecionado == 1)
        {
            ResetarAtaqueOnEnter = true;
        }

        // Sets how many NavMesh pathfinding iterations Unity runs per frame, shared by every
        // agent.
        NavMesh.pathfindingIterationsPerFrame = 50;
    }

    /// <summary>
    /// Round start: resets the per-round counters and reads the round's cap. On the master it
    /// schedules the first Spawnar after tempoSpawnRound seconds (3 by default).
    /// </summary>
    public void StartSpawn()
    {
        nInimigosSpawnados = 0;
        nPombasGigante = 0;
        maximoSimultaneo = RoundManager.Instance.MaxInimigosSimultaneos;
        // IDs only wrap to 0 here, and only once they have reached 99.
        ResetId();

        if (PhotonNetwork.IsMasterClient)
        {
            Invoke("Spawnar", tempoSpawnRound);
        }
    }

    /// <summary>
    /// Spawns one enemy per call and reschedules itself through Invoke. The timed chain stops when
    /// the round total is reached, the local player is dead, or the cap is hit.
    /// </summary>
    public void Spawnar()
    {
        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }

        if (!GameManager.jogadorMorto && nInimigosSpawnados < RoundManager.Instance.TotalInimigos)
        {
            Transform pontoSpawn;

            int tentativas = 0;
            // Online, the reference player can be gone after a departure, so the first remaining
            // player is picked.
            if(!PhotonNetwork.OfflineMode && jogadorRefSpawn == null)
            {
                SetJogadorRefRespawn();
            }

            // Up to 50 random draws for a point within 84 units of the reference player. With 1 of
            // 10 points near, the chance of 50 misses is about 0.5%.
            do
            {
                pontoSpawn = listaSpawn[Random.Range(0, listaSpawn.Count)]; //sortear spawn entre os disponíveis

                tentativas++;
            } while (Vector3.Distance(pontoSpawn.transform.position, jogadorRefSpawn.position) > 84
                     && tentativas < 50);

            // When every draw missed, one more unchecked draw is used, so a point far from the
            // players can still be chosen.
            if (tentativas >= 50 && Vector3.Distance(pontoSpawn.transform.position, jogadorRefSpawn.position) > 84)
            {
                pontoSpawn = listaSpawn[Random.Range(0, listaSpawn.Count)];
            }

            if (PhotonNetwork.OfflineMode)
            {
                poolsInimigos[RoundManager.Instance.RandomInimigo] //utilizar random inimigo
                    .TryGetNextObject(pontoSpawn.position, pontoSpawn.rotation);
            }
            else
            {
                object[] instantiateData = GetInstantiateData(); //usar mesma lógica para velocidade aleatória

                // InstantiateSceneObject creates room-owned objects that outlive the master
                // client, and instantiateData travels with the instantiation to every client.
                PhotonNetwork.InstantiateSceneObject(inimigos[RoundManager.Instance.RandomInimigo].prefab.name //utilizar random inimigo
                , pontoSpawn.position, pontoSpawn.rotation
                , 0, instantiateData);
            }

            inimigosAtual++;
            nInimigosSpawnados++;

            // This is an equality test: with a cap of 24, the chain pauses on the 24th live enemy
            // and waits for a death.
            if (inimigosAtual == maximoSimultaneo)
            {
                esperandoMorrer = true;
            }
            else
            {
                Invoke("Spawnar", RoundManager.Instance.TempoSpawnInimigo);
            }
        }
    }

    /// <summary>
    /// Called for each dead enemy with its score. Every present player's Ultimate receives the
    /// points, then the alive count drops. If the round's last enemy died, the next round starts at
    /// once; otherwise a paused spawn chain restarts.
    /// </summary>
    public void InimigoMorto(int pontuacao)
    {
        for (int i = 0; i < ultimateJogadores.Length; i++)
        {
            if (ultimateJogadores[i] != null)
            {
                ultimateJogadores[i].InimigoMorto(pontuacao);
            }
        }

        inimigosAtual--;

        if(inimigosAtual == 0 && nInimigosSpawnados == RoundManager.Instance.TotalInimigos)
        {
            RoundManager.Instance.StartNextRound();
            StartSpawn();
        }
        else if (esperandoMorrer)
        {
            esperandoMorrer = false;
            Invoke("Spawnar", RoundManager.Instance.TempoSpawnInimigo);
        }
    }

    public void AddSpawns(Transform[] novosPontos)
    {
        if (novosPontos == null) return; // a region left unassigned has no points
        foreach (Transform pontoSpawn in novosPontos)
        {
            if (!listaSpawn.Contains(pontoSpawn)) //add se não for repetido
            {
                listaSpawn.Add(pontoSpawn);
            }
        }
    }

    /// <summary>
    /// null removes the oldest target and recomputes the current one; a non-null target is appended
    /// and becomes current immediately.
    /// </summary>
    public void SetPerseguindo(Transform perseguindo)
    {
        if (perseguindo == null) //cancelar perseguir
        {
            filaPerseguindo.RemoveAt(0);
            AtualizarPerseguindo();
        }
        else //perseguir
        {
            filaPerseguindo.Add(perseguindo);
            this.perseguindo = perseguindo;
            perseguindoOutro = true;
        }
    }

    /// <summary>
    /// The current target is the newest remaining entry; an empty list turns chasing off.
    /// </summary>
    private void AtualizarPerseguindo()
    {
        if (filaPerseguindo.Count > 0) //tem alguem a perseguir
        {
            perseguindo = filaPerseguindo[filaPerseguindo.Count - 1];
            perseguindoOutro = true;
        }
        else
        {
            perseguindo = null;
            perseguindoOutro = false;
        }
    }

    /// <summary>
    /// Requires a non-empty list, since List.RemoveAt throws on an invalid index.
    /// </summary>
    public void CancelarPerseguir()
    {
        filaPerseguindo.RemoveAt(filaPerseguindo.Count - 1);
        AtualizarPerseguindo();
    }

    /// <summary>
    /// indexJogador must be below MaxPlayers; the player's Ultimate is cached so it can be credited
    /// with score.
    /// </summary>
    public void AddPlayer(Transform jogador, int indexJogador)
    {
        jogadores[indexJogador] = jogador;
        ultimateJogadores[indexJogador] = jogador.GetComponent<Ultimate>();
    }

    public void AddPosicionamentos(Posicionamento[] posicionamentos)
    {
        for (int i = 0; i < posicionamentos.Length; i++)
        {
            this.posicionamentos.Add(posicionamentos[i]);
        }
    }

    /// <summary>
    /// Returns true as soon as any registered Posicionamento is free, and false for an empty list.
    /// </summary>
    public bool ExistePosicionamentoLivre()
    {
        for (int i = 0; i < posicionamentos.Count; i++)
        {
            if (!posicionamentos[i].ocupado)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Example: all 20 of the round spawned, 2 alive and nPombasGigante 2 gives true; with 3 alive
    /// it gives false.
    /// </summary>
    public bool RestamSoPombasGigante()
    {
        if(inimigosAtual <= nPombasGigante && nInimigosSpawnados == RoundManager.Instance.TotalInimigos)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the closest enemy that a raycast from origem reaches within alcance on mascaraMira,
    /// where the first collider hit must carry the enemy tag. Distances are compared squared to
    /// avoid square roots, and candidates farther than the current best are not raycast. Returns
    /// null when none qualifies.
    /// </summary>
    public Transform GetInimigoMaisProximo(Transform origem, LayerMask mascaraMira, float alcance)
    {
        if(inimigosSpawnados.Count > 0)
        {
            inimigoMaisProximo = null;
            menorDistanciaInimigo = 0;
            sqrMagnitudeInimigo = 0;
            foreach (Transform alvo in inimigosSpawnados)
            {
                if (alvo != null)
                {
                    origemAteAlvo = alvo.position - origem.position;
                    sqrMagnitudeInimigo = origemAteAlvo.sqrMagnitude;
                    if (inimigoMaisProximo == null || sqrMagnitudeInimigo < menorDistanciaInimigo)
                    {
                        if (Physics.Raycast(origem.position, origemAteAlvo
                            , out miraHit, alcance
                            , mascaraMira)
                            && miraHit.collider.CompareTag(tagInimigo))
                        {
                            inimigoMaisProximo = alvo;
                            menorDistanciaInimigo = sqrMagnitudeInimigo;
                        }
                    }
                }
            }
            return inimigoMaisProximo;
        }
        return null;
    }

    public void AddInimigoSpawnado(Transform novoInimigo, bool pombaFilhote)
    {
        inimigosSpawnados.Add(novoInimigo);
        if (pombaFilhote)
        {
            nFilhotesSpawnados++;
        }
    }

    public void RemoverInimigoSpawnado(Transform inimigo, bool pombaFilhote)
    {
        inimigosSpawnados.Remove(inimigo);
        if (pombaFilhote)
        {
            nFilhotesSpawnados--;
        }
    }

    public bool PodeSpawnarFilhote()
    {
        return nFilhotesSpawnados < MaxFilhotes;
    }

    /// <summary>
    /// Post-increment: returns the current ID, then advances, so the first call after a wrap
    /// returns 0.
    /// </summary>
    public int GetNextId()
    {
        return currentID++;
    }

    /// <summary>
    /// Below 99 the counter keeps running across rounds; at 37 nothing changes, while at 103 it
    /// restarts at 0.
    /// </summary>
    public void ResetId()
    {
        if(currentID >= 99)
        {
            currentID = 0;
        }
    }

    /// <summary>
    /// Online bookkeeping: the enemy is keyed by its ID for position sync. Non-master clients never
    /// run Spawnar, so they advance the alive, spawned and ID counters here instead. Hatchlings are
    /// left out of the round counts. This keeps the counts a new master reads in ResumeSpawn
    /// matching.
    /// </summary>
    public void AddInimigoSpawnado(Transform novoInimigo, VidaInimigo vidaInimigo, bool pombaFilhote)
    {
        AddInimigoSpawnado(novoInimigo, pombaFilhote);
        vidaInimigosSpawnados.Add(vidaInimigo.ID, vidaInimigo);

        if (!PhotonNetwork.IsMasterClient)
        {
            if(!pombaFilhote)
            {
                inimigosAtual++;
                nInimigosSpawnados++;
            }
            currentID++;
        }
    }

    public void RemoverInimigoSpawnado(Transform inimigo, VidaInimigo vidaInimigo, bool pombaFilhote)
    {
        RemoverInimigoSpawnado(inimigo, pombaFilhote);
        vidaInimigosSpawnados.Remove(vidaInimigo.ID);
    }

    /// <summary>
    /// Integer Random.Range excludes its upper bound, so the bonus applies for 21 of 100 values and
    /// divides by 14 to 19. Example: base 7 with divisor 14 gives 7.5.
    /// </summary>
    public float GetRandomSpeed()
    {
        float velocidadeInimigo = RoundManager.Instance.VelocidadeInimigo;
        velocidadeInimigo += Random.Range(0, 100) <= 20 ? velocidadeInimigo / Random.Range(14, 20) : 0;
        return velocidadeInimigo;
    }
    //Dicionaro de inimigos spawnados
    Dictionary<int, VidaInimigo> vidaInimigosSpawnados;
    /// <summary>
    /// The master writes a serialized position table and then the matching ID array, and readers
    /// take them in the same order. Both can be null when no enemy is tracked.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting) //envia a posicao do inimigo para os outros
        {
            stream.SendNext(GetEnemiesPosition());
            stream.SendNext(correctIDs);
        }
        else //Recebe a posicao do inimigo dos outros e seta eles
        {
            RecieveEnemiesPosition((byte[])stream.ReceiveNext());
            correctIDs = (int[])stream.ReceiveNext();
        }
    }

    /// <summary>
    /// Non-master clients ease every known enemy toward the last received state each frame until
    /// the game is over.
    /// </summary>
    void Update()
    {
        if(!PhotonNetwork.IsMasterClient && !GameManager.gameOver)
        {
            UpdateEnemiesPosition();
        }
    }

    /// <summary>
    /// Fills one row per entry of vidaInimigosSpawnados, with row i matching correctIDs[i], and
    /// returns the table serialized by SendMap.
    /// </summary>
    byte[] GetEnemiesPosition()
    {
        if(inimigosSpawnados.Count == 0)
        {
            correctIDs = null;
            return null; //sem inimigos
        }

        correctData = new float[inimigosSpawnados.Count, 4];
        correctIDs = new int[inimigosSpawnados.Count];

        int index = 0;
        foreach (KeyValuePair<int, VidaInimigo> inimigo in vidaInimigosSpawnados)
        {
            correctData[index, 0] = inimigo.Value.transform.position.x;
            correctData[index, 1] = inimigo.Value.transform.position.y;
            correctData[index, 2] = inimigo.Value.transform.position.z;
            correctData[index, 3] = inimigo.Value.transform.rotation.eulerAngles.y;

            correctIDs[index] = inimigo.Value.ID;

            index++;
        }

        return SendMap.Serialize(correctData);
    }

    /// <summary>
    /// A null payload keeps the previous correctData.
    /// </summary>
    void RecieveEnemiesPosition(byte[] dataSerialized)
    {
        if (dataSerialized == null)
        {
            //sem inimigos anteriormente serializados
            return;
        }

        correctData = SendMap.Deserialize<float[,]>(dataSerialized);
    }

    /// <summary>
    /// Rows whose ID is not in the local dictionary are skipped. Each frame closes deltaTime*10 of
    /// the remaining gap, about one sixth at 60 fps. Only yaw is synced; local x and z rotation are
    /// kept.
    /// </summary>
    void UpdateEnemiesPosition()
    {
        if(correctData == null || correctIDs == null)
        {
            return;
        }

        int nLinhas = correctData.GetLength(0);

        for (int i = 0; i < nLinhas; i++)
        {
            if(!vidaInimigosSpawnados.ContainsKey(correctIDs[i]))
            {
                continue;
            }

            Transform inimigo = vidaInimigosSpawnados[correctIDs[i]].transform;

            Vector3 position = new Vector3(correctData[i, 0],
                                        correctData[i, 1],
                                        correctData[i, 2]);

            Vector3 euler = inimigo.rotation.eulerAngles;
            euler.y = correctData[i, 3];
            Quaternion rotation = Quaternion.Euler(euler);

            inimigo.position = Vector3.Lerp(inimigo.position, position, Time.deltaTime * 10f);
            inimigo.rotation = Quaternion.Lerp(inimigo.rotation, rotation, Time.deltaTime * 10f);
        }
    }

    /// <summary>
    /// Elements are ordered speed, then ID. GetNextId advances the counter on every call, including
    /// Ninho drops from LootManager.
    /// </summary>
    public object[] GetInstantiateData()
    {
        return new object[]{
            GetRandomSpeed(), //velocidade aleatória
        GetNextId() };
    }

    /// <summary>
    /// Integer Random.Range gives x and z from -2 to 1 and a multiplier from 3 to 5, so (-2, 2, 1)
    /// * 4 gives (-8, 8, 4).
    /// </summary>
    public object[] GetInstantiateBombData()
    {
        Vector3 directionImpulse = //direção de impulso
                            new Vector3(Random.Range(-2, 2), 2, Random.Range(-2, 2)) //pra cima
                            * Random.Range(3, 6); //força ~

        return new object[]{directionImpulse};
    }

    //Metodos do MonoBehaviour Callback
    public override void OnMasterClientSwitched(Player newMasterClient)
    {
        // Only the new master acts, and not after game over. It picks up spawning from the
        // counters this client kept, then notifies listeners.
        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }

        if (GameManager.gameOver)
        {
            return;
        }

        ResumeSpawn();

        if (OnMasterChanged != null)
        {
            OnMasterChanged();
        }
    }

    /// <summary>
    /// Same three-way decision as InimigoMorto but without a death: start the next round, wait for
    /// deaths at the cap, or schedule the next Spawnar.
    /// </summary>
    void ResumeSpawn()
    {
        maximoSimultaneo = RoundManager.Instance.MaxInimigosSimultaneos;
        if (inimigosAtual == 0 && nInimigosSpawnados == RoundManager.Instance.TotalInimigos)
        {
            RoundManager.Instance.StartNextRound();
            StartSpawn();
        }
        else if (inimigosAtual == maximoSimultaneo)
        {
            esperandoMorrer = true;
        }
        else
        {
            Invoke("Spawnar", RoundManager.Instance.TempoSpawnInimigo);
        }
    }

    /// <summary>
    /// Clears both slots; the master then re-picks the spawn reference.
    /// </summary>
    public void RemovePlayer(int indexPlayer)
    {
        jogadores[indexPlayer] = null;
        ultimateJogadores[indexPlayer] = null;

        if (PhotonNetwork.IsMasterClient)
        {
            SetJogadorRefRespawn();
        }
    }

    Transform jogadorRefSpawn;

    /// <summary>
    /// Picks the lowest filled slot; with every slot empty, the old reference stays.
    /// </summary>
    void SetJogadorRefRespawn()
    {
        for (int i = 0; i < jogadores.Length; i++)
        {
            if (jogadores[i] != null)
            {
                jogadorRefSpawn = jogadores[i];
                break;
            }
        }
    }

    public override void OnLeftRoom()
    {
        // Disabling the component stops Update, and with it client-side interpolation.
        enabled = false;
    }
}
