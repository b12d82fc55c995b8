/*
 * Shop item that sells a weapon. Buying hands the weapon prefab to the Inventario in the buyer's
 * children, passes trocarAoComprar along and logs an analytics event. Entering the trigger shows
 * the avatar only in co-op while the purchase canvas is up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class Armamento : ItemPartida
{
    public GameObject armamento;
    public GameObject avatarPersonagem;

    public bool trocarAoComprar = true;

    public override void Comprar()
    {
        jogador.GetComponentInChildren<Inventario>().SetNovaArma(armamento, trocarAoComprar);

        Analytics.CustomEvent("ArmamentoComprado", new Dictionary<string, object> {
            { "nome", Nome },
            { "round", RoundManager.Instance.roundAtual },
            { "mapa", GameManager.Instance.nomeMapa }
        });
    }

    protected override void OnTriggerEnter(Collider other)
    {
        // The base trigger logic runs first, so canvasUI's state reflects what it just decided.
        base.OnTriggerEnter(other);

        if(canvasUI.activeInHierarchy && GameManager.Instance.Coop)
        {
            avatarPersonagem.SetActive(true);
        }
        else
        {
            avatarPersonagem.SetActive(false);
        }
    }
}
