/*
 * A spelling puzzle. Each character of the word gets an answer slot cloned from prefab1, and the
 * word's non-blank characters become shuffled tiles cloned from prefab2. Tapping a tile fills the
 * first empty slot, and intDic records which tile filled it. Tapping a filled slot empties it and
 * shows the tile again. Using every tile submits the answer automatically, and Enter submits or
 * moves on. A wrong answer shows the correct word and restores the tiles for another try. In class
 * mode, the word, audio and picture come from the explain item instead of LoadQuestion.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WordSpellGame : GameModule
{
    public Image wordImage;

    public Button playButton;

    public string audioID;

    public TextMeshProUGUI answerText;

    private List<Transform> answerTfs = new List<Transform>();

    private List<Transform> letterTfs = new List<Transform>();

    /// <summary>
    /// Maps each filled answer slot to the tile placed in it, so removing the slot's letter can
    /// show that tile again.
    /// </summary>
    private Dictionary<Transform, Transform> intDic = new Dictionary<Transform, Transform>();

    /// <summary>
    /// Set after the first submission. It keeps the win sound and the correct-answer text to the
    /// first attempt only.
    /// </summary>
    public bool isOK = false;

    public Transform prefab1;

    public Transform prefab2;

    public override void Start()
    {
        // If purdahCtrl is null, neither base.Start nor StartGame runs from here.
        if (Director.inType == Director.InType.Class)
        {
            CreateExplainBar();
        }

        if (purdahCtrl != null)
        {
            purdahCtrl.Open(delegate ()
            {
                StartCoroutine(PlayGameExplain(!Data.isPlayed, delegate ()
                {
                    base.Start();
                    ShowWrongGroup(false);
                    StartGame();
                }));

            });
        }

        // The templates stay hidden so that only their clones show.
        prefab1.gameObject.SetActive(false);
        prefab2.gameObject.SetActive(false);
    }



    public override void Update()
    {
        base.Update();
        // Enter submits while the next button is hidden and moves on once it shows. Ctrl replays
        // audioID, not word.
        if (!nextButton.active)
        {
            if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            {
                onOkButtonClicked();
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            {
                onNextButtonClicked();
            }
        }
        if (Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl))
        {
            if (playButton != null)
            {
                soundPlayer.PlaySound(Tools.LoadAudio(audioID, "word"));
            }
        }
    }

    public override void StartGame()
    {
        base.StartGame();
        if (Director.inType == Director.InType.Class)
        {
            LoadQuestion_Explain();
        }
        else
        {
            LoadQuestion();
        }
        // The word's audio plays once when the question loads.
        soundPlayer.PlaySound(Tools.LoadAudio(word, "word"));
        if (playButton != null)
        {
            playButton.onClick.AddListener(delegate ()
            {
                soundPlayer.PlaySound(Tools.LoadAudio(word, "word"));
            });
        }

        Init();

    }

    public void Init()
    {
        // A blank character still gets a slot, but that slot is not added to answerTfs, and no
        // tile is made for it. For example, "ice cream" gives 9 slots, 8 fillable slots and 8
        // tiles. That equal count means an available tile always finds an empty slot.
        string w = Tools.RemoveSentensSymbol(word);
        for (int i = 0; i < w.Length; i++)
        {
            CreateLetterTf1(i, w[i].ToString());
        }
        char[] listArray = Tools.GetRandomList(new List<char>(w.ToCharArray())).ToArray();
        for (int i = 0; i < listArray.Length; i++)
        {
            if (listArray[i].ToString().Trim() != "")
            {
                CreateLetterTf2(i, listArray[i].ToString());
            }
        }
        if (playButton != null)
        {
            AudioClip clip = Tools.LoadAudio(word, "word");
        }
        // The layout groups are rebuilt after cloning, so the new slots and tiles are arranged.
        StartCoroutine(Tools.UpdateLayout(prefab1.parent.GetComponent<RectTransform>()));
        StartCoroutine(Tools.UpdateLayout(prefab2.parent.GetComponent<RectTransform>()));
        StartCoroutine(Tools.UpdateLayout(prefab2.parent.parent.GetComponent<RectTransform>()));

    }

    private void CreateLetterTf1(int index, string str)
    {
        Transform tf1 = Instantiate(prefab1, prefab1.parent);
        tf1.gameObject.SetActive(true);
        // "Text" holds the correct letter and "Image/Text" holds the placed letter. Judge compares
        // the two.
        tf1.Find("Image/Text").GetComponent<TextMeshProUGUI>().text = str;
        tf1.Find("Text").GetComponent<TextMeshProUGUI>().text = str;
        // The slot's Image is shown only while a letter is placed in it. Clicking the Image
        // removes the letter.
        tf1.Find("Image").gameObject.SetActive(false);
        tf1.Find("Image").GetComponent<Button>().onClick.RemoveAllListeners();
        tf1.Find("Image").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            soundPlayer.PlaySound(buttonClip);
            OnDeleteSelectLetterButtonClicked(tf1);
            tf1.Find("Image").gameObject.SetActive(false);
        });
        // A blank slot also hides its background and is never fillable.
        if (str.Trim() == "")
        {
            tf1.Find("Image").gameObject.SetActive(false);
            tf1.GetComponent<Image>().enabled = false;
        }
        else
        {
            answerTfs.Add(tf1);
        }
    }

    private void CreateLetterTf2(int index, string str)
    {
        Transform tf2 = Instantiate(prefab2, prefab2.parent);
        tf2.gameObject.SetActive(true);
        tf2.Find("Image/Text").GetComponent<TextMeshProUGUI>().text = str;
        // An active Image means the tile is still available. Clicks on a used tile only repeat the
        // completeness check.
        tf2.Find("Image").gameObject.SetActive(true);
        tf2.Find("Image").GetComponent<Button>().onClick.RemoveAllListeners();
        tf2.Find("Image").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            soundPlayer.PlaySound(buttonClip);
            Debug.Log("1");
            if (tf2.Find("Image").gameObject.activeSelf)
            {
                Debug.Log("2");
                OnSelectLetterButtonClicked(str, tf2);
                tf2.Find("Image").gameObject.SetActive(false);
            }
            // Once every tile is used, the answer is submitted without pressing OK.
            if (IsOk())
            {
                Debug.Log("-------");
                onOkButtonClicked();
            }
        });
        letterTfs.Add(tf2);
    }

    private void OnSelectLetterButtonClicked(string str, Transform tf)
    {
        if (answerTfs.Count <= 0)
        {
            return;
        }

        // Slots are filled from left to right. The first slot without a placed letter takes this
        // tile.
        for (int i = 0; i < answerTfs.Count; i++)
        {
            if (!answerTfs[i].Find("Image").gameObject.activeSelf)
            {
                Debug.Log("3");
                if (!intDic.ContainsKey(answerTfs[i]))
                {
                    intDic.Add(answerTfs[i], tf);
                }
                else
                {
                    intDic[answerTfs[i]] = tf;
                }
                answerTfs[i].Find("Image").gameObject.SetActive(true);
                answerTfs[i].Find("Image/Text").GetComponent<TextMeshProUGUI>().text = str;
                return;
            }
        }
    }

    /// <summary>
    /// Shows the tile that filled this slot again. Slots with no recorded tile are ignored. The
    /// caller hides the slot's letter.
    /// </summary>
    private void OnDeleteSelectLetterButtonClicked(Transform tf)
    {
        if (!intDic.ContainsKey(tf))
        {
            return;
        }
        intDic[tf].Find("Image").gameObject.SetActive(true);
        intDic.Remove(tf);
    }

    public override void EndGame()
    {
        base.EndGame();
    }
    public override void LoadQuestion_Explain()
    {
        base.LoadQuestion_Explain();

        // Parts ending in ".mp3" set audioID and parts ending in ".png" load the picture. Any
        // other part becomes the word, and the last one wins. For example, "cat.mp3|cat.png|cat"
        // sets audioID to "cat", loads the picture "cat" and sets the word to "cat".
        string[] words = ExplainManage.explainItem.content.Split('|');
        if (words.Length != 0)
        {
            for (int i = 0; i < words.Length; i++)
            {
                if (words[i].Trim().EndsWith(".mp3"))
                {
                    audioID = words[i].Trim().Replace(".mp3", "");
                }
                else if (words[i].Trim().EndsWith(".png"))
                {
                    wordImage.sprite = Tools.LoadWordSprite(words[i].Trim().Replace(".png", ""));
                }
                else
                {
                    word = words[i];
                }
            }
            wordImage.GetComponent<Button>().onClick.RemoveAllListeners();
            wordImage.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                if (audioID.Trim() != "")
                {
                    soundPlayer.PlaySound(Tools.LoadAudio(audioID, "word"));
                }
            });
        }

        answerText.text = "点击图片或按Ctrl键播放声音，根据图片信息，将下方字母正确排序";
    }
    /// <summary>
    /// The win sound plays only for a correct first attempt. Any wrong attempt resets the board
    /// through ShowAnswer.
    /// </summary>
    public override void onOkButtonClicked()
    {
        base.onOkButtonClicked();
        if (Judge())
        {
            if (!isOK)
            {
                soundPlayer.PlaySound(winClip);
            }
            // ShowWrongGroup turns on the blocker and the next button. The blocker is then turned
            // off again below, so only the next button stays visible.
            ShowWrongGroup(true);
        }
        else
        {
            if (!isOK)
            {
                answerText.text = "正确答案：" + word + "     <color=#FFC61A>*根据答案请重新作答</color>";
                soundPlayer.PlaySound(seWrong);
            }
            else
            {
                soundPlayer.PlaySound(seWrong);
            }
            ShowAnswer();
        }
        isOK = true;
        clearBlocker.SetActive(false);
    }

    /// <summary>
    /// Letters are compared as text, so tiles for repeated letters are interchangeable. A word made
    /// only of blanks has no slots and always fails.
    /// </summary>
    public bool Judge()
    {
        if (answerTfs.Count <= 0)
        {
            return false;
        }
        foreach (var tf in answerTfs)
        {
            if (!tf.Find("Image").gameObject.activeSelf)
            {
                return false;
            }
            if (tf.Find("Text").GetComponent<TextMeshProUGUI>().text != tf.Find("Image/Text").GetComponent<TextMeshProUGUI>().text)
            {
                return false;
            }
        }
        // After a correct answer, slot listeners are removed so the finished word cannot be taken
        // apart.
        if (answerTfs.Count > 0)
        {
            foreach (var tf in answerTfs)
            {
                tf.Find("Image").GetComponent<Button>().onClick.RemoveAllListeners();
            }
        }

        return true;
    }

    /// <summary>
    /// Returns true when no tile is still available, and also when there are no tiles.
    /// </summary>
    public bool IsOk()
    {
        foreach (var tf in letterTfs)
        {
            if (tf.Find("Image").gameObject.activeSelf)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Clears every placement and makes every tile available again. Each slot's correct-letter Text
    /// is also set visible.
    /// </summary>
    public void ShowAnswer()
    {
        if (answerTfs.Count <= 0)
        {
            return;
        }
        if (letterTfs.Count <= 0)
        {
            return;
        }

        // The mapping is cleared because every placed letter is removed below.
        intDic.Clear();

        foreach (var item in answerTfs)
        {
            item.Find("Text").gameObject.SetActive(true);
            item.Find("Image").gameObject.SetActive(false);
        }

        foreach (var item in letterTfs)
        {
            item.Find("Image").gameObject.SetActive(true);
        }
    }
    public override void onNextButtonClicked()
    {
        base.onNextButtonClicked();

        // Only class mode awards 5 gold, tied to the explain item's P value.
        if (Director.inType == Director.InType.Class)
        {
            StartCoroutine(AddGold(5, ExplainManage.explainItem.P));
        }
    }

    public override void FlagDone()
    {
        base.FlagDone();
        // A wrong result only lifts the blocker, so the player can try again.
        if (answerIsCorrect)
        {
            EndGame();
        }
        else
        {
            clearBlocker.SetActive(false);
        }
    }

    private void ShowWrongGroup(bool show)
    {
        clearBlocker.SetActive(show);
        nextButton.SetActive(show);
    }

    public override void onPauseButtonClicked()
    {
        base.onPauseButtonClicked();
    }
    public override void onContinueButtonClicked()
    {
        base.onContinueButtonClicked();
    }

    public override void onCorrectAnswer()
    {
        base.onCorrectAnswer();
    }
    public override void onWrongAnswer()
    {
        base.onWrongAnswer();
    }
    public override void onResultsGot()
    {
        base.onResultsGot();
    }

}
