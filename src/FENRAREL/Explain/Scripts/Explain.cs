using UnityEngine;

/// <summary>
/// 互动课讲解场景（Explain）的控制器，挂在 CoreEngine 对象上
/// </summary>
public class Explain : MonoBehaviour
{
    public VideoTimeTest videoTimeTest;
    public GameObject ipaPanel;
    /// <summary>
    /// 当前讲解页
    /// </summary>
    public ExplainItem explainItem;

    void Start()
    {
        NextExplain();
    }

    /// <summary>
    /// 显示 ExplainManage 当前的讲解页
    /// </summary>
    public void NextExplain()
    {
        explainItem = ExplainManage.explainItem;
    }
}
