/*
 * Asks SmartScroll to bring this element into view when it is selected, but pointer enter and exit
 * track hovering, and selection while the pointer is over the element does not scroll.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SmartScrollSelectable : MonoBehaviour, ISelectHandler, IPointerEnterHandler, IPointerExitHandler
{
    public RectTransform rectTransform;
    public SmartScroll smartScroll;

    private bool cursorOnElement;


    public void OnPointerEnter (PointerEventData eventData)
    {
        cursorOnElement = true;
    }

    public void OnPointerExit (PointerEventData eventData)
    {
        cursorOnElement = false;
    }

    public void OnSelect (BaseEventData eventData)
    {
        if (cursorOnElement)
            return;

        smartScroll.SnapScroll (rectTransform);
    }
}
