/*
 * Explain video panel; when the video finishes it advances through ExplainManage.NextExplain with
 * the current item's P.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using TMPro;

public class VideoPanel_Explain : ExplainPanel
{ 
    public RawImage rawImage;

    private Explain explain;

    private void Start()
    {
        explain = CoreEngine.Get.gameObject.GetComponent<Explain>();
    }

    public override void VedioCallback()
    {
        ExplainManage.NextExplain(explain.explainItem.P, false);
    }
}
