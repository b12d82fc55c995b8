/*
 * Brings a selected list element into view: SnapScroll leaves it alone if IsVisible finds all four
 * of its world corners inside the mask's rect. Otherwise it refreshes canvas layout and tweens the
 * content panel's anchored Y over 0.15 seconds, shifted by the top or bottom padding.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SmartScroll : MonoBehaviour
{
    public RectTransform rectTransform;
    public ScrollRect scrollRect;
    public Mask scrollMask;
    public RectTransform contentPanel;


    public void SnapScroll(RectTransform target)
    {
        if (IsVisible (target))
            return;

        Canvas.ForceUpdateCanvases ();

        // The target is measured at its top-right corner against the content panel's pivot, both
        // in the scroll rect's local space, so the tween lines that corner up with the panel
        // origin.
        Vector2 deltaPos = (Vector2)scrollRect.transform.InverseTransformPoint (contentPanel.position) - (Vector2)scrollRect.transform.InverseTransformPoint (target.TransformPoint (target.rect.max));

        float paddingOffset = 0;

        // Top padding applies when the new position would be negative; otherwise nonzero bottom
        // padding applies, and with neither the offset stays zero.
        if (contentPanel.anchoredPosition.y - deltaPos.y < 0 && paddingTop != 0)
        {
            paddingOffset = paddingTop;
        }
        else if (paddingBottom != 0)
        {
            paddingOffset = paddingBottom;
        }
            

        contentPanel.DOAnchorPosY (deltaPos.y - paddingOffset, .15f);
    }

    private bool IsVisible(RectTransform target)
    {
        Vector3[] corners = new Vector3 [4];

        target.GetWorldCorners (corners);

        for (int i = 0; i < 4; i++)
        {
            Vector3 localCorner = scrollMask.transform.InverseTransformPoint (corners [i]);

            if (!scrollMask.rectTransform.rect.Contains (localCorner))
                return false;
        }

        return true;
    }

    public float paddingTop;
    public float paddingBottom;
}
