/*
 * A pickup that, besides the base points, adds quantidade to the collector's Ultimate through
 * AddPontos.
 */
using UnityEngine;

public class PocaoMana : Loot
{
    [Tooltip("Quantidade de mana recuperada")]
    public int quantidade = 10;

    public override void ColetarLoot(GameObject jogador)
    {
        base.ColetarLoot(jogador);
        jogador.GetComponent<Ultimate>().AddPontos(quantidade);
    }

}
