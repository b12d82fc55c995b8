/*
 * Writes the player's speed times ten into the Text on this object every physics step, once
 * SetMovimentoJogador has supplied the source; until then nothing is written.
 */
using UnityEngine;
using UnityEngine.UI;

public class VelocidadeInfo : MonoBehaviour
{
    private MovimentoJogador movimentoJogador;
    private Text velocidadeTexto;

    private void Awake()
    {
        velocidadeTexto = GetComponent<Text>();
    }

    private void FixedUpdate()
    {
        if (movimentoJogador != null)
        {
            velocidadeTexto.text = string.Empty + (movimentoJogador.velocidade * 10f);
        }
    }

    public void SetMovimentoJogador(MovimentoJogador movimentoJogador)
    {
        this.movimentoJogador = movimentoJogador;
    }
}
