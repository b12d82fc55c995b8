/*
 * Ammo box loot: after the base pickup handling, it refills the collector's ammunition through its
 * Inventario.
 */
using UnityEngine;

public class CaixaMunicao : Loot
{
    public override void ColetarLoot(GameObject jogador)
    {
        base.ColetarLoot(jogador);

        jogador.GetComponent<Inventario>().MunicaoMaxima();
    }
}
