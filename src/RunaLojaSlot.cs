/*
 * Shows one rune in the shop: its icon, localized name and description, a price colored by whether
 * the player can afford it, and the avatars of the characters allowed to use it. The buy button
 * calls LojaRunas.Comprar with this slot's index and plays a scale pulse on success. The slot
 * remembers the last language it applied, so a slot that was inactive during a language change
 * catches up when it is enabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RunaLojaSlot : MonoBehaviour, ISelectHandler {

    [Header("UI")]
    public RectTransform rectTransform;
    public Button botaoCompra;
    public Image runaIcone;
    public Text textoNome, textoDescricao, textoPreco;
    public Color corDinheiroInsuficiente;

    public GameObject[] avatarPersonagens; 

    private int index;
    private Runa runa;
    private LojaRunas loja;
    private Color corDinheiroDefault;

    /// <summary>
    /// Stays null until the first successful AtualizarTexto, so OnEnable sees any language as a
    /// change.
    /// </summary>
    private GameLanguage? ultimoIdiomaSelecionado;

    //keys de tradução
    private const string KEY_RUNA_FORTIFICADA = "RUNA_FORTIFICADA";
    private const string KEY_RUNA_FRAGIL = "RUNA_FRAGIL";

    public void InitRunaLojaSlot(Runa runa, int index, LojaRunas loja) {
        this.runa = runa;
        this.index = index;
        this.loja = loja;

        runaIcone.sprite = runa.GetSprite();
        AtualizarTexto();

        // Saved before AtualizarPreco can recolor the text, so the prefab's color can be restored
        // later.
        corDinheiroDefault = textoPreco.color;
        textoPreco.text = runa.Preco.ToString();
        AtualizarPreco();

        // A first entry of -1 means no avatars are shown; otherwise each entry is an index into
        // avatarPersonagens.
        if (runa.Permissoes[0] != -1) {
            for (int i = 0; i < runa.Permissoes.Length; i++) {
                avatarPersonagens[runa.Permissoes[i]].SetActive(true);
            }
        }

        botaoCompra.onClick.AddListener(Comprar);
    }

    private void Comprar() {
        if (loja.Comprar(runa, index)) {
            DG.Tweening.Sequence sequence = DOTween.Sequence();
            // The slot shrinks to 0.9 and returns to 1, taking 0.15 seconds for each step.
            sequence.Append(transform.DOScale(0.9f, 0.15f));
            sequence.Append(transform.DOScale(1, 0.15f));
            sequence.Play();
        }
    }

    public void AtualizarPreco() {
        if (MoedaManager.Instance.saldoJogador >= runa.Preco) {
            textoPreco.color = corDinheiroDefault;
        } else {
            textoPreco.color = corDinheiroInsuficiente;
        }
    }

    public void AtualizarTexto() {
        // Returning early leaves ultimoIdiomaSelecionado unchanged, so OnEnable tries again later.
        if (!Idioma.Instance.isReady) {
            return;
        }
        ultimoIdiomaSelecionado = Opcoes.Instance.idioma;

        textoNome.text = runa.GetNome();
        textoDescricao.text = runa.GetDescricao() + "\n" + (runa.Tipo == 0 ? Idioma.Instance.GetText(KEY_RUNA_FORTIFICADA) : Idioma.Instance.GetText(KEY_RUNA_FRAGIL)) + ".";
    }

    public void OnSelect(BaseEventData eventData) {
        // Scrolls the list to this slot and records its index for LojaRunas.SelecionarUltimoSlot.
        loja.smartScroll.SnapScroll(rectTransform);
        loja.IndexUltimoSlotSelecionado = index;
    }

    void OnEnable() {
        // runa is null before InitRunaLojaSlot, so inactive slots are refreshed only after init
        // and only if the language changed meanwhile or none was applied yet.
        if(runa != null && ultimoIdiomaSelecionado != Opcoes.Instance.idioma) {
            AtualizarTexto();
        }
    }
}
