/*
 * Ultimate that spins the player in place and throws a stream of daggers. Using it sends an RPC to
 * every client, and each client plays the sound, grants invincibility and runs the same coroutine.
 * The coroutine switches off movement and the inventory and sets the animator's ultimate flag.
 * Daggers then spawn at fixed intervals while Update spins the body, after which everything is
 * restored and the effects are removed.
 */
using System.Collections;
using Photon.Pun;
using UnityEngine;

public class UltimateGuerreira : Ultimate
{
    [Header("Ultimate")]
    public GameObject adaga;
    public int totalAdagas = 20;
    public float delayArremesso = 0.1f;
    public Vector3 offsetInstancia = new Vector3(0f, 1.4f, 0.5f);

    private Inventario inventario;
    private MovimentoJogador movimento;
    private Animator anim;
    private Rigidbody rb;
    private bool girando;
    private Vector3 rotacao = new Vector3(0f, 360f, 0f);

    protected override void Awake()
    {
        base.Awake();
        inventario = GetComponent<Inventario>();
        movimento = GetComponent<MovimentoJogador>();
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        if (GameManager.jogoPausado) { return; }
        if (photonView.IsMine) {
            AtualizarUI();  
            ChecarInput();
        }

        if (girando) {
            // (0, 360, 0) × deltaTime × 4 is 1440° per second, four turns a second; at 60 fps each
            // frame adds 24°.
            Quaternion rotation = Quaternion.Euler(rotacao * Time.deltaTime * 4);
            rb.MoveRotation(rb.rotation * rotation);
        }
    }

    public override void UsarUltimate() {
        base.UsarUltimate();
        if (PhotonNetwork.OfflineMode)
        {
            UsarUltimatePUN();
        }else{
            photonView.RPC("UsarUltimatePUN", RpcTarget.All);
        }
    }

    [PunRPC]
    void UsarUltimatePUN()
    {
        SoundManager.Instance.PlaySFX(clipIdUltimate, 0.4f, 1f, 0f);
        // With 20 daggers 0.1 s apart, invincibility lasts 0.1 × 20 + 4 = 6 s, covering the 2 s of
        // throws.
        vidaJogador.FicarInvensivel((delayArremesso * totalAdagas) + 4);
        StartCoroutine(AtivarUltimate());
    }

    IEnumerator AtivarUltimate() {

        AtivarEfeitos(true);
        // Disabling MovimentoJogador runs its OnDisable, which hides the mobile shadow until
        // movement is enabled again below.
        movimento.enabled = false;
        inventario.DesabilitarInventario();
        anim.SetBool("usandoUltimate", true);
        if (!photonView.IsMine) {
            // Remote copies pause synced movement while the spin is applied locally.
            GetComponent<Photon.Pun.UtilityScripts.SmoothSyncMovement>().enabled = false;
        }
        
        girando = true;
        var restante = totalAdagas;
        while (restante > 0) {
            // The offset is added in world axes, and each dagger is aimed along the current
            // facing, which the spin keeps changing.
            Instantiate(adaga, transform.position + offsetInstancia, Quaternion.LookRotation(transform.forward));
            SoundManager.Instance.PlaySFXAt(54, transform.position, 1f, 1f, 0.1f, 1f, 1f);
            restante--;
            yield return new WaitForSeconds(delayArremesso);
        }
        girando = false;
        
        if (!photonView.IsMine)
        {
            GetComponent<Photon.Pun.UtilityScripts.SmoothSyncMovement>().enabled = true;
        }
        anim.SetBool("usandoUltimate", false);
        inventario.HabilitarInventario();
        movimento.enabled = true;
        // Resets any speed multiplier to 1 after the ultimate.
        movimento.SetMultiplicadorVelocidade(1f);
        AtivarEfeitos(false);
    }

}
