using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class ArmasCorpoTests
    {
        static string Exec(string c) => Host.Comandos.Executar(c);

        /// <summary>A match with the character <paramref name="personagem"/>; returns the player after the first enemies came.</summary>
        static GameObject Partida(int personagem)
        {
            Roteiro.Partida(personagem);
            Exec("segundos 4.5");
            return GameObject.FindGameObjectWithTag("Player");
        }

        /// <summary>The spawned enemies with 500 health, their agents stopped, at the given distances east of the player (+x, clear of the stalls and hazards).</summary>
        static VidaInimigo[] Alvos(GameObject jogador, params float[] distancias)
        {
            var inimigos = GameObject.FindGameObjectsWithTag("Inimigo").Select(g => g.GetComponent<VidaInimigo>()).ToArray();
            Assert.True(inimigos.Length >= distancias.Length);
            for (int i = 0; i < inimigos.Length; i++)
            {
                inimigos[i].GetComponent<NavMeshAgent>().enabled = false;
                inimigos[i].vidaAtual = 500;
                inimigos[i].transform.position = jogador.transform.position + (i < distancias.Length ? new Vector3(distancias[i], 0f, 0f) : new Vector3(0f, 0f, 100f + i));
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
            VidaInimigo[] alvos = Alvos(jogador, 1.5f, 8f);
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
        public void AEsferaDoCajadoExplodeNoInimigoQueToca()
        {
            GameObject jogador = Partida(1);
            jogador.GetComponent<Inventario>().SetNovaArma(Host.Prefabs.Carregar(Host.Prefabs.CajadoEsferas), true);
            Exec("frames 2");
            MagiaEsfera esfera = UnityEngine.Object.FindObjectOfType<MagiaEsfera>();
            esfera.atravessarInimigos = true; // the spell's default
            VidaInimigo alvo = Alvos(jogador, 30f)[0];
            alvo.transform.position = esfera.transform.position;
            Exec("frames 2");
            Assert.False(esfera.gameObject.activeSelf);
            Assert.True(alvo.vidaAtual < 500 - 20, "vida " + alvo.vidaAtual); // the touch (20) and the explosion
        }
    }
}
