// Stands in for DOTween (Demigiant, DG.Tweening): the shortcut and settings extensions, split in static classes as DOTween 1.2 does. A small working replacement.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// DOTween's DOLocalMove and DOAnchorPosY take an optional snapping argument that rounds
        /// values to whole numbers; these in this stub take none.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => new ValueTweener<Vector3>(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp.V3);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp.V3);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        // Stops the target's running tweens where they are; their OnComplete is not called.
        public static int DOKill(this Component target) => DOTween.Kill(target);

        // randomness is accepted but the directions are simply random.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f)
            => new ShakeTweener(target, duration, strength, vibrato);
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
            => new ValueTweener<float>(target, () => target.anchoredPosition.y,
                v => { var p = target.anchoredPosition; p.y = v; target.anchoredPosition = p; }, endValue, duration, Lerp.F);

        public static Tweener DOColor(this Text target, Color endValue, float duration)
            => new ValueTweener<Color>(target, () => target.color, v => target.color = v, endValue, duration, Lerp.C);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => new ValueTweener<float>(target, () => target.alpha, v => target.alpha = v, endValue, duration, Lerp.F);

        public static Tweener DOFade(this Image target, float endValue, float duration)
            => new ValueTweener<float>(target, () => target.color.a,
                v => { var c = target.color; c.a = v; target.color = c; }, endValue, duration, Lerp.F);
    }

    public static class DOTweenModuleAudio
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
            => new ValueTweener<float>(target, () => target.volume, v => target.volume = v, endValue, duration, Lerp.F);

        public static Tweener DOPitch(this AudioSource target, float endValue, float duration)
            => new ValueTweener<float>(target, () => target.pitch, v => target.pitch = v, endValue, duration, Lerp.F);
    }

    public static class TweenSettingsExtensions
    {
        // The appended tween stops running on its own and plays in its turn inside the sequence.
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (t == null || t.inSequence) return s;
            DOTween.Unregister(t);
            t.inSequence = true;
            s.items.Add(t);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.items.Add(new CallbackTween(callback) { inSequence = true });
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.easeCurve = animCurve;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Tweens autoplay; Play puts back a stand-alone tween that is not running yet.
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && !t.inSequence && !t.done) DOTween.Register(t);
            return t;
        }
    }
}
