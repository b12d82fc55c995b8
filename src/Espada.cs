/*
 * Drives a networked sword. Each frame, the owning client reads the fire button: a tap advances a
 * four-step combo chosen from the Animator's current state, and a hold spends ultimate points to
 * charge a special. Animation flags and charge feedback are applied locally and forwarded to other
 * clients by RPCs that rebroadcast themselves, while releasing a full charge runs IniciarEspecial
 * on every client. The IniciarAtaque, FinalizarAtaque and Especial overrides toggle the attacking
 * state and trail, detonate the attached Explosivo or spawn especialCombo. Hits are resolved only
 * on the owner, in OnTriggerEnter.
 */
using System.Collections;
using UnityEngine;
using EZObjectPools;
using UnityStandardAssets.CrossPlatformInput;
using Photon.Pun;

public class Espada : Arma
{
    // ===== CONSTANTES =====

    private readonly string ANIM_ATAQUE1 = "ataque1";
    private readonly string ANIM_ATAQUE2 = "ataque2";
    private readonly string ANIM_ATAQUE3 = "ataque3";
    private readonly string ANIM_ATAQUE4 = "ataque4";

    // ===== VARIÁVEIS =====
    #region Variaveis

    private string nomeAxis = "Fire1";

    /// <summary>
    /// Scales dano for the Fenda spawned by LancarEspecialCombo. For example, dano 30 with 1.5
    /// gives RoundToInt(45) = 45.
    /// </summary>
    public float multiplicadorDanoCombo = 1f;
    /// <summary>
    /// These combo step flags are mirrored into the Animator bools of the same names, and
    /// VerificarCombo leaves exactly one of them true.
    /// </summary>
    private bool ataque1;
    private bool ataque2;
    private bool ataque3;
    private bool ataque4;

    [Header("Especial Segurando")]
    public float tempoEspecialSegurando = 2f;
    /// <summary>
    /// Deducted when the charge starts and refunded by an early release or by disabling the sword
    /// mid-charge.
    /// </summary>
    public int custoEspecial = 20;
    /// <summary>
    /// Applied to the attached Explosivo's damage each time UpgradeDano runs.
    /// </summary>
    public float multiplicadorDanoEspecial = 1f;
    /// <summary>
    /// Holds how long the button has been held; it is set to -2 after a failed payment, which acts
    /// as a wait before the next attempt.
    /// </summary>
    private float timerSegurando;
    /// <summary>
    /// True from the paid start of a charge until the button is released.
    /// </summary>
    private bool segurandoEspecial;
    /// <summary>
    /// Ensures the ready feedback fires only once per charge.
    /// </summary>
    private bool feedbackEspecial;
    /// <summary>
    /// Stays armed from a full-charge release until Especial consumes it.
    /// </summary>
    private bool ativarEspecial;

    [Header("Audio")]
    public int[] clipIdSwings;
    public int clipIdEspecialCarregando;
    public int clipIdEspecialPronto = -1;

    [Header("Visual")]
    public GameObject particulasHit;
    public TrailRenderer trailRenderer;

    [Header("Screen Shake")]
    public ScreenShake hitScreenShake;
    public ScreenShake comboScreenShake;

    [Header("Especial Combo")]
    public GameObject especialCombo;

    private ParticleSystem particulas;

    private Explosivo explosivo;
    private Ultimate ultimate;
    private AudioSource somArma;
    private AudioClip clipEspecialCarregando;

    private MeshRenderer meshRenderer;
    private Material matOriginal;
    public Material matHit;
    private EZObjectPool poolHitParticles;
    /// <summary>
    /// Holds the Time.time of the last registered hit and throttles hits to one every 0.15 s.
    /// </summary>
    private float lastHit;
    #endregion

    // ===== FUNÇÕES UNITY =====
    #region FuncoesUnity

    protected override void Awake()
    {
        base.Awake();

        somArma = GetComponent<AudioSource>();
        // When the SoundManager disallows spatial audio, the sword's source plays fully 2D.
        if (!SoundManager.Instance.allowSpatialOnMobile)
        {
            somArma.spatialBlend = 0;
        }

        explosivo = GetComponent<Explosivo>();
        particulas = GetComponent<ParticleSystem>();

        meshRenderer = GetComponent<MeshRenderer>();
        // The renderer's material is cached so that EfeitoHit can restore it after swapping in
        // matHit.
        matOriginal = meshRenderer.material;

        InitPool();
    }

