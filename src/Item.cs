/*
 * Base for shop items bought with the player's saved coin balance. TentarComprar spends
 * precoMobile, plays the success or failure clip and calls the subclass's Comprar only on success.
 * RefreshUI runs on every enable; it writes that price and colours it by whether the balance
 * covers it. Name and description are looked up from idiomaKey with the _NOME and _DESC suffixes.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class Item : MonoBehaviour
{
    [Header("Compra")]
    public int preco;
    public int precoMobile;
    public bool aceitaIAP;
    public string productId;

    [Header("Detalhes")]
    public string idiomaKey;
    public string Nome { get { return Idioma.Instance.GetText(idiomaKey + "_NOME"); } }
    public string Descricao { get { return Idioma.Instance.GetText(idiomaKey + "_DESC"); } }

    [Header("Audio")]
    public int clipIdComDinheiro;
    public int clipIdSemDinheiro;

    [Header("Visual")]
    [Tooltip("Display que possui um Text como children")]
    public GameObject precoDisplay;
    public Text precoTexto;
    public Color corInsuficiente;
    public Color corSuficiente;


    // Compra o item e volta True se conseguiu
    public bool TentarComprar()
    {
        // This spends precoMobile, not preco. Comprar runs only after GastarSaldoJogador returns
        // true.
        if (MoedaManager.Instance.GastarSaldoJogador(precoMobile))
        {
            SoundManager.Instance.PlaySFX(clipIdComDinheiro, 0.8f);
            Comprar();
            return true;
        }
        else
        {
            SoundManager.Instance.PlaySFX(clipIdSemDinheiro, 0.8f);
            return false;
        }
    }

    // Funcao executada quando o jogador consegue comprar o item
    protected abstract void Comprar();

    public abstract void ComprarIAP();

    public virtual void RefreshUI()
    {
        precoTexto.text = precoMobile.ToString();

        // A price equal to the balance counts as affordable.
        if (precoMobile > MoedaManager.Instance.saldoJogador)
        {
            precoTexto.color = corInsuficiente;
        }
        else
        {
            precoTexto.color = corSuficiente;
        }
    }

    protected virtual void OnEnable()
    {
        RefreshUI();
    }
}
