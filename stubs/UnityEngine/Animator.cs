// 替身：Unity 的 Animator，只含 src/ 调用的成员。不播放动画：记下最后一次 Play 的状态名。
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>最后一次 Play 的状态名。</summary>
        public string CurrentState { get; private set; }
        public void Play(string stateName) { CurrentState = stateName; }
    }
}
