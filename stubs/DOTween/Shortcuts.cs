// 替身：DOTween 的快捷补间（ShortcutExtensions 对 Transform，DOTweenModuleUI 对 Graphic、Image）：
// 每个快捷方法生成一个 Tweener，起始值在补间开始时从目标读取。只含 src/ 用到的方法。
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static Vector3 Lerp(Vector3 a, Vector3 b, float p) => Vector3.LerpUnclamped(a, b, p);

        /// <summary>
        /// snapping is ignored by every shortcut here that takes it. In DOTween, true rounds the
        /// tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Tweener.Create(t, () => t.position, v => t.position = v, endValue, duration, Lerp);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Axis(t, () => t.position, v => t.position = v, 0, endValue, duration);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Tweener.Create(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, Lerp);

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Axis(t, () => t.localPosition, v => t.localPosition = v, 0, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Axis(t, () => t.localPosition, v => t.localPosition = v, 1, endValue, duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Tweener.Create(t, () => t.localScale, v => t.localScale = v, endValue, duration, Lerp);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, () => t.rotation, q => t.rotation = q, endValue, duration, mode);

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, () => t.localRotation, q => t.localRotation = q, endValue, duration, mode);

        /// <summary>跳到 endValue（本地坐标）：直线前进，叠加 numJumps 段高 jumpPower 的抛物线。返回含这一补间的序列。</summary>
        public static Sequence DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            int jumps = Mathf.Max(1, numJumps);
            var jump = new Tweener(t, duration, () =>
            {
                var start = t.localPosition;
                return p =>
                {
                    float f = p * jumps - Mathf.Floor(p * jumps);
                    if (p >= 1f) f = 0f;
                    t.localPosition = Lerp(start, endValue, p) + Vector3.up * (jumpPower * 4f * f * (1f - f));
                };
            }).SetEase(Ease.Linear);
            var s = DOTween.Sequence().Append(jump);
            s.target = t;
            return s;
        }

        /// <summary>只补间向量的一个分量；其他分量每帧从目标现读（与别的补间并行时不互相覆盖）。</summary>
        private static Tweener Axis(Transform t, System.Func<Vector3> get, System.Action<Vector3> set, int axis, float endValue, float duration) =>
            Tweener.Create(t, () => get()[axis], x => { var v = get(); v[axis] = x; set(v); }, endValue, duration, Mathf.LerpUnclamped);

        /// <summary>按欧拉角插值。Fast：每个轴走不超过 180° 的最短路；FastBeyond360：照原值走（可转多圈）；
        /// WorldAxisAdd/LocalAxisAdd：endValue 是要加上的旋转量。</summary>
        private static Tweener Rotate(Transform t, System.Func<Quaternion> get, System.Action<Quaternion> set, Vector3 endValue, float duration, RotateMode mode) =>
            new Tweener(t, duration, () =>
            {
                var startQ = get();
                var start = startQ.eulerAngles;
                if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
                    return p =>
                    {
                        var add = Quaternion.Euler(endValue * p);
                        set(mode == RotateMode.WorldAxisAdd ? add * startQ : startQ * add);
                    };
                var change = endValue - start;
                if (mode == RotateMode.Fast)
                    for (int i = 0; i < 3; i++)
                    {
                        float d = change[i] % 360f;
                        change[i] = d > 180f ? d - 360f : d < -180f ? d + 360f : d;
                    }
                return p => set(Quaternion.Euler(start + change * p));
            });
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            Tweener.Create(target, () => target.color, c => target.color = c, endValue, duration,
                (a, b, p) => new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p));

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Tweener.Create(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, Mathf.LerpUnclamped);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            Tweener.Create(target, () => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration, Mathf.LerpUnclamped);
    }
}
