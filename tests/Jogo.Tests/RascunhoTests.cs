using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class RascunhoTests
    {
        readonly ITestOutputHelper o;
        public RascunhoTests(ITestOutputHelper o) { this.o = o; }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void Rascunho(int id)
        {
            Environment.SetEnvironmentVariable("JOGO_DADOS", Directory.CreateTempSubdirectory("jogo").FullName);
            Host.Jogo.Iniciar();
            Photon.Pun.PhotonNetwork.OfflineMode = true;
            PlayerPrefs.SetInt("personagemSelecionado", id);
            SceneManager.LoadScene("Cenario02");
            Engine.RunFrames(2);
            int log0 = 0;
            void Dump(string s) { o.WriteLine(s); foreach (var l in Engine.Log.Skip(log0)) if (l.StartsWith("Exc") || l.StartsWith("Err")) o.WriteLine("  LOG " + l); log0 = Engine.Log.Count; }
            Dump(Host.Comandos.Executar("estado"));
            Dump(Host.Comandos.Executar("ver 1_Inventario"));
            Dump(Host.Comandos.Executar("segundos 5"));
            Dump(Host.Comandos.Executar("estado"));
            for (int k = 0; k < 12; k++)
            {
                Host.Comandos.Executar("botao AtaqueMobile down");
                Host.Comandos.Executar("frames 3");
                Host.Comandos.Executar("botao AtaqueMobile up");
                Dump(Host.Comandos.Executar("segundos 0.5"));
            }
            Dump(Host.Comandos.Executar("estado"));
            Host.Comandos.Executar("eixo Horizontal 1");
            Dump(Host.Comandos.Executar("segundos 1"));
            Host.Comandos.Executar("eixo Horizontal 0");
            Dump(Host.Comandos.Executar("estado"));
            Dump(Host.Comandos.Executar("ver HUDCanvas/1_PlayerStats"));
            Dump(Host.Comandos.Executar("segundos 15"));
            Dump(Host.Comandos.Executar("estado"));
            Dump(Host.Comandos.Executar("ver UI/MenuGameOver"));
            Dump(Host.Comandos.Executar("ver UI/DialogoAnuncio"));
        }
    }
}
