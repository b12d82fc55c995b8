// The menu's options and language parts (the panel itself is made in Menu.PainelOpcoes): the
// language buttons' labels (NomesIdiomas), the loading dialogues that MenuPrincipal.CarregarMapa
// starts (DialogoManager, <KEY>.<lang>.csv in StreamingAssets) and the pigeon's balloon on the main
// menu (DialogoPomba).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Menu
    {
        // Each language's name in that language, in GameLanguage order, as the menu's and the pause menu's buttons show it.
        static readonly string[] NomesIdiomas = { "English", "Português", "简体中文", "繁體中文", "Русский", "日本語", "Español" };

        static void OpcoesEDialogos(Cena c)
        {
            // Two speakers in front of the loading point; they start talking when a map loads.
            Transform carregando = C.Obj("DialogosCarregando", null, new Vector3(0, 8, -14)).transform;
            c.menuPrincipal.dialogosCarregando = new[]
            {
                Dialogo(carregando, "Guerreira", new Vector3(-2, 0, 0), "DIALOGO_CARREGANDO_01", 0f),
                Dialogo(carregando, "Pomba", new Vector3(2, 0, 0), "DIALOGO_CARREGANDO_02", 1f),
            };

            // The pigeon beside the main menu coos on a timer.
            GameObject pomba = C.Obj("Pomba", null, new Vector3(3, 0, -5));
            DialogoPomba dialogoPomba = pomba.Add<DialogoPomba>();
            dialogoPomba.balaoDialogo = Balao(pomba.transform, "POMBA_BALAO");
            dialogoPomba.balaoDialogo.SetActive(false);
            dialogoPomba.delayInicial = 3;
            dialogoPomba.delayRepeticao = 4;
            dialogoPomba.curvaPopIn = CurvaPopIn();
        }

        static DialogoManager Dialogo(Transform pai, string nome, Vector3 posicao, string key, float pausaInicial)
        {
            GameObject go = C.Obj(nome, pai);
            go.transform.localPosition = posicao;
            DialogoManager dialogo = go.Add<DialogoManager>();
            dialogo.KEY = key;
            dialogo.balaoDialogo = Balao(go.transform, null);
            dialogo.textoDialogo = dialogo.balaoDialogo.GetComponentInChildren<Text>();
            dialogo.balaoDialogo.SetActive(false);
            dialogo.pausaInicial = pausaInicial;
            dialogo.iniciarAuto = false;
            dialogo.curvaPopIn = CurvaPopIn();
            return dialogo;
        }

        /// <summary>A world-space speech balloon above its speaker.</summary>
        static GameObject Balao(Transform pai, string key)
        {
            GameObject balao = C.Ui("Balao", pai);
            balao.transform.localPosition = new Vector3(0, 2, 0);
            balao.Add<Canvas>();
            C.Imagem("Fundo", balao.transform).sprite = C.Sprite("balao");
            C.Texto("Texto", balao.transform, "", key);
            return balao;
        }

        static AnimationCurve CurvaPopIn()
        {
            return new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.7f, 1.1f), new Keyframe(1, 1));
        }
    }
}
