/*
 * Slows whatever the blast catches. The speed multiplier and frozen effect are applied to every
 * matching collider on each client that runs the explosion, while damage is dealt only where
 * IdentificadorPlayer says idJogador is local.
 */
using UnityEngine;

public class ExplosivoGelo : Explosivo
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

    protected override void AplicarEfeito(Collider[] colisores)
    {
        for (int i = 0; i < colisores.Length; i++)
        {
            if (afetarInimigo && colisores[i].CompareTag("Inimigo") && !colisores[i].isTrigger)
            {
                var movimento = colisores[i].GetComponent<MovimentoInimigo>();
                // An enemy without MovimentoInimigo is not slowed but still takes damage.
                if (movimento != null) movimento.SetMultiplicadorTemporario(multiplicadorVelocidade, tempoEfeito, efeitoCongelado);

                if (IdentificadorPlayer.IsMine(idJogador))
                    colisores[i].GetComponent<VidaInimigo>().LevarDano(danoExplosao, idJogador);
            }
            else if (afetarPlayer && colisores[i].CompareTag("Player") && !colisores[i].isTrigger)
            {
                // Players are expected to carry MovimentoJogador; unlike enemies, there is no null
                // check here.
                colisores[i].GetComponent<MovimentoJogador>().SetMultiplicadorTemporario(multiplicadorVelocidade, tempoEfeito, efeitoCongelado);

                if (IdentificadorPlayer.IsMine(idJogador))
                    colisores[i].GetComponent<VidaJogador>().LevarDano(danoExplosao);
            }
        }
    }

    #endregion
}
