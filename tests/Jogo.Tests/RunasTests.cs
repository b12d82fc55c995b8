/*
 * Drives the rune shop, the inventory and the loadout by scripted clicks and drags, then checks
 * what the save and the match show. Each test begins with a fresh data folder from
 * Roteiro.NovosDados and restarts through Iniciar, which also lets a second of game time pass.
 * ComprarPrimeiraRuna needs the main menu open and leaves it there: it approves one store purchase
 * of coins, then buys the rune shop's first slot. NoInventario reads the inventory slots on the
 * object tagged RunaManager, where an ID of -1 marks an empty slot.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class RunasTests
    {
        /// <summary>
        /// The reply must start with the expected word, so a command that fails stops the test at
        /// that step.
        /// </summary>
        static void Executar(string comando, string resposta) => Assert.StartsWith(resposta, Host.Comandos.Executar(comando));

        static void Clicar(string caminho) => Executar("clicar " + caminho, "clicou");

        static void Iniciar()
        {
            Host.Jogo.Iniciar();
            Executar("segundos 1", "segundos");
        }

        static void ComprarPrimeiraRuna()
        {
            Clicar("Canvas/Menu/Loja");
            // Set just before the product click, so that this click's purchase is the approved
            // one.
            StandardPurchasingModule.ApproveNextPurchaseForTest();
            Clicar("Canvas/Loja/Produtos/moedas_1000");
            Clicar("Canvas/Compra/Fechar");
            Clicar("Canvas/Loja/Fechar");
            Clicar("Canvas/Menu/Runas");
            Clicar("Canvas/Runas/Loja/Slots/#0");
            Clicar("Canvas/Runas/Voltar");
        }

        /// <summary>
        /// Goes through the tag on each call, so after a restart it reads the new scene's
        /// inventory.
        /// </summary>
        static Runa NoInventario(int slot) => GameObject.FindGameObjectWithTag("RunaManager").GetComponent<InventarioRunas>().runas[slot];

        [Fact]
        public void UmaRunaCompradaEEquipadaAgeNaPartida()
        {
            Roteiro.NovosDados();
            Iniciar();

            // Without coins the purchase changes nothing.
            Clicar("Canvas/Menu/Runas");
            Assert.Equal("Rune of Life", Host.Comandos.Achar("Canvas/Runas/Loja/Slots/#0/Nome").GetComponent<Text>().text);
            Clicar("Canvas/Runas/Loja/Slots/#0");
            // The click only reaches the shop when the balance is 0, so nothing is spent and the
            // inventory slot and the save stay empty.
            Assert.Equal(0, MoedaManager.Instance.saldoJogador);
            Assert.Equal(-1, NoInventario(0).ID);
            Assert.Empty(SaveManager.Instance.GetInventario());

            // With coins from the store the rune goes to the inventory and stays after a restart.
            Clicar("Canvas/Runas/Voltar");
            ComprarPrimeiraRuna();
            // The balance was 0, the pack adds 1000 and 500 is left, so the first rune costs 500.
            Assert.Equal(500, MoedaManager.Instance.saldoJogador);
            Assert.Equal("RunaVida", NoInventario(0).Referencia);

            // A restart builds the state again from the saved data, so the same balance and slot
            // show that both were written.
            Iniciar();
            Assert.Equal(500, MoedaManager.Instance.saldoJogador);
            Assert.Equal("RunaVida", NoInventario(0).Referencia);

            // Equip it by dragging it to the loadout, close the inventory, start a match.
            Clicar("Canvas/Menu/Jogar");
            Clicar("Canvas/SelecaoPersonagem/Runas/Inventario");
            // The drag moves the rune out of inventory slot 0, which the -1 on the next line
            // confirms.
            Executar("arrastar Canvas/Inventario/Slots/#0/#0 Canvas/SelecaoPersonagem/Runas/Slots/Slot1", "arrastou");
            Assert.Equal(-1, NoInventario(0).ID);
            Clicar("Canvas/Inventario/Fechar");
            Assert.Equal("RunaVida", SaveManager.Instance.GetRunasSelecionadas()[0].Referencia);
            Clicar("Canvas/SelecaoPersonagem/Confirmar");
            Clicar("Canvas/SelecaoMapa/Confirmar");
            Executar("segundos 5", "segundos");

            Assert.Equal("Cenario01", SceneManager.GetActiveScene().name);
            VidaJogador vida = GameObject.FindGameObjectWithTag("Player").GetComponent<VidaJogador>();
            // The equipped life rune shows in the match as a maximum health of 110 and as the
            // sprite in the HUD's first rune slot.
            Assert.Equal(110, vida.vidaMaxima);
            Assert.Equal("RunaVida", Host.Comandos.Achar("HUDCanvas/1_PlayerStats/Runas/Runa1").GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void UmaRunaDesequipadaSaiDaSelecaoGravada()
        {
            Roteiro.NovosDados();
            Iniciar();
            ComprarPrimeiraRuna();
            Clicar("Canvas/Menu/Jogar");
            Clicar("Canvas/SelecaoPersonagem/Runas/Inventario");
            // Here a click on the inventory slot equips the rune, and the click on the loadout
            // slot below takes it off again.
            Clicar("Canvas/Inventario/Slots/#0");
            Clicar("Canvas/Inventario/Fechar");
            Clicar("Canvas/SelecaoPersonagem/Runas/Inventario");
            Clicar("Canvas/SelecaoPersonagem/Runas/Slots/Slot1");
            Clicar("Canvas/Inventario/Fechar");

            // After the restart the rune is back in inventory slot 0, and every saved selection
            // entry has ID -1.
            Iniciar();
            Assert.Equal("RunaVida", NoInventario(0).Referencia);
            Assert.All(SaveManager.Instance.GetRunasSelecionadas(), r => Assert.Equal(-1, r.ID));
        }

        [Fact]
        public void NaPartidaUmaRunaNovaComOInventarioCheioNaoEGuardadaEUmBonusIgnoradoNaoZeraOsPontos()
        {
            Roteiro.NovosDados();
            Iniciar();
            Runa dash = new Runa(2, 1500, 0, false, new[] { -1 }, "RunaDash");
            // Every inventory slot is filled with the same rune of ID 2 and saved before the match
            // starts.
            SaveManager.Instance.SalvarInventario(Enumerable.Range(0, InventarioRunas.numeroSlots).Select(s => new RunaDataTO(dash, 1, s)).ToList(), true);
            Clicar("Canvas/Menu/Jogar");
            Clicar("Canvas/SelecaoPersonagem/Confirmar");
            Clicar("Canvas/SelecaoMapa/Confirmar");
            Executar("segundos 1", "segundos");
            Clicar("UI/Ajuda/Controles/Dispensar");

            // With the inventory full, collecting rune 0 leaves numeroSlots entries, each still
            // with ID 2.
            RunaManager.Instance.ColetarRuna(0);
            Assert.Equal(InventarioRunas.numeroSlots, SaveManager.Instance.GetInventario().Count);
            Assert.All(SaveManager.Instance.GetInventario(), r => Assert.Equal(2, r.Runa.ID));

            // A second doubling while one runs is ignored; both ends leave the points as they were.
            int pontos = Score.Instance.PontosAcumulados;
            // The second true is ignored while the first doubling runs, and the two falses end it.
            // The multiplier is back to 1, so AddScore(10, 1) adds exactly 10.
            Score.Instance.SetMultiplicador(2, true);
            Score.Instance.SetMultiplicador(2, true);
            Score.Instance.SetMultiplicador(2, false);
            Score.Instance.SetMultiplicador(2, false);
            Score.Instance.AddScore(10, 1);
            Assert.Equal(pontos + 10, Score.Instance.PontosAcumulados);
        }
    }
}
