// Stand-in for DOTween's shortcuts: the DO... extension methods the game calls on Unity components.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float Snap(float v, bool snapping) => snapping ? (float)Math.Round(v) : v;
        static Vector2 Snap(Vector2 v, bool snapping) => snapping ? new Vector2(Snap(v.x, true), Snap(v.y, true)) : v;
        static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v;

        // Fades (the end alpha or volume is kept between 0 and 1 for audio, as DOTween does)
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
            => Tweener.Make(target, () => target.volume, x => target.volume = x, Math.Clamp(endValue, 0f, 1f), duration, Tweener.Lerp);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => Tweener.Make(target, () => target.alpha, x => target.alpha = x, endValue, duration, Tweener.Lerp);

        /// <summary>Tweens only the alpha of the graphic's color (Image, TextMeshProUGUI, any Graphic).</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => Tweener.Make(target, () => target.color.a, x => { var c = target.color; c.a = x; target.color = c; }, endValue, duration, Tweener.Lerp);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
            => Tweener.Make(target, () => target.color, x => target.color = x, endValue, duration, Tweener.Lerp);

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
            => Tweener.Make(target, () => target.value, x => target.value = Snap(x, snapping), endValue, duration, Tweener.Lerp);

        // Transform
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => Tweener.Make(target, () => target.localScale, x => target.localScale = x, endValue, duration, Tweener.Lerp);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Tweener.Make(target, () => target.position, x => target.position = Snap(x, snapping), endValue, duration, Tweener.Lerp);

        // RectTransform
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => Tweener.Make(target, () => target.anchoredPosition, x => target.anchoredPosition = Snap(x, snapping), endValue, duration, Tweener.Lerp);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
            => Tweener.Make(target, () => target.anchoredPosition.y, y => { var p = target.anchoredPosition; p.y = Snap(y, snapping); target.anchoredPosition = p; }, endValue, duration, Tweener.Lerp);

        /// <summary>The y of anchoredPosition3D, which is the y of anchoredPosition.</summary>
        public static Tweener DOAnchorPos3DY(this RectTransform target, float endValue, float duration, bool snapping = false)
            => target.DOAnchorPosY(endValue, duration, snapping);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => Tweener.Make(target, () => target.sizeDelta, x => target.sizeDelta = Snap(x, snapping), endValue, duration, Tweener.Lerp);

        /// <summary>Moves anchoredPosition to endValue while y hops numJumps arcs of height jumpPower.</summary>
        public static Tweener DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Vector2 start = default;
            int jumps = Math.Max(1, numJumps);
            // Returns a single Tweener, where DOTween's DOJumpAnchorPos returns a Sequence. Here y
            // rides one parabola of height jumpPower in each of the jumps equal slices of the
            // eased progress t, and the hop is left out at t 1, so the tween ends on endValue.
            return new Tweener(target, duration, () => start = target.anchoredPosition, t =>
            {
                Vector2 p = Tweener.Lerp(start, endValue, t);
                float s = t * jumps % 1f;
                if (t < 1f) p.y += jumpPower * 4f * s * (1f - s);
                target.anchoredPosition = Snap(p, snapping);
            });
        }

        /// <summary>Kills the tweens started on this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
