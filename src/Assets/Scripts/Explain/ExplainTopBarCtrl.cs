/*
 * Drives the top bar of an explain session. Init wires its buttons to the GameModule on the game
 * controller object and shows a book-unit title. After Init, each frame counts down the shared
 * ExplainManage.explainTime and shows it as mm:ss. When time runs out and voice scoring is idle,
 * the session is marked ended, the Explain video is paused for Explain-scene items, the icon
 * animation and sound play, and five seconds later the last page opens. SetGold animates stars
 * earned, and onNextButtonClicked advances to the current item's next page.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections;

public class ExplainTopBarCtrl : MonoBehaviour
{
    [Header("显示标题")]
    public Text titleText;
    [Header("显示Gold")]
    public Text goldText;
    [Header("暂停")]
    public Button pauseButton;
    [Header("继续")]
    public Button continueButton;
    [Header("退出")]
    public Button quitButton;
    [Header("星星增减显示")]
    public Text graphicText;
    [Header("暂停面板")]
    public GameObject pauseMenu;
    public AudioSource audioSource;

    [Header("星星动作")]
    public FrameAnimation frameAnimation;
    [Header("星星音效")]
    public AudioClip audioClip;
    [Header("无星星音效")]
    public AudioClip noaudioClip;
    [Header("图标")]
    public GameObject iconObj;
    [Header("图标动作")]
    public FrameAnimation imageFrameAnimation;
    [Header("图标音效")]
    public AudioClip imageAudioClip;

    [Header("倒计时显示")]
    public Text timerText;




    /// <summary>
    /// Set only by Init; until then Update does nothing, so the countdown does not run.
    /// </summary>
    private GameModule gameBase;


    private void OnEnable()
    {
    }

    private void Start()
    {
    }

    public void Init()
    {
        gameBase = GameObject.Find(Constants.objGameController).GetComponent<GameModule>();

        // Only the pause button may be left unassigned; the continue and quit buttons must be set.
        if (pauseButton!=null)
        pauseButton.onClick.AddListener(gameBase.onExplainPauseButtonClicked);
        continueButton.onClick.AddListener(gameBase.onContinueButtonClicked);
        quitButton.onClick.AddListener(gameBase.onExplainQuitButton);
        // The title reads bookID-unitID, e.g. A1-3.
        SetTitle(Data.interactiveClass.bookID + "-" + Data.interactiveClass.unitID);

        imageFrameAnimation.gameObject.SetActive(false);
    }


    void Update()
    {
        ExplainUpdate();
    }

    public virtual void ExplainUpdate()
    {
        if (gameBase)
        {
            // Counting stops once the session has ended, which also keeps the end branch in
            // UpdateTime from running again.
            if (!ExplainManage.isexplainEnd)
            {
                ExplainManage.explainTime -= Time.deltaTime;
                UpdateTime();
            }
        }
    }

    protected void UpdateTime()
    {
        if (timerText)
        {
            if(ExplainManage.explainTime > 0)
            {
                // Example: 1140 s shows 19:00; 75.2 s gives floor 1 minute and 15.2 s, shown as
                // 01:15.
                float _fMin = Mathf.Floor(ExplainManage.explainTime / 60);
                string _fSec = (ExplainManage.explainTime % 60).ToString("00");
                float _fHour = Mathf.Floor(ExplainManage.explainTime / 3600);

                // Rounding the seconds can give "60". For example, at 119.6 s the remainder 59.6
                // rounds to 60 while the floor gives 1 minute, so ceiling makes it 2 and the
                // display is 02:00.
                if (_fSec == "60")
                {
                    _fMin = Mathf.Ceil(ExplainManage.explainTime / 60);
                    _fSec = "00";
                }

                String _min = _fMin.ToString("00");
                string _sec = _fSec;
                String _hour = _fHour.ToString("00");
                timerText.text = _min + ":" + _sec;
            }
            else
            {
                timerText.text = "";
                // While voice scoring is still running, the end is put off: isexplainEnd stays
                // false, time keeps dropping below zero, and this check repeats every frame.
                if (!CoreEngine.Get.voiceModule.IsCalculating)
                {
                    ExplainManage.isexplainEnd = true;
                    // A loop of 1 plays the icon animation through once.
                    imageFrameAnimation.loop = 1;
                    if (ExplainManage.explainList.Contains(ExplainManage.explainItem.type.ToString()))
                    {
                        CoreEngine.Get.gameObject.GetComponent<Explain>().videoTimeTest.Pause();   
                    }
                    imageFrameAnimation.gameObject.SetActive(true);
                    AudioController.Instance.PlaySound(imageAudioClip);
                    // Five seconds after the end animation starts, EndCallBake opens the last
                    // page, the only page NextExplain still goes on for.
                    Invoke("EndCallBake",5);
                }
            }
        }
    }

    public void EndCallBake()
    {
        imageFrameAnimation.gameObject.SetActive(false);
        ExplainManage.NextExplain(ExplainManage.explainDataObj.explainobjlist[ExplainManage.explainDataObj.explainobjlist.Count - 1].page);
    }


    /// <summary>
    /// 设置标题
    /// </summary>
    public void SetTitle(string pText)
    {
        Debug.Log("[set title]-->" + pText);
        titleText.text = pText;
    }

    public void ShowPauseMenu(bool pShow)
    {
        pauseMenu.SetActive(pShow);
    }


    public void SetGold(int GoldNum)
    {
        AudioClip pAudioClip;

        if (GoldNum > 0)
        {
            // The count-up lasts 0.4 s per star, e.g. 5 stars take 2 s from starCount to
            // starCount+5. Values are floored so only whole numbers show.
            float tTime = GoldNum * .4f;
            Sequence sequence = DOTween.Sequence();
            Tweener tweener = DOTween.To(value => {
                
                var fvalue = Math.Floor(value);
                goldText.text = fvalue.ToString();
            }, Data.interactiveClass.starCount, Data.interactiveClass.starCount + GoldNum, tTime);
            sequence.Append(tweener);

            graphicText.text = "+" + GoldNum;
            graphicText.color = Color.green;
            pAudioClip = audioClip;
        }
        else
        {
            graphicText.text = "+0";
            graphicText.color = Color.red;
            TextMoved(graphicText);
            pAudioClip = noaudioClip;
        }
        TextMoved(graphicText);
        // A loop of 2 plays the star animation twice.
        frameAnimation.loop = 2;
        AudioController.Instance.PlaySound(pAudioClip);
    }

    private void TextMoved(Graphic graphic)
    {
        // The text starts transparent and rises 35 units while fading in over 0.8 s. The fade-out
        // joins the 1 s pause, so it runs from 0.8 s to 1.3 s, and at 1.8 s the text snaps back to
        // its starting height.
        var rectTransform = graphic.rectTransform;
        var _color = graphic.color;
        graphic.color = new Color(_color.r, _color.g, _color.b, 0);
        Sequence sequence = DOTween.Sequence();
        Tweener tweener1 = rectTransform.DOLocalMoveY(rectTransform.localPosition.y + 35, 0.8F);
        Tweener tweener2 = graphic.DOColor(new Color(_color.r, _color.g, _color.b, 1), 0.8F);
        Tweener tweener3 = graphic.DOColor(new Color(_color.r, _color.g, _color.b, 0), 0.5F);
        Tweener tweener4 = rectTransform.DOLocalMoveY(rectTransform.localPosition.y, 0.01F);
        sequence.Append(tweener1);
        sequence.Join(tweener2);
        sequence.AppendInterval(1);
        sequence.Join(tweener3);
        sequence.Append(tweener4);
    }

    /// <summary>
    /// Coroutine that plays the earned or not-earned clip, waits for its length, then runs action
    /// if one was given.
    /// </summary>
    public IEnumerator PlayAudio(bool b, Action action)
    {
        if (b)
        {
            AudioController.Instance.PlaySound(audioClip);
            yield return new WaitForSeconds(audioClip.length);
        }
        else
        {
            AudioController.Instance.PlaySound(noaudioClip);
            yield return new WaitForSeconds(noaudioClip.length);
        }
        action?.Invoke();
    }


    public void onNextButtonClicked()
    {
        // An empty P means there is no next page, so the button does nothing.
        if (ExplainManage.explainItem.P != "")
        {
            // For Explain-scene types, the Explain video is paused before moving on.
            if (ExplainManage.explainList.Contains(ExplainManage.explainItem.type.ToString()))
            {
                CoreEngine.Get.gameObject.GetComponent<Explain>().videoTimeTest.Pause();
            }
            ExplainManage.NextExplain(ExplainManage.explainItem.P);
        }
    }
}
