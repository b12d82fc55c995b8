/*
 * Consumable whose Consumir restores quantidade health through the player's VidaJogador on each
 * client that runs it.
 */
using UnityEngine;
using Photon.Pun;

public class ConsumivelVida : Consumivel
{
    [Header("Recuperacao")]
    public int quantidade;
    private VidaJogador vidaJogador;

    public override void Init()
    {
        base.Init();
        vidaJogador = anim.GetComponent<VidaJogador>();
    }

    [PunRPC]
    public override void Consumir()
    {
        vidaJogador.RecuperarVida(quantidade);
    }
}
