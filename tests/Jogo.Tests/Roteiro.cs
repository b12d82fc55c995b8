// What many tests do as a player: a fresh data folder, a click, and the way from the start into a match.
using System;
using System.IO;
using Xunit;

namespace Jogo.Tests
{
    static class Roteiro
    {
        public static void NovosDados() => Environment.SetEnvironmentVariable("JOGO_DADOS", Directory.CreateTempSubdirectory("jogo").FullName);

        public static void Clicar(string caminho) => Assert.StartsWith("clicou", Host.Comandos.Executar("clicar " + caminho));

        /// <summary>
        /// A fresh start, then Cenario01 with the character <paramref name="personagem"/>; a locked one is first
        /// unlocked with coins saved as the game saves them. The first play's help, which holds the match, is dismissed.
        /// </summary>
        public static void Partida(int personagem = 0)
        {
            NovosDados();
            Host.Jogo.Iniciar();
            if (personagem != 0)
            {
                SaveManager.Instance.SalvarMoedas(12000, true);
                Host.Jogo.Iniciar();
            }
            Clicar("Canvas/Menu/Jogar");
            while (SelecaoPersonagem.Instance.GetPersonagemSelecionado() != personagem) Clicar("Canvas/SelecaoPersonagem/Proximo");
            if (personagem != 0)
            {
                string chave = "Personagem0" + (personagem + 1);
                foreach (string botao in new[] { "Desbloquear", "DesbloquearMoeda" })
                    if (!SaveManager.Instance.GetDesbloqueavelPersonagem(chave)) Host.Comandos.Executar("clicar Canvas/SelecaoPersonagem/" + botao);
                Assert.True(SaveManager.Instance.GetDesbloqueavelPersonagem(chave));
            }
            Clicar("Canvas/SelecaoPersonagem/Confirmar");
            Clicar("Canvas/SelecaoMapa/Confirmar");
            Host.Comandos.Executar("segundos 1");
            Clicar("UI/Ajuda/Controles/Dispensar");
        }
    }
}
