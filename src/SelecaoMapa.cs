/*
 * Map picker that shows one map from mapas at a time, wraps around when stepping forward or back,
 * and saves the index to PlayerPrefs on every step. AtualizarUI reflects the shown map's state: an
 * unlocked map shows its name, description and the confirm button. A locked map hides its
 * description and either offers coin and store purchases or hides its name behind a plain unlock
 * button. Coin unlocks go through Mapa.TentarComprar, and store purchases go through Purchaser,
 * with OnMapaComprado receiving the map index. Instance gives access to the picker in the scene.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class SelecaoMapa : MonoBehaviour {

    [Header("Referencias")]
    public Transform mapasParent;
    public Mapa[] mapas;
    public MenuPrincipal menuPrincipal;
    public Purchaser purchaser;

    [Header("Visual")]
    public GameObject canvas;
    public Text nomeTexto;
    public Text descricaoTexto;
    public GameObject botaoConfirmar, botaoDesbloquear, msgDesbloqueio;

    [Header("Visual Mobile")]
    public GameObject botaoDesbloquearMoeda;
    public Text textBotaoMoeda;
    public GameObject botaoDesbloquearIAP;
    public Text textPrecoIAP;

    [Header("Visual Quadro")]
    public Image fundoImagem;
    public Color fundoCorDesbloqueado;
    public Color fundoCorBloqueado;

    [Space(10)] public Image[] infoImagens;
    public Color infoCorDesbloqueado;
    public Color infoCorBloqueado;

    private int indexMapa;
    private Mapa mapaSelecionado;

    public static SelecaoMapa Instance;

    private void Awake() {
        // Set in Awake, so other objects can use it from their Start onward.
        Instance = this;
    }

    private void Start() {
        indexMapa = PlayerPrefs.GetInt("mapaSelecionado");

        // A saved index beyond the end of the array falls back to the first map.
        if (indexMapa >= mapas.Length) {
            indexMapa = 0;
        }

        for (int i = 0; i < mapas.Length; i++) {
            // Every map applies its unlock visuals and is hidden; then only the saved map is
            // shown.
            mapas[i].DesbloquearVisual();
            mapas[i].gameObject.SetActive(false);
        }

        mapas[indexMapa].gameObject.SetActive(true);
        mapaSelecionado = mapas[indexMapa];

        // The whole set of maps stays hidden until AbrirSelecaoMapa.
        mapasParent.gameObject.SetActive(false);
    }

    public void AbrirSelecaoMapa() {
        // The UI is refreshed before it is shown, so the panel opens with the current map's state.
        AtualizarUI();
        mapasParent.gameObject.SetActive(true);
        canvas.SetActive(true);
    }

    public void FecharSelecaoMapas() {
        mapasParent.gameObject.SetActive(false);
        canvas.SetActive(false);
    }

    public void SelecionarProximo() {
        SoundManager.Instance.PlaySFX(0, 0.8f, 0.95f, 0);
        mapas[indexMapa].gameObject.SetActive(false);
        ++indexMapa;
        // Wraps past the end: with 3 maps, index 2 becomes 3 and then 0.
        indexMapa %= mapas.Length;
        SetPlayerPrefs();
        mapas[indexMapa].gameObject.SetActive(true);
        mapaSelecionado = mapas[indexMapa];
        AtualizarUI();
    }

    public void SelecionarAnterior() {
        SoundManager.Instance.PlaySFX(0, 0.8f, 0.95f, 0);
        mapas[indexMapa].gameObject.SetActive(false);
        --indexMapa;
        // Adding the length before the modulo keeps the result non-negative: with 3 maps, 0
        // becomes -1, then 2, and 2 % 3 is 2.
        indexMapa += mapas.Length;
        indexMapa %= mapas.Length;
        SetPlayerPrefs();
        mapas[indexMapa].gameObject.SetActive(true);
        mapaSelecionado = mapas[indexMapa];
        AtualizarUI();
    }

    private void AtualizarUI () {
        if (mapaSelecionado.desbloqueado) {
            fundoImagem.color = fundoCorDesbloqueado;

            for (int i = 0; i < infoImagens.Length; i++) {
                infoImagens[i].color = infoCorDesbloqueado;
            }

            nomeTexto.text = mapaSelecionado.Nome;
            descricaoTexto.text = mapaSelecionado.Descricao;

            botaoConfirmar.SetActive(true);
            botaoDesbloquear.SetActive(false);
            botaoDesbloquearMoeda.SetActive(false);
            botaoDesbloquearIAP.SetActive(false);
            // precoDisplay belongs to the map object itself, not to this canvas.
            mapaSelecionado.precoDisplay.SetActive(false);
            msgDesbloqueio.SetActive(false);
        } else {
            fundoImagem.color = fundoCorBloqueado;

            for (int i = 0; i < infoImagens.Length; i++) {
                infoImagens[i].color = infoCorBloqueado;
            }

            descricaoTexto.text = "???";

            botaoConfirmar.SetActive(false);
            mapaSelecionado.precoDisplay.SetActive(true);
            msgDesbloqueio.SetActive(false);

            // A map that accepts store purchases shows its name and a coin price taken from
            // precoMobile.
            if (mapaSelecionado.aceitaIAP) {
                nomeTexto.text = mapaSelecionado.Nome;
                botaoDesbloquear.SetActive(false);
                textBotaoMoeda.text = mapaSelecionado.precoMobile.ToString();
                botaoDesbloquearMoeda.SetActive(true);

                Product product = purchaser.GetProduct(mapaSelecionado.productId);
                // The store button appears only when Purchaser returns the product, and it shows
                // the product's localized price.
                if (product != null) {
                    textPrecoIAP.text = product.metadata.localizedPriceString;

                    botaoDesbloquearIAP.SetActive(true);
                } else {
                    botaoDesbloquearIAP.SetActive(false);
                }
            } else {
                // Other locked maps keep even their name hidden.
                nomeTexto.text = "???";
                botaoDesbloquear.SetActive(true);
                botaoDesbloquearMoeda.SetActive(false);
                botaoDesbloquearIAP.SetActive(false);
            }
        }
    }

    public void Confirmar() {
        menuPrincipal.SetMapa(mapaSelecionado.NOME_KEY);
    }

    public void Desbloquear() {
        // The UI changes only when the coin purchase succeeds.
        if (mapaSelecionado.TentarComprar()) {
            AtualizarUI();
        }
    }

    //Mobile
    public void Comprar() {
        purchaser.BuyProductID(mapaSelecionado.productId);
    }

    /// <summary>
    /// mapaId is used directly as an index into mapas.
    /// </summary>
    public void OnMapaComprado(int mapaId) {
        mapas[mapaId].ComprarIAP();
        // The unlock applies even while the picker is closed; only the UI refresh and the sound
        // wait for it to be visible.
        if(canvas.activeSelf) {
            AtualizarUI();
            SoundManager.Instance.PlaySFX(6, 0.8f, 1, 0);
        }
        // Each store purchase adds 4 to the saved compras counter before AdManager rechecks
        // interstitials.
        int compras = PlayerPrefs.GetInt("compras");
        compras += 4;
        PlayerPrefs.SetInt("compras", compras);

        AdManager.Instance.UpdateAllowInterstitial();
    }

    public void SetPlayerPrefs() {
        PlayerPrefs.SetInt("mapaSelecionado", indexMapa);
    }
}
