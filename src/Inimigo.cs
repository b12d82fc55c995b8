/*
 * Holds one enemy type's spawn data and works out its spawn probability for a round. The
 * probability is zero before its starting round. After that it grows as a cubic in the rounds
 * elapsed, capped at probabilidadeMaxima, and stays at the cap once reached.
 */
using UnityEngine;

public class Inimigo : MonoBehaviour
{
    public GameObject prefab;
    public int poolSize = 20;
    public float probabilidadeBase;
    public float probabilidadeMaxima;
    public int round;

    /// <summary>
    /// Returns the value from the last CalcularProbabilidade call, or 0 before any call.
    /// </summary>
    public float Probabilidade { get { return probabilidadeAtual; } }

    private float probabilidadeAtual;
    private bool atingiuMaximo = false;

    public float CalcularProbabilidade(int roundAtual)
    {
        if (atingiuMaximo)
            return probabilidadeAtual;

        if (roundAtual >= round)
        {
            // With n = roundAtual - round, base 5 and n = 10, this gives 0.05 + 5 + 5 + 5 = 15.05.
            float probabilidade = 0.00005f * Mathf.Pow(roundAtual - round, 3) + 
                0.05f * Mathf.Pow(roundAtual - round, 2) + 
                0.5f * (roundAtual - round) +
                probabilidadeBase;

            if (probabilidade <= probabilidadeMaxima)
            {
                probabilidadeAtual = probabilidade;
            }
            else
            {
                // The cap latches, so later calls return the maximum even for earlier rounds.
                atingiuMaximo = true;
                probabilidadeAtual = probabilidadeMaxima;
            }
        }
        else
            probabilidadeAtual = 0f;        

        return probabilidadeAtual;
    }
}
