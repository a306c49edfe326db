// 替身：UnityEngine 的 2D 碰撞体（Collider2D、BoxCollider2D）。
// 只有代码用到的成员：碰撞体可开关（enabled），包围盒（bounds）。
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
}
