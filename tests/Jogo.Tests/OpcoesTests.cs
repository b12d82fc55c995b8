/*
 * Checks that a chosen language and the screen-shake toggle persist across restarts and apply in a
 * match, that the control help appears only in the first match, and that each translated file
 * matches its English keys. The language at start is forced through the JOGO_IDIOMA environment
 * variable. A finally block clears it so later starts use the default language, even if the start
 * throws.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using static Jogo.Tests.Roteiro;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class OpcoesTests
    {
        static string Texto(string caminho) => Host.Comandos.Achar(caminho).GetComponent<Text>().text;

        [Fact]
        public void OIdiomaEscolhidoTrocaOsTextosESobreviveAoReinicio()
        {
            NovosDados();
            Environment.SetEnvironmentVariable("JOGO_IDIOMA", "Russian");
            try { Host.Jogo.Iniciar(); } finally { Environment.SetEnvironmentVariable("JOGO_IDIOMA", null); }
            Assert.Equal("Играть", Texto("Canvas/Menu/Jogar/Text"));

            // Each language button switches the texts at once. Japanese is left as the final
            // choice and screen shake is turned off before leaving, so the restart below must show
            // both.
            Clicar("Canvas/Menu/Opcoes");
            Clicar("Canvas/Opcoes/Idiomas/Portuguese");
            Assert.Equal("Jogar", Texto("Canvas/Menu/Jogar/Text"));
            Assert.Equal("Opções", Texto("Canvas/Opcoes/Titulo"));
            Clicar("Canvas/Opcoes/Idiomas/Japanese");
            Clicar("Canvas/Opcoes/ScreenShake");
            Clicar("Canvas/Opcoes/Voltar");

            Host.Jogo.Iniciar();
            Assert.Equal("プレイ", Texto("Canvas/Menu/Jogar/Text"));
            Assert.False(Opcoes.Instance.toggleScreenShake.isOn);
            // With shake off, ShakeOnce is expected to return null, in the menu and in the match
            // alike.
            Assert.Null(new ScreenShake().ShakeOnce());

            // The match reads the same options: no shake there either.
            Clicar("Canvas/Menu/Jogar");
            Clicar("Canvas/SelecaoPersonagem/Confirmar");
            Clicar("Canvas/SelecaoMapa/Confirmar");
            Host.Comandos.Executar("segundos 1");
            Assert.Null(new ScreenShake().ShakeOnce());

            // The pause menu's options, closed with Continuar, are kept like the menu's.
            Clicar("UI/Ajuda/Controles/Dispensar");
            Clicar("HUDCanvas/ControlesMobile/Pause");
            Clicar("UI/MenuPause/AbrirOpcoes");
            Clicar("UI/MenuPause/Opcoes/Idiomas/Spanish");
            Assert.Equal("Español", Texto("UI/MenuPause/Opcoes/Idiomas/Spanish/Text"));
            // Continuar closes the pause menu, and the Spanish choice made there must still apply
            // after the restart.
            Clicar("UI/MenuPause/Continuar");
            Host.Jogo.Iniciar();
            Assert.Equal("Jugar", Texto("Canvas/Menu/Jogar/Text"));
        }

        [Fact]
        public void AAjudaApareceSoNaPrimeiraPartida()
        {
            NovosDados();
            // Two matches on one fresh save: the first shows the help and pauses, the second shows
            // neither. Both must end with the help's close button active and time at normal speed.
            for (int partida = 1; partida <= 2; partida++)
            {
                Host.Jogo.Iniciar();
                Clicar("Canvas/Menu/Jogar");
                Clicar("Canvas/SelecaoPersonagem/Confirmar");
                Clicar("Canvas/SelecaoMapa/Confirmar");
                Host.Comandos.Executar("segundos 2");
                Assert.Equal(partida == 1, Host.Comandos.Achar("UI/Ajuda/Controles").activeSelf);
                Assert.Equal(partida == 1, GameManager.jogoPausado); // the first play's help holds the match
                if (partida == 1) Clicar("UI/Ajuda/Controles/Dispensar");
                Assert.False(Host.Comandos.Achar("UI/Ajuda/Controles").activeSelf);
                Assert.True(Host.Comandos.Achar("UI/Ajuda/Controles/Fechar").activeSelf);
                Assert.Equal(1f, Time.timeScale);
            }
        }

        [Fact]
        public void CadaIdiomaTemTodasAsChavesDoIngles()
        {
            // Reads the csv files under assets beside the test binaries; a key is the text before
            // the first semicolon of each non-empty line.
            string pasta = Path.Combine(AppContext.BaseDirectory, "assets");
            string[] Chaves(string arquivo) => File.ReadAllLines(arquivo).Where(l => l.Length > 0).Select(l => l.Split(';')[0]).ToArray();
            // Every English file needs a counterpart in each of the six languages;
            // File.ReadAllLines throws on a missing one, failing the test.
            foreach (string ingles in Directory.GetFiles(pasta, "*.en-US.csv"))
                foreach (string idioma in new[] { "pt-BR", "zh-Hans", "zh-Hant", "ru", "ja", "es-ES" })
                {
                    string[] chaves = Chaves(ingles.Replace(".en-US.", "." + idioma + "."));
                    // Strings files must hold the same keys, compared after an ordinal sort so
                    // line order is ignored but duplicates still count; other files need only the
                    // same number of non-empty lines.
                    if (ingles.EndsWith("Strings.en-US.csv")) Assert.Equal(Chaves(ingles).OrderBy(k => k, StringComparer.Ordinal), chaves.OrderBy(k => k, StringComparer.Ordinal));
                    else Assert.Equal(Chaves(ingles).Length, chaves.Length);
                }
        }
    }
}
