/*
 * Follows one full match: buying a character with coins, entering the first map, round 1 spawning
 * enemies that close in, then losing and restarting after an interstitial ad. Distancia drops the
 * y coordinate, so only ground-plane distance counts and height differences between objects are
 * ignored.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

using static Jogo.Tests.Roteiro;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class PartidaTests
    {
        static float Distancia(Transform a, Transform b) => Vector3.Distance(new Vector3(a.position.x, 0, a.position.z), new Vector3(b.position.x, 0, b.position.z));

        [Fact]
        public void OPersonagemDesbloqueadoEntraNaPartidaEORound1TrazInimigosQueOPerseguem()
        {
            NovosDados();
            Host.Jogo.Iniciar();
            // 12000 saved coins and a restart let the selection screen afford the coin unlock of
            // index 2, checked as Personagem03.
            SaveManager.Instance.SalvarMoedas(12000, true);
            Host.Jogo.Iniciar();

            Clicar("Canvas/Menu/Jogar");
            while (SelecaoPersonagem.Instance.GetPersonagemSelecionado() != 2) Clicar("Canvas/SelecaoPersonagem/Proximo");
            Clicar("Canvas/SelecaoPersonagem/DesbloquearMoeda");
            Assert.True(SaveManager.Instance.GetDesbloqueavelPersonagem("Personagem03"));
            Clicar("Canvas/SelecaoPersonagem/Confirmar");
            Clicar("Canvas/SelecaoMapa/Confirmar");
            Host.Comandos.Executar("segundos 1");
            Clicar("UI/Ajuda/Controles/Dispensar");

            Assert.Equal("Cenario01", SceneManager.GetActiveScene().name);
            GameObject jogador = Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
            // That character must carry UltimateMensageiro, be player 1 within 0.01 of the first
            // spawn point, and start round 1 with no enemies yet.
            Assert.IsType<UltimateMensageiro>(jogador.GetComponent<Ultimate>());
            Assert.Equal(1, jogador.GetComponent<IdentificadorPlayer>().IdJogador);
            Assert.True(Distancia(jogador.transform, PlayerManager.Instance.pontosSpawnJogador[0]) < 0.01f);
            Assert.Equal(1, RoundManager.Instance.roundAtual);
            Assert.Empty(GameObject.FindGameObjectsWithTag("Inimigo"));

            // After 3 s an enemy exists; one more second must bring it over 3 units closer, with
            // at least two enemies present.
            Host.Comandos.Executar("segundos 3");
            GameObject inimigo = GameObject.FindGameObjectsWithTag("Inimigo").First();
            float antes = Distancia(inimigo.transform, jogador.transform);
            Host.Comandos.Executar("segundos 1");
            Assert.True(Distancia(inimigo.transform, jogador.transform) < antes - 3f);
            Assert.True(GameObject.FindGameObjectsWithTag("Inimigo").Length >= 2);

            // Once the interstitial's interval has run, the next match opens with the ad and then plays as the first.
            Host.Comandos.Executar("segundos 120");
            // Declining the video dialog, waiting, pressing Mouse0 and choosing Reiniciar leads
            // through game over into a new match.
            Clicar("UI/DialogoAnuncio/Nao");
            Host.Comandos.Executar("segundos 4");
            Host.Comandos.Executar("tecla Mouse0");
            Clicar("UI/MenuGameOver/Reiniciar");
            Host.Comandos.Executar("segundos 3");
            // The log must show the interstitial; the new match must be unpaused, with one player
            // holding an active weapon and able to take 10 damage.
            Assert.Contains(Engine.Log, l => l.Contains("interstitial shown"));
            Assert.False(GameManager.jogoPausado);
            jogador = Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
            Assert.Contains(jogador.GetComponentsInChildren<Arma>(), a => a.gameObject.activeInHierarchy);
            Assert.True(jogador.GetComponent<VidaJogador>().LevarDano(10));
        }
    }
}
