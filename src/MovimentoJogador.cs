/*
 * Moves, turns and animates a player's Rigidbody from input axes, runs a timed dash, and keeps its
 * speed stat, speed buffs and HUD text in step. Update only records the dash press. FixedUpdate
 * runs on the owning client only: it reads the axes, turns toward the stick unless auto-aim is
 * set, and then either walks the body with MovePosition or starts or ends a dash by setting its
 * velocity. Speed changes arrive through PowerUp, which the owner forwards to other clients, and
 * through a flat or timed multiplier; each of these also rescales the walk animation speed.
 */
using UnityEngine;
using UnityEngine.UI;
using EZCameraShake;
using Photon.Pun;
using UnityStandardAssets.CrossPlatformInput;
using System.Collections;
using UnityEngine.Analytics;

public class MovimentoJogador : MonoBehaviour
{
    /// <summary>
    /// Base walk speed in units per second. The HUD shows it times ten, so 6 displays as 60, and
    /// speedAnim is this value over five, 1.2 for 6.
    /// </summary>
    public float velocidade = 6f;

    [HideInInspector]
    public int upgradesVelocidade;

    private Vector3 movimento;
    public bool dashHabilitado;

    private bool isDashing;
    private float timerDash;
    /// <summary>
    /// Maximum length of the mouse ray cast against the ground layer.
    /// </summary>
    private float camRayDistancia = 150f;

    /// <summary>
    /// Both are measured in seconds by timerDash. A dash lasts until the timer passes 0.1, and a
    /// new dash needs the timer at 1 or more. Because the timer is reset when a dash ends, the
    /// cooldown counts from that moment.
    /// </summary>
    private float duracaoDash = 0.1f;
    private float cooldownDash = 1f;

    private bool atirarParado;

    /// <summary>
    /// Scales walking only; the dash always uses a fixed speed of 30.
    /// </summary>
    private float multiplicadorVelocidade = 1f;
    public GameObject particulasUpgrade;

    private Rigidbody rigidbodyJogador;
    private IdentificadorPlayer identificador;
    private Animator animatorPlayer;

    private int mascaraChao;

    private string sBotaoDash;
    private bool dashPressionado;
    /// <summary>
    /// True while the timed multiplier coroutine runs; further timed requests are ignored until it
    /// ends.
    /// </summary>
    private bool efeitoMultiplicador;
    private GameObject efeitoInstancia;

    private float speedAnim = 1f;
    private Camera cam;
    private bool miraAutomatica;
    /// <summary>
    /// Stick magnitude at or below which the facing is left unchanged.
    /// </summary>
    private float deadzone = 0.25f;
    private Vector2 ultimaMira = Vector2.zero;

    private Text txtInfoVelocidade;
    private string sAxisHorizontal = "Horizontal";
    private string sAxisVertical = "Vertical";

    private string sAnimIdle = "idle";
    private string sAnimSpeed = "speed";


    public GameObject sombraMobile;
    private PhotonView photonView;   

    void Awake()
    {
        rigidbodyJogador = GetComponent<Rigidbody>();
        mascaraChao = LayerMask.GetMask("Chao");
        animatorPlayer = GetComponent<Animator>();
        if (identificador == null) {
            identificador = GetComponent<IdentificadorPlayer>();    
        }
        cam = Camera.main;
        photonView = GetComponent<PhotonView>();
    }

    /// <summary>
    /// Online, the owning client always uses slot 1 for its input axes and HUD, whatever its
    /// IdJogador; offline each local player keeps its own id. Slot 1 moves with the plain axes,
    /// the others with their id's ("2_Horizontal").
    /// </summary>
    private void SetReferenciasIdentificador() {
        int i = identificador.IdJogador;
        if (!PhotonNetwork.OfflineMode)
        {
            if (photonView.IsMine)
            {
                i = 1;
            }
        }

        if (photonView.IsMine) {
            // The owner's HUD panel is found by tag, for example "1_PlayerStats" online, and it
            // must have a "Velocidade/VelocidadeText" child.
            Transform tPlayerStats = GameObject.FindGameObjectWithTag(i + "_PlayerStats").transform;
            txtInfoVelocidade = tPlayerStats.Find("Velocidade/VelocidadeText").GetComponent<Text>();
        }
        // The button name follows the same slot, for example "2_Dash" for local player 2.
        sBotaoDash = i + "_Dash";
        if (i != 1)
        {
            sAxisHorizontal = i + "_" + sAxisHorizontal;
            sAxisVertical = i + "_" + sAxisVertical;
        }
    }