    public override void Init()
    {
        base.Init();

        // The explosion carries the sword owner's id, so the base AplicarEfeito owner check passes
        // on the owning client.
        explosivo.SetIdJogador(identificador.IdJogador);
        ultimate = anim.GetComponent<Ultimate>();
    }

    private void InitPool()
    {
        // Without a PlayerManager instance, no hit-particle pool is created.
        if (PlayerManager.Instance == null) return;
        poolHitParticles = EZObjectPool.CreateObjectPool(particulasHit, particulasHit.name, 10, true, true, true);
    }

    protected override void Start()
    {
        base.Start();

        clipEspecialCarregando = SoundManager.Instance.GetSFXClip(clipIdEspecialCarregando);
        // botaoMobile from the base class replaces the default axis name, so "Fire1" only applies
        // before Start.
        nomeAxis = botaoMobile;
    }

    private void Update()
    {
        // Input and timing run only on the owner; remote copies change only through the RPCs
        // below.
        if (GameManager.jogoPausado || !photonView.IsMine || !initiated) return;

        timer += Time.deltaTime;
        Mirar();
        Atacar();
    }

    // ===== FUNÇÕES =====

    [PunRPC]
    private void AtualizarAnimAtaque(bool ataque1, bool ataque2, bool ataque3, bool ataque4)
    {
        if (!initiated) return;

        // The owner forwards to Others; on remote copies IsMine is false, so the call does not
        // bounce back.
        if (!PhotonNetwork.OfflineMode && photonView.IsMine)
        {
            photonView.RPC(nameof(AtualizarAnimAtaque), RpcTarget.Others, ataque1, ataque2, ataque3, ataque4);
        }

        anim.SetBool(ANIM_ATAQUE1, ataque1);
        anim.SetBool(ANIM_ATAQUE2, ataque2);
        anim.SetBool(ANIM_ATAQUE3, ataque3);
        anim.SetBool(ANIM_ATAQUE4, ataque4);

        // Only the owner writes tempoAtaque into the Animator float of that name.
        if (photonView.IsMine) anim.SetFloat(nameof(tempoAtaque), tempoAtaque);
    }

    public override void IniciarAtaque()
    {
        estaAtacando = true;
        SoundManager.Instance.PlaySFXAt(clipIdSwings[Random.Range(0, clipIdSwings.Length)], transform.position, 1, 1, 0.15f, 1, 2);

        trailRenderer.enabled = true;
        // Clearing drops old trail points, so the new swing does not streak from the previous
        // position.
        trailRenderer.Clear();
    }

    public override void Atacar()
    {
        // Cleared every frame, so a release keeps the first step only if the press happened in the
        // same frame; steps 2 to 4 persist from the last VerificarCombo.
        ataque1 = false;

        // A negative raw axis value also counts as a press.
        if (CrossPlatformInputManager.GetButtonDown(nomeAxis) || CrossPlatformInputManager.GetAxisRaw(nomeAxis) < 0)
        {
            VerificarCombo();
        }

        if (CrossPlatformInputManager.GetButton(nomeAxis))
        {
            timerSegurando += Time.deltaTime;

            // The 0.4 s threshold separates tap combos from a hold. If payment fails,
            // timerSegurando becomes -2, so another attempt needs 2.4 s more of holding.
            if (!segurandoEspecial && timerSegurando >= 0.4f)
            {
                if (municaoInfinita || ultimate.UsarPontos(custoEspecial))
                {
                    ataque1 = false;
                    ataque2 = false;
                    ataque3 = false;
                    ataque4 = false;

                    segurandoEspecial = true;
                    estaAtacando = true;

                    SetFBSegurandoEspecial(true);
                }
                else
                {
                    timerSegurando = -2;
                    AtualizarAnimAtaque(false, false, false, false);
                }
            }
            else if (!feedbackEspecial && segurandoEspecial && timerSegurando >= tempoEspecialSegurando)
            {
                feedbackEspecial = true;
                SetFBEspecialPronto(true);
            }

            if (segurandoEspecial && !feedbackEspecial)
            {
                // Pitch climbs 0.2 per second from the 0.8 that SetFBSegurandoEspecial sets. With
                // the defaults, charging runs from 0.4 s to 2 s, ending near 1.12.
                somArma.pitch += 0.2f * Time.deltaTime;
            }
        }

        if (CrossPlatformInputManager.GetButtonUp(nomeAxis))
        {
            // A full-charge release arms the special on every client through IniciarEspecial.
            if (segurandoEspecial && timerSegurando >= tempoEspecialSegurando)
            {
                segurandoEspecial = false;
                feedbackEspecial = false;
                ativarEspecial = true;
                if (PhotonNetwork.OfflineMode) IniciarEspecial();
                else photonView.RPC(nameof(IniciarEspecial), RpcTarget.All);
            }
            else if (segurandoEspecial)
            {
                // An early release stops the charge feedback and returns the points spent.
                SetFBSegurandoEspecial(false);
                segurandoEspecial = false;
                estaAtacando = false;
                if (!municaoInfinita) ultimate.AddPontos(custoEspecial);
            }

            timerSegurando = 0;
            // Sends the current combo flags on release, mirroring them to other clients.
            AtualizarAnimAtaque(ataque1, ataque2, ataque3, ataque4);
        }
    }

