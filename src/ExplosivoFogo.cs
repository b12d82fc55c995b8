/*
 * Swaps the instant blast for damage over time. Each solid enemy or player collider in range
 * receives LevarDanoPorTempo with the impact damage, the per-tick damage, the tick count, the
 * duration and the burning effect. The per-tick damage keeps its inspector value until SetDano
 * derives it.
 */
using UnityEngine;

public class ExplosivoFogo : Explosivo
{
    // ===== VARIÁVEIS =====
    #region Variaveis

    public GameObject efeitoQueimando;
    [Header("Incendiar")]
    public float multDanoInteracao = 1f;
    public int danoPorIteracao = 5;
    public int iteracoes = 6;
    public float tempoTotal = 3f;

    #endregion

    // ===== FUNÇÕES =====
    #region Funcoes

    protected override void AplicarEfeito(Collider[] colisores)
    {
        for (int i = 0; i < colisores.Length; i++)
        {
            if (afetarInimigo && colisores[i].CompareTag("Inimigo") && !colisores[i].isTrigger)
            {
                colisores[i].GetComponent<VidaInimigo>().LevarDanoPorTempo(danoExplosao, danoPorIteracao, iteracoes, tempoTotal, efeitoQueimando, idJogador);
            }
            else if (afetarPlayer && colisores[i].CompareTag("Player") && !colisores[i].isTrigger)
            {
                colisores[i].GetComponent<VidaJogador>().LevarDanoPorTempo(danoExplosao, danoPorIteracao, iteracoes, tempoTotal, efeitoQueimando);
            }
        }
    }

    public override void SetDano(int danoExplosao, int idJogador)
    {
        base.SetDano(danoExplosao, idJogador);
        // Per-tick damage follows the impact damage. For example, SetDano(40) with
        // multDanoInteracao 0.25 gives 10 per tick.
        danoPorIteracao = Mathf.RoundToInt(danoExplosao * multDanoInteracao);
    }

    #endregion
}
