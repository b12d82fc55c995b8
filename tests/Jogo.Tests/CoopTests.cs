/*
 * Drives local co-op and the online lobby through the shared host's command channel, then checks
 * the game's singletons and scene objects after each step. Each test starts from fresh data,
 * either through NovosDados or through Partida from Roteiro. A second player joins by pressing and
 * releasing 2_Fire1, which opens the co-op picker and pauses play until a free character is
 * clicked. Situations are staged with clicks, simulated axes and buttons, and direct edits to
 * transforms and health. Time then moves on with frames or seconds commands before each assertion.
 * Every class in the "Jogo" collection shares one running game, so xUnit runs them one after
 * another, never in parallel.
 */
using System;
using System.IO;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using static Jogo.Tests.Roteiro;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class CoopTests
    {
        /// <summary>
        /// Short alias for the many slash-separated object-path lookups below, such as
        /// Canvas/Menu/Jogar.
        /// </summary>
        static GameObject Achar(string caminho) => Host.Comandos.Achar(caminho);

        [Fact]
        public void OSegundoJogadorEntraPeloSeuBotaoEscolheUmPersonagemLivreENasceNoSlot2()
        {
            // Reaches the match through the menu, character and map confirmations, so the
            // first-match help panel shows and must be dismissed before the join press.
            NovosDados();
            Host.Jogo.Iniciar();
            Clicar("Canvas/Menu/Jogar");
            Clicar("Canvas/SelecaoPersonagem/Confirmar");
            Clicar("Canvas/SelecaoMapa/Confirmar");
            Host.Comandos.Executar("segundos 1");
            Clicar("UI/Ajuda/Controles/Dispensar");

            // A press and release of the second controller's fire button is the join gesture; the
            // picker must appear and the match must stay paused while it is open.
            Host.Comandos.Executar("botao 2_Fire1 down");
            Host.Comandos.Executar("botao 2_Fire1 up");
            Assert.True(Achar("UI/SelecaoPersonagemCoop").activeSelf);
            Assert.True(GameManager.jogoPausado);

            // Clicking a locked character keeps the picker open and spawns no one, so exactly one
            // Player-tagged object remains.
            Clicar("UI/SelecaoPersonagemCoop/Personagem02"); // locked
            Assert.True(Achar("UI/SelecaoPersonagemCoop").activeSelf);
            Assert.Single(GameObject.FindGameObjectsWithTag("Player"));

            // The free first character closes the picker and spawns the joiner: list index 1 holds
            // player id 2, standing within 0.01 units of the second spawn point.
            Clicar("UI/SelecaoPersonagemCoop/Personagem01");
            GameManager gm = GameManager.Instance;
            Assert.False(Achar("UI/SelecaoPersonagemCoop").activeSelf);
            Assert.Equal(2, GameObject.FindGameObjectsWithTag("Player").Length);
            Assert.Equal(2, gm.idJogadores[1].IdJogador);
            Assert.True(Vector3.Distance(gm.jogadores[1].transform.position, PlayerManager.Instance.pontosSpawnJogador[1].position) < 0.01f);
            Assert.NotSame(gm.jogadores[0], gm.jogadores[1]);
            Assert.Equal(1.5f, gm.FatorCoop);
            Assert.True(Achar("HUDCanvas/2_PlayerStats").activeSelf);
            Assert.True(Achar("HUDCanvas/MsgPlayerJoin").activeSelf);

            // The second player steps with its own axis (0.12 a frame), the first stays; it is put back.
            Vector3 p1 = gm.jogadores[0].transform.position, p2 = gm.jogadores[1].transform.position;
            // At 0.12 units a frame, five frames of 2_Vertical move the second player 5 × 0.12 =
            // 0.6 along z while the first player's z stays put, both compared to two decimals.
            Host.Comandos.Executar("eixo 2_Vertical 1");
            Host.Comandos.Executar("frames 5");
            Host.Comandos.Executar("eixo 2_Vertical 0");
            Assert.Equal(p2.z + 0.6f, gm.jogadores[1].transform.position.z, 2);
            Assert.Equal(p1.z, gm.jogadores[0].transform.position.z, 2);
            gm.jogadores[1].transform.position = p2;

            // After 12 seconds the two health values are expected to differ, so health is held per
            // player.
            Host.Comandos.Executar("segundos 12");
            Assert.NotEqual(gm.vidaJogadores[0].vidaAtual, gm.vidaJogadores[1].vidaAtual);
            // A 3 s hold of the mobile attack and 2 s to settle must leave score text 1 above
            // zero; int.Parse throws on a non-numeric text, which also fails the test.
            Host.Comandos.Executar("botao AtaqueMobile down");
            Host.Comandos.Executar("segundos 3");
            Host.Comandos.Executar("botao AtaqueMobile up");
            Host.Comandos.Executar("segundos 2");
            Assert.True(int.Parse(Score.Instance.textoPontos[1].text) > 0);
        }

        [Fact]
        public void OParceiroReviveQuemCaiuEQuandoTodosCaemAPartidaAcabaSemAOfertaDoVideo()
        {
            Partida();
            Host.Comandos.Executar("segundos 1");
            Host.Comandos.Executar("botao 2_Fire1 down");
            Host.Comandos.Executar("botao 2_Fire1 up");
            Clicar("UI/SelecaoPersonagemCoop/Personagem01");
            // Index 1 is the joined player, the one knocked down below.
            VidaJogador caido = GameManager.Instance.vidaJogadores[1];

            // The 100 damage must leave it dead with its co-op revive component enabled; after 5 s
            // it must be alive again with that component disabled.
            caido.LevarDano(100); // the partner stands 2 units away, inside the revive trigger
            Host.Comandos.Executar("frames 2");
            Assert.True(caido.estaMorto);
            Assert.True(caido.reviveCoop.enabled);
            Host.Comandos.Executar("segundos 5");
            Assert.False(caido.estaMorto);
            Assert.False(caido.reviveCoop.enabled);

            Host.Comandos.Executar("segundos 40"); // the pigeons bring both down
            // Null entries are accepted alongside dead ones, so the check passes whether or not a
            // fallen player's entry is cleared.
            Assert.All(GameManager.Instance.vidaJogadores, v => Assert.True(v == null || v.estaMorto));
            Assert.False(Achar("UI/DialogoAnuncio").activeSelf); // the video revives one player: offered alone only
            // The game-over menu shows in place of the video offer.
            Assert.True(Achar("UI/MenuGameOver").activeSelf);
            Host.Comandos.Executar("botao 3_Fire1 down"); // no join while the match is lost
            Host.Comandos.Executar("botao 3_Fire1 up");
            Assert.False(Achar("UI/SelecaoPersonagemCoop").activeSelf);
        }

        [Fact]
        public void OInimigoSegueBicandoQuemFicaQuandoOutroJogadorPassaPeloAlcance()
        {
            Partida();
            Host.Comandos.Executar("botao 2_Fire1 down");
            Host.Comandos.Executar("botao 2_Fire1 up");
            Clicar("UI/SelecaoPersonagemCoop/Personagem01");
            // One player stays and the other is moved 10 units east along x, so it starts out of
            // reach of the enemy placed next to the first.
            VidaJogador fica = GameManager.Instance.vidaJogadores[0], passa = GameManager.Instance.vidaJogadores[1];
            Vector3 longe = fica.transform.position + new Vector3(10f, 0f, 0f);
            passa.transform.position = longe;
            // A pooled enemy is taken and placed 1.5 units north of the staying player; the test
            // fails at once if the pool has no free object.
            Assert.True(GameObject.Find("ObjectPool: Pomba").GetComponent<EZObjectPools.EZObjectPool>()
                .TryGetNextObject(fica.transform.position + new Vector3(0f, 0f, 1.5f), Quaternion.identity, out GameObject pomba));
            Host.Comandos.Executar("segundos 1");
            // One second of play must bring the staying player below 100 health, confirming that
            // this enemy attacks it.
            Assert.True(fica.vidaAtual < 100);

            // The passing player spends five frames 1 unit past the enemy on z, then five frames
            // back at the far spot.
            passa.transform.position = pomba.transform.position + new Vector3(0f, 0f, 1f); // into the peck's range and out
            Host.Comandos.Executar("frames 5");
            passa.transform.position = longe;
            Host.Comandos.Executar("frames 5");
            // Health is sampled after the pass, so damage in the next 1.5 s means the enemy kept
            // attacking the player who stayed.
            int vida = fica.vidaAtual;
            Host.Comandos.Executar("segundos 1.5");
            Assert.True(fica.vidaAtual < vida);
        }

        [Fact]
        public void OMultiplayerConectaCriaASalaEMostraAEsperaECancelarVoltaAoMenu()
        {
            NovosDados();
            Host.Jogo.Iniciar();
            // The first start creates the save; Cenario02 is then unlocked and the game restarted,
            // so the lobby reads the unlock.
            SaveManager.Instance.SalvarDesbloqueavelMapa("Cenario02", true, true);
            Host.Jogo.Iniciar();
            Clicar("Canvas/Menu/Multiplayer");
            Clicar("Canvas/SelecaoPersonagem/Proximo"); // the locked Mage
            // Confirming the locked character is refused, with Executar's reply starting "nao
            // clicou", and no Photon connection is opened.
            Assert.StartsWith("nao clicou", Host.Comandos.Executar("clicar Canvas/SelecaoPersonagem/Confirmar"));
            Assert.False(PhotonNetwork.IsConnected);
            // Back on the first character, confirming connects, and after 2 s the local player is
            // alone in a room.
            Clicar("Canvas/SelecaoPersonagem/Anterior");
            Clicar("Canvas/SelecaoPersonagem/Confirmar");
            Host.Comandos.Executar("segundos 2");

            Assert.True(PhotonNetwork.InRoom);
            Assert.Single(PhotonNetwork.PlayerList);
            Assert.Equal("Waiting for other players...", Achar("Canvas/Lobby/Partida").GetComponent<Text>().text);
            // Lobby entry #0 shows the local nickname and only the first character's avatar.
            Assert.Equal(PhotonNetwork.NickName, Achar("Canvas/Lobby/Entradas/Conteudo/#0/Nome").GetComponent<Text>().text);
            Assert.True(Achar("Canvas/Lobby/Entradas/Conteudo/#0/Personagem01").activeSelf);
            Assert.False(Achar("Canvas/Lobby/Entradas/Conteudo/#0/Personagem02").activeSelf);
            // Map toggles behave as one group: clicking Cenario02 turns Cenario01 off, clicking it
            // again leaves it on, and locked Cenario03 cannot be chosen.
            Assert.True(Achar("Canvas/Lobby/Mapas/Cenario01").GetComponent<Toggle>().interactable);
            Clicar("Canvas/Lobby/Mapas/Cenario02");
            Assert.False(Achar("Canvas/Lobby/Mapas/Cenario01").GetComponent<Toggle>().isOn);
            Clicar("Canvas/Lobby/Mapas/Cenario02"); // the one on stays on
            Assert.True(Achar("Canvas/Lobby/Mapas/Cenario02").GetComponent<Toggle>().isOn);
            Assert.False(Achar("Canvas/Lobby/Mapas/Cenario03").GetComponent<Toggle>().interactable);
            Assert.Equal("40 ms", Achar("Canvas/Lobby/Ping").GetComponent<Text>().text);

            // Cancel disconnects from Photon, hides the lobby and shows the main menu again.
            Clicar("Canvas/Lobby/Cancelar");
            Assert.False(PhotonNetwork.IsConnected);
            Assert.False(Achar("Canvas/Lobby").activeSelf);
            Assert.True(Achar("Canvas/Menu").activeSelf);
        }
    }
}
