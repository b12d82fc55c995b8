/*
 * Checks the coin economy from the menu: the daily reward, a declined store purchase and an
 * approved one, each starting from fresh data. Iniciar restarts the game and waits one second so
 * the menu is loaded before any click. Persistence is checked by restarting mid-test and reading
 * the balance text after the new start.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

using static Jogo.Tests.Roteiro;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class LojaTests
    {
        static string Texto(string caminho) => Host.Comandos.Achar(caminho).GetComponent<Text>().text;

        /// <summary>
        /// activeSelf reads only the object's own flag, not whether its parents are active.
        /// </summary>
        static bool Ativo(string caminho) => Host.Comandos.Achar(caminho).activeSelf;

        static void Iniciar()
        {
            Host.Jogo.Iniciar();
            Host.Comandos.Executar("segundos 1");
        }

        [Fact]
        public void ARecompensaDiariaCreditaEGravaUmaVezPorDia()
        {
            NovosDados();
            Iniciar();
            // A first claim credits daily prize 0 and shows the prize panel. After a restart the
            // balance text shows that amount, and a second claim on the same day changes neither
            // the balance nor the panel.
            Clicar("Canvas/Menu/RecompensaDiaria/Resgatar");
            Assert.Equal(Host.Menu.PremiosDiarios[0], MoedaManager.Instance.saldoJogador);
            Assert.True(Ativo("Canvas/Premio"));

            Iniciar();
            Assert.Equal(Host.Menu.PremiosDiarios[0].ToString(), Texto("Canvas/Moedas/Saldo"));
            Clicar("Canvas/Menu/RecompensaDiaria/Resgatar");
            Assert.Equal(Host.Menu.PremiosDiarios[0], MoedaManager.Instance.saldoJogador);
            Assert.False(Ativo("Canvas/Premio"));
        }

        [Fact]
        public void UmaCompraRecusadaMostraOErroSemMoedasNemDesbloqueio()
        {
            NovosDados();
            Iniciar();
            Clicar("Canvas/Menu/Loja");
            // The 1000-coin pack is listed with a US$ price; without approval the purchase is
            // declined, the error panel shows and the balance stays 0.
            Assert.Equal("1000 coins", Texto("Canvas/Loja/Produtos/moedas_1000/Titulo"));
            Assert.StartsWith("US$", Texto("Canvas/Loja/Produtos/moedas_1000/Preco"));
            Clicar("Canvas/Loja/Produtos/moedas_1000");
            Assert.True(Ativo("Canvas/Erro"));
            Assert.Equal("The payment was declined.", Texto("Canvas/Erro/Mensagem"));
            Assert.Equal(0, MoedaManager.Instance.saldoJogador);

            // The character sold for money goes the same way.
            Clicar("Canvas/Erro/Fechar");
            Clicar("Canvas/Loja/Fechar");
            Clicar("Canvas/Menu/Jogar");
            while (SelecaoPersonagem.Instance.GetPersonagemSelecionado() != 2) Clicar("Canvas/SelecaoPersonagem/Proximo");
            // Index 2 is the character checked below as Personagem03; its money purchase fails the
            // same way and leaves it locked.
            Clicar("Canvas/SelecaoPersonagem/DesbloquearIAP");
            Assert.True(Ativo("Canvas/Erro"));
            Assert.False(SaveManager.Instance.GetDesbloqueavelPersonagem("Personagem03"));
        }

        [Fact]
        public void UmPacoteEntregueCreditaEGravaAsMoedas()
        {
            NovosDados();
            Iniciar();
            Clicar("Canvas/Menu/Loja");
            // Approving the next purchase lets the 5000 pack credit exactly 5000 coins and show
            // the confirmation message with no error.
            StandardPurchasingModule.ApproveNextPurchaseForTest();
            Clicar("Canvas/Loja/Produtos/moedas_5000");
            Assert.Equal(5000, MoedaManager.Instance.saldoJogador);
            Assert.Equal("You got 5000 coins!", Texto("Canvas/Compra/Mensagem"));
            Assert.False(Ativo("Canvas/Erro"));
            Assert.Equal(10, PlayerPrefs.GetInt("compras"));

            // The restart must show 5000, so the credit was written to the save and not only held
            // in memory.
            Iniciar();
            Assert.Equal("5000", Texto("Canvas/Moedas/Saldo"));
        }
    }
}
