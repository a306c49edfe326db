/*
 * Shows one lesson page at a time. Start builds the bar, then calls NextExplain. NextExplain reads
 * the current page, hides every panel, turns on the one that matches the page type and remembers
 * it in explainPanel. For some page types it then plays the page's video. Scoring results from the
 * recording engine come in through Callback and go to the remembered panel.
 */
using UnityEngine;

/// <summary>
/// 互动课讲解场景（Explain）的控制器，挂在 CoreEngine 对象上
/// </summary>
public class Explain : GameModule
{
    public VideoTimeTest videoTimeTest;
    public GameObject ipaPanel;
    /// <summary>
    /// 当前讲解页
    /// </summary>
    public ExplainItem explainItem;
    /// <summary>
    /// 当前选择题（MC、MCG 页）
    /// </summary>
    public ExplainChoose explainChoose;

    #region 讲解页面
    public VideoPanel_Explain videoPanel;
    public TopicPanel_Explain topicPanel;
    public SingAlongPanel_Explain singAlongPanel;
    public SentenceSpeakPanel_Explain sentenceSpeakPanel;
    public WordSpeakPanel_Explain wordSpeakPanel;
    public TLPanel_Explain tlPanel;
    public FindWordAlphabet_Explain findWordAlphabetPanel;
    #endregion

    /// <summary>
    /// 正在显示的讲解页面（接收录音评分的回调）
    /// </summary>
    private ExplainPanel explainPanel;

    public override void Start()
    {
        base.Start();
        CreateExplainBar();
        NextExplain();
    }

    /// <summary>
    /// 显示 ExplainManage 当前的讲解页
    /// </summary>
    public void NextExplain()
    {
        // NextExplain always shows whatever ExplainManage.explainItem holds at call time, so a
        // caller must move that item on before calling it to advance.
        explainItem = ExplainManage.explainItem;

        // Pausing first keeps the previous page's video from running on over the new page.
        videoTimeTest.Pause();
        videoPanel.gameObject.SetActive(false);
        topicPanel.gameObject.SetActive(false);
        singAlongPanel.gameObject.SetActive(false);
        sentenceSpeakPanel.gameObject.SetActive(false);
        wordSpeakPanel.gameObject.SetActive(false);
        tlPanel.gameObject.SetActive(false);
        findWordAlphabetPanel.gameObject.SetActive(false);

        // A type not listed here leaves all panels hidden and explainPanel still pointing at the
        // previous page's panel. Callback and the video step below then still act on that panel.
        switch (explainItem.type)
        {
            case "VI":
                explainPanel = videoPanel;
                videoPanel.gameObject.SetActive(true);
                break;
            case "MC":
            case "MCG":
                // explainChoose changes only on MC and MCG pages. It is set before
                // topicPanel.Init(this), so the question is already current when the panel reads
                // it through this controller.
                explainChoose = explainItem.choose;
                explainPanel = topicPanel;
                topicPanel.gameObject.SetActive(true);
                topicPanel.Init(this);
                break;
            case "SING":
                // SING clears explainPanel, so Callback does nothing and the video step below is
                // skipped for this page.
                explainPanel = null;
                singAlongPanel.gameObject.SetActive(true);
                break;
            case "SS":
                explainPanel = sentenceSpeakPanel;
                sentenceSpeakPanel.Init(explainItem);
                sentenceSpeakPanel.gameObject.SetActive(true);
                break;
            case "WS":
                explainPanel = wordSpeakPanel;
                wordSpeakPanel.Init(explainItem);
                wordSpeakPanel.gameObject.SetActive(true);
                break;
            case "WA":
                explainPanel = findWordAlphabetPanel;
                findWordAlphabetPanel.Init(explainItem);
                findWordAlphabetPanel.gameObject.SetActive(true);
                break;
            case "TL":
                explainPanel = tlPanel;
                tlPanel.Init(explainItem);
                tlPanel.gameObject.SetActive(true);
                break;
        }

        //页面的讲解视频：播完回调页面的 VedioCallback
        if (explainPanel != null && explainPanel != tlPanel && explainPanel != topicPanel)
        {
            // Only VI, SS, WS and WA pages reach this point. TL and MC/MCG pages never play
            // explainItem.video, even when it is set.
            if (!string.IsNullOrEmpty(explainItem.video))
            {
                // The player is given the panel before Play so the end-of-video notice goes to
                // this page and not the previous one.
                videoTimeTest.explain = explainPanel;
                videoTimeTest.SetClip(Tools.LoadVideoClip(explainItem.video));
                videoTimeTest.SetStartTime(0);
                videoTimeTest.SetEndTime(0);
                videoTimeTest.Play();
            }
            else
            {
                // With no video the panel is told straight away, as if its video had finished, so
                // the page does not wait for one.
                explainPanel.VedioCallback();
            }
        }
    }

    /// <summary>
    /// 录音评分完成：交给正在显示的讲解页面
    /// </summary>
    public override void Callback()
    {
        // When no panel is remembered (a SING page), the scoring result is dropped here.
        explainPanel?.Callback();
    }
}
