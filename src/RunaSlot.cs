/*
 * One cell of either the inventory grid or the selection grid, depending on slotSelecao. Its index
 * points into inv.runas or sel.runas, where an ID of -1 marks an empty cell. While the selection
 * panel is open, a click moves a rune between the two grids, and dropping a dragged RunaData
 * moves, swaps or returns runes. Each drop updates the lists and the RunaData slot field, which
 * RunaData.OnEndDrag then uses to place the icon. Tooltips follow the pointer for mouse users and
 * the selected cell for joystick users.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RunaSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IDropHandler, ISelectHandler, IDeselectHandler {

    public int index;
    public bool slotSelecao = false;
    public Button botao;
    public RectTransform rectTransform;

    private InventarioRunas inv;
    private SelecaoRunas sel;
    private Tooltip tooltip;

    void Awake() {
        inv = GameObject.FindGameObjectWithTag("RunaManager").GetComponent<InventarioRunas>();
        sel = inv.GetComponent<SelecaoRunas>();
        tooltip = inv.tooltip;
        botao.onClick.AddListener(OnSlotClicado);
    }

    private void OnSlotClicado() {
        if (sel.selecaoPainel.activeInHierarchy) {
            // Clicking an inventory cell fills the lowest free selection cell and consumes the
            // rune through UsarRuna; nothing happens when every selection cell is full.
            if (!slotSelecao && inv.runas[index].ID != -1) {
                int slotVazio = sel.GetSlotVazio();
                if (slotVazio != -1) {
                    SoundManager.Instance.PlaySFX(3);

                    RunaData runaData = GetComponentInChildren<RunaData>();
                    sel.AddRuna(runaData.runa, slotVazio);
                    inv.UsarRuna(runaData);
                }
            } else if (slotSelecao && sel.runas[index].ID != -1) {
                SoundManager.Instance.PlaySFX(4);

                RunaData runaData = GetComponentInChildren<RunaData>();
                inv.AddRuna(runaData.runa);
                sel.RemoverRuna(runaData);
            }
        }

        // Refreshes the tooltip for the cell's new content; an empty cell hides it.
        OnPointerEnter(null);
    }

    public void OnDrop(PointerEventData eventData) {
        RunaData runaData = eventData.pointerDrag.GetComponent<RunaData>();

        if (runaData == null) {
            return;
        }

        SoundManager.Instance.PlaySFX(4);

        if (!slotSelecao) {
            if (inv.runas[index].ID == -1) { //aqui ele verifica se o slot está vazio e solta a runa
                                      //a runa do slot inicial passa a ser nula pq ele tá vazio
                if (!runaData.runaSelecao) {
                    // For a drop from the inventory onto an empty inventory cell, the source cell
                    // is emptied and the icon is pointed at this cell.
                    inv.runas[runaData.slot] = new Runa();
                    inv.runas[index] = runaData.runa;
                    runaData.slot = index;
                } else {
                    inv.AddRuna(runaData.runa, index);
                    sel.RemoverRuna(runaData);
                }
            } else if (!runaData.runaSelecao && runaData.slot != index) {
                Transform child = transform.GetChild(0);
                RunaData childRunaData = child.GetComponent<RunaData>();
                childRunaData.slot = runaData.slot;
                child.SetParent(inv.slots[runaData.slot].transform);
                child.position = inv.slots[runaData.slot].transform.position;

                inv.runas[runaData.slot] = childRunaData.runa;
                inv.runas[index] = runaData.runa;
                runaData.slot = index;

                runaData.transform.SetParent(transform);
                runaData.transform.position = transform.position;
            }else if(runaData.runaSelecao) {
                // The same rune dragged back from the selection joins the stack in this cell.
                if (runaData.runa.ID == inv.runas[index].ID) {
                    inv.AddRuna(runaData.runa, index);
                    sel.RemoverRuna(runaData);
                } else {
                    Transform child = transform.GetChild(0);
                    RunaData childRunaData = child.GetComponent<RunaData>();
                    // For a different rune, the occupant is copied and one of it is consumed. The
                    // dropped rune goes here if that emptied the cell, or to any free cell if not,
                    // and the copy fills the selection cell the drag came from.
                    Runa copia = inv.runas[index];
                    inv.UsarRuna(childRunaData);
                    if (inv.runas[index].ID == -1) {
                        inv.AddRuna(runaData.runa, index);
                    } else {
                        inv.AddRuna(runaData.runa);
                    }

                    // Read before RemoverRuna destroys the dragged object.
                    int slotOrigem = runaData.slot;
                    sel.RemoverRuna(runaData);
                    sel.AddRuna(copia, slotOrigem);
                }
            }
        }else if(slotSelecao && !runaData.runaSelecao) {

            if (sel.runas[index].ID == -1) {
                sel.AddRuna(runaData.runa, index);

                inv.UsarRuna(runaData);
            } else if(runaData.runa.ID != sel.runas[index].ID){
                Transform child = transform.GetChild(0);
                RunaData childRunaData = child.GetComponent<RunaData>();
                Runa copia = sel.runas[index];
                sel.RemoverRuna(childRunaData);
                sel.AddRuna(runaData.runa, index);
                // Saved before UsarRuna, so the displaced rune can return to that inventory cell
                // if it became empty.
                int slotInventario = runaData.slot;
                inv.UsarRuna(runaData);
                if (inv.runas[slotInventario].ID == -1) {
                    inv.AddRuna(copia, slotInventario);
                } else {
                    inv.AddRuna(copia);
                }
            }
        }

        OnPointerEnter(null);
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if (!slotSelecao) {
            tooltip.Ativar(inv.runas[index], transform.position);
        } else {
            tooltip.Ativar(sel.runas[index], transform.position);
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        if (!slotSelecao) {
            tooltip.Desativar(inv.runas[index]);
        } else {
            tooltip.Desativar(sel.runas[index]);
        }

        // With a mouse, leaving the cell clears the button's highlight; with a joystick,
        // deselection handles this instead.
        if (!ControleManager.usandoJoystick) {
            botao.OnDeselect(null);
        }
    }

    public void OnSelect(BaseEventData eventData) {
        // Joystick input produces no pointer enter event, so selecting the cell shows the tooltip
        // at the cell's position.
        if (ControleManager.usandoJoystick) {
            if (!slotSelecao) {
                tooltip.Ativar(inv.runas[index], transform.position);
            } else {
                tooltip.Ativar(sel.runas[index], transform.position);
            }
        }

        // Only inventory cells scroll into view and record their index for later reselection.
        if (!slotSelecao) {
            inv.smartScroll.SnapScroll(rectTransform);
            inv.IndexUltimoSlotSelecionado = index;
        }
    }

    public void OnDeselect(BaseEventData eventData) {
        if (ControleManager.usandoJoystick) {
            if (!slotSelecao) {
                tooltip.Desativar(inv.runas[index]);
            } else {
                tooltip.Desativar(sel.runas[index]);
            }
        }
    }
}
