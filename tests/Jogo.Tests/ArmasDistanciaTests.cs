/*
 * Tests for the messenger's weapons, driven through the host's text commands (frames, seconds,
 * button down and up) and read back through enemies' vidaAtual and the HUD texts. Each test starts
 * a match, waits 4.5 seconds for the first enemies, then moves or stills them and equips a weapon
 * with SetNovaArma before pressing AtaqueMobile. Ammo is checked by the HUD ammo text, and reused
 * enemies are taken straight from their object pools. The tests share the "Jogo" collection, so
 * xUnit runs them one at a time over the same game state.
 */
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
        /// <summary>
        /// Every step goes through the host's command interpreter; the text it returns is ignored
        /// by these tests.
        /// </summary>
        static string Exec(string c) => Host.Comandos.Executar(c);

        /// <summary>A match as the messenger; returns the player after the first enemies came.</summary>
        static GameObject Partida()
        {
            // Character index 2; the 4.5 seconds let the first enemies spawn before the player is
            // looked up by its tag.
            Roteiro.Partida(2);
            Exec("segundos 4.5");
            return GameObject.FindGameObjectWithTag("Player");
        }

        /// <summary>Two enemies in front of the player (+z): one at <paramref name="perto"/>, one at <paramref name="longe"/>; they stand still.</summary>
        static VidaInimigo[] Alvos(GameObject jogador, float perto, float longe)
        {
            // Only the first two enemies found are used, and the test fails if fewer than two
            // exist.
            var inimigos = GameObject.FindGameObjectsWithTag("Inimigo").Select(g => g.GetComponent<VidaInimigo>()).Take(2).ToArray();
            Assert.Equal(2, inimigos.Length);
            float[] d = { perto, longe };
            for (int i = 0; i < 2; i++)
            {
                // Speed 0 keeps each enemy where it is put while its agent stays enabled.
                inimigos[i].GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 0f;
                inimigos[i].transform.position = jogador.transform.position + new Vector3(0f, 0f, d[i]);
            }
            return inimigos;
        }

        /// <summary>
        /// The ammo label shows the clip count, a size tag, then the reserve, e.g.
        /// "6&lt;size=29&gt; / 48" for a fresh shotgun.
        /// </summary>
        static string TextoMunicao() => GameObject.Find("HUDCanvas/1_Inventario/Municao/Texto").GetComponent<Text>().text;

        [Fact]
        public void ATriShotgunGastaOPenteRecarregaEFereSoAoAlcance()
        {
            GameObject jogador = Partida();
            Inventario inv = jogador.GetComponent<Inventario>();
            inv.SetNovaArma(Host.Prefabs.Carregar(Host.Prefabs.Shotgun), true);
            Exec("frames 2");
            Assert.IsType<TriShotgun>(inv.GetArmaAtual());
            Assert.StartsWith("6<size=29> / 48", TextoMunicao());

            VidaInimigo[] alvos = Alvos(jogador, 10f, 25f);
            int perto = alvos[0].vidaAtual, longe = alvos[1].vidaAtual;
            // One frame between down and up fires a single shot, taking the clip from 6 to 5.
            Exec("botao AtaqueMobile down");
            Exec("frames 1");
            Exec("botao AtaqueMobile up");
            Assert.StartsWith("5<size=29> / 48", TextoMunicao());
            int dano = perto - alvos[0].vidaAtual; // 15 a ray that reaches its body or peck trigger
            // The near enemy's loss must be a positive multiple of 15 and at most 45.
            Assert.True(dano > 0 && dano % 15 == 0 && dano <= 45, "dano " + dano);
            Assert.Equal(longe, alvos[1].vidaAtual);       // beyond the 20 m range

            // Five more shots empty the clip; the next one reloads from the reserve.
            alvos[0].transform.position += new Vector3(100f, 0f, 0f);
            // Each shot comes 0.6 s after the last, with the near enemy moved 100 m east out of
            // the way; five shots take the clip from 5 to 0.
            for (int i = 0; i < 5; i++) { Exec("segundos 0.6"); Exec("botao AtaqueMobile down"); Exec("botao AtaqueMobile up"); }
            Assert.Contains("0<size=29> / 48", TextoMunicao());
            // A shot on the empty clip loads 6 from the reserve (48 becomes 42) and fires one, so
            // the clip shows 5.
            Exec("segundos 0.6"); Exec("botao AtaqueMobile down"); Exec("botao AtaqueMobile up");
            Assert.StartsWith("5<size=29> / 42", TextoMunicao());
        }
    

        /// <summary>A bomb's flight after 0.3 s, charged for <paramref name="carga"/> seconds.</summary>
        static float Arremesso(GameObject jogador, float carga)
        {
            Exec("botao AtaqueMobile down");
            // The bomb is already in hand on the press, before any charge.
            GameObject bomba = GameObject.Find("BombaArremesso(Clone)");
            Assert.NotNull(bomba);
            Exec("segundos " + carga);
            Exec("botao AtaqueMobile up");
            Vector3 inicio = bomba.transform.position;
            Exec("segundos 0.3");
            // Only the horizontal distance counts, so the height of the throw's arc is left out.
            float d = Vector3.Distance(new Vector3(inicio.x, 0, inicio.z), new Vector3(bomba.transform.position.x, 0, bomba.transform.position.z));
            Exec("segundos 5"); // its fuse ends
            // Unity's overloaded == makes a destroyed object compare equal to null, so this checks
            // that the bomb was destroyed.
            Assert.True(bomba == null);
            return d;
        }

        [Fact]
        public void ABombaVaiMaisLongeQuantoMaisCarregadaEGastaUmaPorArremesso()
        {
            GameObject jogador = Partida();
            // Enemies are moved 200 m east so they don't interfere.
            foreach (var g in GameObject.FindGameObjectsWithTag("Inimigo")) g.transform.position += new Vector3(200f, 0f, 0f);
            jogador.GetComponent<VidaJogador>().FicarInvensivel(20f); // the next pigeons' pecks while the fuses burn
            Inventario inv = jogador.GetComponent<Inventario>();
            inv.SetNovaArma(Host.Prefabs.Carregar(Host.Prefabs.Bombas), true);
            Exec("frames 2");
            // Charged 0.1 s against 2 s; in the same 0.3 s the long throw must cover more than
            // twice the ground.
            float curto = Arremesso(jogador, 0.1f), longo = Arremesso(jogador, 2f);
            Assert.True(longo > curto * 2f, curto + " " + longo);
            // Two throws leave "3" on the label, one bomb spent per throw.
            Assert.Equal("3", TextoMunicao());
        }

        [Fact]
        public void OFogoEOGeloAgemDeNovoNoInimigoReusadoEOGeloDevolveASuaVelocidade()
        {
            GameObject jogador = Partida();
            GameObject efeito = new GameObject("Efeito");
            // Takes the next object from the named pool, placed x to the side and 30 m along +z;
            // the test fails if the pool gives none.
            GameObject Tirar(string tipo, float x)
            {
                Assert.True(GameObject.Find("ObjectPool: " + tipo).GetComponent<EZObjectPools.EZObjectPool>()
                    .TryGetNextObject(jogador.transform.position + new Vector3(x, 0f, 30f), Quaternion.identity, out GameObject g));
                return g;
            }

            // Killed while burning and slowed, then taken again from its pool: both act on it anew.
            GameObject pomba = Tirar(Host.Prefabs.Pomba, 0f);
            VidaInimigo vida = pomba.GetComponent<VidaInimigo>();
            var nav = pomba.GetComponent<UnityEngine.AI.NavMeshAgent>();
            vida.LevarDanoPorTempo(0, 5, 2, 1f, efeito, 1);
            pomba.GetComponent<MovimentoInimigo>().SetMultiplicadorTemporario(0.5f, 5f, efeito);
            Exec("frames 2");
            // 1000 damage kills it; the loop waits up to 500 frames for it to be deactivated back
            // into its pool.
            vida.LevarDano(1000, 1);
            for (int f = 0; f < 500 && pomba.activeSelf; f++) Exec("frames 1");
            Assert.False(pomba.activeSelf);
            // Reactivated as reuse from the pool; its health and speed now are the baseline for
            // the second burn and slow.
            pomba.SetActive(true);
            int cheia = vida.vidaAtual;
            float velocidade = nav.speed;
            vida.LevarDanoPorTempo(0, 5, 2, 1f, efeito, 1);
            pomba.GetComponent<MovimentoInimigo>().SetMultiplicadorTemporario(0.5f, 5f, efeito);
            Exec("segundos 1.2");
            // The renewed burn costs exactly 10 within 1.2 s, and the renewed slow halves the
            // speed (compared to 3 decimals).
            Assert.Equal(cheia - 10, vida.vidaAtual);
            Assert.Equal(velocidade * 0.5f, nav.speed, 3);

            // The exploding pigeon runs 1.2 times as fast; after the slow it has its own speed again.
            nav = Tirar(Host.Prefabs.PombaExplosiva, 5f).GetComponent<UnityEngine.AI.NavMeshAgent>();
            velocidade = nav.speed;
            // A 0.5 s slow; one second later the speed must equal the value read before it, not
            // another pigeon's.
            nav.GetComponent<MovimentoInimigo>().SetMultiplicadorTemporario(0.5f, 0.5f, efeito);
            Exec("segundos 1");
            Assert.Equal(velocidade, nav.speed, 3);
        }

        [Fact]
        public void OFrascoDeVidaCuraESaiDoInventario()
        {
            GameObject jogador = Partida();
            foreach (var g in GameObject.FindGameObjectsWithTag("Inimigo")) g.transform.position += new Vector3(200f, 0f, 0f);
            VidaJogador vida = jogador.GetComponent<VidaJogador>();
            // Health set to 30; the flask raises it to 80 on the press itself.
            vida.vidaAtual = 30;
            Inventario inv = jogador.GetComponent<Inventario>();
            inv.SetNovaArma(Host.Prefabs.Carregar(Host.Prefabs.FrascoVida), true);
            Exec("frames 2");
            Assert.IsType<ConsumivelVida>(inv.GetArmaAtual());
            Exec("botao AtaqueMobile down");
            Exec("botao AtaqueMobile up");
            Assert.Equal(80, vida.vidaAtual);
            // After 0.6 s the used flask has left slot 1 and the hand falls back to the pistol,
            // whose ammo label reads "- / -".
            Exec("segundos 0.6");
            Assert.Null(inv.GetArmasInventario()[1]);
            Assert.IsType<Pistola>(inv.GetArmaAtual());
            Assert.Equal("- / -", TextoMunicao());

            // With the last weapon gone, cycling the weapons finds none and stops.
            inv.RemoverArmaAtual();
            // Run on a thread with a 5 s Join, so a TrocarArma that never returns fails the test
            // instead of hanging it; IsBackground keeps such a thread from holding the process
            // open.
            var troca = new System.Threading.Thread(inv.TrocarArma) { IsBackground = true };
            troca.Start();
            Assert.True(troca.Join(5000));
        }

        [Fact]
        public void APipocaAtraiOsInimigosAteExplodir()
        {
            GameObject jogador = Partida();
            Inventario inv = jogador.GetComponent<Inventario>();
            inv.SetNovaArma(Host.Prefabs.Carregar(Host.Prefabs.Pipocas), true);
            Exec("frames 2");
            // Held 0.5 s, then released: the popcorn is thrown.
            Exec("botao AtaqueMobile down");
            Exec("segundos 0.5");
            Exec("botao AtaqueMobile up");
            Transform pipoca = GameObject.Find("PipocaArremesso(Clone)").transform;
            Exec("segundos 1");
            // A second later the enemy manager chases the popcorn and an enemy's agent heads to
            // within 1 m of it.
            Assert.Same(pipoca, InimigoManager.Instance.perseguindo);
            var agente = GameObject.FindGameObjectWithTag("Inimigo").GetComponent<UnityEngine.AI.NavMeshAgent>();
            Assert.True(Vector3.Distance(agente.destination, pipoca.position) < 1f, agente.destination + " " + pipoca.position);
            Exec("segundos 6"); // its fuse ends: the enemies go back to the player
            Assert.True(pipoca == null);
            // Once the popcorn is destroyed, perseguindoOutro is off again.
            Assert.False(InimigoManager.Instance.perseguindoOutro);
        }

        [Fact]
        public void OSlotTrocaAArmaEOsDetalhesSemMunicaoNaoDisparaEACaixaRecarrega()
        {
            GameObject jogador = Partida();
            foreach (var g in GameObject.FindGameObjectsWithTag("Inimigo")) g.transform.position += new Vector3(200f, 0f, 0f);
            Inventario inv = jogador.GetComponent<Inventario>();
            // With false the special bombs go into a slot without taking the hand, so the pistol
            // stays current.
            inv.SetNovaArma(Host.Prefabs.Carregar(Host.Prefabs.BombasEspeciais), false);
            Exec("frames 2");
            Assert.IsType<Pistola>(inv.GetArmaAtual());
            // Clicking the second HUD slot equips the bombs, and the details panel shows their
            // name and damage.
            Roteiro.Clicar("HUDCanvas/1_Inventario/Armas/SlotArma02");
            Assert.IsType<ArmaArremesso>(inv.GetArmaAtual());
            Text nome = GameObject.Find("HUDCanvas/1_Inventario/Detalhes/Info/Nome").GetComponent<Text>();
            Text dano = GameObject.Find("HUDCanvas/1_Inventario/Detalhes/Dano").GetComponent<Text>();
            Assert.Equal(("Special Bomb", "90"), (nome.text, dano.text));

            // Three throws 0.6 s apart, then 5 s for the fuses; the clip then reads 0.
            for (int i = 0; i < 3; i++) { Exec("botao AtaqueMobile down"); Exec("botao AtaqueMobile up"); Exec("segundos 0.6"); }
            Exec("segundos 5");
            Assert.Contains(">0<", TextoMunicao());
            Exec("botao AtaqueMobile down"); // the empty click: nothing in the hand
            Assert.Null(GameObject.Find("BombaEspecialArremesso(Clone)"));
            Exec("botao AtaqueMobile up");
            // An ammo box dropped on the player is picked up within two frames, and the bombs read
            // 3 again.
            LootManager.Instance.DropItem(Host.Prefabs.CaixaMunicao, jogador.transform.position, Quaternion.identity);
            Exec("frames 2");
            Assert.Equal("3", TextoMunicao());

            // Clicking the first slot brings the pistol back, and the details name follows it.
            Roteiro.Clicar("HUDCanvas/1_Inventario/Armas/SlotArma01");
            Assert.IsType<Pistola>(inv.GetArmaAtual());
            Assert.Equal("Pistol", nome.text);

            // With every slot taken, a weapon added without switching replaces the one in hand, and shows.
            inv.SetNovaArma(Host.Prefabs.Carregar(Host.Prefabs.Bombas), false);
            inv.SetNovaArma(Host.Prefabs.Carregar(Host.Prefabs.Shotgun), false);
            Exec("frames 2");
            // The shotgun ends up current, and its object is active in the scene.
            Assert.IsType<TriShotgun>(inv.GetArmaAtual());
            Assert.True(inv.GetArmaAtual().gameObject.activeInHierarchy);
        }
    }
}
