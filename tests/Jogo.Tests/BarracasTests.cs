using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class BarracasTests
    {
        static void Executar(string comando, string resposta) => Assert.StartsWith(resposta, Host.Comandos.Executar(comando));

        // Touches the stall where the camera shows it.
        static void Tocar(string barraca)
        {
            Vector3 tela = Camera.main.WorldToScreenPoint(Host.Comandos.Achar(barraca).transform.position + Vector3.up * 1.5f);
            Executar(FormattableString.Invariant($"tocar {tela.x} {tela.y}"), "tocou");
        }

        // Walks along one axis until the condition holds (a few steps more to stand well inside), then stops.
        static void Andar(string eixo, float sentido, Func<bool> chegou)
        {
            Executar("eixo " + eixo + " " + sentido, "eixo");
            for (int i = 0; i < 300 && !chegou(); i++) Executar("frames 1", "frames");
            Executar("frames 5", "frames");
            Executar("eixo " + eixo + " 0", "eixo");
        }

        static Func<bool> PrecoVisivel(string barraca) => () => Host.Comandos.Achar(barraca + "/CanvasPreco").activeSelf;

        static string Preco(string barraca) => Host.Comandos.Achar(barraca + "/CanvasPreco/Preco").GetComponent<Text>().text;

        [Fact]
        public void TocarAsBarracasDeDentroComPontosCompraArmaVidaEAbreOBloqueio()
        {
            Roteiro.Partida();
            Executar("segundos 1", "segundos");
            Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Item"), g => g.name.StartsWith("BarracaCajado")); // the mage's alone
            GameObject jogador = GameObject.FindGameObjectWithTag("Player");
            Inventario inventario = jogador.GetComponent<Inventario>();
            Score.Instance.AddScore(3000, 1);

            // From outside the trigger a touch buys nothing, not even the no-money sound.
            Tocar("BarracaArma");
            Assert.False(Host.Comandos.Achar("BarracaArma/CanvasPreco").activeSelf);
            Assert.IsNotType<TriShotgun>(inventario.GetArmaAtual());
            Assert.DoesNotContain("sfx_24", AudioSource.Played);

            // Inside: 3000 points buy the 500 shotgun and the 1000 health upgrade, whose next price is 2000.
            Andar("Horizontal", -1, PrecoVisivel("BarracaArma"));
            Assert.Equal("500 pts", Preco("BarracaArma"));
            Tocar("BarracaArma");
            Executar("frames 2", "frames");
            Assert.IsType<TriShotgun>(inventario.GetArmaAtual());
            Assert.Contains("sfx_25", AudioSource.Played);

            Andar("Horizontal", 1, () => jogador.transform.position.x >= Host.Mapa.PosicaoBarracaVida.x);
            Andar("Vertical", 1, PrecoVisivel("BarracaVida"));
            Tocar("BarracaVida");
            Assert.Equal(150, jogador.GetComponent<VidaJogador>().vidaMaxima);
            Assert.Equal("2000 pts", Preco("BarracaVida"));

            // 1500 points left: too few for the next upgrade (no-money sound), enough for the barrier (500, doubled).
            Tocar("BarracaVida");
            Assert.Equal(150, jogador.GetComponent<VidaJogador>().vidaMaxima);
            Assert.Contains("sfx_24", AudioSource.Played);

            // The last of its five upgrades sells it out: no purchase prompt stays.
            Score.Instance.AddScore(14000, 1);
            for (int i = 0; i < 4; i++) Tocar("BarracaVida");
            Assert.Equal(350, jogador.GetComponent<VidaJogador>().vidaMaxima);
            Assert.False(PrecoVisivel("BarracaVida")());
            Andar("Vertical", 1, PrecoVisivel("Bloqueio"));
            Assert.Equal("1000 pts", Preco("Bloqueio"));
            Tocar("Bloqueio");
            Executar("frames 2", "frames");
            Assert.True(Host.Comandos.Achar("Bloqueio").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Aberto"));
            Assert.Equal(2, InimigoManager.Instance.posicionamentos.Count);
            var spawns = (List<Transform>)typeof(InimigoManager).GetField("listaSpawn", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(InimigoManager.Instance);
            Assert.Contains(Host.Comandos.Achar("RegiaoNorte/Spawn1").transform, spawns);
            Executar("segundos 0.5", "segundos");
            Assert.Equal("500", Score.Instance.textoPontos[0].text);
        }

        [Fact]
        public void AMagiaDoCajadoCompradoNaBarracaDoMapaAtravessaOutraBarraca()
        {
            Roteiro.Partida(1);
            Executar("segundos 1", "segundos");
            GameObject jogador = GameObject.FindGameObjectWithTag("Player");
            Score.Instance.AddScore(500, 1);
            Andar("Horizontal", -1, PrecoVisivel("ExclusivosMago/BarracaCajadoExplosivo"));
            Tocar("ExclusivosMago/BarracaCajadoExplosivo");
            Executar("frames 2", "frames");
            Assert.Equal("ARMA_CAJADO_EXPLOSIVO", jogador.GetComponent<Inventario>().GetArmaAtual().NOME_KEY);

            // An enemy east of the player, past the mage's own stall: the spell starts in one stall's trigger and crosses the other's.
            Executar("segundos 3", "segundos");
            GameObject[] inimigos = GameObject.FindGameObjectsWithTag("Inimigo");
            foreach (GameObject g in inimigos) g.transform.position += new Vector3(200f, 0f, 0f);
            VidaInimigo alvo = inimigos[0].GetComponent<VidaInimigo>();
            alvo.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            alvo.transform.position = jogador.transform.position + new Vector3(7f, 0f, 0f);
            Executar("segundos 0.5", "segundos"); // the player turns to it (the aim)
            int vida = alvo.vidaAtual;
            Executar("botao AtaqueMobile down", "botao");
            Executar("botao AtaqueMobile up", "botao");
            Executar("segundos 0.5", "segundos");
            Assert.True(alvo.vidaAtual < vida, vida + " -> " + alvo.vidaAtual);

            // Held 2 s, the staff casts its special on release for 100; the next tap costs the plain 15.
            Ultimate ultimate = jogador.GetComponent<Ultimate>();
            Executar("botao AtaqueMobile down", "botao");
            Executar("segundos 2", "segundos");
            int pontos = ultimate.progresso;
            Executar("botao AtaqueMobile up", "botao");
            Executar("segundos 0.2", "segundos"); // the attack's animation event casts it
            Assert.NotNull(GameObject.Find("MagiaExplosivaEspecial(Clone)"));
            Assert.Equal(pontos - 100, ultimate.progresso);
            Executar("segundos 0.5", "segundos");
            pontos = ultimate.progresso;
            Executar("botao AtaqueMobile down", "botao");
            Executar("botao AtaqueMobile up", "botao");
            Assert.Equal(pontos - 15, ultimate.progresso);
        }
    }
}
