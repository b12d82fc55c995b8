/*
 * Drives the character selection screen. Start loads the chosen index from PlayerPrefs; the next
 * and previous buttons move it with wrap-around and save it on every move. AtualizarUI redraws the
 * panel for a locked or unlocked character and refocuses that character in the main menu. A locked
 * character is unlocked through Personagem.TentarComprar, or, when it accepts one, through a store
 * purchase that OnPersonagemComprado applies by character index.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;

public class SelecaoPersonagem : MonoBehaviour
{
    [Header("Referencias")]
    public Personagem[] personagens;
    public GameObject janelaInventario;
    public Purchaser purchaser;

    [Header("Visual")]
    public GameObject canvas;
    public Text nomeTexto;
    public Text descricaoTexto;
    public GameObject botaoConfirmar;
    public GameObject botaoDesbloquear;
    public GameObject selecaoRunasPanel;

    [Header("Visual Mobile")]
    public GameObject botaoDesbloquearMoeda;
    public Text textBotaoMoeda;
    public GameObject botaoDesbloquearIAP;
    public Text textPrecoIAP;

    [Header("Visual Quadro")]
    public Image fundoImagem;
    public Color fundoCorDesbloqueado;
    public Color fundoCorBloqueado;
    [Space(10)]
    public Image[] infoImagens;
    public Color infoCorDesbloqueado;
    public Color infoCorBloqueado;

    [Header("Referencias")]
    public MenuPrincipal menuPrincipal;

    int indexPersonagem;
    Personagem personagemSelecionado;

    /// <summary>
    /// Set in Awake, so other objects reach whichever instance woke last.
    /// </summary>
    public static SelecaoPersonagem Instance;
    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        // GetInt returns 0 when the key is missing, and an index at or past the array end also
        // falls back to 0.
        indexPersonagem = PlayerPrefs.GetInt("personagemSelecionado");
        if (indexPersonagem >= personagens.Length)
        {
            indexPersonagem = 0;
        }

        personagemSelecionado = personagens[indexPersonagem];
    }

    public void AbrirSelecaPersonagem()
    {
        menuPrincipal.FocarPersonagem(indexPersonagem);
        AtualizarUI();
        canvas.SetActive(true);
    }

    public void FecharSelecaoPersonagem()
    {
        canvas.SetActive(false);
    }

    public void SelecionarProximo()
    {
        SoundManager.Instance.PlaySFX(0, 0.8f, 0.95f);

        indexPersonagem++;
        // Wraps forward: with 3 characters, index 2 becomes 3 and then 0.
        indexPersonagem %= personagens.Length;
        SetPlayerPrefs();
        
        personagemSelecionado = personagens[indexPersonagem];

        AtualizarUI();
    }


    public void SelecionarAnterior()
    {
        SoundManager.Instance.PlaySFX(0, 0.8f, 0.95f);

        indexPersonagem--;
        // C# % keeps the sign of the left operand, so the length is added first: index 0 becomes
        // -1, then (-1 + 3) % 3 = 2.
        indexPersonagem = (indexPersonagem + personagens.Length) % personagens.Length;
        SetPlayerPrefs();
        
        personagemSelecionado = personagens[indexPersonagem];
        AtualizarUI();
    }

    /// <summary>
    /// Colours, texts, rune panel and buttons all follow the selected character's lock state, and
    /// RefreshUI is called in both branches.
    /// </summary>
    void AtualizarUI()
    {
        if (personagemSelecionado.desbloqueado)
        {
            fundoImagem.color = fundoCorDesbloqueado;
            for (int i = 0; i < infoImagens.Length; i++)
            {
                infoImagens[i].color = infoCorDesbloqueado;
            }
            nomeTexto.text = personagemSelecionado.Nome;
            descricaoTexto.text = personagemSelecionado.Descricao;
            selecaoRunasPanel.SetActive(true);
            botaoConfirmar.SetActive(true);
            personagemSelecionado.RefreshUI();
            botaoDesbloquear.SetActive(false);
            botaoDesbloquearMoeda.SetActive(false);
            botaoDesbloquearIAP.SetActive(false);
        }
        else
        {
            fundoImagem.color = fundoCorBloqueado;
            for (int i = 0; i < infoImagens.Length; i++)
            {
                infoImagens[i].color = infoCorBloqueado;
            }
            descricaoTexto.text = "???";
            selecaoRunasPanel.SetActive(false);
            botaoConfirmar.SetActive(false);
            personagemSelecionado.RefreshUI();

            // A locked character that accepts store purchases shows its name and the coin button,
            // plus the store button only when the purchaser returns a product. Any other locked
            // character shows "???" and the generic unlock button.
            if (personagemSelecionado.aceitaIAP)
            {
                nomeTexto.text = personagemSelecionado.Nome;
                botaoDesbloquear.SetActive(false);

                textBotaoMoeda.text = personagemSelecionado.precoMobile.ToString();
                botaoDesbloquearMoeda.SetActive(true);

                // PREÇO IAP
                Product p = purchaser.GetProduct(personagemSelecionado.productId);
                if (p != null)
                {
                    textPrecoIAP.text = p.metadata.localizedPriceString;
                    botaoDesbloquearIAP.SetActive(true);
                }
                else
                {
                    botaoDesbloquearIAP.SetActive(false);
                }
            }
            else
            {
                nomeTexto.text = "???";
                botaoDesbloquear.SetActive(true);
                botaoDesbloquearMoeda.SetActive(false);
                botaoDesbloquearIAP.SetActive(false);
            }
        }

        menuPrincipal.FocarPersonagem(indexPersonagem);
    }

    public void Desbloquear()
    {
        // The panel is only redrawn when TentarComprar reports success.
        if (personagemSelecionado.TentarComprar())
        {
            AtualizarUI();
        }
    }

    public void Comprar()
    {
        purchaser.BuyProductID(personagemSelecionado.productId);
    }

    /// <summary>
    /// personagemId indexes personagens directly. The redraw and sound happen only while the
    /// selection canvas is open. The saved purchase counter grows by 4 every time (0 becomes 4)
    /// before AdManager rechecks interstitials.
    /// </summary>
    public void OnPersonagemComprado(int personagemId)
    {
        personagens[personagemId].ComprarIAP();

        if (canvas.activeSelf)
        {
            AtualizarUI();

            SoundManager.Instance.PlaySFX(6, 0.8f);
        }
        
        int compras = PlayerPrefs.GetInt("compras");
        compras += 4;
        PlayerPrefs.SetInt("compras", compras);
        AdManager.Instance.UpdateAllowInterstitial();
    }

    public void SetPlayerPrefs()
    {
        PlayerPrefs.SetInt("personagemSelecionado", indexPersonagem);
    }

    /// <summary>
    /// Returns the index, not the Personagem.
    /// </summary>
    public int GetPersonagemSelecionado()
    {
        return indexPersonagem;
    }
}
