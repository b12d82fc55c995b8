using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class TmpRoundsExplorar
    {
        readonly ITestOutputHelper o;
        public TmpRoundsExplorar(ITestOutputHelper o) { this.o = o; }

        [Fact]
        public void Explorar()
        {
            Environment.SetEnvironmentVariable("JOGO_DADOS", Directory.CreateTempSubdirectory("jogo").FullName);
            Host.Jogo.Iniciar();
            SaveManager.Instance.SalvarMoedas(12000, true);
            Host.Jogo.Iniciar();
            Host.Comandos.Executar("clicar Canvas/Menu/Jogar");
            while (SelecaoPersonagem.Instance.GetPersonagemSelecionado() != 2) Host.Comandos.Executar("clicar Canvas/SelecaoPersonagem/Proximo");
            Host.Comandos.Executar("clicar Canvas/SelecaoPersonagem/DesbloquearMoeda");
            Host.Comandos.Executar("clicar Canvas/SelecaoPersonagem/Confirmar");
            Host.Comandos.Executar("clicar Canvas/SelecaoMapa/Confirmar");
            Host.Comandos.Executar("segundos 2");
            Host.Comandos.Executar("clicar UI/Ajuda/Controles/Dispensar");

            Host.Comandos.Executar("botao AtaqueMobile down");
            var vida = GameObject.FindGameObjectWithTag("Player").GetComponent<VidaJogador>();
            for (int s = 0; s < 240; s++)
            {
                if (vida.vidaAtual < 50) vida.RecuperarVida(100);
                Host.Comandos.Executar("segundos 1");
                if (s % 10 == 0) o.WriteLine(s + ": " + Host.Comandos.Executar("estado").Replace("\n", " | "));
                var tipos = GameObject.FindGameObjectsWithTag("Inimigo").Where(g => g.activeInHierarchy).GroupBy(g => g.name).Select(g => g.Key + "x" + g.Count());
                var ninho = GameObject.FindGameObjectsWithTag("Inimigo").FirstOrDefault(g => g.name == "Ninho");
                if (ninho != null && s % 5 == 0) { var vn = ninho.GetComponent<VidaInimigo>(); o.WriteLine("   ninho vida " + vn.vidaAtual + " morto " + vn.estaMorto + " ativo " + ninho.activeInHierarchy + " pos " + ninho.transform.position + " jm " + GameManager.jogadorMorto + " pausado " + GameManager.jogoPausado); }
                if (s % 10 == 0) o.WriteLine("   tipos " + string.Join(" ", tipos) + " loot " + string.Join(" ", Host.Comandos.Achar("LootManager") == null ? "" : string.Join(" ", Engine.Roots().Where(r => r.name.StartsWith("ObjectPool")).SelectMany(r => r.GetComponentsInChildren<Loot>()).Select(l => l.name))));
            }
            foreach (var l in Engine.Log.Distinct().Take(30)) o.WriteLine("LOG " + l);
        }
    }
}
