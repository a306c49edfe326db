/*
 * Runs the end-of-practice score panel. Init must be called first: it finds the game controller
 * and the panel's widgets by path, wires the close button, and takes the current word list. The
 * Set methods then fill in the score, the practice counts, the elapsed time and one clickable tile
 * per IPA symbol. The exit, home and retry buttons set Time.timeScale back to 1, choose the next
 * scene or run from TKData.State and Director.inType, and destroy the panel.
 */
using System.Collections.Generic;
using TalnoRex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameScorePanelCtrl : MonoBehaviour
{

    public InputField scoreInputField;
    public Text practiceCountText;
    public Text practiceTimeText;
    public Transform ipaPrefab;
    public Button closeButton;
    public List<string> words;

    public List<Transform> ipaTfs = new List<Transform>();

    public GameObject ipaText;

    public IPAPanel ipaPane;

    GameModule gameBase;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init()
    {
        gameBase = GameObject.Find(Constants.objGameController).GetComponent<GameModule>();

        scoreInputField = transform.Find("Image/ScoreText").GetComponent<InputField>();
        practiceCountText = transform.Find("Image/GameObject/PracticeCount/Text").GetComponent<Text>();
        practiceTimeText = transform.Find("Image/GameObject/PracticeTime/Text").GetComponent<Text>();
        ipaPrefab = transform.Find("Image/IPAS/Ipa");
        closeButton = transform.Find("Image/CloseButton").GetComponent<Button>();

        // Clearing the listeners first keeps repeated Init calls from stacking close handlers.
        closeButton.onClick.RemoveAllListeners();
        closeButton.onClick.AddListener(() =>
        {
            this.gameObject.SetActive(false);
            gameBase.OnCloseScorePanle();
        });

        words = Data.runData.wordList;
    }

    public void SetScore(float score)
    {
        scoreInputField.text = score.ToString();
    }

    public void SetCountText(int wordCount, int sentenceCount)
    {
        switch (Director.inType)
        {
            case Director.InType.Book:
                // Rich-text size tags show the numbers at 48 and the labels at 36. Other inType
                // values leave the text unchanged.
                practiceCountText.text = "<size=48>" + wordCount.ToString() +
                    "</size><size=36> words </size><size=48>" + sentenceCount.ToString() +
                    "</size><size=36> sentences </size>";
                break;

            case Director.InType.Dictionary:
                practiceCountText.text = "<size=48>" + wordCount.ToString() + "</size><size=36> words </size>";
                break;
        }
    }

    public void SetTimeText(float hour, float minute, float second)
    {
        // Fractions are truncated, so 1, 5 and 9.7 show as "01:05:09".
        practiceTimeText.text = ((int)hour).ToString("00") + ":" + ((int)minute).ToString("00") + ":" + ((int)second).ToString("00");
    }

    public void SetIpas(List<string> ipas)
    {
        // Tiles from an earlier call are destroyed, so each call replaces the previous set rather
        // than adding to it.
        if (ipaTfs.Count != 0)
        {
            for (int i = 0; i < ipaTfs.Count; i++)
            {
                Destroy(ipaTfs[i].gameObject);
            }
            ipaTfs.Clear();
        }

        ipaText.SetActive(ipas.Count != 0);

        // The template stays hidden and serves only as the source for the clones, which share its
        // parent.
        ipaPrefab.gameObject.SetActive(false);
        foreach (var item in ipas)
        {
            Transform tf = Instantiate(ipaPrefab, ipaPrefab.parent);
            tf.gameObject.SetActive(true);
            tf.GetComponent<Image>().sprite = Tools.LoadIpaSprite(item);
            tf.GetComponent<Button>().onClick.RemoveAllListeners();
            tf.GetComponent<Button>().onClick.AddListener(() =>
            {
                // The symbol is stored before the panel is enabled, because IPAPanel.OnEnable
                // reads Tools.loadedFilename to choose what to show.
                Tools.loadedFilename = item;
                if (ipaPane == null)
                {
                    CreateIpaPanel();
                }

                ipaPane.gameObject.SetActive(true);
            });

            ipaTfs.Add(tf);
        }
    }

    public void OnExitButtonClicked()
    {
        Time.timeScale = 1;

        GlobalDetection.IsPauseTimer(false);

        TKSceneManager.Get.LoadPrePare();

        Destroy(gameObject);
    }

    public void OnHomeButtonClicked()
    {
        Time.timeScale = 1;

        GlobalDetection.IsPauseTimer(false);

        // Any state other than Init goes straight to the TalnoRex main scene without uploading. In
        // Init, the study is finished and the App scene is loaded inside the upload callback.
        if (TKData.State != TKState.Init)
        {
            TKData.IsPhonics = false;
            TKSceneManager.Get.LoadTalnoRexMain();
            Destroy(gameObject);
            return;
        }

        gameBase.UpWebData(() =>
        {
            Data.FinishStudy();
            SceneManager.LoadScene("App");
        });

        Destroy(gameObject);
    }

    public void OnRefrushButtonClicked()
    {
        Time.timeScale = 1;

        // Review restarts the review run, and other non-Init states restart the game run. Init
        // restarts the book or dictionary run according to Director.inType.
        if (TKData.State == TKState.Review)
        {
            Director.StartReviewRun();
        }
        else if (TKData.State != TKState.Init)
        {
            Director.StartGameRun();
        }
        else
        {
            switch (Director.inType)
            {
                case Director.InType.Book:
                    Director.StartRun();
                    break;

                case Director.InType.Dictionary:
                    Director.StartDicRun();
                    break;
            }
        }

        Destroy(gameObject);
    }

    public void OnCloseButtonClicked()
    {
    }

    /// <summary>
    /// The mini panel is created lazily, at most once, and parented to this panel without keeping
    /// its world position. It is then centred on its anchors.
    /// </summary>
    public void CreateIpaPanel()
    {
        if (ipaPane == null)
        {
            string path = Constants.pathPrefabRes + "IPAPanelMini";

            ipaPane = Instantiate<IPAPanel>(Resources.Load<IPAPanel>(path));
            ipaPane.transform.SetParent(this.transform, false);
            ipaPane.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        }
    }
}
