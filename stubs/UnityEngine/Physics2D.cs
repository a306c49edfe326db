// 替身：UnityEngine 的 2D 碰撞体（Collider2D、BoxCollider2D）。
// 只有代码用到的成员：碰撞体可开关（enabled），包围盒（bounds）；两个碰撞体开始相交时发 OnTriggerEnter2D。
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position + (Vector3)offset, Vector3.zero);
    }

    /// <summary>盒形碰撞体：大小默认取 UI 物体的 sizeDelta，否则一个单位。</summary>
    public class BoxCollider2D : Collider2D
    {
        private Vector2? sizeSet;
        public Vector2 size { get => sizeSet ?? (transform is RectTransform r ? r.sizeDelta : Vector2.one); set => sizeSet = value; }
        public override Bounds bounds => new Bounds(transform.position + (Vector3)offset, Vector3.Scale(new Vector3(size.x, size.y, 0), transform.lossyScale));
    }

    /// <summary>2D 触发：每帧（补间走过之后）两个启用的碰撞体的包围盒开始相交时，向双方的组件发 OnTriggerEnter2D(对方)。
    /// 快的补间一帧走得比物体还宽，所以两个上一帧已在的碰撞体按这一帧扫过的包围盒相交来算；刚出现的只看当前位置。
    /// Unity 还要求一方 isTrigger、一方有 Rigidbody2D，这里不分。</summary>
    public static class Physics2D
    {
        private static readonly Dictionary<Collider2D, Bounds> last = new Dictionary<Collider2D, Bounds>();
        private static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step()
        {
            var now = FrameLoop.LiveComponents(false).OfType<Collider2D>().Where(c => c.enabled).ToList();
            if (now.Count == 0 && last.Count == 0) return;
            var swept = now.ToDictionary(c => c, c => last.TryGetValue(c, out var p) ? Union(p, c.bounds) : c.bounds);
            for (int i = 0; i < now.Count; i++)
                for (int j = i + 1; j < now.Count; j++)
                {
                    Collider2D a = now[i], b = now[j];
                    bool hit = last.ContainsKey(a) && last.ContainsKey(b) ? swept[a].Intersects(swept[b]) : a.bounds.Intersects(b.bounds);
                    if (!hit) { touching.Remove((a, b)); continue; }
                    if (!touching.Add((a, b))) continue;
                    Send(a, b);
                    Send(b, a);
                }
            touching.RemoveWhere(p => !now.Contains(p.Item1) || !now.Contains(p.Item2));
            last.Clear();
            foreach (var c in now) last[c] = c.bounds;
        }

        private static Bounds Union(Bounds p, Bounds q)
        {
            var min = new Vector3(System.Math.Min(p.min.x, q.min.x), System.Math.Min(p.min.y, q.min.y), System.Math.Min(p.min.z, q.min.z));
            var max = new Vector3(System.Math.Max(p.max.x, q.max.x), System.Math.Max(p.max.y, q.max.y), System.Math.Max(p.max.z, q.max.z));
            return new Bounds((min + max) / 2, max - min);
        }

        private static void Send(Collider2D self, Collider2D other)
        {
            if (self == null || other == null || !self.enabled) return;
            // Only OnTriggerEnter2D is sent in this stub; Unity also sends OnTriggerStay2D while
            // two colliders keep overlapping and OnTriggerExit2D when they part.
            foreach (var m in self.GetComponents<MonoBehaviour>()) FrameLoop.CallMessage(m, "OnTriggerEnter2D", other);
        }
    }
}
