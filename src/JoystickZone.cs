/*
 * Lets a drag that begins in this UI area place the on-screen joystick, unless Opcoes locks it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class JoystickZone : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (Opcoes.Instance != null && Opcoes.Instance.lockJoystick == 1)
            return;
        ControleManager.Instance.PosicionarJoystick(eventData);
    }

    /// <summary>
    /// Unity sends begin-drag events only to objects that also implement IDragHandler.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }
}
