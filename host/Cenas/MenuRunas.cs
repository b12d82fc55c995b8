// The menu's rune parts that Menu.Runas leaves open: the inventory window on the canvas (opened
// from the rune shop and from the character selection's loadout, closed by a button that saves
// through InventarioRunas.SalvarInventario(true) and hands the focus back with TratarFechamento),
// the scrolling of the inventory and the shop (SmartScroll), and the rune tooltip. Runs inside the
// scene build, before the objects wake.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Menu
    {
        static void RunasJanelas(Cena c)
        {
            InventarioRunas inventario = c.inventario;
            GameObject janela = inventario.inventarioPanel;
            janela.transform.SetParent(c.canvas, false);
            janela.SetActive(false);
            inventario.smartScroll = Rolagem(janela, inventario.slotPanel);
            c.lojaRunas.smartScroll = Rolagem(c.lojaRunas.slotPanel.parent.gameObject, c.lojaRunas.slotPanel.gameObject);

            Button fechar = C.Botao("Fechar", janela.transform, null, "MENU_VOLTAR");
            fechar.onClick.AddListener(() => janela.SetActive(false));
            fechar.onClick.AddListener(() => inventario.SalvarInventario(true));
            fechar.onClick.AddListener(inventario.TratarFechamento);

            Button doLoja = C.Botao("AbrirInventario", c.painelRunas.transform, null, "RUNAS_INVENTARIO");
            Button daSelecao = C.Botao("Inventario", c.painelRunasPersonagem.transform, null, "RUNAS_INVENTARIO");
            inventario.botaoInventario = daSelecao.gameObject;
            foreach (Button abrir in new[] { doLoja, daSelecao })
            {
                abrir.onClick.AddListener(() => janela.SetActive(true));
                abrir.onClick.AddListener(inventario.SelecionarPrimeiroSlot);
            }

            GameObject caixa = C.Imagem("Tooltip", c.canvas).gameObject;
            Tooltip tooltip = caixa.Add<Tooltip>();
            tooltip.selecaoPersonagem = c.selecaoPersonagem;
            tooltip.database = inventario.GetComponent<RunaDatabase>();
            tooltip.rectTransform = caixa.GetComponent<RectTransform>();
            tooltip.textoNome = C.Texto("Nome", caixa.transform);
            tooltip.textoDescricao = C.Texto("Descricao", caixa.transform);
            tooltip.textoTipo = C.Texto("Tipo", caixa.transform);
            Transform avatares = C.Ui("Avatares", caixa.transform).transform;
            tooltip.avatarPersonagens = new GameObject[3];
            for (int i = 0; i < tooltip.avatarPersonagens.Length; i++)
            {
                Image avatar = C.Imagem("Personagem0" + (i + 1), avatares);
                avatar.sprite = C.Sprite("avatar_0" + (i + 1));
                tooltip.avatarPersonagens[i] = avatar.gameObject;
            }
            caixa.SetActive(false);
            inventario.tooltip = tooltip;
        }

        /// <summary>A scroll view on the panel: its mask and scroll rect, the slots as the content that SmartScroll brings into view.</summary>
        static SmartScroll Rolagem(GameObject painel, GameObject conteudo)
        {
            SmartScroll rolagem = painel.Add<SmartScroll>();
            rolagem.rectTransform = painel.GetComponent<RectTransform>();
            rolagem.scrollRect = painel.Add<ScrollRect>();
            rolagem.scrollRect.content = conteudo.GetComponent<RectTransform>();
            rolagem.scrollMask = painel.Add<Mask>();
            rolagem.contentPanel = rolagem.scrollRect.content;
            return rolagem;
        }
    }
}
