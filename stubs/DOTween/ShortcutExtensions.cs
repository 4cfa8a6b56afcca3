// Stand-in for DOTween's shortcut extensions (DG.Tweening) that the game uses: DOFade on a
// CanvasGroup's alpha and an AudioSource's volume, DOColor on a UI Graphic's colour.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = 0f;
            return Play(new Tweener(target, duration, () => start = target.alpha, t => target.alpha = t >= 1f ? endValue : Mathf.Lerp(start, endValue, t)));
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            float start = 0f;
            return Play(new Tweener(target, duration, () => start = target.volume, t => target.volume = t >= 1f ? endValue : Mathf.Lerp(start, endValue, t)));
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color start = Color.white;
            return Play(new Tweener(target, duration, () => start = target.color, t => target.color = t >= 1f ? endValue : Color.Lerp(start, endValue, t)));
        }

        static Tweener Play(Tweener tweener)
        {
            DOTween.Play(tweener);
            return tweener;
        }
    }
}