    /// <summary>
    /// Reads layer 0's current state. ataque1 leads to ataque2, ataque2 to ataque3 and ataque3 to
    /// ataque4, while any other state, including ataque4, restarts at ataque1.
    /// </summary>
    private void VerificarCombo()
    {
        ataque1 = true;
        ataque2 = false;
        ataque3 = false;
        ataque4 = false;

        var stateInfo = anim.GetCurrentAnimatorStateInfo(0);

        if (stateInfo.IsName(ANIM_ATAQUE1))
        {
            ataque1 = false;
            ataque2 = true;
            ataque3 = false;
            ataque4 = false;
        }
        else if (stateInfo.IsName(ANIM_ATAQUE2))
        {
            ataque1 = false;
            ataque2 = false;
            ataque3 = true;
            ataque4 = false;
        }
        else if (stateInfo.IsName(ANIM_ATAQUE3))
        {
            ataque1 = false;
            ataque2 = false;
            ataque3 = false;
            ataque4 = true;
        }

        AtualizarAnimAtaque(ataque1, ataque2, ataque3, ataque4);
    }

    public override void FinalizarAtaque()
    {
        estaAtacando = false;

        trailRenderer.enabled = false;
    }

    public override void Especial()
    {
        trailRenderer.enabled = false;

        // An armed charged special stops the loop sound, detonates the attached Explosivo and
        // clears the armed flags and particles; otherwise the owner spawns especialCombo on all
        // clients.
        if (ativarEspecial)
        {
            somArma.loop = false;
            somArma.Stop();
            explosivo.Explodir();
            ativarEspecial = false;
            anim.SetBool("ativarEspecial", false);
            particulas.Stop();
        }
        else if (especialCombo != null && photonView.IsMine)
        {
            if (PhotonNetwork.OfflineMode) LancarEspecialCombo(transform.position, anim.transform.rotation);
            else photonView.RPC(nameof(LancarEspecialCombo), RpcTarget.All, transform.position, anim.transform.rotation);
        }
    }

    [PunRPC]
    private void LancarEspecialCombo(Vector3 posicao, Quaternion rotacao)
    {
        var fenda = Instantiate(especialCombo, posicao, rotacao);
        // The spawned object must carry a Fenda component, which receives the combo-scaled damage
        // and the owner id.
        fenda.GetComponent<Fenda>().SetDano(Mathf.RoundToInt(dano * multiplicadorDanoCombo), identificador.IdJogador);

        comboScreenShake.ShakeOnce();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!photonView.IsMine) return;

