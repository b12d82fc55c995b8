/*
 * Ice magic that slows an enemy for tempoEfeito seconds, where 0.5 halves its speed. It deals
 * direct damage only on the copy for which the owner check holds.
 */
using UnityEngine;

public class MagiaGelo : Magia
{
    [Header("Congelar")]
    public float multiplicadorVelocidade = 0.5f;
    public float tempoEfeito = 2f;
    public GameObject efeitoCongelado;

    protected override void AplicarEfeitoInimigo(Collider other)
    {
        MovimentoInimigo movimento = other.GetComponent<MovimentoInimigo>();
        // Enemies without MovimentoInimigo are not slowed but still take damage.
        if (movimento != null)
        {
            movimento.SetMultiplicadorTemporario(multiplicadorVelocidade, tempoEfeito, efeitoCongelado);
        }

        if (IdentificadorPlayer.IsMine(idJogador))
        {
            other.GetComponent<VidaInimigo>().LevarDano(dano, idJogador);
        }

        tocouEmInimigo = true;
    }
}
