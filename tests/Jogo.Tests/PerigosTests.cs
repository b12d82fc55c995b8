using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class PerigosTests
    {
        static string X(string comando) => Host.Comandos.Executar(comando);

        [Fact]
        public void AFogueiraFereQuemEstaNelaEORioMataOInimigoQueEntra()
        {
            Roteiro.NovosDados();
            Host.Jogo.Iniciar();
            foreach (string botao in new[] { "Canvas/Menu/Jogar", "Canvas/SelecaoPersonagem/Confirmar", "Canvas/SelecaoMapa/Confirmar" })
                Assert.StartsWith("clicou", X("clicar " + botao));
            X("segundos 1");
            VidaJogador vida = GameObject.FindWithTag("Player").GetComponent<VidaJogador>();
            Assert.Equal(100, vida.vidaAtual);

            // Into the fire (6 units north) and standing there: 5 a second.
            X("eixo Vertical 1"); X("segundos 1"); X("eixo Vertical 0");
            X("segundos 2");
            Assert.InRange(vida.vidaAtual, 80, 85);

            // Out of it: no more damage.
            X("eixo Vertical -1"); X("segundos 1"); X("eixo Vertical 0");
            int fora = vida.vidaAtual;
            X("segundos 2");
            Assert.Equal(fora, vida.vidaAtual);

            // The enemies coming from the south die in the river's bed (z = -12); nobody attacked them.
            VidaInimigo morto = null;
            for (int i = 0; i < 500 && morto == null; i++)
            {
                X("frames 1");
                morto = GameObject.FindGameObjectsWithTag("Inimigo").Select(g => g.GetComponent<VidaInimigo>())
                    .FirstOrDefault(v => v != null && v.estaMorto);
            }
            Assert.NotNull(morto);
            Assert.InRange(morto.transform.position.z, -14.5f, -9.5f);
            Assert.Equal(0, morto.vidaAtual);
        }
    }
}
