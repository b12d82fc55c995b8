/*
 * Checks that progress persists in the local save file, is removed by the delete-progress option,
 * and comes back from a simulated Play Games cloud copy. This class declares its own NovosDados,
 * which takes precedence over the Roteiro one imported by using static. It points JOGO_DADOS at a
 * new temporary folder and returns that folder, so the tests can read or delete save.data there.
 */
using System;
using System.IO;
using GooglePlayGames;
using UnityEngine.UI;
using Xunit;

using static Jogo.Tests.Roteiro;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class ProgressoTests
    {
        static string NovosDados()
        {
            // Each call gets a new uniquely named folder with the "jogo" prefix, so tests never
            // share a save.
            string dados = Directory.CreateTempSubdirectory("jogo").FullName;
            Environment.SetEnvironmentVariable("JOGO_DADOS", dados);
            return dados;
        }

        static string Texto(string caminho) => Host.Comandos.Achar(caminho).GetComponent<Text>().text;

        /// <summary>
        /// Unlike activeSelf, activeInHierarchy is false when any parent is inactive, so a child of
        /// a hidden panel counts as hidden.
        /// </summary>
        static bool Ativo(string caminho) => Host.Comandos.Achar(caminho).activeInHierarchy;

        /// <summary>
        /// Deleting progress starts a transition: the overlay must show after five frames, and two
        /// seconds let it finish.
        /// </summary>
        static void ExcluirProgresso()
        {
            Clicar("Canvas/Menu/Opcoes");
            Clicar("Canvas/Opcoes/ExcluirProgresso");
            Host.Comandos.Executar("frames 5");
            Assert.True(Ativo("Canvas/Transicao"));
            Host.Comandos.Executar("segundos 2");
        }

        [Fact]
        public void OProgressoVoltaDepoisDeReiniciarESomeAoExcluir()
        {
            string dados = NovosDados();
            string arquivo = Path.Combine(dados, "save.data");
            Host.Jogo.Iniciar();
            Assert.False(Ativo("Canvas/Menu/Recorde"));
            // Nothing saved yet; deleted again while the reloaded menu's transition fades out, the fade-in
            // that reloads it stays shown.
            Clicar("Canvas/Menu/Opcoes");
            Clicar("Canvas/Opcoes/ExcluirProgresso");
            Host.Comandos.Executar("frames 12");
            ExcluirProgresso();
            MoedaManager.Instance.AddSaldoJogador(700, true);
            SaveManager.Instance.SalvarDesbloqueavelMapa("Cenario02", true, true);
            // Coins, a map unlock and a high score are saved; after the restart the menu must show
            // 700 coins, Cenario02 unlocked, Round 12 and the Personagem02 avatar.
            SaveManager.Instance.SalvarHighscore(new HighScore(1, 12, 2, 3400), true);

            Host.Jogo.Iniciar();
            Assert.DoesNotContain("moedas", File.ReadAllText(arquivo));
            Assert.Equal("700", Texto("Canvas/Moedas/Saldo"));
            Assert.True(Host.Comandos.Achar("Mapas/Cenario02").GetComponent<Mapa>().desbloqueado);
            Assert.Equal("Round 12", Texto("Canvas/Menu/Recorde/Round"));
            Assert.True(Ativo("Canvas/Menu/Recorde/Avatares/Personagem02"));
            // The menu's own Leaderboard button is hidden while the record's button shows;
            // clicking the record's button logs the map 2 leaderboard with one entry.
            Assert.False(Ativo("Canvas/Menu/Leaderboard"));
            Clicar("Canvas/Menu/Recorde/Leaderboard");
            Assert.Contains("PlayGames: leaderboard LEADERBOARD_ID_MAPA_2: 1. Jogador 12", UnityEngine.Engine.Log);

            // Deleting removes save.data, zeroes the balance and hides the record; the restart
            // then keeps 0 coins and Cenario02 locked.
            ExcluirProgresso();
            Assert.False(File.Exists(arquivo));
            Assert.Equal("0", Texto("Canvas/Moedas/Saldo"));
            Assert.False(Ativo("Canvas/Menu/Recorde"));
            Host.Jogo.Iniciar();
            Assert.Equal("0", Texto("Canvas/Moedas/Saldo"));
            Assert.False(Host.Comandos.Achar("Mapas/Cenario02").GetComponent<Mapa>().desbloqueado);
        }

        [Fact]
        public void SemOSaveLocalOSaveMaisAvancadoDaNuvemVolta()
        {
            string dados = NovosDados();
            Host.Jogo.Iniciar();
            // Another copy, met as a conflict: more coins, fewer unlocks than the cloud one.
            Save outro = new Save { moedas = 9000 };
            outro.mapas["Cenario03"] = true;
            SaveManager.Instance.SalvarMoedas(300, true);
            SaveManager.Instance.SalvarDesbloqueavelMapa("Cenario02", true, true);

            Host.Jogo.Iniciar(); // the save made after a restart reaches the cloud too
            SaveManager.Instance.SalvarDesbloqueavelPersonagem("Personagem02", true, true);

            // With save.data deleted, the cloud holds the only copy of the 300 coins and the
            // Cenario02 unlock.
            File.Delete(Path.Combine(dados, "save.data"));
            Host.Jogo.Iniciar(); // the start restores the cloud copy (written to the local file too)
            Assert.Equal("300", Texto("Canvas/Moedas/Saldo"));
            Assert.True(Host.Comandos.Achar("Mapas/Cenario02").GetComponent<Mapa>().desbloqueado);

            UnityEngine.PlayerPrefs.SetInt("cancelouLoginPlayGames", 1); // no sign-in at start
            File.Delete(Path.Combine(dados, "save.data"));
            Host.Jogo.Iniciar();
            // With sign-in skipped and no local file, the start shows 0 coins.
            Assert.Equal("0", Texto("Canvas/Moedas/Saldo"));
            // The conflict carries the other copy as UTF-8 JSON and is met at the sign-in that the
            // Leaderboard click triggers. The cloud copy must win: 300 coins, Cenario02 and
            // Personagem02 rather than 9000 coins and Cenario03.
            PlayGamesPlatform.SimulateConflict(System.Text.Encoding.UTF8.GetBytes(SaveManager.Instance.SaveToJson(outro)));
            Clicar("Canvas/Menu/Leaderboard"); // signs in first
            Host.Comandos.Executar("segundos 2");
            Assert.Contains("PlayGames: conflict resolved with the cloud copy", UnityEngine.Engine.Log);
            Assert.Equal("300", Texto("Canvas/Moedas/Saldo"));
            Assert.True(Host.Comandos.Achar("Mapas/Cenario02").GetComponent<Mapa>().desbloqueado);
            Assert.True(SaveManager.Instance.GetDesbloqueavelPersonagem("Personagem02"));
        }
    }
}
