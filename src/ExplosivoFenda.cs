/*
 * Gives the Fenda on the pooled effect object the explosion damage, scaled by
 * multiplicadorDanoFenda and rounded, along with the owner id. For example, 50 × 1.5 gives 75.
 */
using UnityEngine;

public class ExplosivoFenda : Explosivo
{
    // ===== VARIÁVEIS =====
    #region Variaveis

    public float multiplicadorDanoFenda = 1f;

    #endregion

    // ===== FUNÇÕES =====
    #region Funcoes
    protected override void OnExplosao(GameObject explosao)
    {
        var fenda = explosao.GetComponent<Fenda>();
        fenda.SetDano(Mathf.RoundToInt(danoExplosao * multiplicadorDanoFenda), idJogador);
    }
    #endregion
}
