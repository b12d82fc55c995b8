/*
 * Projectile gun whose attack is timed by animation. IniciarAtaque plays "atacar" at
 * velocidadeAnimacao, marks estaAtacando and sends the aim direction to other clients. Atacar
 * spawns projetil locally along ataqueRay. FinalizarAtaque clears estaAtacando so TentarAtacar can
 * fire again.
 */
using Photon.Pun;
using UnityEngine;

public class ArmaProjetil : ArmaFogo
{
    [Header("Projetil")]
    public GameObject projetil;
    GameObject projetilInstancia;

    public float velocidadeAnimacao = 1f;

    public override void IniciarAtaque()
    {
        anim.SetFloat("tempoAtaque", velocidadeAnimacao);
        anim.SetTrigger("atacar");
        estaAtacando = true;

        if (!PhotonNetwork.OfflineMode)
        {
            // Remote copies skip Update and never run Mirar, so the owner's aim direction is sent
            // for their projectile.
            photonView.RPC(nameof(IniciarAtaquePUN), RpcTarget.Others, velocidadeAnimacao, ataqueRay.direction);
        }
    }

    [PunRPC]
    void IniciarAtaquePUN(float velocidadeAnimacao, Vector3 ataqueDirection)
    {
        ataqueRay.direction = ataqueDirection;
        anim.SetFloat("tempoAtaque", velocidadeAnimacao);
        anim.SetTrigger("atacar");
        estaAtacando = true;
    }

    public override void Atacar()
    {
        if (photonView.IsMine)
        {
            tiroScreenShake.ShakeOnce();
        }

        SoundManager.Instance.PlaySFXAt(clipIdAtaque, transform.position, clipVolume, 1f, 0.1f, 1f, 1.5f);
        projetilInstancia = Instantiate(projetil, transform.position, Quaternion.LookRotation(ataqueRay.direction));
        projetilInstancia.GetComponent<Projetil>().SetDano(dano, anim.transform, identificador.IdJogador);
    }

    public override void FinalizarAtaque()
    {
        estaAtacando = false;
    }

    public override void AjustarTempoAtaque(float tempo)
    {
        // Example: tempo 0.2 lowers the cooldown by 0.05 and raises animation speed by 0.2; this
        // override applies no 0.074 floor.
        tempoAtaque -= tempo / 4f;
        velocidadeAnimacao += tempo;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (InimigoManager.Instance != null)
        {
            // Enabling this weapon sets ResetarAtaqueOnEnter to false, if InimigoManager exists.
            InimigoManager.Instance.ResetarAtaqueOnEnter = false;
        }
    }
}
