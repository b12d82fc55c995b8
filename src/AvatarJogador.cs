/*
 * Shows a sprite through the object's Image. SetAvatar fetches the Image itself if it runs before
 * Awake has set it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarJogador : MonoBehaviour
{
    private Image imgAvatar;

    private void Awake() {
        imgAvatar = GetComponent<Image>();
    }

    public void SetAvatar(Sprite avatar)
    {
        if (imgAvatar == null)
        {
            imgAvatar = GetComponent<Image>();
        }
        imgAvatar.sprite = avatar;
    }
}
