// 替身：UnityEngine 的 2D 碰撞体（Collider2D、BoxCollider2D）。
// 只有代码用到的成员：碰撞体可开关（enabled）。
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }
}
