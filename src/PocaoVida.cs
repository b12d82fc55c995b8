/*
 * A pickup that, besides the base points, restores quantidade health through the collector's
 * VidaJogador.
 */
using UnityEngine;

public class PocaoVida : Loot
{
    [Tooltip("Quantidade de vida recuperada")]
    public int quantidade = 10;

    public override void ColetarLoot(GameObject jogador)
    {
        base.ColetarLoot(jogador);
        jogador.GetComponent<VidaJogador>().RecuperarVida(quantidade);  
    }
}
