/*
 * Magic staff whose shots spend mana from the player's Ultimate and fire projectile prefabs.
 * ChecarInput runs each owner frame: a press attacks at once, holding past 0.4 s starts charging
 * feedback, holding to tempoEspecialSegurando readies a special, and releasing fires the special
 * or, after a shorter hold, another normal shot. TentarAtacar checks the cooldown and mana and
 * sets the animator trigger. IniciarAtaque then calls Especial or Atacar, which send LancarMagia
 * to every client so each spawns its own projectile. Feedback changes use the same pattern: a
 * direct call offline, an RPC to all online.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class Cajado : ArmaFogo
{
    [Header("Cajado")]
    public GameObject magiaProjetil;
    public int manaMagia;
    public int manaMagiaEspecial;
    public GameObject magiaEspecialProjetil;
    public GameObject efeitoSegurando, efeitoEspecialPronto;
    public float tempoEspecialSegurando = 1.5f;

    [Header("Screen Shake")]
    public ScreenShake especialScreenShake;

    public int clipIdSegurando;
    public int clipIdEspecialPronto, clipIdAtaqueEspecial;
    [Header("Audio")]
    public float pitchAtaque = 1f;

    private GameObject instanciaMagia;
    private float timerSegurando;
    /// <summary>
    /// Set by the release handler and read by TentarAtacar and IniciarAtaque. Especial clears it,
    /// and so does TentarAtacar when mana is short.
    /// </summary>
    protected bool ativarEspecial;

    private bool fbComecouSegurar, fbEspecialPronto;

    private Ultimate ultimate;

    protected AudioSource somArma;
    private AudioClip clipSegurando;

    protected Vector3 offsetJoytick = new Vector3(0, -0.5f, 0);

    protected override void Awake()
    {
        base.Awake();
        somArma = GetComponent<AudioSource>();
        if (!SoundManager.Instance.allowSpatialOnMobile)
            somArma.spatialBlend = 0f;
    }

    public override void Init()
    {
        base.Init();
        ultimate = anim.GetComponent<Ultimate>();
    }

    void Update()
    {
        // Only the owning client reads input and advances the cooldown timer, and only after Init.
        if (GameManager.jogoPausado || !photonView.IsMine || !initiated)
            return;

        timer += Time.deltaTime;
        Mirar();
        ChecarInput();
    }

    protected override void Start()
    {
        base.Start();
        clipSegurando = SoundManager.Instance.GetSFXClip(clipIdSegurando);
    }

    protected void ChecarInput()
    {
        if (CrossPlatformInputManager.GetButtonDown(botaoMobile))
            TentarAtacar();

        // While charging, the pitch rises 0.2 per second from the 0.8 set in SetFBSegurandoPUN.
        // With tempoEspecialSegurando at 1.5, charging runs from 0.4 to 1.5 s, so the pitch
        // reaches about 1.02 before the ready cue.
        if (CrossPlatformInputManager.GetButton(botaoMobile))
        {
            timerSegurando += Time.deltaTime;
            if(!fbComecouSegurar && timerSegurando > 0.4f)
            {
                fbComecouSegurar = true;
                SetFBSegurandoEspecial(true);
            }
            if(!fbEspecialPronto && timerSegurando >= tempoEspecialSegurando)
            {
                fbEspecialPronto = true;
                SetFBEspecialPronto(true);
            }
            // Se estiver segurando e não chegar em 100% ainda
            if(fbComecouSegurar && !fbEspecialPronto)
                somArma.pitch += (0.2f * Time.deltaTime);
        }

        // On release, a hold that reached tempoEspecialSegurando fires the special, and a hold
        // past 0.4 s fires a normal shot. A shorter tap already fired on the press, so it adds
        // nothing. The counters then reset for the next hold.
        if (CrossPlatformInputManager.GetButtonUp(botaoMobile))
        {
            if(fbComecouSegurar)
                SetFBSegurandoEspecial(false);

            if (timerSegurando >= tempoEspecialSegurando)
            {
                SetFBEspecialPronto(false);
                ativarEspecial = true;
                TentarAtacar();
            }
            else if(fbComecouSegurar)
                TentarAtacar();

            timerSegurando = 0;
            fbComecouSegurar = false;
            fbEspecialPronto = false;
        }
    }

    public override void TentarAtacar()
    {
        // The timer resets even when UsarPontos refuses, so a failed attempt for lack of mana also
        // restarts the cooldown.
        if (timer >= tempoAtaque && Time.timeScale != 0)
        {
            if (!municaoInfinita)
            {
                if (!ativarEspecial && ultimate.UsarPontos(manaMagia))
                    anim.SetTrigger("atacar");
                else if (ativarEspecial && ultimate.UsarPontos(manaMagiaEspecial))
                    anim.SetTrigger("atacar");
                else
                    ativarEspecial = false;
            }
            else
                anim.SetTrigger("atacar");

            timer = 0;
        }
    }

    public override void IniciarAtaque()
    {
        if (!photonView.IsMine)
            return;

        // Runs only on the owner; remote copies get the result through the LancarMagia RPC.
        if (ativarEspecial)
            Especial();
        else
            Atacar();
    }

    public override void Atacar()
    {
        estaAtacando = true;
        // Scales animation playback to the cooldown: a tempoAtaque of 0.5 gives an attackSpeed of
        // 2.
        anim.SetFloat("attackSpeed", 1f / tempoAtaque);
        Vector3 origem = ControleManager.usandoJoystick ? transform.position + offsetJoytick : transform.position;
        // The online RPC targets All, including the sender, so the owner also spawns its
        // projectile through it.
        if (PhotonNetwork.OfflineMode)
            LancarMagia(false, origem, ataqueRay.direction);
        else
            photonView.RPC("LancarMagia", RpcTarget.All, false, origem, ataqueRay.direction);
        estaAtacando = false;
    }

    public override void Especial()
    {
        estaAtacando = true;
        ativarEspecial = false;
        Vector3 origem = ControleManager.usandoJoystick ? transform.position + offsetJoytick : transform.position;
        if (PhotonNetwork.OfflineMode)
            LancarMagia(true, origem, ataqueRay.direction);
        else
            photonView.RPC("LancarMagia", RpcTarget.All, true, origem, ataqueRay.direction);
        estaAtacando = false;
    }

    [PunRPC]
    protected void LancarMagia(bool especial, Vector3 origem, Vector3 direcao)
    {
        // The owner's animator was already triggered in TentarAtacar, so only remote copies
        // trigger it here.
        bool meuCajado = photonView.IsMine;
        if (!meuCajado)
            anim.SetTrigger("atacar");  // Apenas pra evitar do PUN não executar isso (aparentemente funcionava mas ficava confuso)
        if (especial)
        {
            SoundManager.Instance.PlaySFXAt(clipIdAtaqueEspecial, origem, clipVolume, pitchAtaque, 0.1f, 1f, 1.5f);
            if(meuCajado) especialScreenShake.ShakeOnce();
            // Instantiate is local, so each client makes its own projectile. Each one is given the
            // damage, the player's animator transform and the player id.
            instanciaMagia = Instantiate(magiaEspecialProjetil, origem, Quaternion.LookRotation(direcao));
        }
        else
        {
            SoundManager.Instance.PlaySFXAt(clipIdAtaque, origem, clipVolume, pitchAtaque, 0.1f, 1f, 1f);
            if(meuCajado) tiroScreenShake.ShakeOnce();
            instanciaMagia = Instantiate(magiaProjetil, origem, Quaternion.LookRotation(direcao));
        }
        instanciaMagia.GetComponent<Projetil>().SetDano(dano, anim.transform, identificador.IdJogador);
    }

    public override void MunicaoMaxima()
    {
        // Grants 20 mana points instead of ammo, and only while the staff is enabled.
        if(enabled)
            ultimate.AddPontos(20);
    }

    public override void AtualizarUI()
    {
        if (!photonView.IsMine || !initiated)
            return;

        if (municaoInfinita)
            municaoUI.MunicaoInfinita();
        else
            municaoUI.MunicaoMana();
    }

    private void SetFBSegurandoEspecial(bool ativar)
    {
        if (PhotonNetwork.OfflineMode)
            SetFBSegurandoPUN(ativar);
        else
            photonView.RPC("SetFBSegurandoPUN", RpcTarget.All, ativar);
    }

    [PunRPC]
    protected void SetFBSegurandoPUN(bool ativar)
    {
        // Looping follows the flag, so the charging clip repeats until feedback is turned off.
        somArma.loop = ativar;
        if (ativar)
        {
            somArma.clip = clipSegurando;
            somArma.pitch = 0.8f;   // Como o som vai a crescente, começa baixo
            somArma.Play();
        }
        else
        {
            somArma.Stop();
            somArma.pitch = 1;  // Se não voltasse pra 1, os outros sons do cajado ficariam mais graves
        }
        efeitoSegurando.SetActive(ativar);
    }

    private void SetFBEspecialPronto(bool ativar)
    {
        if (PhotonNetwork.OfflineMode)
            SetFBProntoPUN(ativar);
        else
            photonView.RPC("SetFBProntoPUN", RpcTarget.All, ativar);
    }

    [PunRPC]
    protected void SetFBProntoPUN(bool ativar)
    {
        if(ativar)
        {
            SoundManager.Instance.PlaySFXAt(clipIdEspecialPronto, transform.position, 1, 1, 0, 1, 2);
            // Once ready, the charging effect is replaced by the ready effect.
            efeitoSegurando.SetActive(false);
        }
        efeitoEspecialPronto.SetActive(ativar);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Disabling mid-charge clears the feedback on all clients and resets the counters, so the
        // next enable starts a fresh hold.
        SetFBSegurandoEspecial(false);
        SetFBEspecialPronto(false);
        timerSegurando = 0;
        fbComecouSegurar = false;
        fbEspecialPronto = false;
    }
}
