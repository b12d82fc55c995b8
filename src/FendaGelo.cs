/*
 * Freezing variant: each entering enemy gets a temporary speed multiplier and frozen effect on
 * every client, while damage is applied only on the owning client.
 */
using UnityEngine;

public class FendaGelo : Fenda
{
    // ===== VARIÁVEIS =====
    #region Variaveis
    
    public GameObject efeitoCongelado;
    [Header("Congelar")]
    public float multiplicadorVelocidade = 0.5f;
    public float tempoEfeito = 2f;

    #endregion

    // ===== FUNÇÕES =====
    #region Funcoes

    protected override void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Inimigo"))
        {
            var movimento = other.GetComponent<MovimentoInimigo>();
            // An enemy without MovimentoInimigo is only damaged, not slowed.
            if (movimento != null) movimento.SetMultiplicadorTemporario(multiplicadorVelocidade, tempoEfeito, efeitoCongelado);

            if (IdentificadorPlayer.IsMine(idJogador))
                other.GetComponent<VidaInimigo>().LevarDano(dano, idJogador);
        }
    }

    #endregion
}
