/*
 * Unlockable shop item whose unlocked flag is saved under NOME_KEY by the subclass's save and load
 * methods. Buying with coins or through IAP sets the flag, saves it, hides the price display and
 * updates the visuals. Only the coin path also logs an analytics event. On the first enable, the
 * saved flag is loaded before the price UI refreshes.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public abstract class ItemDesbloqueavel : Item
{
    [Header("Desbloqueavel")]
    [Tooltip("Key usada no SaveManager")]
    public string NOME_KEY;
    [Tooltip("Item que precisa ser desbloqueado antes")]
    public string REQUISITO_KEY;
    public bool desbloqueado;
    private bool primeiroOnEnable = true;

    public Material matBloqueado;

    protected override void Comprar()
    {
        desbloqueado = true;
        Desbloquear();

        int precoAntigo = precoMobile;

        // saldoJogador here already holds the balance after the purchase, since Item.TentarComprar
        // spends before calling Comprar.
        Analytics.CustomEvent("ItemDesbloqueado", new Dictionary<string, object> {
            { "nome", idiomaKey },
            { "preco", precoAntigo },
            { "saldoJogador", MoedaManager.Instance.saldoJogador }
        });
    }

    public override void ComprarIAP()
    {
        desbloqueado = true;
        Desbloquear();
    }

    private void Desbloquear()
    {
        if (desbloqueado)
        {
            SalvarDesbloqueavel(NOME_KEY, true, true);
            precoDisplay.SetActive(false);
            DesbloquearVisual();
        }
        else
        {
            SalvarDesbloqueavel(NOME_KEY, false, true);
            precoDisplay.SetActive(PodeDesbloquear());
            DesbloquearVisual();
        }
    }

    public override void RefreshUI()
    {
        // PodeDesbloquear always returns true, so the price shows exactly while the item is still
        // locked.
        precoDisplay.SetActive(!desbloqueado && PodeDesbloquear());
        base.RefreshUI();
    }

    public bool PodeDesbloquear()
    {
        return true;
    }

    protected override void OnEnable()
    {
        // The saved state is read only on the first enable, and only if nothing has unlocked the
        // item already. It is read before base.OnEnable, so that first RefreshUI uses the loaded
        // flag.
        if (primeiroOnEnable)
        {
            if (!desbloqueado)
            {
                desbloqueado = GetDesbloqueavel(NOME_KEY);
            }
            primeiroOnEnable = false;
        }

        base.OnEnable();
    }

    public abstract void DesbloquearVisual();

    protected abstract void SalvarDesbloqueavel(string key, bool desbloqueado, bool gravar);

    protected abstract bool GetDesbloqueavel(string key);
}
