/*
 * Makes a rune icon draggable between the inventory and selection cells. The slot index and the
 * runaSelecao flag say which list and cell the icon belongs to, and RunaSlot.OnDrop rewrites them
 * before the drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RunaData : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

    public Runa runa;
    public int quantidade; //quantidade você possui
    public int slot;
    private InventarioRunas inv;
    private SelecaoRunas sel;

    private Vector2 offset;
    private CanvasGroup canvasGroup;

    public bool runaSelecao = false;

    private void Awake() {
        inv = GameObject.FindGameObjectWithTag("RunaManager").GetComponent<InventarioRunas>();
        sel = GameObject.FindGameObjectWithTag("RunaManager").GetComponent<SelecaoRunas>();
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void OnBeginDrag(PointerEventData eventData) {
        if (runa != null) {
            SoundManager.Instance.PlaySFX(3);
            // The offset keeps the grab point under the pointer instead of jumping the icon's
            // center to it.
            offset = eventData.position - new Vector2(transform.position.x, transform.position.y);
            // Reparenting to the root makes the icon the last child there, so it draws above the
            // panels while it is dragged.
            transform.SetParent(transform.root);
            transform.position = eventData.position - offset;

            // Raycasts pass through the icon while dragging, so the cell beneath it receives
            // OnDrop.
            canvasGroup.blocksRaycasts = false;
        }
    }

    public void OnDrag(PointerEventData eventData) {
        if (runa != null) {
            transform.position = eventData.position - offset;
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        // The drop has already set slot to the destination cell; if there was no valid drop, the
        // icon goes back to its old cell.
        if (!runaSelecao) {
            transform.SetParent(inv.slots[slot].transform);
            transform.position = inv.slots[slot].transform.position;
        } else {
            transform.SetParent(sel.slots[slot].transform);
            transform.position = sel.slots[slot].transform.position;
        }

        canvasGroup.blocksRaycasts = true;
    }

}
