/*
 * Enemy health and death, kept in step across clients with Photon. The public damage methods apply
 * damage directly offline and broadcast an RPC online, so AplicarDano runs on every client. It
 * shakes and flashes the enemy, awards hit score, breaks damage meshes at health thresholds and
 * calls Morrer at zero. Morrer stops movement, unregisters the enemy from InimigoManager and
 * finishes, at once or after a delay, in MorrerFinal, which disables colliders, plays the death
 * animation, scores and drops loot. OnEnable resets this state, so an object deactivated by
 * Destruir offline can be reused.
 */
using DG.Tweening;
using EZObjectPools;
using Photon.Pun;
using UnityEngine;

public class VidaInimigo : MonoBehaviour
{
    private int vidaMaxima;
    public int vidaAtual;
    /// <summary>
    /// Set by Morrer and cleared in OnEnable. While it is true, further damage is ignored.
    /// </summary>
    [HideInInspector] public bool estaMorto;

    public float vidaMaximaMult = 1;
    public bool usarDelay;
    public float delayDestruicao;
    public int pontuacao = 20;
    public bool comunicarInimigoMorto = true;

    public GameObject coco;
    public bool pombaFilhote;

    [Header("Audio")]
    public float pitchPomba = 1;
    public int clipIdMorte = 9;

    [Header("Visual")]
    [Tooltip("Material apresentado quando o inimigo recebe um dano")]
    public Material materialDano;
    public SkinnedMeshRenderer skinnedMeshRender;
    public MeshRenderer[] meshRenders;
    /// <summary>
    /// Original materials saved in Awake: index 0 belongs to the skinned mesh and index i+1 to
    /// meshRenders[i]. EfeitoDano restores them using this layout.
    /// </summary>
    private Material[] materiais;

    public GameObject particulasHit;
    public float altura;
    public GameObject particulasMorto;

    public bool usaHUD = true;
    public Vector3 inimigoHUDOffset = new Vector3(0, 3f, 0.56f);

    public Transform shakeTransform;

    [Header("TriggerDanoRecebido")]
    [Tooltip("Meshes que sera destruida quando atingir x vida")]
    public MeshRenderer[] meshesDanificadas;
    [Tooltip("Valor da vida que deve destruir as meshes")]
    public int[] triggersVida;

    [Header("Analytics")]
    public string nome = "Pomba";

    /// <summary>
    /// Blocks a new shake until the running one completes.
    /// </summary>
    private bool shakeReady = true;
    /// <summary>
    /// True while a damage-over-time coroutine runs, so at most one runs per enemy.
    /// </summary>
    private bool efeitoDanoTempo = false;

    private Animator ani;
    private Collider[] colisores;
    private LootDrop loot;
    private Rigidbody rigidInimigo;
    private GameObject efeitoInstancia;

    private MovimentoInimigo movimentoInimigo;
    private EZObjectPool poolParticulasHit;
    private EZObjectPool poolParticulasMorto;

    private GameObject inimigoHUD;
    private PhotonView photonView;
    private bool primeiroEnable = true;

    public int ID { get; private set; }

    private void Awake()
    {
        ani = GetComponent<Animator>();
        colisores = GetComponents<Collider>();
        loot = GetComponent<LootDrop>();
        movimentoInimigo = GetComponent<MovimentoInimigo>();

        materiais = new Material[meshRenders.Length + 1];
        // Renderer.material gives each renderer its own material instance, so the saved copies
        // belong to this enemy.
        materiais[0] = skinnedMeshRender.material;
        for (int i = 0; i < meshRenders.Length; i++)
        {
            materiais[i+1] = meshRenders[i].material;
        }

        // Pools of 10 hit-effect objects and 15 death-effect objects, created from the prefabs and
        // named after them.
        poolParticulasHit = EZObjectPool.CreateObjectPool(particulasHit, particulasHit.name, 10, false, true, true);
        poolParticulasMorto = EZObjectPool.CreateObjectPool(particulasMorto, particulasMorto.name, 15, true, true, true);

        photonView = GetComponent<PhotonView>();
    }

