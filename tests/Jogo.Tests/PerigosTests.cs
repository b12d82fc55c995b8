/*
 * Checks the map's hazards. In the first test the player walks into the fire and out again, then
 * waits for enemies from the southern spawns. Next the player crosses south so the enemies that
 * follow die in the river bed. The second test brings in a second player and puts both players at
 * the fire.
 */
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
        /// <summary>
        /// The reply is returned unchecked.
        /// </summary>
        static string X(string comando) => Host.Comandos.Executar(comando);

        [Fact]
        public void AFogueiraFereQuemEstaNelaEORioMataOInimigoQueEntraForaDoCaminho()
        {
            Roteiro.Partida();
            VidaInimigo[] Inimigos() => GameObject.FindGameObjectsWithTag("Inimigo").Select(g => g.GetComponent<VidaInimigo>()).ToArray();
            var doSul = new System.Collections.Generic.HashSet<VidaInimigo>(); // seen past z = -15, so come from the southern spawn points
            // This runs a command, then records every enemy south of z = -15. The set counts
            // repeated sightings once.
            void Passar(string comando) { X(comando); doSul.UnionWith(Inimigos().Where(v => v.transform.position.z < -15f)); }
            Passar("segundos 1");
            VidaJogador vida = GameObject.FindWithTag("Player").GetComponent<VidaJogador>();
            Assert.Equal(100, vida.vidaAtual);

            // Into the fire (6 units north) and standing there: 5 a second.
            X("eixo Vertical 1"); Passar("segundos 1"); X("eixo Vertical 0");
            Passar("segundos 1"); Passar("segundos 1");
            // One second walking in plus two standing at 5 a second take 15 to 20 from 100.
            Assert.InRange(vida.vidaAtual, 80, 85);

            // Out of it: no more damage.
            X("eixo Vertical -1"); Passar("segundos 1"); X("eixo Vertical 0");
            int fora = vida.vidaAtual;
            Passar("segundos 1"); Passar("segundos 1");
            Assert.Equal(fora, vida.vidaAtual);

            // The river lies past the southern spawn points: the enemies from there reach the player alive.
            bool Chegou(VidaInimigo v) => !v.estaMorto && Vector3.Distance(v.transform.position, vida.transform.position) < 3f;
            // This waits up to 20 × 0.5 = 10 seconds.
            for (int i = 0; i < 20 && !doSul.Any(Chegou); i++) Passar("segundos 0.5");
            Assert.Contains(doSul, Chegou);
            Assert.DoesNotContain(Inimigos(), v => v.estaMorto);
            Assert.False(vida.estaMorto);

            // Across it, the enemies that follow die in its bed (z = -35); nobody attacked them.
            X("eixo Vertical -1"); X("segundos 7"); X("eixo Vertical 0");
            VidaInimigo morto = null;
            // This waits up to 500 frames for the first enemy to die.
            for (int i = 0; i < 500 && morto == null; i++)
            {
                X("frames 1");
                morto = Inimigos().FirstOrDefault(v => v.estaMorto);
            }
            Assert.NotNull(morto);
            // The bed's z of -35, with 2.5 either way.
            Assert.InRange(morto.transform.position.z, -37.5f, -32.5f);
            Assert.Equal(0, morto.vidaAtual);
        }

        [Fact]
        public void AFogueiraFereCadaJogadorQueEstaNela()
        {
            Roteiro.Partida();
            // The 2_Fire1 press and the click come before two VidaJogador entries are taken.
            X("botao 2_Fire1 down"); X("botao 2_Fire1 up");
            Roteiro.Clicar("UI/SelecaoPersonagemCoop/Personagem01");
            VidaJogador[] vidas = GameManager.Instance.vidaJogadores.Take(2).ToArray();
            // The two players stand 0.5 units west and east of the fire.
            for (int i = 0; i < 2; i++) vidas[i].transform.position = Host.Mapa.PosicaoFogueira + new Vector3(i - 0.5f, 0f, 0f);
            X("segundos 2.5");
            // 2.5 seconds at 5 a second is 12.5, so about 87 is left.
            Assert.All(vidas, v => Assert.InRange(v.vidaAtual, 85, 95));
        }
    }
}
