using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class FimTests
    {
        static string Executar(string comando) => Host.Comandos.Executar(comando);
        static GameObject Achar(string caminho) => Host.Comandos.Achar(caminho);
        static string Texto(string caminho) => Achar(caminho).GetComponent<Text>().text;

        [Fact]
        public void DaMorteAoSaldoEAoRecordeGravados()
        {
            Roteiro.Partida();
            Executar("segundos 5");

            // Pause stops the clock, continue starts it again.
            Executar("clicar HUDCanvas/ControlesMobile/Pause");
            float pausado = Time.time;
            Executar("segundos 1");
            // While paused, Time.time stays exactly where it was.
            Assert.Equal(pausado, Time.time);
            Executar("clicar UI/MenuPause/Continuar");
            Executar("segundos 1");
            // The 0.9 s bound leaves room for frame steps within the 1 s wait.
            Assert.True(Time.time > pausado + 0.9f);

            // The match's points and coins, as kills and pickups add them; then a deadly hit.
            Score.Instance.AddScore(5230, 1);
            MoedaManager.Instance.AddSaldoPartida(37);
            for (int id = 0; id < 4; id++) RunaManager.Instance.ColetarRuna(id);
            VidaJogador vida = GameManager.Instance.vidaJogadores[0];
            vida.LevarDano(1000);
            Executar("segundos 2.5");
            // The first death offers the video revive; accepting it brings back full health.
            Assert.True(Achar("UI/DialogoAnuncio").activeSelf);
            Executar("clicar UI/DialogoAnuncio/Sim");
            Executar("segundos 6");
            Assert.False(vida.estaMorto);
            Assert.Equal(vida.vidaMaxima, vida.vidaAtual);

            // Once the invulnerability ends, the next death offers no ad: the results.
            for (int i = 0; i < 100 && vida.invencivel; i++) Executar("frames 10");
            vida.LevarDano(1000);
            Executar("segundos 2.5");
            Assert.False(Achar("UI/DialogoAnuncio").activeSelf);
            Assert.True(Achar("UI/MenuGameOver").activeSelf);
            Transform runas = Achar("UI/MenuGameOver/Runas").transform;
            for (int i = 0; i < 300 && runas.childCount == 0; i++) Executar("frames 1"); // the count-up done, the first rune shown
            // The click skips the rest of the reveal, so all 4 collected runes are shown.
            Executar("tecla Mouse0");
            Assert.Equal(4, runas.childCount);
            Assert.Equal("5230", Texto("UI/MenuGameOver/Pontos"));
            Assert.Equal("1", Texto("UI/MenuGameOver/Rounds"));
            Assert.Equal("37", Texto("UI/MenuGameOver/Moedas"));
            Assert.Equal("52", Texto("UI/MenuGameOver/Bonus"));
            // 37 coins + 52 bonus = 89.
            Assert.Equal("89", Texto("UI/MenuGameOver/MoedasTotal"));

            Executar("clicar UI/MenuGameOver/MenuPrincipal");
            Executar("segundos 3");
            Assert.Equal("89", Texto("Canvas/Moedas/Saldo"));

            // Leaving the next match from the pause menu credits its coins and bonus as well.
            foreach (string botao in new[] { "Canvas/Menu/Jogar", "Canvas/SelecaoPersonagem/Confirmar", "Canvas/SelecaoMapa/Confirmar" })
                Executar("clicar " + botao);
            Executar("segundos 1");
            Score.Instance.AddScore(6000, 1);
            MoedaManager.Instance.AddSaldoPartida(11);
            Executar("clicar HUDCanvas/ControlesMobile/Pause");
            Executar("clicar UI/MenuPause/MenuPrincipal");
            Executar("segundos 3");
            // 160 = 89 + 11 coins + 60 bonus for the 6000 points; leaving through the pause menu
            // still credits both.
            Assert.Equal("160", Texto("Canvas/Moedas/Saldo"));

            Host.Jogo.Iniciar();
            Assert.Equal("160", Texto("Canvas/Moedas/Saldo"));
            HighScore recorde = SaveManager.Instance.GetHighScore();
            // The record keeps the 5230 points: the 6000-point match left through the pause menu
            // does not count as one.
            Assert.Equal((1, 1, 5230), (recorde.Round, recorde.Mapa, recorde.Pontuacao));
        }
    }
}
