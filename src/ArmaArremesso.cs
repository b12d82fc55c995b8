/*
 * Throwable weapon driven by the mobile button. Pressing goes through TentarAtacar and spawns a
 * held copy of armamento on every client. Holding raises a power factor from 1 to 4 and shows it
 * on a slider. Releasing throws the held copy on every client with force scaled by that factor.
 * The held copy is a plain local instance on each client; only its release pose and force are sent
 * over the network.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class ArmaArremesso : Arma
{
    [Header("Arremesso")]
    [Tooltip("Arma que sera arremessada. Precisa ser do tipo 'Explosivo'")]
    public GameObject armamento;
    /// <summary>
    /// Non-null while an object is in hand, between IniciarAtaque and Arremessar; Update uses it to
    /// decide whether hold and release apply.
    /// </summary>
    GameObject armamentoInstancia;

    Rigidbody rigArmamento;
    Collider colArmamento;
    Explosivo expArmamento;

    GameObject forcaUI;
    Slider forcaSlider;

    public float forca = 60;
    public float multiplicador = 4;

    [Header("Audio")]
    public int clipIdAtaque = 21;

    /// <summary>
    /// Throw power factor in the range 1 to 4, reset to 1 after a throw or when the weapon is
    /// disabled.
    /// </summary>
    float tempoPressionado = 1;

    protected override void Awake()
    {
        base.Awake();

        // Runs before Arma.Start stores danoInicial, so UpgradeDano steps by the explosive's
        // damage.
        dano = armamento.GetComponent<Explosivo>().danoExplosao;
    }

    public override void Init()
    {
        base.Init();

        if (!photonView.IsMine)
        {
            return;
        }

        int jogadorId = identificador.IdJogadorRef;
        // Uses a fixed HUD path under the player's inventory, the third weapon slot.
        forcaUI = GameObject.FindGameObjectWithTag(jogadorId + "_Inventario").transform
            .Find("Armas/SlotArma03/ForcaUI").gameObject;
        forcaSlider = forcaUI.GetComponentInChildren<Slider>();

        AtivarUI(false);
    }

    private void Update()
    {
        if (GameManager.jogoPausado || !photonView.IsMine || !initiated)
        {
            return;
        }

        timer += Time.deltaTime;

        Mirar();

        if (CrossPlatformInputManager.GetButtonDown(botaoMobile))
        {
            TentarAtacar();
        }

        if (armamentoInstancia != null && CrossPlatformInputManager.GetButton(botaoMobile))
        {
            // Example: holding for 1.5 s gives 2.5; it reaches the cap of 4 after 3 s.
            tempoPressionado = Mathf.Clamp(tempoPressionado + Time.deltaTime, 1, 4);
            forcaSlider.value = tempoPressionado;
        }

        if (armamentoInstancia != null && CrossPlatformInputManager.GetButtonUp(botaoMobile))
        {
            Atacar();
        }
    }

    public override void IniciarAtaque()
    {
        if (PhotonNetwork.OfflineMode)
        {
            InstanciarObjeto();
        }
        else
        {
            // RpcTarget.All includes the owner, so every client, this one too, creates its own
            // held copy.
            photonView.RPC(nameof(InstanciarObjeto), RpcTarget.All);
        }

        AtivarUI(true);
    }

    [PunRPC]
    void InstanciarObjeto()
    {
        armamentoInstancia = Instantiate(armamento, transform.position, transform.rotation);
        rigArmamento = armamentoInstancia.GetComponent<Rigidbody>();
        colArmamento = armamentoInstancia.GetComponent<Collider>();
        expArmamento = armamentoInstancia.GetComponent<Explosivo>();

        expArmamento.SetDano(dano, identificador.IdJogador);

        // While held, it has no physics and no collider, so it just follows the weapon.
        rigArmamento.isKinematic = true;
        colArmamento.enabled = false;
        armamentoInstancia.transform.SetParent(transform);
        armamentoInstancia.transform.rotation = armamentoInstancia.transform.parent.rotation;
        armamentoInstancia.transform.localRotation = Quaternion.identity;
        armamentoInstancia.transform.localPosition = Vector3.zero;
    }

    public override void Atacar()
    {
        if (armamentoInstancia == null)
        {
            return;
        }

        Vector3 up = anim.transform.up;
        // Two parts up to one part forward, normalised: about 63° above the facing if the two axes
        // are perpendicular. With the defaults and a factor of 2.5 the force is 60 × 4 × 2.5 =
        // 600.
        Vector3 dir = up + up + anim.transform.forward;
        Vector3 forcaArremesso = dir.normalized * forca * multiplicador * tempoPressionado;

        if (PhotonNetwork.OfflineMode)
        {
            Arremessar(armamentoInstancia.transform.position, armamentoInstancia.transform.rotation, forcaArremesso);
        }
        else
        {
            // The owner's held pose is sent so every client releases its copy from the same spot.
            photonView.RPC(nameof(Arremessar), RpcTarget.All, armamentoInstancia.transform.position,
                armamentoInstancia.transform.rotation, forcaArremesso);
        }
    }

    [PunRPC]
    private void Arremessar(Vector3 posicao, Quaternion rotacao, Vector3 forcaArremesso)
    {
        anim.SetTrigger("atirar");
        SoundManager.Instance.PlaySFXAt(clipIdAtaque, transform.position, 1f, 1f, 0.1f, 1f, 1f);

        armamentoInstancia.transform.position = posicao;
        armamentoInstancia.transform.rotation = rotacao;
        armamentoInstancia.transform.SetParent(null);

        rigArmamento.isKinematic = false;
        colArmamento.enabled = true;
        rigArmamento.AddForce(forcaArremesso);

        // Clearing the reference stops Update from treating the button as hold or release.
        armamentoInstancia = null;

        if (photonView.IsMine)
        {
            tempoPressionado = 1;
            AtivarUI(false);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Disabled while holding: the held copy is destroyed and its round is put back into
        // municaoAtual.
        if (armamentoInstancia != null)
        {
            Destroy(armamentoInstancia);
            municaoAtual++;
        }

        armamentoInstancia = null;
        tempoPressionado = 1;

        if (!photonView.IsMine)
        {
            return;
        }

        AtivarUI(false);
    }

    void AtivarUI(bool ativar)
    {
        if (forcaUI != null)
        {
            // Scaling to zero hides the slider without deactivating it; the value is reset on each
            // toggle.
            Vector3 scale = ativar ? Vector3.one : Vector3.zero;
            forcaSlider.value = 0;
            forcaUI.transform.localScale = scale;
        }
    }

    public override void FinalizarAtaque()
    {
    }

    public override void Especial()
    {
    }
}
