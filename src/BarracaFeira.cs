/*
 * Upgrade stall that sells one kind of power-up: weapon damage, move speed, attack time,
 * ammunition or max health. When the local player enters, it fetches the single player component
 * that kind needs, checks whether the current weapon accepts the upgrade, and prices it from how
 * many times that upgrade was already bought. Compativel both returns that check and switches
 * between the purchase canvas and the incompatible canvas, so it runs again after each purchase
 * and, offline, after each weapon swap. TentarComprar spends score, lowers stock and raises the
 * price before Comprar applies the effect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Photon.Pun;

public class BarracaFeira : ItemPartida
{
    public enum PowerUp
    {
        DanoArma,
        VelocidadeJogador,
        TempoDisparo,
        Municao,
        VidaMaxima
    }

    public PowerUp upgrade;

    /// <summary>
    /// SetReferenciaComponent fills only the field that matches upgrade and leaves the others
    /// unset. Every switch below reads only the reference for its own kind.
    /// </summary>
    Inventario inventarioJogador;
    MovimentoJogador movimentoJogador;
    VidaJogador vidaJogador;

    /// <summary>
    /// Holds the result of the latest Compativel call. TentarComprar reads it, so it must have been
    /// refreshed for the buyer before a purchase.
    /// </summary>
    private bool compativel = true;

    public GameObject canvasIncompativel;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        if (PhotonNetwork.OfflineMode)
        {
            // Offline, only player index 0's weapon swaps are watched, so compatibility and price
            // can be refreshed through OnArmaTrocada.
            GameManager.Instance.jogadores[0].GetComponent<Inventario>().OnArmaTrocada += OnArmaTrocada;
        }
    }

    protected override void OnTriggerEnter(Collider other) // Mostra UI e guarda referencia ao player se ele chegar perto
    {
        if (other.CompareTag("Player"))
        {
            //Verifica se e o jogador atual
            if (!IsMine(other))
                return;

            jogadorDentro = true;
            jogador = other.gameObject;
            SetReferenciaComponent();

            // This short-circuits: with no stock left, Compativel is not called, so neither canvas
            // is shown.
            if (quantidade > 0 && Compativel())
                VerificarPreco();

            jogadoresDentro.Add(other.transform);
        }
    }

    protected override void OnTriggerExit(Collider other) // Some com a UI e libera referencia ao player se ele sair de perto
    {
        if (other.CompareTag("Player"))
        {
            //Verifica se e o jogador atual
            if (!IsMine(other))
                return;

            jogadoresDentro.Remove(other.transform);

            // Several local colliders can be tracked, so the canvases are hidden only when the
            // last one leaves.
            if (jogadoresDentro.Count == 0)
            {
                jogadorDentro = false;
                jogador = null;
                canvasUI.SetActive(false);
                canvasIncompativel.SetActive(false);
            }
        }
    }

    // Compra o power up
    public override void TentarComprar(int indexJogador)
    {
        if (!EstaDentro(indexJogador) || quantidade <= 0)
            return;

        jogador = GameManager.Instance.jogadores[indexJogador];
        SetReferenciaComponent();

        // In co-op the references and price were last computed for whoever entered the trigger, so
        // they are recomputed for the buyer. Otherwise the values from the trigger or the weapon
        // swap are reused.
        if(GameManager.Instance.Coop && Compativel())
            VerificarPreco();

        // Gastar takes a 1-based player number, hence indexJogador + 1.
        if (compativel && Score.Instance.Gastar(preco, (indexJogador + 1))) // Checa se o jogador pode comprar e retira os pontos
        {
            quantidade--;

            AumentarPreco();
            AtualizarPrecoUI();

            if (quantidade <= 0) { canvasUI.SetActive(false); }

            SoundManager.Instance.PlaySFXAt(clipIdComDinheiro, transform.position, clipVolume, 1, 0, 1, 4);
            Comprar();
            // Compatibility is re-evaluated after the effect because the purchase can push the
            // weapon out of range, as an attack-time change can. This also updates which canvas is
            // showing.
            Compativel();
        }
        else // Fracassa ao comprar
        {
            SoundManager.Instance.PlaySFXAt(clipIdSemDinheiro, transform.position, clipVolume, 1, 0, 1, 4);
        }
    }

    // Aplica o power up escolhido no jogador atual
    public override void Comprar()
    {
        switch (upgrade)
        {
            case PowerUp.DanoArma:
                {
                    inventarioJogador.UpgradeDanoArmaAtual();
                    break;
                }
            case PowerUp.VelocidadeJogador:
                {
                    movimentoJogador.PowerUp(1);
                    movimentoJogador.upgradesVelocidade += 1;
                    break;
                }
            case PowerUp.TempoDisparo:
                {
                    // The type match is exact. Espada and ArmaProjetil get +0.2 added to attack
                    // time and every other weapon gets -0.025. Subclasses of those two types fall
                    // into the else branch.
                    if (inventarioJogador.GetArmaAtual().GetType() == typeof(Espada) || inventarioJogador.GetArmaAtual().GetType() == typeof(ArmaProjetil))
                    {
                        inventarioJogador.AjustarTempoAtaqueArmaAtual(0.2f);
                    }
                    else
                    {
                        inventarioJogador.AjustarTempoAtaqueArmaAtual(-0.025f);
                    }
                    break;
                }
            case PowerUp.Municao:
                {
                    inventarioJogador.UpgradeMunicaoArmaAtual();
                    break;
                }
            case PowerUp.VidaMaxima:
                {
                    vidaJogador.AumentarVida(50);
                    vidaJogador.upgradesVida += 1;
                    break;
                }
            default:
                Debug.Log("Seleção inválida");
                break;
        }

        Analytics.CustomEvent("UpgradeComprado", new Dictionary<string, object> {
            { "nome", Nome },
            { "round", RoundManager.Instance.roundAtual },
            { "mapa", GameManager.Instance.nomeMapa }
        });
    }

    private bool Compativel()
    {
        compativel = true;

        switch (upgrade)
        {
            case PowerUp.DanoArma:
                {
                    //Verifica se a arma permite upgrade
                    compativel = inventarioJogador.GetArmaAtual().permiteUpgrade;
                    break;
                }
            case PowerUp.Municao:
                {
                    //Verifica se a municao e infinita
                    compativel = !inventarioJogador.GetArmaAtual().municaoInfinita && inventarioJogador.GetArmaAtual().permiteUpgrade && inventarioJogador.GetArmaAtual().utilizaMunicao;
                    break;
                }
            case PowerUp.TempoDisparo:
                {
                    // Attack time must lie in [0.1, 1.6). A sword at 1.5 becomes 1.7 after one
                    // purchase and is refused from then on. A gun at 0.11 drops to about 0.085 and
                    // is refused likewise. VelocidadeJogador and VidaMaxima have no case here, so
                    // they stay compatible.
                    compativel = inventarioJogador.GetArmaAtual().permiteUpgrade && inventarioJogador.GetArmaAtual().tempoAtaque >= .1f && inventarioJogador.GetArmaAtual().tempoAtaque < 1.6f;
                    break;
                }
        }

        // As a side effect, chooses whether the purchase UI or the "incompatible" UI is shown; a
        // sold-out stall shows no purchase UI.
        canvasUI.SetActive(compativel && quantidade > 0);
        canvasIncompativel.SetActive(!compativel);

        return compativel;
    }

    private void VerificarPreco()
    {
        // The multiplier is the upgrade count plus one. It stays 1 if no case matches.
        int reajusteReal = 1;

        switch (upgrade)
        {
            case PowerUp.DanoArma:
                {
                    // Weapon upgrades are counted per weapon, so a different weapon gives a
                    // different price. That is why OnArmaTrocada reprices.
                    reajusteReal = inventarioJogador.GetArmaAtual().upgradesDano + 1;
                    break;
                }
            case PowerUp.Municao:
                {
                    reajusteReal = inventarioJogador.GetArmaAtual().upgradesMunicao + 1;
                    break;
                }
            case PowerUp.TempoDisparo:
                {
                    reajusteReal = inventarioJogador.GetArmaAtual().upgradesFireRate + 1;
                    break;
                }
            case PowerUp.VelocidadeJogador:
                {
                    reajusteReal = movimentoJogador.upgradesVelocidade + 1;
                    break;
                }
            case PowerUp.VidaMaxima:
                {
                    reajusteReal = vidaJogador.upgradesVida + 1;
                    break;
                }
        }

        // Example: precoInicial 500 with two earlier upgrades (multiplier 3) and reajuste 1.25
        // gives 1875.
        preco = Mathf.RoundToInt(precoInicial * reajusteReal * GameManager.Instance.reajuste );

        AtualizarPrecoUI();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The null test uses Unity's destroyed-object check, so nothing is unsubscribed if player
        // 0 was destroyed first.
        if (PhotonNetwork.OfflineMode && GameManager.Instance.jogadores[0] != null)
        {
            GameManager.Instance.jogadores[0].GetComponent<Inventario>().OnArmaTrocada -= OnArmaTrocada;
        }
    }

    private void OnArmaTrocada()
    {
        // This reacts only while the local player is inside. Compativel refreshes the canvases
        // before the price is recomputed.
        if (jogadorDentro && Compativel())
        {
            VerificarPreco();
        }   
    }

    private void SetReferenciaComponent()
    {
        // VidaJogador and MovimentoJogador are read from the player object itself, Inventario from
        // its children.
        if (upgrade == PowerUp.VidaMaxima)
        {
            vidaJogador = jogador.GetComponent<VidaJogador>();
        }
        else if (upgrade == PowerUp.VelocidadeJogador)
        {
            movimentoJogador = jogador.GetComponent<MovimentoJogador>();
        }
        else
        {
            inventarioJogador = jogador.GetComponentInChildren<Inventario>();
        }
    }
}
