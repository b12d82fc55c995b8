/*
 * Picks one entry of nomeItens by weight and asks LootManager to drop it at the given point, using
 * this object's height.
 */
using UnityEngine;

public class LootDrop : MonoBehaviour
{
    public float[] probabilidades;
    public string[] nomeItens;
    public bool usarRotacaoInimigo;

    public void DroparItem(Vector3 posicao)
    {
        int index = ItemAleatorio();
        // An empty name acts as a no-drop outcome; nomeItens must be at least as long as
        // probabilidades.
        if (!string.IsNullOrEmpty(nomeItens[index]))
        {
            posicao.y = transform.position.y;
            if (!usarRotacaoInimigo)
                LootManager.Instance.DropItem(nomeItens[index], posicao, Quaternion.identity);
            else
                LootManager.Instance.DropItem(nomeItens[index], posicao, transform.rotation);
        }
    }
    
    private int ItemAleatorio()
    {
        float soma = 0;

        for (int i = 0; i < probabilidades.Length; i++)
        {
            soma += probabilidades[i];
        }

        // Weighted pick: with weights {1, 3} the sum is 4, and for a roll of 2.5 index 0 fails,
        // 1.5 remains and index 1 is chosen.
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

}
