// Replaces the DOTween tween library's shortcuts: the DO... calls that the game's scripts make on
// transforms, rect transforms, materials, canvas groups, audio sources and cameras, and killing,
// pausing and playing the tweens of a target.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Move(Transform t, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
        {
            return DOTween.Add(t, duration, () =>
            {
                Vector3 from = get(), to = end(from);
                return e => set(Vector3.LerpUnclamped(from, to, e));
            });
        }

        static Vector3 With(Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value; else if (axis == 1) v.y = value; else v.z = value;
            return v;
        }

        public static Tweener DOMove(this Transform t, Vector3 end, float duration) { return Move(t, duration, () => t.position, v => t.position = v, f => end); }
        public static Tweener DOMoveX(this Transform t, float end, float duration) { return Move(t, duration, () => t.position, v => t.position = v, f => With(f, 0, end)); }
        public static Tweener DOMoveY(this Transform t, float end, float duration) { return Move(t, duration, () => t.position, v => t.position = v, f => With(f, 1, end)); }
        public static Tweener DOMoveZ(this Transform t, float end, float duration) { return Move(t, duration, () => t.position, v => t.position = v, f => With(f, 2, end)); }
        public static Tweener DOLocalMoveX(this Transform t, float end, float duration) { return Move(t, duration, () => t.localPosition, v => t.localPosition = v, f => With(f, 0, end)); }
        public static Tweener DOLocalMoveZ(this Transform t, float end, float duration) { return Move(t, duration, () => t.localPosition, v => t.localPosition = v, f => With(f, 2, end)); }
        public static Tweener DOScale(this Transform t, float end, float duration) { return Move(t, duration, () => t.localScale, v => t.localScale = v, f => Vector3.one * end); }
        public static Tweener DOScaleX(this Transform t, float end, float duration) { return Move(t, duration, () => t.localScale, v => t.localScale = v, f => With(f, 0, end)); }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration)
        {
            return DOTween.Add(t, duration, () =>
            {
                Vector2 from = t.anchoredPosition;
                return e => t.anchoredPosition = Vector2.LerpUnclamped(from, end, e);
            });
        }

        static Tweener Turn(Transform t, float duration, bool local, Quaternion end)
        {
            return DOTween.Add(t, duration, () =>
            {
                Quaternion from = local ? t.localRotation : t.rotation;
                return e =>
                {
                    Quaternion q = Quaternion.SlerpUnclamped(from, end, e);
                    if (local) t.localRotation = q; else t.rotation = q;
                };
            });
        }

        public static Tweener DORotate(this Transform t, Vector3 end, float duration) { return Turn(t, duration, false, Quaternion.Euler(end)); }
        public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion end, float duration) { return Turn(t, duration, true, end); }

        /// <summary>FastBeyond360 turns through the given angles from where the transform stands.</summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode != RotateMode.FastBeyond360) return Turn(t, duration, true, Quaternion.Euler(end));
            return DOTween.Add(t, duration, () =>
            {
                Quaternion from = t.localRotation;
                return e => t.localRotation = from * Quaternion.Euler(end * e);
            });
        }

        /// <summary>Swings the scale around its start value, dying down, and ends on it.</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            // elasticity is never read here, while in DOTween it sets how far each swing carries
            // back past the start scale.
            var tween = DOTween.Add(t, duration, () =>
            {
                Vector3 from = t.localScale;
                return e => t.localScale = from + punch * ((1 - e) * Mathf.Sin(e * Mathf.PI * Math.Max(1, vibrato)));
            });
            tween.SetEase(Ease.Linear);
            return tween;
        }

        /// <summary>Shakes the position at random around its start value and ends on it.</summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10)
        {
            // vibrato is never read here: a fresh random x and y offset is drawn every frame,
            // whereas DOTween uses vibrato to set how many shakes there are.
            var tween = DOTween.Add(t, duration, () =>
            {
                Vector3 from = t.localPosition;
                return e => t.localPosition = e >= 1f ? from : from + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0) * strength * (1 - e);
            });
            tween.SetEase(Ease.Linear);
            return tween;
        }

        public static Tweener DOFade(this Material m, float end, float duration) { return DOTween.Float(m, duration, () => m.color.a, a => { Color c = m.color; c.a = a; m.color = c; }, end); }
        public static Tweener DOFade(this CanvasGroup g, float end, float duration) { return DOTween.Float(g, duration, () => g.alpha, a => g.alpha = a, end); }
        public static Tweener DOFade(this AudioSource s, float end, float duration) { return DOTween.Float(s, duration, () => s.volume, v => s.volume = v, end); }
        public static Tweener DOFieldOfView(this Camera c, float end, float duration) { return DOTween.Float(c, duration, () => c.fieldOfView, f => c.fieldOfView = f, end); }

        /// <summary>Kills the target's tweens without their callbacks.</summary>
        public static int DOKill(this Component target)
        {
            // This stub takes no complete flag, so a killed tween always stays where it is, unlike
            // DOTween's DOKill(true), which first sends it to its end.
            int n = 0;
            DOTween.ForTarget(target, t => { t.killed = true; n++; });
            return n;
        }

        /// <summary>Stops the target's tweens where they are; DOPlay carries them on.</summary>
        public static void DOPause(this Component target) { DOTween.ForTarget(target, t => t.paused = true); }
        /// <summary>
        /// DOPause and DOPlay return nothing here, while DOTween's return how many tweens they
        /// changed.
        /// </summary>
        public static void DOPlay(this Component target) { DOTween.ForTarget(target, t => t.paused = false); }
    }
}
