/*
 * Fades a CanvasGroup with DOTween: ToggleTransition fades in or out, runs a callback and
 * deactivates the object after a fade-out. FadeInFadeOut fades in, flips another object's active
 * state while covered, then fades out and hides itself.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class TransitionEffect : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public float transitionDuration = 0.2f;

    private float fadeInOutDuration = 0.2f;

    public void ToggleTransition(bool activate, UnityEngine.Events.UnityAction callback)
    {
        float alpha = 1;

        if (activate)
        {
            alpha = 1;

            if(gameObject.activeSelf != true)
                gameObject.SetActive(true);

            // The fade still running is killed, so a fade-out's completion does not hide this transition.
            canvasGroup.DOKill();
        }
        else
        {
            alpha = 0;
        }

        // Raycasts are blocked from the start of a fade-in and released at the start of a
        // fade-out, so input already passes through while fading away.
        canvasGroup.blocksRaycasts = activate;

        canvasGroup.DOFade(alpha, transitionDuration).OnComplete(
            () => 
            {
                if (callback != null)
                    callback();

                if(!activate)
                    this.gameObject.SetActive(false);
            }
        );
    }

    public void FadeInFadeOut(GameObject toggleGo)
    {
        canvasGroup.blocksRaycasts = true;

        if (gameObject.activeSelf != true)
            gameObject.SetActive(true);

        Sequence fadeSequence = DOTween.Sequence();
        // Each step uses fadeInOutDuration, so a full cycle takes 0.4 seconds, and toggleGo flips
        // only once alpha reaches 1.
        fadeSequence
        .Append(canvasGroup.DOFade(1, fadeInOutDuration).OnComplete(() => toggleGo.SetActive(!toggleGo.activeSelf)))
        .Append(canvasGroup.DOFade(0, fadeInOutDuration))
        .AppendCallback(() => {
            canvasGroup.blocksRaycasts = false;
            this.gameObject.SetActive(false);
        });
        fadeSequence.Play();
    }
}
