/*
 * Plays a click sound whenever the Button on the same object is clicked; Awake hooks the listener,
 * so that Button must exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonEffect : MonoBehaviour
{
    public int clipIdClick = 0;
    public float pitch = 1f;

    void Awake() {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void OnClick() {
        SoundManager.Instance.PlaySFX(clipIdClick, 0.8f, pitch);
    }
}