    void Start()
    {
        SetReferenciasIdentificador();
        // Starting the timer at the cooldown lets the first dash happen at once.
        timerDash = cooldownDash;
        speedAnim = velocidade / 5f;
        AtualizarUIVelocidade();
    }

    void Update()
    {
        // The press is kept until the next physics step, which a frame may not run.
        if (!GameManager.jogoPausado && CrossPlatformInputManager.GetButtonDown(sBotaoDash))
            dashPressionado = true;
    }

    void FixedUpdate()
    {
        if (GameManager.jogoPausado) { return; }
        // Remote copies skip all input and physics here.
        if (!photonView.IsMine) { return; }

        float h = 0f;
        float v = 0f;

        if (dashHabilitado || isDashing)
        {
            // The timer measures both the cooldown and the dash length. It advances while dashing
            // is enabled, and while a dash lasts, so a dash begun before it is disabled still ends.
            timerDash += Time.deltaTime;
        }
        
        h = CrossPlatformInputManager.GetAxisRaw(sAxisHorizontal);
        v = CrossPlatformInputManager.GetAxisRaw(sAxisVertical);
        // With auto-aim set, stick input does not turn the player.
        if (!miraAutomatica) VirarJoystick(h, v);

        if (!isDashing)
        {
            Movimentar(h, v);
            // The press comes from Update, so one on a frame that runs no physics step is not missed.
            if (dashHabilitado && dashPressionado && timerDash >= cooldownDash)
            {
                isDashing = true;
                timerDash = 0f;
                if (h != 0f || v != 0f)
                {
                    movimento = new Vector3(h, 0f, v);
                }
                else
                {
                    // With no input, the dash goes where the player faces.
                    movimento = transform.forward;
                }
                Dash();   
            }
        }else if (timerDash > duracaoDash) {
            // Zeroing the velocity stops the body instead of letting it slide on. Resetting the
            // timer makes the cooldown count from here.
            isDashing = false;
            rigidbodyJogador.velocity = Vector3.zero;
            timerDash = 0f;
        }
        // The flag is cleared every step, so a press made during the cooldown or during a dash is
        // dropped rather than queued.
        dashPressionado = false;
    }

    private void Dash()
    {
        SoundManager.Instance.PlaySFXAt(27, transform.position, 1f, 1f, 0.1f, 1f, 4f);
        // Example: input (1, 0, 1) normalizes to about (0.71, 0, 0.71), giving a velocity near
        // (21.2, 0, 21.2). At a 0.02 s step that velocity holds for about five or six steps before
        // FixedUpdate zeroes it.
        movimento = movimento.normalized * 30;
        rigidbodyJogador.velocity = movimento;

        if (!PhotonNetwork.OfflineMode)
        {
            // Remote copies only play the sound; FixedUpdate returns early on them, so they never
            // move the body here.
            photonView.RPC("DashPUN", RpcTarget.Others);
        }
    }

    [PunRPC]
    private void DashPUN() {
        SoundManager.Instance.PlaySFXAt(27, transform.position, 1f, 1f, 0.1f, 1f, 4f);
    }

    void Movimentar(float h, float v)
    {
        if (h == 0f && v == 0f)
        {
            animatorPlayer.SetBool(sAnimIdle, true);
        }else{
            animatorPlayer.SetBool(sAnimIdle, false);
            // The sign is taken from movimento as left by the previous step, before it is replaced
            // below. Moving along the facing gives +speedAnim and moving against it gives
            // -speedAnim.
            animatorPlayer.SetFloat(sAnimSpeed, Mathf.Sign(Vector3.Dot(transform.forward, movimento)) * speedAnim);
            movimento = new Vector3(h, 0f, v);
            // Per-step displacement: 6 × 1 × 0.02 = 0.12 units at a 0.02 s physics step.
            movimento = movimento.normalized * velocidade * multiplicadorVelocidade * Time.deltaTime;
            rigidbodyJogador.MovePosition(transform.position + movimento);
        }
        
    }

    void Virar()
    {
        Vector3 posicaoMouse = Input.mousePosition;

        Ray raio = cam.ScreenPointToRay(posicaoMouse);
        RaycastHit hitInfo;

        // Turns at once to face the ground point under the cursor; a ray that misses leaves the
        // rotation unchanged.
        if (Physics.Raycast(raio, out hitInfo, camRayDistancia, mascaraChao))
        {
            Vector3 direcaoTirador = hitInfo.point - transform.position;
            // Flattening y keeps the player upright when the hit point is above or below it.
            direcaoTirador.y = 0;

            Quaternion novaRotacao = Quaternion.LookRotation(direcaoTirador);
            rigidbodyJogador.MoveRotation(novaRotacao);
        }
    }

