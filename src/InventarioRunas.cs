/*
 * Manages a fixed grid of rune slots: it builds the slots, restores saved runes into them, and
 * adds, stacks, uses and saves runes. Two lists are kept in step. runas mirrors slots by index,
 * with ID -1 marking an empty slot. runaDataList holds one RunaData per occupied slot, in creation
 * order. Lookups by rune ID search runaDataList, and saving hands that list to SaveManager after
 * SelecaoRunas saves its selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventarioRunas : MonoBehaviour {

	#region UI
	public GameObject inventarioPanel;
	public GameObject slotPanel;
    public RunaSlot inventarioSlot;
    public RunaData inventarioRuna;
    public Tooltip tooltip;
    public SmartScroll smartScroll;
	private RunaDatabase database;
	private SelecaoRunas selecao;
	private LojaRunas loja;
	public EventSystem eventSystem;
	public GameObject botaoInventario;
	#endregion

    public List<Runa> runas = new List<Runa>();

	public List<GameObject> slots = new List<GameObject>();

	/// <summary>
	/// Order follows creation, not slot position, so an index from GetIndex points here and not
	/// into slots.
	/// </summary>
	public List<RunaData> runaDataList = new List<RunaData>();

    public int IndexUltimoSlotSelecionado { get; set; }

	public static int numeroSlots = 36;

	void Awake () {
        database = GetComponent<RunaDatabase>();
		selecao = GetComponent<SelecaoRunas>();
		loja = GetComponent<LojaRunas>();
	}

    private void Start() {
        // Every slot gets a placeholder rune and its index before saved runes load, because
        // CarregarRuna writes by slot index.
        for (int i = 0; i < numeroSlots; i++) {
            runas.Add(new Runa());
            RunaSlot slot = Instantiate(inventarioSlot, slotPanel.transform);
            slot.index = i;
            slots.Add(slot.gameObject);
        }

		List<RunaDataTO> inventario = SaveManager.Instance.GetInventario();

		foreach (RunaDataTO runaData in inventario)
		{
			CarregarRuna(runaData.Runa, runaData.Quantidade, runaData.Slot);
		}
    }

    /// <summary>
    /// Adds by database ID and then writes the inventory to storage; the other overloads do not
    /// save.
    /// </summary>
    public void AddRuna(int id) {
        Runa runa = database.FindById(id);
        AddRuna(runa);
        SalvarInventario(true);
    }

    public void AddRuna(Runa runa) {
		int index = GetIndex(runa);

		// Only Tipo 1 stacks: a further copy raises the existing item's count and label. Any other
		// rune takes the first empty slot, and if every slot is full nothing is added.
		if(runa.Tipo == 1 && index != -1) {
			runaDataList[index].quantidade++;
			runaDataList[index].transform.GetChild(0).GetComponent<Text>().text = runaDataList[index].quantidade.ToString();
		} else {
			for (int i = 0; i < runas.Count; i++) {
				if (runas[i].ID == -1) {
					runas[i] = runa;
					RunaData itemData = Instantiate(inventarioRuna, slots[i].transform);
					GameObject itemObj = itemData.gameObject;

					itemData.runa = runa;
					itemData.quantidade = 1;
					itemData.slot = i;

					runaDataList.Add(itemData);

					itemObj.transform.position = slots[i].transform.position;
					itemObj.GetComponent<Image>().sprite = runa.GetSprite();
					itemObj.name = runa.GetNome();
					break;
				}
			}
		}
    }

	/// <summary>
	/// Targets one slot instead of the first free one; a stacking rune ignores the slot, and an
	/// occupied slot makes the call do nothing.
	/// </summary>
	public void AddRuna(Runa runa, int slot) {
		int index = GetIndex(runa);

		if(runa.Tipo == 1 && index != -1) {
			runaDataList[index].quantidade++;
			runaDataList[index].transform.GetChild(0).GetComponent<Text>().text = runaDataList[index].quantidade.ToString();
		} else {
			if (runas[slot].ID == -1) {
				runas[slot] = runa;
				RunaData itemData = Instantiate(inventarioRuna, slots[slot].transform);
				GameObject itemObj = itemData.gameObject;

				itemData.runa = runa;
				itemData.quantidade = 1;
				itemData.slot = slot;

				runaDataList.Add(itemData);

				itemObj.transform.position = slots[slot].transform.position;
				itemObj.GetComponent<Image>().sprite = runa.GetSprite();
				itemObj.name = runa.GetNome();
			}
		}
	}

	public void UsarRuna(RunaData runaData) {
		if(runaData.quantidade > 1) {
			runaData.quantidade--;
			// A count of 1 shows no number, matching new items: 2 becomes 1 and the label clears.
			runaData.transform.GetChild(0).GetComponent<Text>().text = runaData.quantidade > 1 ? runaData.quantidade.ToString() : string.Empty;
		} else {
			// The last copy frees the slot and removes the item, and DestroyImmediate removes the
			// object within this call rather than at frame end.
			runas[runaData.slot] = new Runa();
			runaDataList.Remove(runaData);
			DestroyImmediate(runaData.gameObject);
		}
	}

	private void CarregarRuna(Runa runa, int quantidade, int slot) {
		// runas gets a new Runa built from the saved fields while the displayed item keeps the
		// loaded instance; the slot's occupancy is not checked.
		runas[slot] = new Runa(runa.ID, runa.Preco, runa.Tipo, runa.EfeitoAcumulavel, runa.Permissoes, runa.Referencia);
		RunaData itemData = Instantiate(inventarioRuna, slots[slot].transform);
		GameObject itemObj = itemData.gameObject;

		itemData.runa = runa;
		itemData.quantidade = quantidade;
		if(quantidade > 1) {
			itemData.transform.GetChild(0).GetComponent<Text>().text = itemData.quantidade.ToString();
		}

		itemData.slot = slot;

		runaDataList.Add(itemData);

		itemObj.transform.position = slots[slot].transform.position;
		itemObj.GetComponent<Image>().sprite = runa.GetSprite();
		itemObj.name = runa.GetNome();
	}

	public bool ExisteNoInventario(Runa runa) {
		foreach(RunaData runaData in runaDataList) {
			if(runaData.runa.ID == runa.ID){
				return true;
			}
		} 

		return false;
	}

	/// <summary>
	/// Returns the position in runaDataList of the first item with the same ID, or -1 when none
	/// matches.
	/// </summary>
	public int GetIndex(Runa runa) {
		int indice = -1;

		for(int i = 0; i < runaDataList.Count; i++) {
			if( runaDataList[i].runa.ID == runa.ID) {
				indice = i;
				break;
			}
		}

		return indice;
	}

    public void SalvarInventario(bool gravar) {
		// The current rune selection is saved first, even when empty, so an unequipped rune is not kept in both.
		selecao.SalvarRunasSelecionadas(false);
		SaveManager.Instance.SalvarInventario(runaDataList, gravar);
    }

	public void SelecionarPrimeiroSlot() {
		eventSystem.SetSelectedGameObject(slots[IndexUltimoSlotSelecionado]);
	}

	public void TratarFechamento() {
		// Focus returns to the inventory button while the selection panel is visible, otherwise to
		// the store's last slot.
		if(selecao.selecaoPainel.activeInHierarchy) {
			eventSystem.SetSelectedGameObject(botaoInventario);
		} else {
			loja.SelecionarUltimoSlot();
		}
	}
}
