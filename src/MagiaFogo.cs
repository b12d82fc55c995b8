/*
 * Fire magic that replaces instant damage with a burn: it passes dano, danoPorIteracao, iteracoes
 * and tempoTotal to the enemy's damage over time, along with the burning effect.
 */
using UnityEngine;

public class MagiaFogo : Magia
{
    [Header("Incendiar")]
    public float multDanoInteracao = 1f;
    public int danoPorIteracao = 5;
    public int iteracoes = 6;
    public float tempoTotal = 3f;
    public GameObject efeitoQueimando;

    protected override void AplicarEfeitoInimigo(Collider other)
    {
        other.GetComponent<VidaInimigo>().LevarDanoPorTempo(dano, danoPorIteracao, iteracoes, tempoTotal, efeitoQueimando, idJogador);
        tocouEmInimigo = true;
    }

    public override void SetDano(int dano, Transform autor, int idJogador)
    {
        base.SetDano(dano, autor, idJogador);
        // Overrides the inspector value: dano 40 with multDanoInteracao 0.5 gives 20 per tick.
        danoPorIteracao = Mathf.RoundToInt(dano * multDanoInteracao);
    }
}
