using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class RoundsTests
    {
        static void Executar(string comando) => Assert.DoesNotContain("erro", Host.Comandos.Executar(comando));

        // A fresh match with the messenger (pistol), unlocked with coins, the help dismissed.
        static GameObject Partida()
        {
            Environment.SetEnvironmentVariable("JOGO_DADOS", Directory.CreateTempSubdirectory("jogo").FullName);
            Host.Jogo.Iniciar();
            SaveManager.Instance.SalvarMoedas(12000, true);
            Host.Jogo.Iniciar();
            Executar("clicar Canvas/Menu/Jogar");
            while (SelecaoPersonagem.Instance.GetPersonagemSelecionado() != 2) Executar("clicar Canvas/SelecaoPersonagem/Proximo");
            Executar("clicar Canvas/SelecaoPersonagem/DesbloquearMoeda");
            Executar("clicar Canvas/SelecaoPersonagem/Confirmar");
            Executar("clicar Canvas/SelecaoMapa/Confirmar");
            Executar("segundos 2");
            Executar("clicar UI/Ajuda/Controles/Dispensar");
            return GameObject.FindGameObjectWithTag("Player");
        }

        static VidaInimigo[] Vivos() => GameObject.FindGameObjectsWithTag("Inimigo").Select(i => i.GetComponent<VidaInimigo>()).Where(v => !v.estaMorto).ToArray();

        [Fact]
        public void ORoundAcabaQuandoSeusInimigosMorremEOProximoTrazMais()
        {
            GameObject jogador = Partida();
            int total1 = RoundManager.Instance.TotalInimigos;
            Executar("botao AtaqueMobile down");
            for (int s = 0; s < 120 && RoundManager.Instance.roundAtual == 1; s++)
                Executar("segundos 1");
            Executar("botao AtaqueMobile up");

            Assert.Equal(2, RoundManager.Instance.roundAtual);
            Assert.False(jogador.GetComponent<VidaJogador>().estaMorto);
            Assert.True(RoundManager.Instance.TotalInimigos > total1);
            int pontos = Score.Instance.PontosAcumulados;
            Executar("segundos 5");
            Assert.Equal(pontos + 200, Score.Instance.PontosAcumulados);
            Assert.Equal("2", Host.Comandos.Achar("HUDCanvas/Round/Numero").GetComponent<UnityEngine.UI.Text>().text);
        }
    }
}
