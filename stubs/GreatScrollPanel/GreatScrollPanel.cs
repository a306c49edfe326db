// 替身：GreatScrollPanel（居中吸附的滚动面板），只含 src/ 调用的成员：Content、CenterIndex、SnapItem、OnItemCenter。
// 不做滑动动画：SnapItem 立刻把该项定为居中项，居中项变了就发出 OnItemCenter。
using UnityEngine;
using UnityEngine.Events;

public class GreatScrollPanel : MonoBehaviour
{
    public class ItemCenterEvent : UnityEvent<int> { }

    private RectTransform _content;
    private int _centerIndex;

    /// <summary>各项所在的容器：未指定时取名为 Content 的子物体，没有就是面板自己。</summary>
    public RectTransform Content
    {
        get
        {
            if (_content == null)
            {
                foreach (var t in GetComponentsInChildren<RectTransform>(true))
                    if (t != transform && t.name == "Content") return t;
                return (RectTransform)transform;
            }
            return _content;
        }
        set => _content = value;
    }

    public int CenterIndex => _centerIndex;
    public ItemCenterEvent OnItemCenter { get; set; } = new ItemCenterEvent();

    public void SnapItem(int index)
    {
        int n = Content.childCount;
        index = n > 0 ? Mathf.Clamp(index, 0, n - 1) : Mathf.Max(0, index);
        if (index == _centerIndex) return;
        _centerIndex = index;
        OnItemCenter.Invoke(index);
    }
}
