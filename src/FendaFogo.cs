/*
 * Burning variant: each enemy entering the zone receives LevarDanoPorTempo with the zone damage
 * and the derived per-tick damage instead of a single hit.
 */
using UnityEngine;

public class FendaFogo : Fenda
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

    protected override void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Inimigo"))
        {
            other.GetComponent<VidaInimigo>().LevarDanoPorTempo(dano, danoPorIteracao, iteracoes, tempoTotal, efeitoQueimando, idJogador);
        }
    }

    public override void SetDano(int dano, int idJogador)
    {
        base.SetDano(dano, idJogador);
        // Per-tick damage is derived from the zone damage. For example, dano 20 × 0.5 gives 10 per
        // tick.
        danoPorIteracao = Mathf.RoundToInt(dano * multDanoInteracao);
    }

    #endregion
}