    public void LevarDano(int dano, int idJogador)
    {
        if (PhotonNetwork.OfflineMode)
        {
            AplicarDano(dano, idJogador);
        }
        else
        {
            // The RPC goes to all clients including this one, so each client applies the damage
            // once.
            photonView.RPC("AplicarDano", RpcTarget.All, dano, idJogador);
        }
    }

    [PunRPC]
    private void AplicarDano(int dano, int idJogador) // Aplica dano ao inimigo
    {
        if (estaMorto)
            return;

        SoundManager.Instance.PlaySFXAt(7, transform.position, 1f, 1, 0.1f, 1, 3.0f);

        if (shakeReady)
        {
            shakeReady = false;
            // Shake strength is min(0.05 + 0.02·dano, 0.3) and vibrato is min(round(20 +
            // 0.1·dano), 40). Damage 10 gives 0.25 and 21, and strength stops growing from about
            // damage 13 upward.
            shakeTransform.DOShakePosition(0.15f, Mathf.Min(0.05f + dano * 0.02f, 0.3f), Mathf.Min(Mathf.RoundToInt(20 + dano * 0.1f), 40), 90).OnComplete(() => { shakeReady = true; });
        }
        vidaAtual -= dano;

        StartCoroutine(EfeitoDano());

        if (vidaAtual <= 0)
        {
            Morrer(true, idJogador);
        }
        else
        {
            // A non-lethal hit gives 10 points. A lethal hit scores through Morrer(true) with
            // pontuacao instead.
            Score.Instance.AddScore(10, idJogador, true);
        }

        if (meshesDanificadas != null) // Destroi as bolas caso elas existam e os triggers tenham sido atingidos
        {
            // This also runs after Morrer, which sets vidaAtual to 0, so a lethal hit breaks every
            // remaining mesh whose threshold is 0 or more. With thresholds {60, 30} and 100
            // health, a hit of 45 leaves 55 and breaks only the first mesh. The activeSelf test
            // keeps any mesh from breaking twice.
            for (int i = 0; i < meshesDanificadas.Length; i++)
            {
                if (meshesDanificadas[i].gameObject.activeSelf && vidaAtual <= triggersVida[i])
                {
                    DestruirMeshDanificada(i);
                }
            }
        }
    }

    // Aplica dano ao inimigo e porduz particula
    public void LevarDano(int dano, RaycastHit hit, int idJogador)
    {
        if (PhotonNetwork.OfflineMode)
        {
            LevarDanoHit(dano, hit.point, hit.normal, idJogador);
        }
        else
        {
            photonView.RPC("LevarDanoHit", RpcTarget.All, dano, hit.point, hit.normal, idJogador);
        }
    }

    [PunRPC]
    private void LevarDanoHit(int dano, Vector3 hitPoint, Vector3 hitNormal, int idJogador)
    {
        AplicarDano(dano, idJogador);
        //produz particula
        if (Random.value <= 0.3)
        {
            poolParticulasHit.TryGetNextObject(hitPoint, Quaternion.LookRotation(hitNormal));
        }
    }

    // Aplica dano ao inimigo sem efeito nem contabilizar na pontuacao
    public void LevarDanoSemEfeito(int dano, int idJogador)
    {
        // Local only: no RPC, sound, flash, hit score or mesh breaking. Morrer gets false, so no
        // kill score or loot is given.
        if (estaMorto)
            return;

        vidaAtual -= dano;
        if (vidaAtual <= 0)
        {
            Morrer(false, idJogador);
        }
    }

    // Aplica danoInicial e depois danoPorIteracao iteracoes vezes
    public void LevarDanoPorTempo(int danoInicial, int danoPorIteracao, int iteracoes, float tempoTotal, GameObject efeito, int idJogador)
    {
        // Only the owner of idJogador sends damage, since LevarDano already reaches every client.
        // The coroutine runs everywhere but likewise sends ticks only from the owner.
        if(IdentificadorPlayer.IsMine(idJogador))
        {
            LevarDano(danoInicial, idJogador);
        }

        // A call while an effect is running still deals its initial damage but does not restart or
        // extend the ticks.
        if (!efeitoDanoTempo)
        {
            efeitoDanoTempo = true;
            StartCoroutine(EfeitoDanoPorTempo(danoPorIteracao, iteracoes, tempoTotal, efeito, idJogador));
        }
    }

