/*
 * Plays sound clipIdClick through SoundManager with the configured pitch each time the sibling
 * Toggle switches on; switching off plays nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ToggleEffect : MonoBehaviour
{
    public int clipIdClick;
    public float pitch = 1;

    void Awake()
    {
        GetComponent<Toggle>().onValueChanged.AddListener(OnClick);
    }

    public void OnClick(bool value)
    {
        if(value)
            SoundManager.Instance.PlaySFX(clipIdClick, 0.8f, pitch, 0f);
    }
}
