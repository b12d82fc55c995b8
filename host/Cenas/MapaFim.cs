// The end of a match: the base (Mapa.Menus, Mapa.Transicao, Mapa.Hud) makes the pause menu, the
// continue-by-ad dialog, the game over menu with Resultado and its value texts, LoadLevel with its
// buttons and the DanoImagem vignette; this adds the game over menu's title and the captions of
// the values Resultado counts up.
using UnityEngine;

namespace Host
{
    public static partial class Mapa
    {
        static void Fim(Cena c)
        {
            Resultado resultado = c.gameManager.resultado;
            C.Texto("Titulo", resultado.transform, "", "RESULTADO_TITULO").transform.SetAsFirstSibling();
            RotuloResultado(resultado.txtPontos, "RESULTADO_PONTOS");
            RotuloResultado(resultado.txtRounds, "RESULTADO_ROUND");
            RotuloResultado(resultado.txtMoedas, "RESULTADO_MOEDAS");
            RotuloResultado(resultado.txtBonus, "RESULTADO_BONUS");
            RotuloResultado(resultado.txtMoedasTotal, "RESULTADO_TOTAL");
        }

        static void RotuloResultado(UnityEngine.UI.Text valor, string key)
        {
            C.Texto("Rotulo", valor.transform, "", key);
        }
    }
}
