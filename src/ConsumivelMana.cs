/*
 * Consumable whose Consumir adds quantidade points to the player's Ultimate on each client that
 * runs it.
 */
using UnityEngine;
using Photon.Pun;

public class ConsumivelMana : Consumivel
{
    [Header("Recuperacao")]
    public int quantidade;
    private Ultimate ultimateJogador;

    public override void Init()
    {
        base.Init();
        ultimateJogador = anim.GetComponent<Ultimate>();
    }

    [PunRPC]
    public override void Consumir()
    {
        ultimateJogador.AddPontos(quantidade);
    }
}
