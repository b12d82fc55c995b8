/*
 * Coin loot: after the base pickup handling, it adds moedas (5 by default) to the match balance.
 */
using UnityEngine;

public class Dinheiro : Loot
{
    [Tooltip("Moedas recebidas ao coletar")]
    public int moedas = 5;

    public override void ColetarLoot(GameObject jogador)
    {
        base.ColetarLoot(jogador);

        MoedaManager.Instance.AddSaldoPartida(moedas);
    }
}
