/*
 * A pickup that also grants a rune, chosen by weight from ids and passed to the RunaManager found
 * by tag in Awake.
 */
using UnityEngine;

public class RunaLoot : Loot
{
    public int[] ids;
    public float[] probabilidades;
    private RunaManager runaManager;

    private void Awake()
    {
        runaManager = GameObject.FindGameObjectWithTag("RunaManager").GetComponent<RunaManager>();
    }

    private int SortearRuna()
    {
        float soma = 0f;
        for (int i = 0; i < probabilidades.Length; i++)
        {
            soma += probabilidades[i];
        }
        // The index drawn over probabilidades also indexes ids, so both arrays must line up: with
        // weights {2, 2} and a roll of 3, index 1 wins.
        float valor = UnityEngine.Random.value * soma;
        for (int i = 0; i < probabilidades.Length; i++)
        {
            if (valor < probabilidades[i])
                return i;
            else
                valor -= probabilidades[i];
        }
        return 0;
    }

    public override void ColetarLoot(GameObject jogador)
    {
        base.ColetarLoot(jogador);
        runaManager.ColetarRuna(ids[SortearRuna()]);
    }
}
