/*
 * Base class for player weapons in a Photon game: it keeps the loaded rounds and the reserve, the
 * attack cooldown, the upgrades and, for the owning client, the ammo HUD, crosshair and auto-aim.
 * Awake fills the counts and, online, reads the inventory slot from the instantiation data.
 * OnEnable then starts ChecarInit, which waits until the game and round managers are ready, mounts
 * the weapon in the owner's inventory and calls Init. Init looks up HUD objects only on the owner
 * and sets initiated, which most methods check. Subclass Update calls TentarAtacar, which spends
 * or reloads ammo before handing off to the abstract IniciarAtaque.
 */
using System.Collections;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public abstract class Arma : MonoBehaviour
{
    [Header("UI")] public Sprite icone;
    public Sprite spriteCrosshair;
    public Texture2D cursorCrosshair;

    public string NOME_KEY;
    public string Nome => Idioma.Instance.GetText(NOME_KEY);

    [Header("Parametros")] public Transform armaRoot;
    public int dano = 20;
    public int municaoMaxima = 150;
    public bool utilizaPente = true;
    public bool utilizaMunicao = true;
    public bool municaoInfinita;
    public int municaoPente = 30;
    public float tempoAtaque = 0.25f;
    public bool permiteUpgrade = true;
    /// <summary>
    /// Holds the Awake value of municaoMaxima, so each UpgradeMunicao adds half of the original
    /// maximum: 150 → 225 → 300.
    /// </summary>
    int municaoMaximaInicial;

    /// <summary>
    /// Reserve outside the magazine; only read when utilizaPente is set.
    /// </summary>
    private int municaoRestante;
    /// <summary>
    /// Rounds ready to fire: the magazine contents, or the whole stock when the weapon has no
    /// magazine.
    /// </summary>
    protected int municaoAtual;
    /// <summary>
    /// Counts up in subclass Update; an attack needs it to reach tempoAtaque and resets it to 0.
    /// Awake starts it at tempoAtaque so the first attack is not delayed.
    /// </summary>
    protected float timer;

    /// <summary>
    /// Keeps the empty-weapon sound from restarting more than once per 0.15 s.
    /// </summary>
    private bool tocandoClipSemMunicao;
    private int danoInicial;

    [HideInInspector] public bool estaAtacando;

    [HideInInspector] public int upgradesDano;
    [HideInInspector] public int upgradesMunicao;
    [HideInInspector] public int upgradesFireRate;

    [Header("Audio")] public int clipIdSemMunicao = 41;

    protected bool initiated;
    protected IdentificadorPlayer identificador;
    protected Animator anim;
    protected MovimentoJogador movimentoJogador;
    protected Transform transformJogador;
    protected RectTransform crosshairJoystick;
    Image imgCrosshairJoystick;
    ToggleCursor toggleCursor;
    protected Camera cam;
    Ray rayCrosshair;
    Vector3 playerPos;
    Vector3 crosshairPos;
    protected Ray ataqueRay;
    LayerMask mascaraMira;
    protected RaycastHit miraHit;
    protected const string botaoMobile = "AtaqueMobile";

    [HideInInspector] public Municao municaoUI;
    protected PhotonView photonView;

    /// <summary>
    /// Stays 0 in offline mode, where Awake does not read instantiation data.
    /// </summary>
    int slotInventario;
    protected virtual void Awake()
    {
        municaoRestante = municaoMaxima;
        municaoMaximaInicial = municaoMaxima;

        timer = tempoAtaque;

        if (utilizaPente)
        {
            municaoAtual = municaoPente;
        }
        else
        {
            municaoAtual = municaoMaxima;
        }

        photonView = GetComponent<PhotonView>();
        if (!PhotonNetwork.OfflineMode)
        {
            // Online, the first instantiation data element must be a boxed int, or this cast
            // throws.
            slotInventario = (int) photonView.InstantiationData[0];
        }
    }

    public virtual void Init()
    {
        // Needs an Animator on a parent whose object also carries IdentificadorPlayer and
        // MovimentoJogador.
        anim = GetComponentInParent<Animator>();
        identificador = anim.GetComponent<IdentificadorPlayer>();
        movimentoJogador = anim.GetComponent<MovimentoJogador>();
        transformJogador = anim.transform;

        // Remote copies skip this block, so their HUD and camera references stay null; that is why
        // the UI and aim methods check IsMine.
        if (photonView.IsMine)
        {
            int idRef = identificador.IdJogadorRef;

            // HUD objects are found by a player prefix: with IdJogadorRef 1 this looks for tag
            // "1_Inventario" and "1_CrosshairJoystick" under HUDCanvas.
            municaoUI = GameObject.FindGameObjectWithTag(idRef + "_Inventario").GetComponentInChildren<Municao>();

            crosshairJoystick = GameObject.Find("HUDCanvas")
                .transform.Find(
                    idRef + "_CrosshairJoystick")
                .GetComponent<RectTransform>();
            imgCrosshairJoystick = crosshairJoystick.GetComponent<Image>();

            toggleCursor = GameObject.Find("UI").GetComponent<ToggleCursor>();

            cam = Camera.main;
            mascaraMira = LayerMask.GetMask("Atiravel");

            crosshairJoystick.gameObject.SetActive(false);
        }

        // Must be set before AtualizarUI, which returns early while it is false; it also ends the
        // ChecarInit loop.
        initiated = true;
        AtualizarUI();
    }

    protected virtual void Start()
    {
        danoInicial = dano;
        // Removed in OnDestroy, so the handler stays subscribed while the weapon is disabled.
        ControleManager.OnControleAlterado += HandleOnControleAlterado;
    }

    /// <summary>
    /// Retries every 0.1 s while the weapon is enabled and not yet initialised.
    /// </summary>
    IEnumerator ChecarInit()
    {
        while (!initiated)
        {
            if (GameManager.Instance != null && GameManager.Instance.IsReady &&
                RoundManager.Instance != null && RoundManager.Instance.AllPlayersReadyToSpawn())
            {
                // Actor numbers are mapped to inventory indices by subtracting one: actor 1 uses
                // index 0.
                int jogadorId = photonView.Owner.ActorNumber - 1;
                if (GameManager.Instance.IsReady &&
                    GameManager.Instance.inventarioJogadores[jogadorId] != null)
                {
                    GameManager.Instance.inventarioJogadores[jogadorId]
                        .PosicionarArma(armaRoot, slotInventario, this);
                    Init();
                }
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    public virtual void TentarAtacar()
    {
        // An attack needs no attack in progress, an elapsed cooldown and a time scale other than
        // 0.
        if (!estaAtacando && timer >= tempoAtaque && Time.timeScale != 0)
        {
            if (!municaoInfinita)
            {
                // An empty magazine is reloaded at once and the shot still fires in this call;
                // with no reserve left the call ends without attacking.
                if (utilizaPente && municaoAtual == 0)
                {
                    if (!Recarregar())
                    {
                        return;
                    }
                }
                else if (!utilizaPente && municaoAtual == 0)
                {
                    if (!tocandoClipSemMunicao)
                    {
                        StartCoroutine(TocarClipSemMunicao());
                    }

                    return;
                }

                // Example: reserve 150, magazine size 30, empty magazine: Recarregar leaves 120 in
                // reserve and 30 loaded, and this shot brings it to 29.
                municaoAtual--;
                AtualizarUI();
            }

            // With infinite ammo every count above is skipped and only the cooldown applies.
            timer = 0f;
            IniciarAtaque();
        }
    }

    /// <summary>
    /// Loads a full magazine from the reserve, or whatever is left: reserve 12 with magazine size
    /// 30 gives 12 loaded and 0 in reserve. It sets municaoAtual rather than adding to it;
    /// TentarAtacar calls it only when that value is 0.
    /// </summary>
    protected bool Recarregar()
    {
        if (municaoRestante >= municaoPente)
        {
            municaoRestante -= municaoPente;
            municaoAtual = municaoPente;
            return true;
        }
        else if (municaoRestante > 0)
        {
            municaoAtual = municaoRestante;
            municaoRestante = 0;
            return true;
        }

        // Reserve is 0: play the empty sound and report failure.
        if (!tocandoClipSemMunicao)
        {
            StartCoroutine(TocarClipSemMunicao());
        }

        return false;
    }

    public virtual void AtualizarUI()
    {
        if (!photonView.IsMine || !initiated)
        {
            return;
        }

        // Picks the display by mode: infinite, loaded plus reserve, or a single count.
        if (municaoInfinita)
        {
            municaoUI.MunicaoInfinita();
        }
        else if (utilizaPente)
        {
            municaoUI.AtualizarMunicao(municaoAtual, municaoRestante);
        }
        else
        {
            municaoUI.AtualizarMunicao(municaoAtual);
        }
    }

    /// <summary>
    /// Refills to the current maximum: reserve at municaoMaxima plus a full magazine, or the whole
    /// stock when there is no magazine.
    /// </summary>
    public virtual void MunicaoMaxima()
    {
        if (utilizaPente)
        {
            municaoRestante = municaoMaxima;
            municaoAtual = municaoPente;
        }
        else
        {
            municaoAtual = municaoMaxima;
        }

        AtualizarUI();
    }

    public void UpgradeMunicao()
    {
        // Integer division, so an odd starting maximum rounds down: 25 adds 12.
        municaoMaxima += municaoMaximaInicial / 2;
        MunicaoMaxima();
    }

    public void AjustarDano(int aumento)
    {
        dano += aumento;
    }

    public virtual void UpgradeDano()
    {
        // Each upgrade adds the damage captured in Start: 20 → 40 → 60.
        dano += danoInicial;
    }

    public virtual void AjustarTempoAtaque(float tempo)
    {
        // A change is applied only if the result stays at or above 0.074 s and is otherwise
        // dropped whole: 0.1 with -0.05 would give 0.05 and is ignored.
        if (tempoAtaque + tempo >= 0.074f)
        {
            tempoAtaque += tempo;
        }
    }

    IEnumerator TocarClipSemMunicao()
    {
        tocandoClipSemMunicao = true;
        // -1 turns the sound off but still runs the 0.15 s guard.
        if (clipIdSemMunicao != -1)
        {
            SoundManager.Instance.PlaySFXAt(clipIdSemMunicao, transform.position,
                1f, 1f, 0.1f, 1f, 3f);
        }


        yield return new WaitForSeconds(0.15f);
        tocandoClipSemMunicao = false;
    }
    
    public virtual void SetMunicaoInfinita(bool municaoInfinita)
    {
        this.municaoInfinita = municaoInfinita;
    }

    /// <summary>
    /// Sets the joystick crosshair sprite, shows it only in joystick mode and swaps the mouse
    /// cursor image.
    /// </summary>
    protected void InicializarCrosshair()
    {
        if (!photonView.IsMine || !initiated)
        {
            return;
        }

        imgCrosshairJoystick.sprite = spriteCrosshair;
        crosshairJoystick.gameObject.SetActive(ControleManager.usandoJoystick);
        toggleCursor.SetCursorMira(cursorCrosshair);
    }

    protected void PosicionarCrosshair()
    {
        if (!ControleManager.usandoJoystick ||
            !photonView.IsMine)
        {
            return;
        }

        // Projects a point 9 units ahead along the character's facing into screen space. The
        // crosshair goes there, with its offset from the player clamped to 2000 / orthographicSize
        // pixels: size 10 allows at most 200.
        rayCrosshair.origin = transform.position;
        rayCrosshair.direction = anim.transform.forward;

        playerPos = cam.WorldToScreenPoint(rayCrosshair.origin);
        crosshairPos = cam.WorldToScreenPoint(rayCrosshair.GetPoint(9f));
        crosshairJoystick.position = playerPos +
                                     Vector3.ClampMagnitude(crosshairPos - playerPos, 2000f * (1f / cam.orthographicSize));
    }

    protected void Mirar()
    {
        if (!photonView.IsMine)
        {
            return;
        }

        // Auto-aim turns the character toward the nearest enemy on the Atiravel layer within 15
        // units. ataqueRay is then rebuilt from the weapon along the character's forward for
        // subclasses to use.
        Transform inimigoProximo = InimigoManager.Instance.GetInimigoMaisProximo(transform, mascaraMira, 15f);

        if (inimigoProximo != null)
        {
            movimentoJogador.SetMiraAutomatica(true);
            movimentoJogador.Virar(inimigoProximo.position);
        }
        else
        {
            movimentoJogador.SetMiraAutomatica(false);
        }

        ataqueRay.origin = transform.position;
        ataqueRay.direction = transformJogador.forward;
    }

    private void HandleOnControleAlterado()
    {
        // Remote and not yet initialised weapons have no crosshair.
        if (crosshairJoystick != null)
            crosshairJoystick.gameObject.SetActive(ControleManager.usandoJoystick);
    }

    protected virtual void OnEnable()
    {
        // Disabling stops running coroutines, so the flag could otherwise stay true and silence
        // the empty sound for good.
        tocandoClipSemMunicao = false;
        if (!PhotonNetwork.OfflineMode && !initiated)
        {
            StartCoroutine(ChecarInit());
        }
    }

    protected virtual void OnDisable()
    {
        // Clears an attack cut short by disabling, so TentarAtacar is not blocked after
        // re-enabling.
        estaAtacando = false;
    }

    protected virtual void OnDestroy()
    {
        ControleManager.OnControleAlterado -= HandleOnControleAlterado;
    }
    
    /// <summary>
    /// TentarAtacar calls IniciarAtaque after ammo is spent; subclasses decide when the other hooks
    /// run.
    /// </summary>
    public abstract void IniciarAtaque();
    public abstract void Atacar();
    public abstract void FinalizarAtaque();
    public abstract void Especial();
}
