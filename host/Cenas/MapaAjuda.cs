// The map's first-play help (AjudaInicial): the controls panel opens with the match and its
// "got it" button dismisses it for good; afterwards the pause menu's help button opens the same
// panel as an overlay with its default close button.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Mapa
    {
        static void Ajuda(Cena c)
        {
            GameManager gm = c.gameManager;
            GameObject ajuda = C.Ui("Ajuda", c.ui);
            AjudaInicial ajudaInicial = ajuda.Add<AjudaInicial>();

            GameObject controles = C.Ui("Controles", ajuda.transform);
            C.Imagem("Fundo", controles.transform).sprite = C.Sprite("ajuda_controles");
            C.Texto("Titulo", controles.transform, "", "AJUDA_TITULO");
            C.Texto("Mover", controles.transform, "", "AJUDA_MOVER");
            C.Texto("Atacar", controles.transform, "", "AJUDA_ATACAR");
            C.Texto("Dash", controles.transform, "", "AJUDA_DASH");
            C.Texto("Ultimate", controles.transform, "", "AJUDA_ULTIMATE");
            GameObject dispensar = C.Botao("Dispensar", controles.transform, ajudaInicial.Dispensar, "AJUDA_DISPENSAR").gameObject;
            GameObject fechar = C.Botao("Fechar", controles.transform, () =>
            {
                controles.SetActive(false);
                gm.RemoverSobreposto();
            }, "MENU_VOLTAR").gameObject;
            fechar.SetActive(false);

            ajudaInicial.ajudaControles = controles;
            ajudaInicial.botaoDispensarAjuda = dispensar;
            ajudaInicial.botaoFecharDefault = fechar;

            C.Botao("Ajuda", gm.menuPause.transform, () =>
            {
                controles.SetActive(true);
                gm.AdicionarSobreposto();
            }, "PAUSE_AJUDA");
        }
    }
}
