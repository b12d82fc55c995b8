/*
 * Holds the runes chosen for use in two parallel lists, runas and slots, with one entry per child
 * of slotPanel; an ID of -1 marks an empty entry. Start builds the empty lists and restores the
 * saved choice. AddRuna and RemoverRuna keep each entry in step with the icon under its cell, and
 * RunaSlot calls both. Saving can write the inventory first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelecaoRunas : MonoBehaviour {

    public GameObject selecaoPainel, slotPanel, selecaoRuna;
    public List<Runa> runas = new List<Runa>();
    public List<GameObject> slots = new List<GameObject>();

    private InventarioRunas inv;
    private int numeroSlots;

    void Awake() {
        inv = GetComponent<InventarioRunas>();
    }

    void Start() {

        // This has to run before the saved runes are added, because AddRuna indexes both lists.
        for (int i = 0; i < slotPanel.transform.childCount; i++) {
            runas.Add(new Runa());
            slots.Add(slotPanel.transform.GetChild(i).gameObject);
        }

        List<Runa> runasSelecionadas = SaveManager.Instance.GetRunasSelecionadas();
        for (int i = 0; i < runasSelecionadas.Count; i++) {
            // Saved entry i goes back into cell i, and empty saved entries are skipped.
            if (runasSelecionadas[i].ID != -1) {
                AddRuna(runasSelecionadas[i], i);
            }
        }
    }

    public void AddRuna(Runa runa, int slot) {
        // An occupied entry is left untouched, so a second add to the same cell is ignored.
        if (runas[slot].ID == -1) {
            runas[slot] = runa;

            // An icon is created only when the cell has no child.
            if (slots[slot].transform.childCount == 0) {
                GameObject selRuna = Instantiate(selecaoRuna, slots[slot].transform);
                RunaData data = selRuna.GetComponent<RunaData>();
                data.runa = runa;
                data.quantidade = 1;
                data.slot = slot;
                selRuna.transform.position = slots[slot].transform.position;
                selRuna.GetComponent<Image>().sprite = runa.GetSprite();
                selRuna.name = runa.GetNome();
            }
        }
    }

    public void RemoverRuna(RunaData runaData) {
        runas[runaData.slot] = new Runa();
        // DestroyImmediate removes the icon at once, so childCount and GetComponentInChildren see
        // the cell as empty in the same frame, which an AddRuna right afterwards needs.
        DestroyImmediate(runaData.gameObject);
    }

    public bool ExisteNaSelecao (Runa runa) {
        foreach (Runa r in runas) {
            if (r.ID == runa.ID) {
                return true;
            }
        }
        return false;
    }

    public int TotalRunas() {
        int total = 0;
        foreach (Runa r in runas) {
            if (r.ID != -1) {
                total++;
            }
        }
        return total;
    }

    /// <summary>
    /// Returns the lowest empty index, or -1 when every entry is filled.
    /// </summary>
    public int GetSlotVazio() {
        for (int i = 0; i < runas.Count; i++) {
            if (runas[i].ID == -1) {
                return i;
            }
        }
        return -1;
    }

    public void SalvarRunasSelecionadas(bool salvarInventario) {
        if (salvarInventario) {
            inv.SalvarInventario(false);
        }
        SaveManager.Instance.SalvarRunasSelecionadas(runas, true);
    }
}
