/*
 * Runs the round progression of a match. Each round, NextRound recomputes enemy count, spawn
 * interval, the simultaneous-enemy cap, health, speed, extra damage, a delay multiplier and the
 * coco odds and damage from cubic formulas of roundAtual, and read-only properties expose the
 * results to other components. Offline, rounds advance locally. Online, each client sets a ready
 * flag in its Photon player properties, and the master starts the match once every player has the
 * flag. The master then raises an event that runs NextRound on every client, so all clients keep
 * the same stats. A coroutine animates the round number text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class RoundManager : MonoBehaviourPunCallbacks, IOnEventCallback
{
    /// <summary>
    /// Each value under this header is the constant term of its formula in NextRound, so it is the
    /// stat that formula gives when roundAtual is 0.
    /// </summary>
    [Header("Valores Base - Round Inicial")]

    [Space]
    [Header("Inimigos")]
    public int numeroInimigos = 5;
    public int vidaInimigo = 50;
    public float velocidadeInimigo = 4.5f;
    public float tempoSpawn = 1f;

    [Header("Cocô")]
    [Header("Probabilidades")]
    public float danoCoco = 5f;
    /// <summary>
    /// This is the chance at round roundCoco itself, because the coco formula counts rounds from
    /// roundCoco. Before that round, probCocoAtual keeps its earlier value, which is 0 on a fresh
    /// component.
    /// </summary>
    public float probCoco = 10f;
    public int roundCoco = 1;

    [Header("Guerreira")]
    public float multDelayBase = 0.25f;

    [Header("UI")]
    public Text texto;
    public GameObject msgInicio; //"Round 1, vai!"

    [Header("Params")]
    public int roundAtual;
    /// <summary>
    /// Added on top of the per-round extra-damage formula, before the cap of 100.
    /// </summary>
    public int danoAdicionalBase;

    private Inimigo[] inimigos;
    private int totalInimigos;
    private int vidaMaximaInimigo;
    private float velocidadeMaxima;
    private int danoCocoAtual;
    private float probCocoAtual;
    private float tempoSpawnAtual;
    private int danoInimigoAdicional;
    private int maxInimigosSimultaneos;
    private float multDelayAtual;

    private float probTotalInimigos;

    /// <summary>
    /// Hard ceiling for MaxInimigosSimultaneos, set in Start and applied after the co-op scaling.
    /// </summary>
    private int limiteInimigos;

    /// <summary>
    /// Resting font size, captured in Start; AvisarProximoRound grows the text 20 points above it
    /// and back.
    /// </summary>
    private int tamFonte;

    public const string READY_TO_SPAWN = "playerReadySpawn";
    /// <summary>
    /// The master raises events with this code and OnEvent matches against it, so both sides read
    /// this one field.
    /// </summary>
    private readonly byte NextRoundEvent;

    /// <summary>
    /// Set in Awake with no duplicate check, so the last instance to wake is the one others reach.
    /// </summary>
    public static RoundManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // This shares InimigoManager's array, so indices returned by RandomInimigo address the
        // same enemies there.
        inimigos = InimigoManager.Instance.inimigos;
        roundAtual--;

        tamFonte = texto.fontSize;

        limiteInimigos = 18;

        //Se estiver na tela principal, inicia
        if (PhotonNetwork.OfflineMode)
        {
            IniciarPartida();
        }
        else //Se estiver na tela de jogo, avisa que o player está pronto (valor pode ser qualquer um)
        {
            // Setting this property makes Photon call OnPlayerPropertiesUpdate on every client in
            // the room, and the match starts there once all players carry the flag.
            Hashtable playerProps = new Hashtable();
            playerProps.Add(READY_TO_SPAWN, true);

            PhotonNetwork.LocalPlayer.SetCustomProperties(playerProps);
        }
    }

    private void IniciarPartida()
    {
        // Offline, this computes the round stats synchronously before spawning begins; online,
        // NextRound runs only when the raised event is delivered.
        StartNextRound();
        InimigoManager.Instance.StartSpawn();
    }

    #region Properties

    public int TotalInimigos { get { return totalInimigos; } }
    public int VidaInimigo { get { return vidaMaximaInimigo; } }

    public float VelocidadeInimigo { get { return velocidadeMaxima; } }

    /// <summary>
    /// Every read is a new roll. Integer Random.Range(1, 100) gives 1 to 99, so a probCocoAtual of
    /// 10 returns true on 10 of those 99 outcomes.
    /// </summary>
    public bool Cagar
    {
        get
        {
            if(UnityEngine.Random.Range(1, 100) <= probCocoAtual)
                return true;
            return false;
        }
    }

    public float TempoSpawnInimigo { get { return tempoSpawnAtual; } }

    //returns index correspondente ao inimigo da probabilidade
    public int RandomInimigo
    {
        // Weighted pick: the value is drawn in [0, probTotalInimigos) and then walked down each
        // enemy's weight. With weights 3 and 1 and a value of 3.5, index 0 fails (3.5 ≥ 3), the
        // value becomes 0.5, and index 1 is returned. The walk assumes the Probabilidade values
        // add up to probTotalInimigos.
        get
        {
            float value = UnityEngine.Random.value * probTotalInimigos;

            for (int i = 0; i < inimigos.Length; i++)
            {
                if (value < inimigos[i].Probabilidade)
                {
                    return i;
                }
                value -= inimigos[i].Probabilidade;
            }
            return 0; //default, melhor não chegar aqui...
        }
    }

    public int DanoCoco { get { return danoCocoAtual; } }
    public int DanoInimigoAdicional { get { return danoInimigoAdicional; } }
    public int MaxInimigosSimultaneos { get { return maxInimigosSimultaneos; } }
    public float MultiplicadorDelay { get { return multDelayAtual; } }

    #endregion

    #region Round functions

    public void StartNextRound()
    {
        // Offline shows the start message on every round; online it is shown only once, in
        // OnPlayerPropertiesUpdate.
        if(PhotonNetwork.OfflineMode)
        {
            msgInicio.SetActive(true);
            NextRound();
        }
        else if (PhotonNetwork.IsMasterClient)
        {
            RaiseEventOptions raiseEventOptions = new RaiseEventOptions
            {
                Receivers = ReceiverGroup.All
            };

            SendOptions sendOptions = new SendOptions
            {
                Reliability = true
            };

            PhotonNetwork.RaiseEvent(NextRoundEvent, null, raiseEventOptions, sendOptions);
        }
    }

    /// <summary>
    /// Must run on every client, because it only changes local state. FatorCoop scales just the
    /// enemy count and the simultaneous cap.
    /// </summary>
    private void NextRound()
    {
        roundAtual++;
        texto.text = "" + roundAtual;

        StartCoroutine(AvisarProximoRound());

        float mult = GameManager.Instance.FatorCoop;

        // Example: round 1 with numeroInimigos 5 gives 5.77505, which rounds to 6 with FatorCoop 1
        // and to 12 with FatorCoop 2 (11.5501). Round 20 gives 49.4, which rounds to 49.
        float numInimigos = 0.00005f * Mathf.Pow(roundAtual, 3) + 0.075f * Mathf.Pow(roundAtual, 2) + 0.7f * roundAtual + numeroInimigos;
        totalInimigos = Mathf.RoundToInt(numInimigos * mult);


        float tempoTemp = -0.00005f * Mathf.Pow(roundAtual, 3) - 0.002f * Mathf.Pow(roundAtual, 2) - 0.05f * roundAtual + tempoSpawn;
        // With tempoSpawn 1, round 10 gives 0.25 s. Round 12 gives about 0.026 s, which this floor
        // raises to 0.1 s.
        tempoSpawnAtual = Mathf.Max(tempoTemp, 0.1f);


        //inimigos simultaneos
        maxInimigosSimultaneos = Mathf.RoundToInt(0.02f * Mathf.Pow(roundAtual, 3) + 0.02f * Mathf.Pow(roundAtual, 2) + 0.03f * roundAtual + 6f);
        // Round 1 gives 6.07, rounded to 6; FatorCoop 2 makes it 12. Round 10 gives 28.3, rounded
        // to 28, and limiteInimigos then caps it at 18.
        maxInimigosSimultaneos = Mathf.RoundToInt(maxInimigosSimultaneos * mult);
        maxInimigosSimultaneos = Mathf.Min(maxInimigosSimultaneos, limiteInimigos);

        //hp
        float hp = 0.0005f * Mathf.Pow(roundAtual, 3) + 0.5f * Mathf.Pow(roundAtual, 2) + 0.8f * roundAtual + vidaInimigo;


        //velocidade
        float velTemp = 0.0003f * Mathf.Pow(roundAtual, 3) + 0.008f * Mathf.Pow(roundAtual, 2) + 0.05f * roundAtual + velocidadeInimigo;


        //dano adicional
        danoInimigoAdicional = Mathf.RoundToInt(0.003f * Mathf.Pow(roundAtual, 3) + 0.01f * Mathf.Pow(roundAtual, 2) + 0.001f * roundAtual) + danoAdicionalBase;


        //multiplicador de delay da guerreira a partir de um round
        multDelayAtual = 0.00002f * Mathf.Pow(roundAtual, 3) + 0.0004f * Mathf.Pow(roundAtual, 2) + 0.005f * roundAtual + multDelayBase;


        // With vidaInimigo 50, round 1 gives 51.3005 hp, stored as 51.
        vidaMaximaInimigo = Mathf.RoundToInt(hp);
        // Round 10 with the default base gives 6.1; speed never exceeds 20.
        velocidadeMaxima = Mathf.Min(velTemp, 20);
        // Round 10 gives 4.01, rounded to 4, plus danoAdicionalBase, and the total is capped at
        // 100.
        danoInimigoAdicional = Mathf.Min(danoInimigoAdicional, 100);
        // Round 10 gives 0.36; round 30 gives 1.3, clamped to 0.6. The lower bound keeps the
        // multiplier from going under its base.
        multDelayAtual = Mathf.Clamp(multDelayAtual, multDelayBase, 0.6f);



        //probabilidade coco
        if (roundAtual >= roundCoco)
        {
            // With roundCoco 1 and probCoco 10, round 5 (4 rounds past) gives 13.872; the chance
            // is capped at 90.
            probCocoAtual = 0.0005f * Mathf.Pow(roundAtual - roundCoco, 3) + 0.04f * Mathf.Pow(roundAtual - roundCoco, 2) + 0.8f * (roundAtual - roundCoco) + probCoco;
            probCocoAtual = Mathf.Min(probCocoAtual, 90);
        }


        //dano coco
        float dmg = 0.0005f * Mathf.Pow(roundAtual, 3) + 0.01f * Mathf.Pow(roundAtual, 2) + 0.01f * roundAtual + danoCoco;
        // Round 10 with danoCoco 5 gives 6.6, rounded to 7, then capped at 100.
        danoCocoAtual = Mathf.RoundToInt(dmg);
        danoCocoAtual = Mathf.Min(danoCocoAtual, 100);


        //probabilidades novas de spawn dos inimigos
        probTotalInimigos = 0;
        // The total is reset and re-summed every round, so RandomInimigo draws against the weights
        // for the current round.
        foreach (Inimigo i in inimigos)
        {
            probTotalInimigos += i.CalcularProbabilidade(roundAtual);
        }
    }

    private IEnumerator AvisarProximoRound()
    {
        SoundManager.Instance.PlaySFX((int)SoundManager.GameSfxs.ROUND_MSG, 0.4f, 1f, 0);
        Color corDestaque = new Color(242 / 255f, 26 / 255f, 66 / 255f, 1);
        float t = 0;

        while (t <= 4)
        {
            // Lerp clamps t to 1, so the grow and colour shift finish in the first second while
            // the loop keeps the state for about 4 seconds.
            texto.fontSize = (int)Mathf.Lerp(tamFonte, tamFonte + 20, t);
            texto.color = Color.Lerp(Color.white, corDestaque, t);

            t += Time.deltaTime;

            yield return null;
        }

        // The 200-point bonus is given at the peak of the animation, once for each round reached
        // after the first.
        if(roundAtual > 1)
            Score.Instance.AddScoreTodos(200, true); //200 pontos por fase

        t = 0;
        while (t <= 4)
        {
            texto.fontSize = (int)Mathf.Lerp(tamFonte + 20, tamFonte, t);
            texto.color = Color.Lerp(corDestaque, Color.white, t);

            t += Time.deltaTime;

            yield return null;
        }
    }

    #endregion

    public void ReposicionarTextoRound(Vector3 novaPosicao)
    {
        RectTransform rt = texto.transform.parent.GetComponent<RectTransform>();
        // Keeps x and z and puts the parent's position one rect height below novaPosicao.y.
        rt.position = new Vector3(rt.position.x, novaPosicao.y - rt.rect.height, rt.position.z);
    }

    public override void OnPlayerPropertiesUpdate(Player target, Hashtable changedProps)
    {
        // Fires for any player's property change; the match starts only when the changed key is
        // the ready flag and every player has it set.
        if (changedProps.ContainsKey(READY_TO_SPAWN) && AllPlayersReadyToSpawn())
        {
            GameManager.Instance.DesabilitarEsperandoPlayersMsg();
            msgInicio.SetActive(true);

            //Spawna o primeiro round
            if (PhotonNetwork.IsMasterClient)
                IniciarPartida();
        }
    }

    public bool AllPlayersReadyToSpawn()
    {
        foreach (Player player in PhotonNetwork.PlayerList)
        {
            // A missing key or a false value counts as not ready, and the stored value must be a
            // bool for the cast. An empty player list returns true.
            if(player.CustomProperties.TryGetValue(READY_TO_SPAWN, out object readyToSpawn) && (bool)readyToSpawn)
            {
                continue;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    public void OnEvent(EventData photonEvent)
    {
        // Only the round event code triggers NextRound; every other event code is ignored.
        if (photonEvent.Code == NextRoundEvent)
        {
            NextRound();
        }
    }
}