    public void Virar(Vector3 posicaoAlvo) {
        Vector3 direcaoTirador = posicaoAlvo - transform.position;
        direcaoTirador.y = 0;
        Quaternion novaRotacao = Quaternion.LookRotation(direcaoTirador);
        // Each call turns 20 × deltaTime of the way, which is 0.4 at a 0.02 s step, so the turn
        // eases in over a few calls.
        rigidbodyJogador.MoveRotation(Quaternion.Slerp(rigidbodyJogador.rotation, novaRotacao, 20f * Time.deltaTime));
    }

    void VirarJoystick(float x, float y)
    {  
        Vector2 rot = new Vector2(x, y);

        // For example, a stick reading of (0.2, 0.1) has a magnitude of about 0.22 and is ignored.
        if (rot.magnitude > deadzone)
        {
            ultimaMira.x = x;
            ultimaMira.y = y;
            // Atan2(x, y) measures yaw from +z toward +x: stick (1, 0) gives 90° and (0, 1) gives
            // 0°. The other two Euler angles are kept.
            Quaternion rotation = Quaternion.Euler(transform.eulerAngles.x, Mathf.Atan2(x, y) * Mathf.Rad2Deg, transform.eulerAngles.z);
            rigidbodyJogador.MoveRotation(Quaternion.Slerp(rigidbodyJogador.rotation, rotation, 20f * Time.deltaTime));
        }

    }

    public void SetMiraAutomatica(bool miraAutomatica)
    {
        this.miraAutomatica = miraAutomatica;
    }

    [PunRPC]
    public void PowerUp(float velocidadeAdicional)
    {
        // Only the owner forwards the RPC, so copies that receive it apply it without sending it
        // on. Example: 6 plus 0.5 gives 6.5, speedAnim 1.3 and HUD text "65".
        if (!PhotonNetwork.OfflineMode && photonView.IsMine)
        {
            photonView.RPC("PowerUp", RpcTarget.Others, velocidadeAdicional);
        }
        velocidade += velocidadeAdicional;
        speedAnim = velocidade / 5f;
        if (photonView.IsMine)
        {
            particulasUpgrade.SetActive(true);
            AtualizarUIVelocidade();
        }
        

    }

    public void SetMultiplicadorVelocidade(float multiplicador)
    {
        // Overwrites any multiplier, including one set by the timed effect; when that effect ends
        // it still resets the multiplier to 1.
        multiplicadorVelocidade = multiplicador;
    }

    public void SetMultiplicadorTemporario(float multiplicador, float tempo, GameObject efeito)
    {
        if (!efeitoMultiplicador)
        {
            // A request made while an effect is active is dropped; it neither stacks with nor
            // extends the current one.
            StartCoroutine(EfeitoMultiplicadorTemporario(multiplicador, tempo, efeito));
        }
    }

    private IEnumerator EfeitoMultiplicadorTemporario(float multiplicador, float tempo, GameObject efeito)
    {
        efeitoMultiplicador = true;
        multiplicadorVelocidade = multiplicador;
        // For example, velocidade 6 with multiplier 1.5 gives speedAnim 1.8.
        speedAnim = (velocidade * multiplicador) / 5f;
        // The effect is parented to the player so that it follows it, and it is destroyed when the
        // time ends.
        efeitoInstancia = Instantiate(efeito, transform.position, efeito.transform.rotation, transform);
        yield return new WaitForSeconds(tempo);
        speedAnim = velocidade / 5f;
        multiplicadorVelocidade = 1f;
        Destroy(efeitoInstancia);
        efeitoMultiplicador = false;
    }

    void AtualizarUIVelocidade() {
        if (!photonView.IsMine) return;
        txtInfoVelocidade.text = ((velocidade * 10f).ToString());
    }

    void OnDisable()
    {
        // The shadow object follows this component's enabled state, so disabling movement, as the
        // ultimates do, hides the shadow too.
        sombraMobile.SetActive(false);
        // Deactivating the object stops the temporary effect's coroutine, so its end is applied here.
        if (efeitoMultiplicador && !gameObject.activeInHierarchy)
        {
            speedAnim = velocidade / 5f;
            multiplicadorVelocidade = 1f;
            Destroy(efeitoInstancia);
            efeitoMultiplicador = false;
        }
    }

    void OnEnable()
    {
        sombraMobile.SetActive(true);    
    }

}
