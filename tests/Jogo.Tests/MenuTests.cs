/*
 * Checks the main menu's startup texts, balance and music, and a character unlock paid in coins,
 * restarting the game each time to read back what was saved.
 */
using System;
using System.IO;
using UnityEngine.UI;
using Xunit;

using static Jogo.Tests.Roteiro;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class MenuTests
    {
        static string Texto(string caminho) => Host.Comandos.Achar(caminho).GetComponent<Text>().text;

        [Fact]
        public void OMenuAbreComOsTextosDoArquivoEASaldoSalvo()
        {
            NovosDados();
            Host.Jogo.Iniciar();
            // The first start brings up SaveManager so the balance can be saved; the second start
            // must read 1234 back and finish its transition within one second.
            SaveManager.Instance.SalvarMoedas(1234, true);

            Host.Jogo.Iniciar();
            Host.Comandos.Executar("segundos 1");

            Assert.True(Idioma.Instance.isReady);
            Assert.Equal("Play", Texto("Canvas/Menu/Jogar/Text"));
            Assert.Equal("1234", Texto("Canvas/Moedas/Saldo"));
            Assert.True(SoundManager.Instance.bgm.isPlaying);
            Assert.False(Host.Comandos.Achar("Canvas/Transicao").activeSelf);
        }

        [Fact]
        public void DesbloquearUmPersonagemGastaAsMoedasEGrava()
        {
            NovosDados();
            Host.Jogo.Iniciar();
            Clicar("Canvas/Menu/Jogar");
            Clicar("Canvas/SelecaoPersonagem/Proximo");
            // On fresh data with no coins, Desbloquear on the second character must not unlock it.
            Clicar("Canvas/SelecaoPersonagem/Desbloquear");
            Assert.False(SaveManager.Instance.GetDesbloqueavelPersonagem("Personagem02"));

            // With 6000 coins the unlock goes through and Confirmar appears; after a restart the
            // character is owned and the balance reads 6000 − 5000 = 1000.
            SaveManager.Instance.SalvarMoedas(6000, true);
            Host.Jogo.Iniciar();
            Clicar("Canvas/Menu/Jogar");
            while (SelecaoPersonagem.Instance.GetPersonagemSelecionado() != 1) Clicar("Canvas/SelecaoPersonagem/Proximo");
            Clicar("Canvas/SelecaoPersonagem/Desbloquear");
            Assert.True(Host.Comandos.Achar("Canvas/SelecaoPersonagem/Confirmar").activeSelf);

            Host.Jogo.Iniciar();
            Assert.True(SaveManager.Instance.GetDesbloqueavelPersonagem("Personagem02"));
            Assert.False(Host.Comandos.Achar("Personagens/Personagem02/Preco").activeSelf); // owned: no price shown
            Assert.Equal("1000", Texto("Canvas/Moedas/Saldo"));
        }
    }
}
