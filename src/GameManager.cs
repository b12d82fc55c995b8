/*
 * Runs one match: Awake sets up per-slot player arrays, Start begins music, ads and analytics, and
 * the rest drives pausing, local co-op joining, death and game over, and ad results. Pause state
 * is shared through the static jogoPausado together with Time.timeScale. The pause menu, ads and
 * character selection all set and clear that state, and the offline paths also freeze time.
 * Players live at slot indices: offline the slot is the next free one, online it is ActorNumber -
 * 1, and the four player arrays are kept in step. ComunicarJogadorMorto either offers one rewarded
 * video (offline, single player) or sets gameOver, notifies other clients and shows the game over
 * menu after two seconds. Ad outcomes arrive as flags that Update polls every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Analytics;
using DG.Tweening;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;

/// <summary>
/// OnEvent receives the game over event raised by other clients, and OnPlayerLeftRoom clears a
/// leaving player's slot.
/// </summary>
public class GameManager : MonoBehaviourPunCallbacks, IOnEventCallback
{
    [Header("Audio")]
    public AudioClip bgmClip;
    public float bgmVolume = 1f;

    [Header("UI")]
    public GameObject menuPause;
    public GameObject botaoContinuar;
    public GameObject menuGameOver;
    public GameObject botaoRestartGO;
    public GameObject hud;
    public GameObject mobileLayoutControl;
    public GameObject dialogoAnuncio;
    public EventSystem eventSystem;
    public Resultado resultado;

    /// <summary>
    /// OnJogadorMortoEvento is an event, so outside code can only subscribe to it;
    /// OnJogadorRevivido is a plain static delegate field, so it can also be assigned or invoked
    /// directly.
    /// </summary>
    public delegate void AcaoJogadorMorto();
    public static event AcaoJogadorMorto OnJogadorMortoEvento;
    public static AcaoJogadorMorto OnJogadorRevivido;

    /// <summary>
    /// These statics keep their values across scene loads, which is why Awake resets them at the
    /// start of every match.
    /// </summary>
    public static bool jogadorMorto = false;
    public static bool jogoPausado;
    public ToggleCursor toggleCursor;

    bool pause;
    /// <summary>
    /// Counts overlays opened on top of the pause menu. TogglePause closes the menu only while this
    /// is zero, so each AdicionarSobreposto needs a matching RemoverSobreposto.
    /// </summary>
    int totalSobreposto;
    public static bool gameOver;

    /// <summary>
    /// Set from outside this class. Update reads them and clears rewardedVideoFechado and
    /// interstitialFechado once handled, so each close is acted on once.
    /// </summary>
    [HideInInspector] public bool rewardedVideoFechado;
    [HideInInspector] public bool rewarded;
    [HideInInspector] public bool interstitialFechado;
    /// <summary>
    /// Becomes true when the continue offer is made, so it is offered at most once per match.
    /// Update also requires it before handling a rewarded video close.
    /// </summary>
    bool usouRewardedVideo;

    public static int personagemSelecionado; // 0 Ultimo Gladiador - 1 Kawalak - 2 Escolhido de Derkdom - 3 Guerreiro Eterno - 4 Alquimista

    public delegate void AcaoReajustePreco(float reajuste);
    public static event AcaoReajustePreco OnReajustePreco;
    [HideInInspector] public float reajuste = 1f;

    [Header("Toggle Exclusivos")]
    public GameObject[] exclusivosArmamentos;

    [HideInInspector] public string nomeMapa;
    [HideInInspector] public float tempoIniciado;

    /// <summary>
    /// Starts at 1 and grows by 0.5 for each extra player, exposed through FatorCoop.
    /// </summary>
    private float fatorCoop = 1f;
    [Header("Coop")]
    public GameObject[] playerStats;
    public GameObject[] inventarios;
    public GameObject msgPlayerJoin;
    public GameObject msgPlayerJoinOnline;
    /// <summary>
    /// Sized to MaxPlayers in Awake and indexed by player slot; a null entry means the slot is
    /// empty.
    /// </summary>
    [HideInInspector] public GameObject[] jogadores;
    [HideInInspector] public IdentificadorPlayer[] idJogadores;
    [HideInInspector] public VidaJogador[] vidaJogadores;
    [HideInInspector] public Inventario[] inventarioJogadores;
    public SelecaoPersonagemCoop selecaoPersonagem;
    [HideInInspector] public int indexUltimoJogadorAdd; // define qual player a câmera deverá seguir
    int auxUltimoJogadorAdd; // armazena o valor do novo jogador até que seja definido
    bool coop;

    [Header("Achievements")]
    public int totalBloqueios;

    public static GameManager Instance;
    private readonly byte GameOverEvent = 1; // Range: [1..199]

    public float FatorCoop { get { return fatorCoop; } }
    public bool Coop { get { return coop; } }
    public bool IsReady { get; private set; }
    public bool OfflineMode { get { return PhotonNetwork.OfflineMode; } }

    // Use this for initialization
    void Awake()
    {
        Instance = this;
        IsReady = false;
        jogoPausado = false;
        jogadorMorto = false;
        gameOver = false;

        // PlayerManager.Instance must already exist when this Awake runs, since the array sizes
        // come from it.
        int maxPlayers = PlayerManager.Instance.MaxPlayers;
        jogadores = new GameObject[maxPlayers];
        idJogadores = new IdentificadorPlayer[maxPlayers];
        vidaJogadores = new VidaJogador[maxPlayers];
        inventarioJogadores = new Inventario[maxPlayers];
        fatorCoop = 1f;
        msgPlayerJoin.SetActive(false);
        msgPlayerJoinOnline.SetActive(!OfflineMode);

        // Offline, slot 0 is filled from the first object tagged Player, so the scene must contain
        // one that has a VidaJogador.
        if (PhotonNetwork.OfflineMode)
        {
            VidaJogador playerVidaOffline = GameObject.FindGameObjectsWithTag("Player")[0].GetComponent<VidaJogador>();
            jogadores[0] = playerVidaOffline.gameObject;
            idJogadores[0] = playerVidaOffline.GetComponent<IdentificadorPlayer>();
            vidaJogadores[0] = playerVidaOffline;
        }

        // Hides every exclusive weapon; Start or AddPlayer turns on only the ones for the
        // characters in play.
        for (int i = 0; i < exclusivosArmamentos.Length; i++)
        {
            exclusivosArmamentos[i].SetActive(false);
        }

        nomeMapa = SceneManager.GetActiveScene().name;
        DOTween.Init();

        // Set only after the arrays are built, so code that checks IsReady can safely index them.
        IsReady = true;
    }

    void Start()
    {
        SoundManager.Instance.PlayBGM(bgmClip, bgmVolume);

        if (PhotonNetwork.OfflineMode)
        {
            // With adicionar false, every other entry is switched off and only the selected
            // character's exclusives remain active.
            ToggleExclusivos(personagemSelecionado, true, false);
        }
        else // ONLINE
        {
            // Online, each player object already in the scene is registered under its owner's
            // actor number. AddPlayer ignores a slot that is already filled.
            GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
            foreach (GameObject p in players)
            {
                AddPlayer(p.GetComponent<IdentificadorPlayer>(), p.GetComponent<VidaJogador>(), p.GetComponent<Inventario>(), p.GetComponent<PhotonView>().Owner);
            }
        }

        tempoIniciado = Time.time;
        ControleManager.Instance.HabilitarBotaoPause();
        AdManager.Instance.CloseBanner();
        usouRewardedVideo = false;
        rewardedVideoFechado = false;
        rewarded = false;
        interstitialFechado = false;
        AdManager.Instance.StartInterstitialTimer();
        // The interstitial is tried only offline. If it opens, the game is muted and frozen until
        // Update sees interstitialFechado.
        if (PhotonNetwork.OfflineMode && AdManager.Instance.ShowInterstitial())
        {
            OnInterstitialAberto();
        }

        // Online só pede vídeo se for necessário, Offline antecipa para reduzir tempo de carregamento posterior
        if (PhotonNetwork.OfflineMode)
        {
            AdManager.Instance.RequestRewardedVideoIfNeeded();
        }

        Analytics.CustomEvent("PartidaIniciada", new Dictionary<string, object>
        {
            { "mapa", nomeMapa },
            { "personagem", personagemSelecionado },
        });
    }

    private void Update()
    {
        // Runs once per rewarded video close: the flag is cleared at once, time resumes, and the
        // outcome picks between reviving and going to game over.
        if (usouRewardedVideo && rewardedVideoFechado)
        {
            if (AdManager.Instance.testing)
            {
                Debug.Log("Dentro Update GameManager | Anuncio Mostrado: " + usouRewardedVideo + " | Anuncio Fechado: " + rewardedVideoFechado + " | Rewarded: " +  rewarded);
            }

            rewardedVideoFechado = false;
            jogoPausado = false;
            Time.timeScale = 1f;

            if (rewarded) // só recompensa se for concedido o 'rewarded'
            {
                // A rewarded close resets the interstitial timer with 60, while an unrewarded
                // close uses AdManager's default.
                AdManager.Instance.ResetInterstitialTimer(60);
                RecompensarAnuncio();
            }
            else
            {
                AdManager.Instance.ResetInterstitialTimer();
                CancelarAnuncio();
            }
        }
        else if (interstitialFechado)
        {
            interstitialFechado = false;
            OnInterstitialFechado();
        }

        // Local co-op: the <n>_Fire1 button of the next free slot opens the character choice for it,
        // unless the match is lost (all players down).
        int slotLivre = PlayerManager.Instance.TotalPlayers;
        // With one player, TotalPlayers is 1, so pressing "2_Fire1" opens the character choice for
        // slot 1. This only happens offline, unpaused, with nobody down and a free slot.
        if (PhotonNetwork.OfflineMode && !jogoPausado && !jogadorMorto && !PlayerManager.Instance.IsFull
            && UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown((slotLivre + 1) + "_Fire1"))
        {
            MostrarSelecaoPersonagem(slotLivre);
        }
    }

    public void TogglePause()
    {
        // Opening the menu freezes time only offline. Online the game keeps running, and only the
        // audio, cursor and menu change.
        if (!menuPause.activeInHierarchy)
        {
            // Pausa o Jogo
            if (PhotonNetwork.OfflineMode)
            {
                jogoPausado = true;
                Time.timeScale = 0f;
            }

            // Áudio
            SoundManager.Instance.FadeBGM(bgmVolume / 4, 0.1f);
            SoundManager.Instance.PlaySFX((int)AudioList.NomeAudio.PauseIn, 0.4f);

            // Mouse
            toggleCursor.SetCursorMenu();

            // UI
            menuPause.SetActive(true);
            // Selecting the continue button lets keyboard and gamepad navigation start from it.
            eventSystem.SetSelectedGameObject(botaoContinuar);
        }
        else if (totalSobreposto == 0)
        {
            DespausarJogo();
        }
    }

    public void DespausarJogo()
    {
        // Despausa o Jogo
        if (PhotonNetwork.OfflineMode)
        {
            jogoPausado = false;
            Time.timeScale = 1f;
        }

        // Áudio
        SoundManager.Instance.PlaySFX((int)AudioList.NomeAudio.PauseOut, 0.4f);
        SoundManager.Instance.FadeBGM(bgmVolume, 0.1f);

        // Mouse
        toggleCursor.SetCursorMira();

        // UI
        menuPause.SetActive(false);
    }

    public void ComunicarJogadorMorto(bool mostrarGameOver)
    {
        // The flag and event fire even when mostrarGameOver is false; only the game over handling
        // below depends on it.
        jogadorMorto = true;
        if (OnJogadorMortoEvento != null)
        {
            OnJogadorMortoEvento();
        }

        if (mostrarGameOver)
        {
            // Desabilitar o controle de outros players no modo coop (caso este player tenha reviver)
            if (coop)
            {
                // In co-op, every registered player is disabled, has any revive cancelled and is
                // marked dead, so no one keeps playing after game over.
                for (int i = 0; i < vidaJogadores.Length; i++)
                {
                    if (vidaJogadores[i] != null)
                    {
                        vidaJogadores[i].SetPersonagemHabilitado(false);
                        vidaJogadores[i].CancelarReviver();
                        vidaJogadores[i].estaMorto = true;
                        vidaJogadores[i].enabled = false;
                    }
                }
            }

            if (AdManager.Instance.testing)
            {
                Debug.Log("Usou Rewarded Vide: " + usouRewardedVideo);
                Debug.Log("IsRewardedVideoLoaded: " + AdManager.Instance.IsRewardedVideoLoaded());
            }

            // Chama os anúncios
            // OFFLINE - Se é a primeira vez e há vídeo, mostra a opção do player continuar jogando (apenas modo single)
            if (PhotonNetwork.OfflineMode && !coop && !usouRewardedVideo && AdManager.Instance.IsRewardedVideoLoaded())
            {
                // Set before the delayed call, so a later death in the same match skips the offer.
                usouRewardedVideo = true;
                // Invoke finds the method by its string name, so renaming MostrarDialogoAnuncio
                // requires changing this string too.
                Invoke("MostrarDialogoAnuncio", 2f);
            }
            else // ONLINE - Não usa mais rewarded video / Há outro player / Não há vídeo disponível
            {
                // gameOver is set here at once and set again in MostrarMenuGameOver after the
                // delay.
                gameOver = true;

                if (!PhotonNetwork.OfflineMode)
                {
                    RaiseEventOptions raiseEventOptions = new RaiseEventOptions { Receivers = ReceiverGroup.Others };
                    SendOptions sendOptions = new SendOptions { Reliability = true };
                    // Receivers run ComunicarJogadorMorto(true) through OnEvent and raise the
                    // event again. The echo stops because OnEvent ignores it once gameOver is
                    // already true.
                    PhotonNetwork.RaiseEvent(GameOverEvent, null, raiseEventOptions, sendOptions);
                }

                SoundManager.Instance.PlayBGM(0, 0.1f);
                Invoke("MostrarMenuGameOver", 2f);
            }
        }
    }

    public void ComunicarJogadorRevivido()
    {
        // Clears the shared death flag, so Update again lets a new local player join.
        jogadorMorto = false;
        if (OnJogadorRevivido != null)
        {
            OnJogadorRevivido();
        }

        InimigoManager.Instance.Spawnar();
    }

    /// <summary>
    /// Reached after the two-second Invoke or from CancelarAnuncio. It hides the HUD and mobile
    /// controls, shows the results and selects restart for navigation.
    /// </summary>
    void MostrarMenuGameOver()
    {
        gameOver = true;
        SoundManager.Instance.PlayBGM(0, 0.1f);
        AdManager.Instance.StartInterstitialTimer();

        // UI
        hud.SetActive(false);
        mobileLayoutControl.SetActive(false);
        toggleCursor.SetCursorMenu();
        menuGameOver.SetActive(true);
        resultado.ApresentarResultado();
        eventSystem.SetSelectedGameObject(botaoRestartGO);
    }

    public void ReajustarPrecos(float reajuste)
    {
        // Stores the factor so it can be read later, then pushes it to every subscriber of
        // OnReajustePreco.
        this.reajuste = reajuste;
        if (OnReajustePreco != null)
        {
            OnReajustePreco(reajuste);
        }
    }

    public void AdicionarSobreposto()
    {
        totalSobreposto += 1;
    }

    public void RemoverSobreposto()
    {
        totalSobreposto -= 1;
    }

    #region Anúncios
    void MostrarDialogoAnuncio()
    {
        // UI
        hud.SetActive(false);
        mobileLayoutControl.SetActive(false);
        dialogoAnuncio.SetActive(true);
    }

    // Chamado pelo Botão Não
    public void CancelarAnuncio()
    {
        // UI
        dialogoAnuncio.SetActive(false);
        MostrarMenuGameOver();

        // usouRewardedVideo is already true whenever the dialog was shown, so both the button path
        // and the unrewarded video path unmute here.
        if (usouRewardedVideo)
        {
            Opcoes.Instance.DesmutarJogo();
        }
    }

    // Chamado pelo botão Sim
    public void AssistirAnuncio()
    {
        // UI
        dialogoAnuncio.SetActive(false);
        // Muting and freezing time happen before the video; Update undoes the freeze when
        // rewardedVideoFechado is set.
        Opcoes.Instance.MutarJogo();

        jogoPausado = true;
        Time.timeScale = 0f;

        AdManager.Instance.ShowRewardedVideo();
    }

    // Chamado por GameManager.Update após o anúncio fechar com recompensa garantida
    public void RecompensarAnuncio()
    {
        Opcoes.Instance.DesmutarJogo();

        dialogoAnuncio.SetActive(false);

        // UI
        hud.SetActive(true);
        mobileLayoutControl.SetActive(true);

        // Only slot 0 is revived. The offer exists only offline without co-op, where Awake placed
        // the single player in slot 0.
        vidaJogadores[0].IniciarReviver(true);  // instantâneo
    }

    void OnInterstitialAberto()
    {
        // Mirrors OnInterstitialFechado, which Update calls to unmute, show the HUD again and
        // resume time.
        Opcoes.Instance.MutarJogo();

        // Pausa o Jogo
        jogoPausado = true;
        Time.timeScale = 0f;

        // UI
        hud.SetActive(false);
        mobileLayoutControl.SetActive(false);
    }

    void OnInterstitialFechado()
    {
        Opcoes.Instance.DesmutarJogo();

        // UI
        hud.SetActive(true);
        mobileLayoutControl.SetActive(true);

        // Despausa o Jogo
        jogoPausado = false;
        Time.timeScale = 1f;
    }
    #endregion

    #region Metodos Offline - Coop Local
    void ToggleExclusivos(int indexPersonagem, bool setActive, bool adicionar)
    {
        // se adicionar = true, apenas ativa/desativa o indexPersonagem do Array
        // se adicionar = false, desativa todos e ativa o indexPersonagem, caso setActive = true
        if (adicionar)
        {
            // With three entries, index 2 and setActive true: when adicionar is true only entry 2
            // changes, and when it is false entries 0 and 1 are turned off and entry 2 is turned
            // on.
            exclusivosArmamentos[indexPersonagem].SetActive(setActive);
        }
        else
        {
            for (int i = 0; i < exclusivosArmamentos.Length; i++)
            {
                exclusivosArmamentos[i].SetActive((i == indexPersonagem) && setActive);
            }
        }
    }
    
    void MostrarSelecaoPersonagem(int indexJogador)
    {
        // The slot is held here until AddPlayer confirms the character choice; only then is it
        // committed to indexUltimoJogadorAdd.
        auxUltimoJogadorAdd = indexJogador;

        // Pausa o Jogo
        jogoPausado = true;
        Time.timeScale = 0f;
        // With the count at 1, a pause menu opened over the selection cannot be closed by
        // TogglePause until AddPlayer resets the count to 0.
        totalSobreposto = 1;

        // Mouse
        toggleCursor.SetCursorMenu();

        // UI
        selecaoPersonagem.gameObject.SetActive(true);
        eventSystem.SetSelectedGameObject(selecaoPersonagem.primeiroBotao);
    }

    // add player offline - escolhido pelo Player2+
    public void AddPlayer(int indexPersonagem)
    {
        // Despausa o Jogo
        jogoPausado = false;
        Time.timeScale = 1f;
        totalSobreposto = 0;

        // Mouse
        toggleCursor.SetCursorMira();
        selecaoPersonagem.gameObject.SetActive(false);

        coop = true;
        // Each local join adds 0.5, so a second player brings the factor to 1.5 and a third to
        // 2.0.
        fatorCoop += 0.5f;

        // Every index below uses this slot, and GetComponentUltimoJogador reads it offline, so it
        // must be set before the component lookups.
        indexUltimoJogadorAdd = auxUltimoJogadorAdd;

        // ajustar a posição da UI do player
        RectTransform posicao = inventarios[0].GetComponent<RectTransform>();
        // The pivot check limits this to the first join. Player one's inventory moves to the
        // bottom-left corner at (15, 30), and its stats panel is scaled to a quarter.
        if (posicao.pivot != Vector2.zero)
        {
            posicao.pivot = Vector2.zero;
            posicao.anchorMin = Vector2.zero;
            posicao.anchorMax = Vector2.zero;
            posicao.anchoredPosition = new Vector2(15, 30);

            playerStats[0].transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);

            jogadores[0].GetComponent<Inventario>().DesativarInfoCoop();

            vidaJogadores[0].AtualizarNome(true);
        }

        // UI
        playerStats[indexUltimoJogadorAdd].SetActive(true);
        inventarios[indexUltimoJogadorAdd].SetActive(true);
        ToggleExclusivos(indexPersonagem, true, true);
        
        // add items
        idJogadores[indexUltimoJogadorAdd] = PlayerManager.Instance.AddPlayer(indexPersonagem);
        // The player object is taken from the IdentificadorPlayer that PlayerManager returns for
        // the new character.
        jogadores[indexUltimoJogadorAdd] = idJogadores[indexUltimoJogadorAdd].gameObject;
        vidaJogadores[indexUltimoJogadorAdd] = GetComponentUltimoJogador<VidaJogador>();
        inventarioJogadores[indexUltimoJogadorAdd] = GetComponentUltimoJogador<Inventario>();
        InimigoManager.Instance.AddPlayer(jogadores[indexUltimoJogadorAdd].transform, indexUltimoJogadorAdd);
        RunaManager.Instance.AddPlayer(idJogadores[indexUltimoJogadorAdd]);
        Score.Instance.AddPlayer(indexUltimoJogadorAdd);

        // UI
        msgPlayerJoin.SetActive(false);
        // Finds the first empty slot right after a filled one and shows the join message over its
        // stats panel. For example, with slots 0 and 1 filled, the message goes to playerStats[2];
        // if no slot qualifies, it stays hidden.
        for (int i = 1; i < jogadores.Length; i++)
        {
            if (jogadores[i] == null && jogadores[i - 1] != null)
            {
                // Posiciona a msg de boas vindas na aba de status do player a ser adicionado
                msgPlayerJoin.transform.position = playerStats[i].transform.position;
                msgPlayerJoin.SetActive(true);
                break;
            }
        }

        // HUD Scale
        if (PlayerManager.Instance.TotalPlayers > 2)
        {
            // With more than two players, the HUD canvas scaler switches to Expand.
            hud.GetComponent<CanvasScaler>().screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
        }
    }

    // obtém o último jogador adicionado
    public GameObject GetUltimoJogadorAdd()
    {
        return jogadores[indexUltimoJogadorAdd];
    }

    // obtém o componente do último jogador adicionado
    public T GetComponentUltimoJogador<T>()
    {
        // Offline, this reads the slot of the last added player. Online, it reads the local
        // player's slot: actor 1 maps to slot 0.
        int index = PhotonNetwork.OfflineMode ? indexUltimoJogadorAdd : PhotonNetwork.LocalPlayer.ActorNumber - 1;

        return jogadores[index].GetComponent<T>();
    }

    // Verifica se existe algum player vivo, caso negativo GAME OVER
    public bool ExisteJogadorVivo()
    {
        // Empty slots are skipped. If every slot is empty or dead, the result is false.
        for (int i = 0; i < vidaJogadores.Length; i++)
        {
            if (vidaJogadores[i] != null)
            {
                if (!vidaJogadores[i].estaMorto)
                {
                    return true;
                }
            }
        }

        return false;
    }

    // verifica se player está no jogo
    public bool EstaJogando(int indexJogador)
    {
        // indexJogador must be below MaxPlayers, the length of jogadores.
        return jogadores[indexJogador] != null;
    }
    #endregion

    public void SalvarProgresso()
    {
        // check 5000 pontos
        int bonusConvertido = (Score.Instance.PontosAcumulados >= 5000) ? Mathf.RoundToInt(Score.Instance.PontosAcumulados * 0.01f) : 0;

        MoedaManager.Instance.AddSaldoJogador(MoedaManager.Instance.saldoPartida + bonusConvertido);

        RunaManager.Instance.SalvarInventario();
    }

    #region Metodos Online - CoopConjunto
    public void AddPlayer(IdentificadorPlayer identificador, VidaJogador vidaJogador, Inventario inventario, Player player)
    {
        // Actor numbers start at 1, so the slot is ActorNumber - 1 and must fit within MaxPlayers.
        int index = player.ActorNumber - 1;

        // Registering an already filled slot returns early, so the factor, exclusives and managers
        // are updated once per actor.
        if (jogadores[index] != null)
        {
            return;
        }

        // Each added player but the local one adds 0.5 to the coop factor. For example, a single
        // player gives 1.0, and a host with two joined players gives 2.0. RemovePlayer subtracts
        // the same 0.5.
        if (!player.IsLocal) fatorCoop += 0.5f;
        coop = true;

        jogadores[index] = vidaJogador.gameObject;
        idJogadores[index] = identificador;
        vidaJogadores[index] = vidaJogador;
        inventarioJogadores[index] = inventario;
        ToggleExclusivos(identificador.idPersonagem, true, true);

        InimigoManager.Instance.AddPlayer(vidaJogador.transform, index);
        Score.Instance.AddPlayer(index);
    }

    void RemovePlayer(Player otherPlayer)
    {
        // Clears the slot in all four arrays, subtracts 0.5 from fatorCoop and tells
        // InimigoManager and Score to drop that index.
        int index = otherPlayer.ActorNumber - 1;
        
        fatorCoop -= 0.5f;
        jogadores[index] = null;
        idJogadores[index] = null;
        vidaJogadores[index] = null;
        inventarioJogadores[index] = null;
        InimigoManager.Instance.RemovePlayer(index);
        Score.Instance.RemovePlayer(index);
    }

    public void DesabilitarEsperandoPlayersMsg()
    {
        msgPlayerJoinOnline.SetActive(false);
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        // After game over, a leaving player's slot and fatorCoop are left unchanged.
        if (gameOver) { return; }

        RemovePlayer(otherPlayer);
    }

    // Chamado pelo PhotonNetwork.Raise
    public void OnEvent(EventData photonEvent)
    {
        if (photonEvent.Code == GameOverEvent && !gameOver)
        {
            ComunicarJogadorMorto(true);
        }
    }

    void OnDestroy()
    {
        // Online, destroying this manager also destroys every registered player object; offline,
        // nothing is destroyed here.
        if (PhotonNetwork.OfflineMode) { return; }

        foreach (GameObject player in jogadores)
        {
            if (player != null)
            {
                Destroy(player);
            }
        }
    }
    #endregion
}
