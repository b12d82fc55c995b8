// Local coop in the match scenes: the character picker a joining player opens
// (GameManager.selecaoPersonagem, one PersonagemCoop button per character, Image + Button), and the
// revive trigger the character prefabs carry for coop (VidaJogador.reviveCoop). The join
// prompt (msgPlayerJoin) and the HUD of players 2-4 are made by the base (Mapa.Hud).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Mapa
    {
        /// <summary>The coop picker over the match, off until a player's join input opens it.</summary>
        static void Coop(Cena c)
        {
            GameObject painel = C.Ui("SelecaoPersonagemCoop", c.ui);
            C.Texto("Titulo", painel.transform, "", "SELECAO_PERSONAGEM_TITULO");
            SelecaoPersonagemCoop selecao = painel.Add<SelecaoPersonagemCoop>();
            selecao.personagensCoop = new PersonagemCoop[Prefabs.NomesPersonagens.Length];
            for (int i = 0; i < selecao.personagensCoop.Length; i++)
            {
                PersonagemCoop p = C.Botao("Personagem0" + (i + 1), painel.transform).gameObject.Add<PersonagemCoop>();
                p.NOME_KEY = "Personagem0" + (i + 1); // the menu's unlock keys
                p.indexPersonagem = i;
                p.desbloqueado = i == 0; // free from the start, as in the menu (never saved)
                p.spriteAvatarDesbloqueado = C.Sprite("avatar_" + Prefabs.NomesPersonagens[i]);
                p.spriteAvatarBloqueado = C.Sprite("avatar_bloqueado");
                selecao.personagensCoop[i] = p;
            }
            selecao.primeiroBotao = selecao.personagensCoop[0].gameObject;
            painel.SetActive(false);
            c.gameManager.selecaoPersonagem = selecao;
        }
    }

    public static partial class Prefabs
    {
        /// <summary>
        /// The revive trigger a downed coop partner gets (instantiated under the player by
        /// VidaJogador.Awake): a trigger collider, the ground marker and the world-space
        /// canvas with the 5 s bar.
        /// </summary>
        static void ReviveCoopJogadores()
        {
            GameObject go = Engine.Prefab("ReviveCoop");
            SphereCollider trigger = go.Add<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 2.5f;
            GameObject marcador = Filho("Sinalizacao", go);
            marcador.SetActive(false);
            GameObject canvas = Filho("CanvasRevivendo", go, new Vector3(0f, 2.5f, 0f));
            canvas.Add<RectTransform>();
            canvas.Add<Canvas>();
            GameObject barra = Filho("Slider", canvas);
            barra.Add<RectTransform>();
            barra.Add<Slider>();
            ReviveCoop revive = go.Add<ReviveCoop>();
            revive.canvasRevivendo = canvas;
            revive.sinalizacaoTrigger = marcador;
            Registrar(go);
            foreach (string nome in NomesPersonagens) Carregar(nome).GetComponent<VidaJogador>().reviveCoop = revive;
        }
    }
}
