/*
 * Runs a fresh match through the host's text commands and checks the player's movement. Axis input
 * moves the player 6 units a second and stops when released, and the camera rig follows. The
 * player turns toward the nearest enemy once one is close. A dash still ends when dashing is
 * switched off midway. A temporary speed multiplier does not outlast the player's deactivation.
 * Each test waits two seconds after Roteiro.Partida before acting.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class MovimentoTests
    {
        /// <summary>
        /// A reply that does not start with the expected word fails the test at that step.
        /// </summary>
        static void Executar(string comando, string resposta) => Assert.StartsWith(resposta, Host.Comandos.Executar(comando));

        [Fact]
        public void OEixoMoveOJogadorEAMiraViraParaOInimigoMaisProximo()
        {
            Roteiro.Partida();
            Executar("segundos 2", "segundos");
            Transform jogador = GameObject.FindGameObjectWithTag("Player").transform;
            Transform camera = Host.Comandos.Achar("CameraRig").transform;
            Assert.Equal("60", Host.Comandos.Achar("HUDCanvas/1_PlayerStats/Velocidade/VelocidadeText").GetComponent<Text>().text);

            // One second right at speed 6, then the axis goes back to 0 and the player stops; the camera follows.
            Vector3 inicio = jogador.position;
            Executar("eixo Horizontal 1", "eixo");
            Executar("segundos 1", "segundos");
            Executar("eixo Horizontal 0", "eixo");
            // Precision 1 compares both values rounded to one decimal, so one second at speed 6
            // must give about 6.0 units.
            Assert.Equal(6f, jogador.position.x - inicio.x, 1);
            Assert.Equal(inicio.z, jogador.position.z, 1);
            Vector3 parado = jogador.position;
            Executar("segundos 1", "segundos");
            // Precision 2 lets the player drift no more than about 0.005 in the idle second.
            Assert.Equal(parado.x, jogador.position.x, 2);
            // Precision 0 only asks the camera rig to match the player to the nearest whole unit.
            Assert.Equal(jogador.position.x, camera.position.x, 0);

            // The first enemies walk in; once one is within reach the player turns to the nearest.
            Func<Transform> maisProximo = () => GameObject.FindGameObjectsWithTag("Inimigo").Select(i => i.transform)
                .OrderBy(i => (i.position - jogador.position).sqrMagnitude).FirstOrDefault();
            // This waits up to 100 × 5 = 500 frames for an enemy within 12 units. maisProximo is
            // null until one has spawned.
            for (int i = 0; i < 100 && (maisProximo() == null || Vector3.Distance(maisProximo().position, jogador.position) > 12f); i++)
                Executar("frames 5", "frames");
            // These extra frames give the player time to turn.
            Executar("frames 10", "frames");
            Vector3 direcao = maisProximo().position - jogador.position;
            // Height is dropped so the 10° check only measures the horizontal turn.
            direcao.y = 0f;
            Assert.True(Vector3.Angle(jogador.forward, direcao) < 10f, "angulo " + Vector3.Angle(jogador.forward, direcao));
        }

        [Fact]
        public void UmDashDesabilitadoNoMeioTerminaEUmEfeitoDeVelocidadeAcabaSeOJogadorSaiDeCena()
        {
            Roteiro.Partida();
            Executar("segundos 2", "segundos");
            GameObject jogador = GameObject.FindGameObjectWithTag("Player");
            MovimentoJogador movimento = jogador.GetComponent<MovimentoJogador>();
            // The helper holds right for one second and checks the x gain. With 6 it proves full
            // speed is back.
            Action<float> andar = dx =>
            {
                Vector3 inicio = jogador.transform.position;
                Executar("eixo Horizontal 1", "eixo");
                Executar("segundos 1", "segundos");
                Executar("eixo Horizontal 0", "eixo");
                Assert.Equal(dx, jogador.transform.position.x - inicio.x, 1);
            };

            // Dashing, turned on as the dash rune does, is turned off while a dash lasts: the dash still ends.
            movimento.dashHabilitado = true;
            Vector3 antes = jogador.transform.position;
            Executar("botao 1_Dash down", "botao");
            Executar("botao 1_Dash up", "botao");
            // Dashing is turned off after the press and release, before "segundos" lets time pass.
            movimento.dashHabilitado = false;
            Executar("segundos 0.2", "segundos");
            // No axis is held, so moving more than 2 units in 0.2 s can only come from the dash.
            Assert.True(Vector3.Distance(antes, jogador.transform.position) > 2f);
            andar(6f);

            // A slowing effect is running when the player is deactivated: it does not outlive it.
            movimento.SetMultiplicadorTemporario(0.5f, 1f, new GameObject("Gelo"));
            jogador.SetActive(false);
            jogador.SetActive(true);
            // This waits 1.5 s, past the effect's 1 s. A surviving effect would give 3 instead of
            // 6 below.
            Executar("segundos 1.5", "segundos");
            andar(6f);
        }
    }
}