    [PunRPC]
    public void Morrer(bool ganharPontuacao, int idJogador) // Inimigo morre
    {
        // The enemy is marked dead and zeroed first, so damage arriving during a delayed death is
        // ignored.
        estaMorto = true;
        vidaAtual = 0;

        if (movimentoInimigo != null)
        {
            movimentoInimigo.ToggleMovimento(false, true);
        }

        // The enemy leaves InimigoManager's list below right away, even when the final steps wait
        // delayDestruicao seconds.
        if (!usarDelay)
        {
            MorrerFinal(ganharPontuacao, idJogador);
        }
        else
        {
            StartCoroutine(MorrerComDelay(ganharPontuacao, idJogador));
        }

        // Remove inimigo da lista de inimigos do InimigoManager
        if (PhotonNetwork.OfflineMode)
        {
            InimigoManager.Instance.RemoverInimigoSpawnado(transform, pombaFilhote);
        }
        else
        {
            // Online, the component itself is passed to InimigoManager as well.
            InimigoManager.Instance.RemoverInimigoSpawnado(transform, this, pombaFilhote);
        }
    }

    private System.Collections.IEnumerator MorrerComDelay(bool ganharPontuacao, int idJogador)
    {
        // Animator speed is reset and running stops, so the enemy idles until the delay ends.
        ani.speed = 1;
        ani.SetBool("IsRunning", false);

        yield return new WaitForSeconds(delayDestruicao);

        MorrerFinal(ganharPontuacao, idJogador);
    }

    private void MorrerFinal(bool ganharPontuacao, int idJogador)
    {
        for (int i = 0; i < colisores.Length; i++)
        {
            colisores[i].enabled = false;
        }

        SoundManager.Instance.PlaySFXAt(clipIdMorte, transform.position, 1f, pitchPomba, 0.1f, 1, 3); //SOM MORTE POMBA

        ExibirFala();
        ani.speed = 1;
        ani.SetTrigger("Die");

        // Kill score, loot and pontuacao for InimigoManager come only with scoring deaths. Other
        // deaths still report to InimigoManager, with 0.
        if (ganharPontuacao)
        {
            Score.Instance.AddScore(pontuacao, idJogador, true);
            loot.DroparItem(transform.position);

            if (comunicarInimigoMorto)
            {
                InimigoManager.Instance.InimigoMorto(pontuacao);
            }
        }
        else if (comunicarInimigoMorto)
        {
            InimigoManager.Instance.InimigoMorto(0);
        }

        // Everything above runs on each client. Only the master client spawns the droppings, as a
        // scene object, so one networked copy exists.
        if (!PhotonNetwork.IsMasterClient) return;

        if (coco != null && RoundManager.Instance.Cagar) //Quando a pomba morre ela deixa cocô (Se a variavel cagar estiver true no roundManager)
        {
            PhotonNetwork.InstantiateSceneObject(coco.name, transform.position, Quaternion.identity);
        }
    }

    public void EfeitosMorte()
    {
        // Produz efeito de morte
        Vector3 pos = new Vector3(transform.position.x, transform.position.y + altura, transform.position.z);
        poolParticulasMorto.TryGetNextObject(pos, Quaternion.identity);

        SoundManager.Instance.PlaySFXAt(10, pos, 1f, 1, 0.15f, 1, 3.0f);
    }

