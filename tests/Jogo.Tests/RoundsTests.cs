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
            Roteiro.Partida(2);
            Executar("segundos 2");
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

        [Fact]
        public void UmaMortePontuaEOLootColetadoDaMoedasECuraAteOMaximo()
        {
            GameObject jogador = Partida();
            VidaJogador vida = jogador.GetComponent<VidaJogador>();
            Executar("botao AtaqueMobile down");
            for (int f = 0; f < 1000 && Score.Instance.PontosAcumulados < 40; f++) Executar("frames 1");
            // Round 1's pigeon has 51 health: two pistol hits of 20 (+10 each) and the kill (+20).
            Assert.Equal(40, Score.Instance.PontosAcumulados);

            // Keep shooting until a coin lies on the ground, then walk over it.
            Func<GameObject> moeda = () => GameObject.Find("ObjectPool: Moeda")?.GetComponentsInChildren<Dinheiro>().Select(d => d.gameObject).FirstOrDefault();
            for (int f = 0; f < 3000 && moeda() == null; f++) Executar("frames 1");
            Executar("botao AtaqueMobile up");
            Transform alvo = moeda().transform;
            int pontos = Score.Instance.PontosAcumulados;
            for (int f = 0; f < 500 && alvo.gameObject.activeSelf; f++)
            {
                Vector3 d = alvo.position - jogador.transform.position;
                d.y = 0;
                d.Normalize();
                Executar("eixo Horizontal " + d.x.ToString(System.Globalization.CultureInfo.InvariantCulture));
                Executar("eixo Vertical " + d.z.ToString(System.Globalization.CultureInfo.InvariantCulture));
                Executar("frames 1");
            }
            Executar("eixo Horizontal 0");
            Executar("eixo Vertical 0");
            Assert.False(alvo.gameObject.activeSelf);
            // 5 coins and 10 points a coin (more than one may lie on the way).
            int moedas = MoedaManager.Instance.saldoPartida;
            Assert.True(moedas >= 5 && moedas % 5 == 0, "moedas " + moedas);
            Assert.True(Score.Instance.PontosAcumulados >= pontos + moedas * 2);

            // A health potion dropped at the hurt player's feet heals 25, but not past the maximum.
            for (int f = 0; f < 1000 && vida.vidaAtual == vida.vidaMaxima; f++) Executar("frames 1");
            Assert.InRange(vida.vidaAtual, 76, 99);
            LootManager.Instance.DropItem(Host.Prefabs.PocaoVida, jogador.transform.position, Quaternion.identity);
            Executar("frames 2");
            Assert.Equal(vida.vidaMaxima, vida.vidaAtual);

            // A pickup that does not vanish is collected again when its pool hands it out anew.
            Loot[] pocoes = GameObject.Find("ObjectPool: " + Host.Prefabs.PocaoMana).GetComponentsInChildren<Loot>(true);
            foreach (Loot l in pocoes) l.sumirAposTempo = false;
            for (int i = 0; i < 2; i++)
            {
                LootManager.Instance.DropItem(Host.Prefabs.PocaoMana, jogador.transform.position, Quaternion.identity);
                Executar("frames 2");
                Assert.All(pocoes, l => Assert.False(l.gameObject.activeSelf));
            }

            // The gift bomb jumps out where it drops, and stays near.
            Vector3 queda = jogador.transform.position + new Vector3(0f, 0f, 10f);
            LootManager.Instance.DropItem(Host.Prefabs.BombaPresente, queda, Quaternion.identity);
            Transform presente = GameObject.Find("ObjectPool: " + Host.Prefabs.BombaPresente).GetComponentsInChildren<BombaPresente>().Single().transform;
            Executar("segundos 0.5");
            Assert.True(Vector3.Distance(queda, presente.position) < 6f, presente.position.ToString());
        }

        [Fact]
        public void OGuardaAndaComSeuMultiplicadorEAoMorrerSoLiberaOPostoQueOcupa()
        {
            GameObject jogador = Partida();
            jogador.GetComponent<VidaJogador>().FicarInvensivel(30f);
            Posicionamento posto = GameObject.Find("PosicionamentosNorte").GetComponentsInChildren<Posicionamento>()[0];
            InimigoManager.Instance.AddPosicionamentos(new[] { posto });
            var pool = GameObject.Find("ObjectPool: " + Host.Prefabs.PombaGigante).GetComponent<EZObjectPools.EZObjectPool>();
            MovimentoGuarda Guarda()
            {
                Assert.True(pool.TryGetNextObject(posto.transform.position, Quaternion.identity, out GameObject g));
                return g.GetComponent<MovimentoGuarda>();
            }

            // Going to its post: the round's speed, times its 0.8 and 1.5 when placing (up to 1/14 more offline).
            MovimentoGuarda primeiro = Guarda();
            float esperada = RoundManager.Instance.VelocidadeInimigo * 0.8f * 1.5f;
            Assert.InRange(primeiro.GetComponent<UnityEngine.AI.NavMeshAgent>().speed, esperada * 0.999f, esperada * 1.08f);
            Executar("frames 10");
            Assert.Equal(MovimentoGuarda.Estados.EmPosicao, primeiro.estado);

            // Pushed off its post, it leaves it; a second guard takes it, and the first one's death leaves it held.
            primeiro.transform.position += new Vector3(12f, 0f, 0f);
            Executar("frames 10");
            MovimentoGuarda segundo = Guarda();
            Executar("frames 10");
            Assert.Equal(MovimentoGuarda.Estados.EmPosicao, segundo.estado);
            Assert.Equal(MovimentoGuarda.Estados.Perseguindo, primeiro.estado);
            primeiro.GetComponent<VidaInimigo>().LevarDano(10000, 1);
            Assert.True(posto.ocupado);
        }
    }
}
