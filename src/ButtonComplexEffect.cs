/*
 * Gives a UI element hover, selection and click feedback through its EventTrigger. Pointer enter
 * or select plays the focus sound and tweens the scale up. Pointer exit or deselect tweens the
 * scale back. A click plays the click sound and tweens the scale back. Awake wires all five
 * handlers, so it must run before the first UI event reaches them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventTrigger))]
public class ButtonComplexEffect : MonoBehaviour {
    public EventTrigger trigger;
    /// <summary>
    /// Captured once in Awake, and every tween targets a multiple of it, so repeated focus never
    /// compounds: (1,1,1) always grows to (1.2,1.2,1.2) and shrinks back to (1,1,1).
    /// </summary>
    Vector3 defaultScale;

    public int clipIdClick = 2;
    public int clipIdFocused = 2;
    public float pitch = 1;
    
    void Awake() {
        if(trigger == null) {
            trigger = GetComponent<EventTrigger>();
        }

        defaultScale = transform.localScale;

        EventTrigger.Entry pointerEnterEvent = new EventTrigger.Entry();
        pointerEnterEvent.eventID = EventTriggerType.PointerEnter;
        pointerEnterEvent.callback.AddListener((data) => { OnFocusedDelegate(data); });
        // Entries are appended to the trigger list, so any entries set up in the inspector keep
        // firing alongside these.
        trigger.triggers.Add(pointerEnterEvent);

        EventTrigger.Entry focusedEvent = new EventTrigger.Entry();
        focusedEvent.eventID = EventTriggerType.Select;
        focusedEvent.callback.AddListener((data) => { OnFocusedDelegate(data); });
        trigger.triggers.Add(focusedEvent);

        EventTrigger.Entry clickEvent = new EventTrigger.Entry();
        clickEvent.eventID = EventTriggerType.PointerClick;
        clickEvent.callback.AddListener((data) => { OnPointerClickDelegate(data); });
        trigger.triggers.Add(clickEvent);

        EventTrigger.Entry pointerExitEvent = new EventTrigger.Entry();
        pointerExitEvent.eventID = EventTriggerType.PointerExit;
        pointerExitEvent.callback.AddListener((data) => { OnNotFocusedDelegate(data); });
        trigger.triggers.Add(pointerExitEvent);

        EventTrigger.Entry notFocusedEvent = new EventTrigger.Entry();
        notFocusedEvent.eventID = EventTriggerType.Deselect;
        notFocusedEvent.callback.AddListener((data) => { OnNotFocusedDelegate(data); });
        trigger.triggers.Add(notFocusedEvent);
    }

    public void OnFocusedDelegate(BaseEventData data) {
        SoundManager.Instance.PlaySFX(clipIdFocused, 1, pitch);
        transform.DOScale(defaultScale * 1.2f, 0.1f);
    }

    public void OnNotFocusedDelegate(BaseEventData data) {
        transform.DOScale(defaultScale, 0.1f);
    }

    public void OnPointerClickDelegate(BaseEventData data) {
        SoundManager.Instance.PlaySFX(clipIdClick, 1, pitch);
        transform.DOScale(defaultScale, 0.1f);
    }
}
