using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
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

        /// <summary>A match with the character <paramref name="personagem"/>; returns the player after the first enemies came.</summary>
        static GameObject Partida(int personagem)
        {
            Environment.SetEnvironmentVariable("JOGO_DADOS", Directory.CreateTempSubdirectory("jogo").FullName);
            Host.Jogo.Iniciar();
            SaveManager.Instance.SalvarMoedas(12000, true);
            Host.Jogo.Iniciar();
            Exec("clicar Canvas/Menu/Jogar");
            while (SelecaoPersonagem.Instance.GetPersonagemSelecionado() != personagem) Exec("clicar Canvas/SelecaoPersonagem/Proximo");
            Exec("clicar Canvas/SelecaoPersonagem/Desbloquear");
            Exec("clicar Canvas/SelecaoPersonagem/DesbloquearMoeda");
            Exec("clicar Canvas/SelecaoPersonagem/Confirmar");
            Exec("clicar Canvas/SelecaoMapa/Confirmar");
            Exec("segundos 4.5");
            return GameObject.FindGameObjectWithTag("Player");
        }

        /// <summary>The spawned enemies, standing still with 500 health at the given distances ahead of the player (+z).</summary>
        static VidaInimigo[] Alvos(GameObject jogador, params float[] distancias)
        {
            var inimigos = GameObject.FindGameObjectsWithTag("Inimigo").Select(g => g.GetComponent<VidaInimigo>()).ToArray();
            Assert.True(inimigos.Length >= distancias.Length);
            for (int i = 0; i < inimigos.Length; i++)
            {
                inimigos[i].GetComponent<NavMeshAgent>().enabled = false;
                inimigos[i].vidaAtual = 500;
                inimigos[i].transform.position = jogador.transform.position + new Vector3(0f, 0f, i < distancias.Length ? distancias[i] : 100f + i);
            }
            Exec("frames 2");
            return inimigos.Take(distancias.Length).ToArray();
        }

        static void Golpe(string segundos)
        {
            Exec("botao AtaqueMobile down");
            Exec("botao AtaqueMobile up");
            Exec("segundos " + segundos);
        }

        [Fact]
        public void OComboDaEspadaFereACadaGolpeEOQuartoDeixaUmaFendaQueFereQuemEntra()
        {
            GameObject jogador = Partida(0);
            VidaInimigo[] alvos = Alvos(jogador, 1.5f, 12f);
            VidaInimigo alvo = alvos[0], outro = alvos[1];

            for (int golpe = 1; golpe <= 3; golpe++)
            {
                Golpe("0.4");
                Assert.Equal(500 - 20 * golpe, alvo.vidaAtual);
            }
            // The fourth: its swing (20) and the rift it leaves (20 x 1.5), which hurts once for each
            // collider it meets (the body and the peck's trigger).
            Golpe("0.6");
            Assert.Equal(500 - 60 - 20 - 2 * 30, alvo.vidaAtual);
            GameObject fenda = GameObject.Find("Fenda(Clone)");
            Assert.NotNull(fenda);

            Assert.Equal(500, outro.vidaAtual);
            outro.transform.position = fenda.transform.TransformPoint(new Vector3(0f, -1.1f, 3.5f));
            Exec("frames 2");
            Assert.Equal(500 - 2 * 30, outro.vidaAtual);
        }

        [Fact]
        public void OCajadoGastaManaELancaAMagiaQueFere()
        {
            GameObject jogador = Partida(1);
            Ultimate mana = jogador.GetComponent<Ultimate>();
            VidaInimigo alvo = Alvos(jogador, 6f)[0];

            int antes = mana.progresso;
            Exec("botao AtaqueMobile down");
            Exec("botao AtaqueMobile up");
            Assert.Equal(antes - 10, mana.progresso);
            Exec("segundos 0.5");
            Assert.Equal(475, alvo.vidaAtual);

            // Cast until the mana runs short: then a press casts nothing and spends nothing (the
            // mana only grows with its 5 a second).
            while (mana.progresso >= 10) Golpe("0.45");
            int vida = alvo.vidaAtual, resto = mana.progresso;
            Golpe("0.5");
            Assert.True(mana.progresso >= resto, resto + " -> " + mana.progresso);
            Assert.Equal(vida, alvo.vidaAtual);
        }

        [Fact]
        public void ExplorarEspecial()
        {
            GameObject jogador = Partida(0);
            Ultimate ult = jogador.GetComponent<Ultimate>();
            VidaInimigo[] a = Alvos(jogador, 4f, 9f);
            saida.WriteLine("ult " + ult.progresso);
            // too few points: hold 2 s
            Exec("botao AtaqueMobile down"); Exec("segundos 2"); Exec("botao AtaqueMobile up"); Exec("segundos 1");
            saida.WriteLine("sem pontos: ult " + ult.progresso + " v " + a[0].vidaAtual + " " + a[1].vidaAtual);
            ult.AddPontos(250);
            Exec("frames 1");
            saida.WriteLine("ult " + ult.progresso);
            Exec("botao AtaqueMobile down"); Exec("segundos 0.6");
            saida.WriteLine("segurando: ult " + ult.progresso);
            Exec("segundos 1.2"); Exec("botao AtaqueMobile up");
            for (int i = 0; i < 6; i++) { Exec("segundos 0.1"); saida.WriteLine(jogador.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("especial") + " ult " + ult.progresso + " v " + a[0].vidaAtual + " " + a[1].vidaAtual); }
            // released early: refund
            Exec("botao AtaqueMobile down"); Exec("segundos 0.8"); saida.WriteLine("segurando2: ult " + ult.progresso); Exec("botao AtaqueMobile up"); Exec("segundos 1");
            saida.WriteLine("solto cedo: ult " + ult.progresso + " v " + a[0].vidaAtual + " " + a[1].vidaAtual + " " + jogador.transform.position + " " + a[0].transform.position + " " + a[1].transform.position);
        }

        [Theory]
        [InlineData("CajadoExplosivo")]
        [InlineData("CajadoFogo")]
        [InlineData("CajadoGelo")]
        [InlineData("CajadoEsferas")]
        public void ExplorarCajados(string nome)
        {
            GameObject jogador = Partida(1);
            Ultimate ult = jogador.GetComponent<Ultimate>();
            Inventario inv = jogador.GetComponent<Inventario>();
            inv.SetNovaArma(Host.Prefabs.Carregar(nome), true);
            Exec("frames 2");
            saida.WriteLine("arma " + inv.GetArmaAtual().name + " " + inv.GetArmaAtual().Nome);
            if (GameObject.Find("Esferas") != null) saida.WriteLine(Host.Comandos.Ver(GameObject.Find("Esferas")) + " " + GameObject.Find("Esferas").transform.position + " " + GameObject.Find("Esferas").transform.parent);
            VidaInimigo[] a = Alvos(jogador, 6f, 7.5f);
            a[1].transform.position += new Vector3(1.5f, 0, 0);
            Exec("frames 2");
            var nav = a[0].GetComponent<NavMeshAgent>();
            if (nome != "CajadoEsferas") { nav.enabled = true; nav.speed = 4f; }
            saida.WriteLine("ult " + ult.progresso + " nav " + nav.speed);
            Exec("botao AtaqueMobile down"); Exec("botao AtaqueMobile up");
            saida.WriteLine("apos: ult " + ult.progresso);
            for (int i = 0; i < 8; i++) { Exec("segundos 0.1"); saida.WriteLine(i + " v " + string.Join(" ", a.Select(x => x.vidaAtual)) + " nav " + nav.speed + " pos0 " + a[0].transform.position + " magia " + GameObject.Find("MagiaEsferas(Clone)")?.transform.position + " esf0 " + GameObject.Find("Esferas")?.transform.GetChild(0).position + " arma " + inv.GetArmaAtual()?.name + " " + jogador.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("atacar")); }
            Exec("segundos 3");
            saida.WriteLine("3s v " + string.Join(" ", a.Select(x => x.vidaAtual)) + " nav " + nav.speed);
            if (nome == "CajadoEsferas")
            {
                var esf = GameObject.Find("Esferas");
                Func<string> V = () => string.Join(" ", a.Select(x => x.vidaAtual)) + " esferas " + string.Join("", Enumerable.Range(0, 3).Select(k => esf.transform.GetChild(k).gameObject.activeSelf ? "1" : "0")) + " ult " + ult.progresso;
                saida.WriteLine("inicio " + V());
                a[1].transform.position = esf.transform.GetChild(0).position - new Vector3(0, 0.75f, 0);
                Exec("frames 3");
                saida.WriteLine("toque " + V());
                a[1].transform.position += new Vector3(30, 0, 0);
                ult.AddPontos(500);
                for (int k = 0; k < 4; k++)
                {
                    int u = ult.progresso;
                    Exec("botao AtaqueMobile down"); Exec("segundos 1.6"); Exec("botao AtaqueMobile up"); Exec("segundos 0.5");
                    saida.WriteLine("especial " + k + " " + V() + " gasto " + (u - ult.progresso));
                }
            }
            else
            {
                ult.AddPontos(300);
                int antes = ult.progresso;
                Exec("botao AtaqueMobile down"); Exec("segundos 1.6"); Exec("botao AtaqueMobile up");
                saida.WriteLine("especial custo " + (antes - ult.progresso));
                Exec("segundos 1");
                saida.WriteLine("especial v " + string.Join(" ", a.Select(x => x.vidaAtual)));
            }
        }
    }
}
