/*
 * Plays a match with the first character and checks its UltimateGuerreira. While the bar is not
 * full, both the input and the HUD button are refused. Once kills fill it, the HUD button fires
 * it: the bar empties and the player turns invincible with the camera's color grading on. Color
 * grading ends before invincibility does. Clicar comes from the static import of Roteiro and
 * asserts a "clicou" reply.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

using static Jogo.Tests.Roteiro;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class UltimatesTests
    {
        [Fact]
        public void ComABarraCheiaOUltimateDaGuerreiraLancaAdagasQueMatamEEsvaziaABarra()
        {
            Roteiro.Partida();
            Host.Comandos.Executar("segundos 1");
            GameObject jogador = GameObject.FindGameObjectWithTag("Player");
            Ultimate ultimate = Assert.IsType<UltimateGuerreira>(jogador.GetComponent<Ultimate>());
            VidaJogador vida = jogador.GetComponent<VidaJogador>();
            PostProcessingProfile perfil = UnityEngine.Camera.main.GetComponent<PostProcessingBehaviour>().profile;
            const string botao = "HUDCanvas/1_PlayerStats/UltimateSlider/BotaoGrp/Ultimate";

            // Not full: the input and the HUD button do nothing.
            Host.Comandos.Executar("botao 1_Ultimate down");
            Host.Comandos.Executar("botao 1_Ultimate up");
            // The refused click answers "nao clicou", which Roteiro's Clicar would treat as a
            // failure, so the reply is checked here directly.
            Assert.StartsWith("nao clicou", Host.Comandos.Executar("clicar " + botao));
            Assert.False(vida.invencivel);

            // The pigeons come; kills fill the bar, the HUD button fires it.
            Host.Comandos.Executar("segundos 3.5");
            while (ultimate.progresso < ultimate.maximo) ultimate.InimigoMorto(20);
            VidaInimigo alvo = GameObject.FindGameObjectsWithTag("Inimigo").Select(g => g.GetComponent<VidaInimigo>()).First(v => !v.estaMorto);
            // The target is held still 4 units in front of the player with 40 health, so the first
            // dagger alone should kill it.
            alvo.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 0f;
            alvo.transform.position = jogador.transform.position + jogador.transform.forward * 4f; // where the first dagger flies
            alvo.vidaAtual = 40; // one dagger's damage
            int vidaAntes = vida.vidaAtual;
            Clicar(botao);
            Assert.Equal(0, ultimate.progresso);
            Assert.True(vida.invencivel);
            Assert.True(perfil.colorGrading.enabled);

            // After 5.5 seconds color grading is off while invincibility still holds, and one more
            // second ends it.
            Host.Comandos.Executar("segundos 5.5");
            Assert.Equal(vidaAntes, vida.vidaAtual); // the pigeons' pecks are ignored
            Assert.True(ultimate.progresso > 0); // the daggers' kills fill it again
            Assert.False(perfil.colorGrading.enabled);
            Host.Comandos.Executar("segundos 1");
            Assert.False(vida.invencivel);
        }
    }
}
