// The menu's small parts on the objects the scene gives them: the keyboard/gamepad navigation
// (NavegacaoConfirmar on the selections' confirm buttons for "Submit", NavegacaoVoltar on the
// submenus' back buttons for "Cancel", each back button held back while the overlay over its
// submenu is open), the back buttons' input prompts (BotaoGrupo), the main menu's buttons with
// hover and click effects (ButtonComplexEffect with its EventTrigger), the click sound of the
// other buttons (ButtonEffect) and of the toggles (ToggleEffect), the characters turning on the
// stage (RotacaoView) and the on-screen console (ScreenLog) that a small button shows and hides
// behind the transition (TransitionEffect.FadeInFadeOut). QuitGame, Link and SmartScroll are
// wired by Menu.Interface and MenuRunas.cs. Runs at the end of the scene build, before the objects wake.
using Normerio.Util.Log;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Menu
    {
        static void Partes(Cena c)
        {
            Transform canvas = c.canvas;
            GameObject inventario = c.inventario.inventarioPanel;
            GameObject compra = canvas.Find("Compra").gameObject;

            // Submit: one step a press (the later screen's button first, so a press that opens it doesn't confirm it too).
            c.selecaoMapa.botaoConfirmar.Add<NavegacaoConfirmar>();
            c.selecaoPersonagem.botaoConfirmar.Add<NavegacaoConfirmar>();

            // Cancel: the panels' back buttons first, then the overlays' close buttons, so a press closes only the overlay.
            Button[] voltar =
            {
                Voltar(canvas.Find("SelecaoPersonagem/Voltar"), inventario),
                Voltar(canvas.Find("SelecaoMapa/Voltar"), null),
                Voltar(canvas.Find("Runas/Voltar"), inventario),
                Voltar(canvas.Find("Opcoes/Voltar"), null),
                Voltar(canvas.Find("Loja/Fechar"), compra),
                Voltar(inventario.transform.Find("Fechar"), null),
                Voltar(compra.transform.Find("Fechar"), null),
            };
            foreach (Button b in voltar) Prompts(b);

            foreach (Transform botao in c.menu.transform)
                if (botao.GetComponent<Button>() != null) botao.gameObject.Add<ButtonComplexEffect>();
            foreach (Button botao in canvas.GetComponentsInChildren<Button>(true))
                if (botao.GetComponent<ButtonComplexEffect>() == null) botao.gameObject.Add<ButtonEffect>();
            foreach (Toggle toggle in canvas.GetComponentsInChildren<Toggle>(true))
                toggle.gameObject.Add<ToggleEffect>().clipIdClick = 0;

            foreach (Personagem p in c.selecaoPersonagem.personagens)
            {
                RotacaoView rotacao = p.meshRenderer.gameObject.Add<RotacaoView>();
                rotacao.velocidade = 30;
                rotacao.multiplicador = 3;
            }

            Console(c);
        }

        static Button Voltar(Transform botao, GameObject sobreposto)
        {
            botao.gameObject.Add<NavegacaoVoltar>().menuSobreposto = sobreposto;
            return botao.GetComponent<Button>();
        }

        /// <summary>The back button's prompt for each input scheme: Esc, the gamepad's B, the touch arrow.</summary>
        static void Prompts(Button botao)
        {
            BotaoGrupo grupo = botao.gameObject.Add<BotaoGrupo>();
            grupo.botaoTeclado = C.Texto("Teclado", botao.transform, "Esc").gameObject;
            Image joystick = C.Imagem("Joystick", botao.transform);
            joystick.sprite = C.Sprite("prompt_b");
            grupo.botaoJoystick = joystick.gameObject;
            Image mobile = C.Imagem("Mobile", botao.transform);
            mobile.sprite = C.Sprite("prompt_voltar");
            grupo.botaoMobile = mobile.gameObject;
        }

        /// <summary>The debug console: hidden at first, shown and hidden behind the transition by its button.</summary>
        static void Console(Cena c)
        {
            GameObject console = C.Imagem("Console", c.canvas).gameObject;
            console.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.6f);
            ScreenLog log = console.Add<ScreenLog>();
            log.logText = C.Texto("Texto", console.transform);
            log.infoColor = Color.white;
            log.warningColor = Color.yellow;
            log.errorColor = Color.red;
            console.SetActive(false);
            C.Botao("BotaoConsole", c.canvas, () => c.transicao.FadeInFadeOut(console));
        }
    }
}
