// The menu's progress parts: the record panel (HighScoreInfo) with its leaderboard button, the
// delete-progress and delete-preferences buttons in the options panel, and the Play Games service
// kept across scenes (Permanencia) as the other persistent services are.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Menu
    {
        static void Progresso()
        {
            Transform canvas = GameObject.Find("Canvas").transform;
            Transform menu = canvas.Find("Menu");

            GameObject.Find("PlayGamesManager").Add<Permanencia>();

            // The record: shown when a record is saved, else the menu's own leaderboard button.
            GameObject painel = C.Ui("Recorde", menu);
            C.Texto("Titulo", painel.transform, "", "RECORDE_TITULO");
            Transform avatares = C.Ui("Avatares", painel.transform).transform;
            HighScoreInfo info = painel.Add<HighScoreInfo>();
            info.avatars = new GameObject[3];
            for (int i = 0; i < info.avatars.Length; i++)
            {
                Image avatar = C.Imagem("Personagem0" + (i + 1), avatares);
                avatar.sprite = C.Sprite("avatar_0" + (i + 1));
                avatar.gameObject.SetActive(false);
                info.avatars[i] = avatar.gameObject;
            }
            info.roundText = C.Texto("Round", painel.transform);
            info.pontosText = C.Texto("Pontos", painel.transform);
            info.mapaText = C.Texto("Mapa", painel.transform);
            C.Botao("Leaderboard", painel.transform, null, "MENU_LEADERBOARD").gameObject.Add<LeaderboardButtonMobile>();
            info.botaoLeaderboardExterno = menu.Find("Leaderboard").gameObject;

            // Deleting, in the options panel.
            Transform opcoes = canvas.Find("Opcoes");
            C.Botao("ExcluirProgresso", opcoes, null, "OPCOES_EXCLUIR_PROGRESSO").gameObject.Add<BotaoExcluirProgresso>();
            Button prefs = C.Botao("ExcluirPreferencias", opcoes, null, "OPCOES_EXCLUIR_PREFERENCIAS");
            prefs.onClick.AddListener(prefs.gameObject.Add<DeletePlayerPrefs>().DeletarPlayerPrefs);
        }
    }
}
