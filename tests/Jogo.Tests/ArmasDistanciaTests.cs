using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class ArmasDistanciaTests
    {
        static string Exec(string c) => Host.Comandos.Executar(c);

        /// <summary>A match as the messenger; returns the player after the first enemies came.</summary>
        static GameObject Partida()
        {
            Environment.SetEnvironmentVariable("JOGO_DADOS", Directory.CreateTempSubdirectory("jogo").FullName);
            Host.Jogo.Iniciar();
            SaveManager.Instance.SalvarMoedas(12000, true);
            Host.Jogo.Iniciar();
            Exec("clicar Canvas/Menu/Jogar");
            while (SelecaoPersonagem.Instance.GetPersonagemSelecionado() != 2) Exec("clicar Canvas/SelecaoPersonagem/Proximo");
            Exec("clicar Canvas/SelecaoPersonagem/DesbloquearMoeda");
            Exec("clicar Canvas/SelecaoPersonagem/Confirmar");
            Exec("clicar Canvas/SelecaoMapa/Confirmar");
            Exec("segundos 4.5");
            return GameObject.FindGameObjectWithTag("Player");
        }

        /// <summary>Two enemies in front of the player (+z): one at <paramref name="perto"/>, one at <paramref name="longe"/>; they stand still.</summary>
        static VidaInimigo[] Alvos(GameObject jogador, float perto, float longe)
        {
            var inimigos = GameObject.FindGameObjectsWithTag("Inimigo").Select(g => g.GetComponent<VidaInimigo>()).Take(2).ToArray();
            Assert.Equal(2, inimigos.Length);
            float[] d = { perto, longe };
            for (int i = 0; i < 2; i++)
            {
                inimigos[i].GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 0f;
                inimigos[i].transform.position = jogador.transform.position + new Vector3(0f, 0f, d[i]);
            }
            return inimigos;
        }

        static string TextoMunicao() => GameObject.Find("HUDCanvas/1_Inventario/Municao/Texto").GetComponent<Text>().text;

        [Fact]
        public void ATriShotgunGastaOPenteRecarregaEFereSoAoAlcance()
        {
            GameObject jogador = Partida();
            Inventario inv = jogador.GetComponent<Inventario>();
            inv.SetNovaArma(Host.Prefabs.Carregar(Host.Prefabs.TriShotgun), true);
            Exec("frames 2");
            Assert.IsType<TriShotgun>(inv.GetArmaAtual());
            Assert.StartsWith("6<size=29> / 48", TextoMunicao());

            VidaInimigo[] alvos = Alvos(jogador, 10f, 25f);
            int perto = alvos[0].vidaAtual, longe = alvos[1].vidaAtual;
            Exec("botao AtaqueMobile down");
            Exec("frames 1");
            Exec("botao AtaqueMobile up");
            Assert.StartsWith("5<size=29> / 48", TextoMunicao());
            Assert.Equal(perto - 15, alvos[0].vidaAtual); // the center ray; at 10 m the side rays (±10°) pass by
            Assert.Equal(longe, alvos[1].vidaAtual);       // beyond the 20 m range

            // Six shots empty the clip; the seventh reloads from the reserve.
            alvos[0].transform.position += new Vector3(100f, 0f, 0f);
            Exec("botao AtaqueMobile down");
            Exec("segundos 2.7");
            Exec("botao AtaqueMobile up");
            Assert.StartsWith("5<size=29> / 42", TextoMunicao());
        }
    }
}
