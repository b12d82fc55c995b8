/*
 * Tracks a player's health, extra lives and the death and revive cycle, keeping clients in step
 * through Photon. Damage, death, maximum-health upgrades, extra lives and revives go through
 * public methods. Each one calls its [PunRPC] twin directly when offline, or on all clients when
 * online. Damage is subtracted only on the owning view, and OnPhotonSerializeView streams the
 * owner's values to the other clients. Update eases the displayed bar toward vidaAtual and, while
 * a co-op player waits to be revived, drains health every second. A death either spends a life and
 * revives, waits for a teammate in co-op, or reports a final death to GameManager.
 */
using DG.Tweening;
using Photon.Pun;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class VidaJogador : MonoBehaviour, IPunObservable
{
    Slider vidaSlider;

    public int vidaAtual;
    [HideInInspector]
    public int upgradesVida;
    [HideInInspector]
    public bool estaMorto;

    /// <summary>
    /// Displayed health: a float that Update eases toward vidaAtual. It is also streamed to the
    /// other clients.
    /// </summary>
    float vidaAnterior;
    /// <summary>
    /// Allows only one damage-over-time coroutine at a time. Calls made while one is running apply
    /// just their initial damage.
    /// </summary>
    bool efeitoDanoTempo;

    MovimentoJogador movimentoJogador;
    Inventario inventarioJogador;
    Ultimate ultimateJogador;
    Animator animatorPlayer;
    Rigidbody rigidbodyJogador;
    public Collider[] collidersJogador;

    public int vidas;
    public bool invencivel;

    [Header("Visual")]
    public Sprite avatar;

    public GameObject particulasRevivido;
    public GameObject particulasInvencivel;
    public GameObject particulasUpgrade;
    public Color corSliderRevivendo;

    [Header("Screen Shake")]
    public ScreenShake danoScreenShake;

    [Header("Coop")]
    public JogadorHUD jogadorHUD;
    public ReviveCoop reviveCoop;

    IdentificadorPlayer identificador;

    bool esperandoReviver;
    float timer;
    /// <summary>
    /// Drained per second while waiting for a revive, multiplied by the absolute value of vidas.
    /// </summary>
    int vidaPerdidaEsperando = 5;

    /// <summary>
    /// These UI references are looked up in Start only for the owning view, so on other views they
    /// stay null.
    /// </summary>
    Image imagemFillSlider;
    Color corSliderDefault;
    Text textNome;
    Text txtInfoVida;
    DanoEfeito danoEfeito;

    [HideInInspector]
    public PhotonView photonView;

    LootIma lootIma;

    public int vidaMaxima = 100;
    public float delayReviver = 2;

    string sBarra = " / ";

    private void Awake()
    {
        identificador = GetComponent<IdentificadorPlayer>();
        // Replaces the prefab references with per-player instances parented to this player.
        // reviveCoop is then handed the new HUD.
        jogadorHUD = Instantiate(jogadorHUD, transform);
        movimentoJogador = GetComponent<MovimentoJogador>();
        inventarioJogador = GetComponent<Inventario>();
        ultimateJogador = GetComponent<Ultimate>();
        animatorPlayer = GetComponent<Animator>();
        rigidbodyJogador = GetComponent<Rigidbody>();

        reviveCoop = Instantiate(reviveCoop, transform);
        reviveCoop.SetJogadorHUD(jogadorHUD);

        photonView = GetComponent<PhotonView>();
        lootIma = GetComponent<LootIma>();

        // Online player objects survive scene loads.
        if (!PhotonNetwork.OfflineMode)
            DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
        vidaAtual = vidaMaxima;

        if (!PhotonNetwork.OfflineMode && GameManager.Instance != null)
            GameManager.Instance.AddPlayer(identificador, this, inventarioJogador, photonView.Owner);

        if (photonView.IsMine)
        {
            Transform tagStats;
            // Offline, each local player finds the stats panel tagged with its own id. Online, the
            // local player always uses the panel tagged for player 1.
            if (PhotonNetwork.OfflineMode)
                tagStats = GameObject.FindGameObjectWithTag(identificador.IdJogador + "_PlayerStats").transform;
            else
                tagStats = GameObject.FindGameObjectWithTag(1 + "_PlayerStats").transform;

            vidaSlider = tagStats.Find("VidaSlider").GetComponent<Slider>();
            imagemFillSlider = vidaSlider.transform.Find("Fill Area/Fill").GetComponent<Image>();
            corSliderDefault = imagemFillSlider.color;

            tagStats.Find("Avatar").GetComponent<AvatarJogador>().SetAvatar(avatar);
            txtInfoVida = vidaSlider.transform.Find("Fill Area/VidaInfo").GetComponent<Text>();
            danoEfeito = GameObject.FindGameObjectWithTag("DanoImagem").GetComponent<DanoEfeito>();
            textNome = tagStats.Find("Nome").GetComponent<Text>();

            vidaSlider.maxValue = vidaMaxima;
            vidaSlider.value = vidaMaxima;
            AtualizarUIVida();
        }
        else
        {
            // Remote players show their health on the floating HUD instead of the screen panel.
            jogadorHUD.ExibirBarraVida(true, vidaAtual, vidaMaxima);
        }

        AtualizarNome();

        // Stays disabled until EsperarReviver turns it on.
        reviveCoop.enabled = false;
    }

    void Update()
    {
        if (GameManager.jogoPausado)
            return;

        if (vidaAnterior != vidaAtual)
        {
            // Example: going from 100 to 80 at 60 fps gives t = 15/60 = 0.25, so the bar first
            // shows 95, then 91.25, and so on.
            vidaAnterior = Mathf.Lerp(vidaAnterior, vidaAtual, 15 * Time.deltaTime);
            if (vidaSlider != null)
                vidaSlider.value = vidaAnterior;

            if (jogadorHUD.gameObject.activeInHierarchy)
                jogadorHUD.AtualizarBarraVida(vidaAnterior, vidaMaxima);
        }

        if (esperandoReviver)
        {
            if (photonView.IsMine)
            {
                timer += Time.deltaTime;
                if (timer >= 1)
                {
                    timer = 0;
                    // With vidas at -1 this drains 5 per second; at -2 it drains 10.
                    DiminuirVida(vidaPerdidaEsperando * Mathf.Abs(vidas));
                }
            }
            else
            {
                // danoEfeito is assigned only for the owner, so on other views this null check
                // skips the call.
                if (danoEfeito != null)
                    danoEfeito.AtualizarVidaCritica();
            }
        }
    }

    public bool LevarDano(int dano)
    {
        if (PhotonNetwork.OfflineMode)
        {
            return AplicarDano(dano);
        }
        else
        {
            // Online, the result is worked out here from the local flags, because the damage
            // itself is applied on every client inside AplicarDano.
            bool atacou = !invencivel && !estaMorto;
            photonView.RPC("AplicarDano", RpcTarget.All, dano);
            return atacou;
        }
    }

    [PunRPC]
    bool AplicarDano(int dano)
    {
        // An invulnerable or dead player gets no sound, shake, killstreak reset or damage.
        if (invencivel || estaMorto)
        {
            return false;
        }

        //efeito sonoro do dano
        SoundManager.Instance.PlaySFX(8, 0.8f, 1, 0.1f);

        //shake da camera
        danoScreenShake.ShakeOnce();

        //zera killsterak
        ultimateJogador.ResetarKillstreak();

        // Other clients only play the feedback; the owner subtracts health and streams it out.
        if (!photonView.IsMine)
            return true;

        //efeito visual do dano
        danoEfeito.AplicarEfeitoDano();

        vidaAnterior = vidaAtual;
        // Health can go below zero, for example 10 - 25 = -15. MorrerPUN then sets it back to 0.
        if (vidaAtual > 0)
            vidaAtual -= dano;

        AtualizarUIVida();

        if (vidaAtual <= 0 && !estaMorto)
        {
            Morrer();
        }
        return true;
    }

    public void LevarDanoPorTempo(int danoInicial, int danoPorIteracao, int iteracoes, float tempoTotal, GameObject efeito)
    {
        //dano inicial que diminui a vida
        if (photonView.IsMine)
            LevarDano(danoInicial);

        //dano por tempo, usado por exemplo na lama vulcanica, vai diminuindo a vida ao longo do tempo
        if (!efeitoDanoTempo)
        {
            efeitoDanoTempo = true;
            StartCoroutine(EfeitoDanoPorTempo(danoPorIteracao, iteracoes, tempoTotal, efeito));
        }
    }

    IEnumerator EfeitoDanoPorTempo(int danoPorIteracao, int iteracoes, float tempoTotal, GameObject efeito)
    {
        GameObject efeitoInstancia = Instantiate(efeito, transform.position, efeito.transform.rotation, transform);
        // Example: tempoTotal 3 with 6 iterations gives 0.5-second ticks, six hits in all.
        float intervalo = tempoTotal / iteracoes;

        while (tempoTotal > 0)
        {
            yield return new WaitForSeconds(intervalo);
            // The effect object appears on every client that runs this, but only the owner takes
            // the damage.
            if (photonView.IsMine)
                LevarDano(danoPorIteracao);
            tempoTotal -= intervalo;
        }

        Destroy(efeitoInstancia);
        efeitoDanoTempo = false;
    }

    /// <summary>
    /// Used by the revive-wait drain. Unlike AplicarDano it ignores invulnerability, and it calls
    /// Morrer whenever health is at or below zero.
    /// </summary>
    void DiminuirVida(int dano)
    {
        if (vidaAtual > 0)
        {
            vidaAnterior = vidaAtual;
            vidaAtual -= dano;
            AtualizarUIVida();

            if (danoEfeito != null)
                danoEfeito.AtualizarVidaCritica();
        }

        if (vidaAtual <= 0)
        {
            Morrer();
        }
    }

    void Morrer()
    {
        if (PhotonNetwork.OfflineMode)
            MorrerPUN();
        else
            photonView.RPC("MorrerPUN", RpcTarget.All);
    }

    [PunRPC]
    void MorrerPUN()
    {
        // Runs on every client so that all of them mark the player dead and disable the character.
        vidaAtual = 0;
        estaMorto = true;
        AtualizarUIVida();
        SetPersonagemHabilitado(false);

        //efeito sonoro
        SoundManager.Instance.PlaySFX(36);

        // With lives left, one is spent and a revive follows. Outside co-op, GameManager is told
        // the death is not final.
        if (vidas > 0)
        {
            vidas--;
            if (!GameManager.Instance.Coop)
                GameManager.Instance.ComunicarJogadorMorto(false);

            // This runs on every client; only the owner starts the revive, which reaches all.
            if (photonView.IsMine)
                IniciarReviver(true);
        }
        else
        {
            // Out of lives: in co-op, if a teammate is alive and this player is not already
            // waiting, the player waits for a revive. Otherwise the final death is reported.
            if (GameManager.Instance.Coop && !esperandoReviver && GameManager.Instance.ExisteJogadorVivo())
            {
                EsperarReviver();
                return;
            }

            GameManager.Instance.ComunicarJogadorMorto(true);
        }
    }

    public void VidaMaxima()
    {
        // Full heal that is applied only on the client that calls it.
        vidaAnterior = vidaAtual;
        vidaAtual = vidaMaxima;
        AtualizarUIVida();
    }

    public void AumentarVida(int acrescimo)
    {
        if (PhotonNetwork.OfflineMode)
            AumentarVidaPUN(acrescimo);
        else
            photonView.RPC("AumentarVidaPUN", RpcTarget.All, acrescimo);
    }

    [PunRPC]
    void AumentarVidaPUN(int acrescimo)
    {
        vidaAnterior = vidaAtual;
        // Applied on every client. For example, a maximum of 100 with acrescimo 25 becomes 125,
        // and health is set to 125.
        vidaMaxima += acrescimo;
        vidaAtual = vidaMaxima;

        // The owner adjusts its screen slider; remote views refresh the floating HUD.
        if (photonView.IsMine)
        {
            vidaSlider.maxValue = vidaMaxima;
            AtualizarUIVida();
        }
        else if (!PhotonNetwork.OfflineMode && !photonView.IsMine)
        {
            jogadorHUD.ExibirBarraVida(true, vidaAtual, vidaMaxima);
        }

        ExibirEfeitoUpgradeVida();
    }

    [PunRPC]
    void ExibirEfeitoUpgradeVida()
    {
        // When run on the owner, it also sends itself to the other clients, which then just
        // activate the particles.
        if (!PhotonNetwork.OfflineMode && photonView.IsMine)
            photonView.RPC("ExibirEfeitoUpgradeVida", RpcTarget.Others);

        particulasUpgrade.SetActive(true);
    }

    public void RecuperarVida(int quantidade)
    {
        // Only the owner heals. The result is capped at the maximum: 90 + 30 with a maximum of 100
        // gives 100.
        if (!photonView.IsMine)
            return;

        vidaAnterior = vidaAtual;
        vidaAtual += quantidade;
        if (vidaAtual > vidaMaxima)
        {
            vidaAtual = vidaMaxima;
        }
        AtualizarUIVida();
    }

    public void AdicionarVida(int chances)
    {
        if (PhotonNetwork.OfflineMode)
            AdicionarVidaPUN(chances);
        else
            photonView.RPC("AdicionarVidaPUN", RpcTarget.All, chances);
    }

    [PunRPC]
    void AdicionarVidaPUN(int chances)
    {
        // Adds to vidas, which may already be negative after co-op waits.
        vidas += chances;
    }

    [PunRPC]
    void ReviverJogadorPUN()
    {
        reviveCoop.ReviverJogadorPUN();
    }

    public void IniciarReviver(bool delayInicial)
    {
        if (PhotonNetwork.OfflineMode)
            IniciarReviverPUN(delayInicial);
        else
            photonView.RPC("IniciarReviverPUN", RpcTarget.All, delayInicial);
    }

    [PunRPC]
    void IniciarReviverPUN(bool delayInicial)
    {
        // The revive coroutine runs on every client.
        StartCoroutine(Reviver(delayInicial));
    }

    public IEnumerator Reviver(bool delayInicial)
    {
        // Timeline: the player is at once neither dead nor damageable, then waits delayReviver
        // seconds if asked. The revive animation plays, GameManager is notified 1 second later,
        // and after 2 more seconds come 6 seconds of invulnerability, restored health and
        // re-enabled controls.
        estaMorto = false;
        invencivel = true;
        jogadorHUD.ExibirBarraVida(!PhotonNetwork.OfflineMode, vidaAtual, vidaMaxima);
        jogadorHUD.ExibirBarras(true);

        // Outside co-op the floating HUD is hidden.
        if (!GameManager.Instance.Coop)
            jogadorHUD.gameObject.SetActive(false);

        if (delayInicial)
            yield return new WaitForSeconds(delayReviver);

        animatorPlayer.SetTrigger("reviver");
        animatorPlayer.SetBool("morto", false);
        Instantiate(particulasRevivido, transform.position, particulasRevivido.transform.rotation);

        //efeito sonoro
        SoundManager.Instance.PlaySFX(37);

        yield return new WaitForSeconds(1f);

        GameManager.Instance.ComunicarJogadorRevivido();

        yield return new WaitForSeconds(2f);

        FicarInvensivel(6);

        if (imagemFillSlider != null)
            imagemFillSlider.color = corSliderDefault;

        // Outside co-op, or with vidas not negative, health is full. In co-op with negative vidas
        // it is vidaMaxima / (2 * |vidas|) using integer division, clamped to 20..max. For
        // example, 100 with vidas -1 gives 50, and with -3 gives 100 / 6 = 16, which is clamped to
        // 20.
        if (!GameManager.Instance.Coop || vidas >= 0)
            VidaMaxima();
        else if (GameManager.Instance.Coop)
        {
            vidaAnterior = vidaAtual;
            vidaAtual = Mathf.RoundToInt(vidaMaxima / (2 * Mathf.Abs(vidas)));
            vidaAtual = Mathf.Clamp(vidaAtual, 20, vidaMaxima);
            AtualizarUIVida();
        }
        else
            VidaMaxima();

        SetPersonagemHabilitado(true);
    }

    public void FicarInvensivel(float duracao)
    {
        invencivel = true;
        // The prefab's own position serves as an offset from the player.
        GameObject particulas = Instantiate(particulasInvencivel,
            transform.position + particulasInvencivel.transform.position,
            particulasInvencivel.transform.rotation, transform);

        // The particles and the invulnerability both end after duracao seconds.
        Destroy(particulas, duracao);

        Invoke("CancelarInvencibilidade", duracao);
    }

    void CancelarInvencibilidade()
    {
        invencivel = false;
    }

    void EsperarReviver()
    {
        // Spends a life, which can take vidas below zero, and refills health as the pool that
        // Update drains while teammates try to revive this player.
        reviveCoop.enabled = true;
        vidas--;
        timer = 0;
        vidaAtual = vidaMaxima;

        if (photonView.IsMine)
            imagemFillSlider.color = corSliderRevivendo;

        jogadorHUD.ExibirBarraVida(true, vidaAtual, vidaMaxima, corSliderRevivendo);
        jogadorHUD.ExibirBarraMana(false);
        jogadorHUD.gameObject.SetActive(true);
        esperandoReviver = true;
    }

    public void SetEsperandoReviver(bool esperandoReviver)
    {
        // Lets other code stop or restart the per-second drain.
        this.esperandoReviver = esperandoReviver;
    }

    /// <summary>
    /// Disabling plays the death animation, turns off colliders and makes the rigidbody kinematic.
    /// Enabling also resets the speed multiplier to 1.
    /// </summary>
    public void SetPersonagemHabilitado(bool habilitar)
    {
        if (habilitar)
        {
            inventarioJogador.HabilitarInventario();
            movimentoJogador.SetMultiplicadorVelocidade(1);
        }
        else
        {
            animatorPlayer.SetTrigger("morrer");
            inventarioJogador.DesabilitarInventario();
        }

        animatorPlayer.SetBool("morto", !habilitar);

        for (int i = 0; i < collidersJogador.Length; i++)
        {
            collidersJogador[i].enabled = habilitar;
        }

        rigidbodyJogador.isKinematic = !habilitar;
        movimentoJogador.enabled = habilitar;
        inventarioJogador.enabled = habilitar;
        ultimateJogador.enabled = habilitar;
        lootIma.ToggleTrigger(habilitar);
    }

    public void CancelarReviver()
    {
        // reviveCoop is enabled only after EsperarReviver.
        if (reviveCoop.enabled)
            reviveCoop.CancelarReviver();
    }

    void AtualizarUIVida()
    {
        // The health text and the damage effect exist only for the owner.
        if (!photonView.IsMine)
            return;

        txtInfoVida.text = vidaAtual + sBarra + vidaMaxima;
        danoEfeito.AtualizarVidaCritica();
    }

    public void AtualizarNome(bool forcar = false)
    {
        // Offline with a single player, the name is hidden unless forced.
        if (!forcar && PhotonNetwork.OfflineMode && PlayerManager.Instance.TotalPlayers <= 1)
            return;

        if (PhotonNetwork.OfflineMode)
        {
            textNome.text = "P" + identificador.IdJogador;
            textNome.gameObject.SetActive(true);
            jogadorHUD.SetNome(textNome.text);
        }
        else
        {
            // Online, only the owner fills its screen panel, while the floating HUD shows the
            // nickname on every view.
            if (photonView.IsMine)
            {
                textNome.text = photonView.Owner.NickName;
                textNome.gameObject.SetActive(true);
            }
            jogadorHUD.SetNome(photonView.Owner.NickName);
        }

        if (!jogadorHUD.gameObject.activeInHierarchy)
            jogadorHUD.gameObject.SetActive(true);
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            // Written as an int and then a float. Reading must use the same order and types.
            stream.SendNext(vidaAtual);
            stream.SendNext(vidaAnterior);
        }
        else
        {
            vidaAtual = (int)stream.ReceiveNext();
            vidaAnterior = (float)stream.ReceiveNext();
        }
    }
}
