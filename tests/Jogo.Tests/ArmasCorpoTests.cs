using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class ArmasCorpoTests
    {
        readonly ITestOutputHelper saida;
        public ArmasCorpoTests(ITestOutputHelper s) { saida = s; }
        static string Exec(string c) => Host.Comandos.Executar(c);

        static GameObject Partida(int personagem)
        {
            Environment.SetEnvironmentVariable("JOGO_DADOS", Directory.CreateTempSubdirectory("jogo").FullName);
            Host.Jogo.Iniciar();
            SaveManager.Instance.SalvarMoedas(12000, true);
            Host.Jogo.Iniciar();
            Exec("clicar Canvas/Menu/Jogar");
            while (SelecaoPersonagem.Instance.GetPersonagemSelecionado() != personagem) Exec("clicar Canvas/SelecaoPersonagem/Proximo");
            Exec("clicar Canvas/SelecaoPersonagem/DesbloquearMoeda");
            Exec("clicar Canvas/SelecaoPersonagem/Confirmar");
            Exec("clicar Canvas/SelecaoMapa/Confirmar");
            Exec("segundos 4.5");
            return GameObject.FindGameObjectWithTag("Player");
        }

        [Fact]
        public void Explorar()
        {
            GameObject jogador = Partida(0);
            saida.WriteLine(Exec("estado"));
            var inimigos = GameObject.FindGameObjectsWithTag("Inimigo");
            VidaInimigo alvo = inimigos[0].GetComponent<VidaInimigo>();
            foreach (var g in inimigos.Skip(1)) g.transform.position += new Vector3(200f, 0f, 0f);
            alvo.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 0f;
            alvo.transform.position = jogador.transform.position + jogador.transform.forward * 1.5f;
            Exec("frames 3");
            saida.WriteLine("vida " + alvo.vidaAtual);
            for (int i = 0; i < 4; i++)
            {
                Exec("botao AtaqueMobile down"); Exec("botao AtaqueMobile up");
                for (int f = 0; f < 20; f++) { Exec("frames 1"); var e = jogador.GetComponentInChildren<Espada>(); saida.WriteLine(f + " " + jogador.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime + " " + e.estaAtacando + " " + e.transform.position + " " + e.transform.forward + " al " + alvo.transform.position + " v " + alvo.vidaAtual); }
                saida.WriteLine(i + ": vida " + alvo.vidaAtual);
            }
            saida.WriteLine(string.Join("\n", Engine.Log.TakeLast(20)));
        }
    }
}
