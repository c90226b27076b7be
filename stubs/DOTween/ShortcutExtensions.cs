// Replacement for DOTween's shortcuts on Unity components (ShortcutExtensions and the UI module).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Every tween made here starts paused, because this stub ignores defaultAutoPlay; DOTween
    /// plays new tweens at once unless its auto-play setting says otherwise.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(() => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.To(() => target.color.a, a =>
            {
                Color color = target.color;
                color.a = a;
                target.color = color;
            }, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.To(() => target.fillAmount, f => target.fillAmount = f, endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.To(() => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localPosition.y, y =>
            {
                Vector3 position = target.localPosition;
                position.y = y;
                target.localPosition = position;
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(() =>
            {
                Vector3 start = target.localScale;
                Vector3 change = new Vector3(endValue, endValue, endValue) - start;
                return p => target.localScale = start + change * p;
            }, duration));
        }

        // Axis-add modes turn by endValue (in local or parent axes) from the start rotation; Fast takes the
        // shortest way to the end angles.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration,
            RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Add(new Tweener(() =>
            {
                Quaternion start = target.localRotation;
                if (mode == RotateMode.LocalAxisAdd)
                {
                    return p => target.localRotation = start * Quaternion.Euler(endValue * p);
                }

                if (mode == RotateMode.WorldAxisAdd)
                {
                    return p => target.localRotation = Quaternion.Euler(endValue * p) * start;
                }

                Vector3 angles = target.localEulerAngles;
                Vector3 change = endValue - angles;
                change = new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));

                return p => target.localRotation = Quaternion.Euler(angles + change * p);
            }, duration));
        }

        private static float Shortest(float angle)
        {
            return angle - 360f * MathF.Round(angle / 360f);
        }
    }
}