    public void Destruir()
    {
        // Offline the object is only deactivated, so OnEnable can reset and re-register it. Online
        // it is destroyed.
        if (PhotonNetwork.OfflineMode)
        {
            gameObject.SetActive(false);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Seta vida de acordo com a vida atual do RoundManager
    public void SetVidaMaxima()
    {
        // Example: RoundManager.VidaInimigo 200 with vidaMaximaMult 1.5 gives 300, and with 0.75
        // gives 150.
        vidaMaxima = Mathf.RoundToInt(RoundManager.Instance.VidaInimigo * vidaMaximaMult);
        vidaAtual = vidaMaxima;
    }

    public System.Collections.IEnumerator EfeitoDano() // Troca o material temporariamente
    {
        // Every renderer shows materialDano for 0.05 s and then gets its saved material back. Null
        // entries in meshRenders are skipped.
        skinnedMeshRender.material = materialDano;

        for (int i = 0; i < meshRenders.Length; i++)
        {
            if (meshRenders[i] != null)
            {
                meshRenders[i].material = materialDano;
            }
        }

        yield return new WaitForSeconds(0.05f);

        skinnedMeshRender.material = materiais[0];

        for (int i = 0; i < meshRenders.Length; i++)
        {
            if (meshRenders[i] != null)
            {
                meshRenders[i].material = materiais[i+1];
            }
        }
    }

    private System.Collections.IEnumerator EfeitoDanoPorTempo(int danoPorIteracao, int iteracoes, float tempoTotal, GameObject efeito, int idJogador)
    {
        efeitoInstancia = Instantiate(efeito, transform.position, efeito.transform.rotation, transform);
        // Example: tempoTotal 2 and iteracoes 4 give 0.5 s intervals and four ticks after the
        // initial hit. The effect object follows the enemy as its child and is destroyed at the
        // end.
        float intervalo = tempoTotal / iteracoes;

        while (tempoTotal > 0)
        {
            yield return new WaitForSeconds(intervalo);
            if (IdentificadorPlayer.IsMine(idJogador))
            {
                LevarDano(danoPorIteracao, idJogador);
            }
            tempoTotal -= intervalo;
        }
        Destroy(efeitoInstancia);
        efeitoDanoTempo = false;
    }

    // Destroi a mesh acionada depois de determinada quantidade de vida
    private void DestruirMeshDanificada(int index)
    {
        SoundManager.Instance.PlaySFXAt(10, transform.position, 1f, 1, 0.1f, 1, 1.5f);
        poolParticulasMorto.TryGetNextObject(meshesDanificadas[index].transform.position, Quaternion.identity);
        meshesDanificadas[index].gameObject.SetActive(false);
    }

    // Ativa canvas de fala
    private void ExibirFala()
    {
        if (!usaHUD)
            return;

        // A speech HUD is taken from InimigoManager's pool at the offset. Nothing is shown if the
        // pool returns none.
        if (InimigoManager.Instance.PoolInimigoHUD.TryGetNextObject(transform.position + inimigoHUDOffset, Quaternion.identity, out inimigoHUD))
        {
            inimigoHUD.GetComponent<InimigoHUD>().SetFalaDerrota();
        }
    }

    private void OnEnable()
    {
        //No modo offline, o primeiro enable e ignorado
        if (PhotonNetwork.OfflineMode && primeiroEnable)
        {
            // Returning here also skips registering with InimigoManager for that first enable.
            primeiroEnable = false;
            return;
        }

        // Without a RoundManager no reset happens, since SetVidaMaxima reads from it.
        if (RoundManager.Instance != null)
        {
            estaMorto = false;

            for (int i = 0; i < colisores.Length; i++)
            {
                colisores[i].enabled = true;
            }

            for (int i = 0; i < meshesDanificadas.Length; i++)
            {
                meshesDanificadas[i].gameObject.SetActive(true);
            }

            // Adiciona vida
            SetVidaMaxima();

            //Reseta o shake
            if (shakeTransform != transform)
                shakeTransform.localPosition = Vector3.zero;
            shakeReady = true;

            // Destroi instancia de efeito de dano por tempo
            if (efeitoInstancia != null)
            {
                Destroy(efeitoInstancia);
            }
            // The damage-over-time coroutine stopped with the disable, before clearing its flag.
            efeitoDanoTempo = false;
        }

        if (PhotonNetwork.OfflineMode)
        {
            InimigoManager.Instance.AddInimigoSpawnado(transform, pombaFilhote);
        }
        else
        {
            // Online, the ID comes from the second element of the instantiation data, which must
            // be an int.
            ID = (int)photonView.InstantiationData[1];
            InimigoManager.Instance.AddInimigoSpawnado(transform, this, pombaFilhote);
        }
    }
}