        // A hit counts only while swinging, not while charging, against an "Inimigo" tag, and at
        // least 0.15 s after the previous hit.
        if (estaAtacando && !segurandoEspecial && other.CompareTag("Inimigo") && Time.time - lastHit > 0.15f)
        {
            lastHit = Time.time;

            SoundManager.Instance.PlaySFXAt(60, transform.position, 1, 1, 0.15f, 1, 1);
            hitScreenShake.ShakeOnce();
            StartCoroutine(EfeitoHit());

            other.GetComponent<VidaInimigo>().LevarDano(dano, identificador.IdJogador);
            // Hit particles come from the pool at the trail's position.
            poolHitParticles.TryGetNextObject(trailRenderer.transform.position, Quaternion.identity);
        }
    }

    [PunRPC]
    private void SetFBSegurandoEspecial(bool ativar)
    {
        // Uses the same owner-rebroadcast pattern as AtualizarAnimAtaque.
        if (!PhotonNetwork.OfflineMode && photonView.IsMine)
        {
            photonView.RPC(nameof(SetFBSegurandoEspecial), RpcTarget.Others, ativar);
        }

        if (ativar)
        {
            anim.SetBool(ANIM_ATAQUE1, false);
            anim.SetBool(ANIM_ATAQUE2, false);
            anim.SetBool(ANIM_ATAQUE3, false);
            anim.SetBool(ANIM_ATAQUE4, false);

            trailRenderer.enabled = false;

            somArma.clip = clipEspecialCarregando;
            // Starts the charge sound at 0.8 pitch, which Atacar then raises while charging.
            somArma.pitch = 0.8f;
            somArma.loop = true;
            somArma.Play();
        }
        else
        {
            somArma.loop = false;
            somArma.Stop();
        }

        anim.SetBool("segurandoEspecial", ativar);
    }

    [PunRPC]
    private void SetFBEspecialPronto(bool ativar)
    {
        if (!PhotonNetwork.OfflineMode && photonView.IsMine)
        {
            photonView.RPC(nameof(SetFBEspecialPronto), RpcTarget.Others, ativar);
        }

        if (ativar)
        {
            particulas.Play();
            SoundManager.Instance.PlaySFXAt(clipIdEspecialPronto, transform.position, 1, 1, 0, 1, 2.5f);
        }
    }
    
    [PunRPC]
    private void IniciarEspecial()
    {
        // Runs on every client, so each copy holds the armed flag that Especial checks.
        ativarEspecial = true;
        anim.SetBool("ativarEspecial", true);
        anim.SetBool("segurandoEspecial", false);
    }

    public override void AtualizarUI()
    {
        if (!photonView.IsMine || !initiated) return;

        municaoUI.MunicaoInfinita();
    }

    public override void UpgradeDano()
    {
        base.UpgradeDano();
        
        // Rescales the explosion after the base upgrade changes dano. For example, dano 40 × 1.25
        // gives 50.
        explosivo.SetDano(Mathf.RoundToInt(dano * multiplicadorDanoEspecial), identificador.IdJogador);
    }

    IEnumerator EfeitoHit()
    {
        // Flashes the hit material for 0.05 s.
        meshRenderer.material = matHit;
        yield return new WaitForSeconds(0.05f);
        meshRenderer.material = matOriginal;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (InimigoManager.Instance != null)
            InimigoManager.Instance.ResetarAtaqueOnEnter = true;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Disabling clears all combo and charge state so that re-enabling starts fresh.
        ResetarVariaveis();
    }

    private void ResetarVariaveis()
    {
        estaAtacando = false;

        // A charge interrupted by disabling returns its points.
        if (segurandoEspecial && !municaoInfinita) ultimate.AddPontos(custoEspecial);
        segurandoEspecial = false;
        ativarEspecial = false;
        feedbackEspecial = false;
        timerSegurando = 0;

        ataque1 = false;
        ataque2 = false;
        ataque3 = false;
        ataque4 = false;

        // Animator writes are skipped until Init has run.
        if (!initiated) return;

        anim.SetBool(ANIM_ATAQUE1, ataque1);
        anim.SetBool(ANIM_ATAQUE2, ataque2);
        anim.SetBool(ANIM_ATAQUE3, ataque3);
        anim.SetBool(ANIM_ATAQUE4, ataque4);
        anim.SetBool("segurandoEspecial", segurandoEspecial);
        anim.SetBool("ativarEspecial", ativarEspecial);
        anim.SetFloat(nameof(tempoAtaque), tempoAtaque);
    }

    #endregion
}
