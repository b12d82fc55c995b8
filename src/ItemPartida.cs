/*
 * Base for items bought during a match. A trigger zone tracks the local players standing in it and
 * shows the price panel. TentarComprar checks presence, stock, the character restriction and
 * points before it calls the subclass's Comprar. The price starts from the Inspector value and is
 * scaled by the GameManager adjustment factor at Start and whenever OnReajustePreco fires. It may
 * also grow after each purchase. Handlers for the language and price events are added in Start and
 * removed in OnDestroy, so a destroyed item no longer receives those events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public abstract class ItemPartida : MonoBehaviour
{
    [Header("Detalhes")]
    public string NOME_KEY = "Item";
    public int preco = 200;
    public int quantidade = 3;
    [Tooltip("Aumentar o preco apos compra?")]
    public bool aumentarPreco = true;
    public float clipVolume = 1f;
    protected GameObject jogador;
    /// <summary>
    /// Transforms of the players currently inside the trigger; the panel is hidden only when this
    /// list becomes empty.
    /// </summary>
    protected List<Transform> jogadoresDentro = new List<Transform>();

    [Header("Jogador")]
    [Tooltip("ID dp Personagem que pode comprar o item (-1 para todos)")]
    public int idPersonagem = -1;
    [Header("Audio")]
    public int clipIdSemDinheiro;
    public int clipIdComDinheiro;

    [Header("UI")]
    public GameObject canvasUI;
    public Text nomeTexto;
    public Text precoTexto;
    protected bool jogadorDentro;
    /// <summary>
    /// The price before any adjustment; AumentarPreco uses it as the step added after each
    /// purchase.
    /// </summary>
    protected int precoInicial;

    public string Nome
    {
        get { return Idioma.Instance.GetText(NOME_KEY); }
    }

    protected virtual void Awake()
    {
        nomeTexto.text = Nome;
        // This value is taken before Start applies the reajuste, so it is the raw Inspector price.
        precoInicial = preco;
        AtualizarPrecoUI();
    }

    protected virtual void Start()
    {
        Idioma.OnIdiomaAlterado += AtualizarNome;
        GameManager.OnReajustePreco += ReajustarPreco;
        // The price is rounded here but truncated in ReajustarPreco: with preco 199 and reajuste
        // 0.5 this gives 100, while ReajustarPreco would give 99.
        preco = Mathf.RoundToInt(preco * GameManager.Instance.reajuste);
        AtualizarPrecoUI();
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Online, only the local player's own object counts, so each client shows the panel
            // only for its own player.
            if (!IsMine(other))
                return;

            jogadorDentro = true;
            jogador = other.gameObject;
            // When the stock is sold out the panel stays hidden, although the player is still
            // tracked.
            if (quantidade > 0)
                canvasUI.SetActive(true);
            jogadoresDentro.Add(other.transform);
        }
    }

    protected virtual void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (!IsMine(other))
                return;

            jogadoresDentro.Remove(other.transform);
            // The shared fields are cleared only when the last tracked player leaves.
            if (jogadoresDentro.Count == 0)
            {
                jogadorDentro = false;
                jogador = null;
                canvasUI.SetActive(false);
            }
        }
    }

    public virtual void TentarComprar(int indexJogador)
    {
        // A purchase from a player outside the zone, or after the stock runs out, is ignored with
        // no sound.
        if (!EstaDentro(indexJogador) || quantidade <= 0)
            return;

        jogador = GameManager.Instance.jogadores[indexJogador];
        bool permitido = true;
        // In coop, an item with a set idPersonagem can be bought only by that character; in other
        // modes anyone can buy it.
        if (GameManager.Instance.Coop && idPersonagem != -1)
        {
            permitido = GameManager.Instance.idJogadores[indexJogador].idPersonagem == idPersonagem;
        }

        // Gastar runs only when permitido is true, so a character that is not allowed is never
        // charged; the score id passed is the player index plus one.
        if (permitido && Score.Instance.Gastar(preco, indexJogador + 1))
        {
            quantidade--;
            // The price rises before the label is refreshed, so the panel shows the next price.
            AumentarPreco();
            AtualizarPrecoUI();
            if(quantidade <= 0)
                canvasUI.SetActive(false);
            SoundManager.Instance.PlaySFXAt(clipIdComDinheiro, transform.position, clipVolume, 1f, 0f, 1f, 4f);
            Comprar();
        }
        else
        {
            SoundManager.Instance.PlaySFXAt(clipIdSemDinheiro, transform.position, clipVolume, 1f, 0f, 1f, 4f);
        }
    }

    public abstract void Comprar();

    protected void AtualizarPrecoUI()
    {
        precoTexto.text = preco + " pts";
    }

    protected void AtualizarNome()
    {
        nomeTexto.text = Nome;
    }

    private void ReajustarPreco(float reajuste)
    {
        // Truncates and compounds on the current price, so two calls with 0.5 turn 200 into 50.
        preco = (int)(preco * reajuste);
        AtualizarPrecoUI();
    }

    protected void AumentarPreco()
    {
        // Adds a fixed step: with precoInicial 200 and reajuste 1, the price goes from 200 to 400
        // to 600 over successive purchases.
        if (aumentarPreco)
            preco += Mathf.RoundToInt(precoInicial * GameManager.Instance.reajuste);
    }

    protected bool EstaDentro(int indexJogador)
    {
        GameObject jogador = GameManager.Instance.jogadores[indexJogador];
        if (jogador != null)
        {
            // Presence is checked against the transforms gathered by the trigger callbacks, not by
            // distance.
            return jogadoresDentro.IndexOf(GameManager.Instance.jogadores[indexJogador].transform) != -1;
        }
        return false;
    }

    protected virtual void OnDestroy()
    {
        Idioma.OnIdiomaAlterado -= AtualizarNome;
        GameManager.OnReajustePreco -= ReajustarPreco;
    }

    protected bool IsMine(Collider other)
    {
        if (PhotonNetwork.OfflineMode)
            return true;

        // Online, every Player-tagged collider must carry a PhotonView for this lookup to work.
        return other.GetComponent<PhotonView>().IsMine;
    }
}
