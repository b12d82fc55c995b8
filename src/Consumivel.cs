/*
 * Base for single-use items held as weapons. The owner's button press goes through TentarAtacar,
 * and Atacar plays a use sound and runs the subclass's Consumir on every client. When municaoAtual
 * is 0 after use, removal from the inventory is scheduled half a second later, also on every
 * client. Ammo refills, infinite ammo, specials and attack finishing do nothing.
 */
using Photon.Pun;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public abstract class Consumivel : Arma
{
    private Inventario inventario;

    public override void Init()
    {
        base.Init();
        inventario = anim.GetComponent<Inventario>();
    }

    void Update()
    {
        if (GameManager.jogoPausado || !photonView.IsMine || !initiated)
            return;

        timer += Time.deltaTime;

        if (CrossPlatformInputManager.GetButtonDown(botaoMobile))
            TentarAtacar();
    }

    public override void IniciarAtaque()
    {
        Atacar();
    }

    public override void Atacar()
    {
        estaAtacando = true;
        SoundManager.Instance.PlaySFXAt(22, transform.position, 1, 1, 0.1f, 1, 3);
        // Usa o consumivel
        if (PhotonNetwork.OfflineMode)
            Consumir();
        else
            photonView.RPC("Consumir", RpcTarget.All);

        // estaAtacando stays set until RemoverPUN clears it during removal.
        if (municaoAtual == 0)
            Invoke(nameof(Remover), 0.5f);
        else
            estaAtacando = false;
    }

    public override void MunicaoMaxima()
    {
    }

    /// <summary>
    /// Ignores the argument; infinite use is always off.
    /// </summary>
    public override void SetMunicaoInfinita(bool municaoInfinita)
    {
        this.municaoInfinita = false;
    }

    private void Remover()
    {
        if (PhotonNetwork.OfflineMode)
            RemoverPUN();
        else
            photonView.RPC("RemoverPUN", RpcTarget.All);
    }

    [PunRPC]
    protected void RemoverPUN()
    {
        estaAtacando = false;
        inventario.RemoverArmaAtual();
    }

    public abstract void Consumir();

    public override void Especial()
    {
    }

    public override void FinalizarAtaque()
    {
    }
}
