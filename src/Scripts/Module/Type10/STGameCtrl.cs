/*
 * Runs a word round: images are dragged onto matching boxes, then each word is recorded and
 * scored. Init fills the question images, answer boxes and record buttons from wordsList and moves
 * the train or butterflies in. JudgeAnswer counts correct drops down through the static count, and
 * OverGame then turns on the record buttons. Callback scores each recording and, once enough words
 * pass, TrainExti moves the group out. next() then loads the next explain step, another element,
 * or the next game.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class STGameCtrl : GameModule
{
    
    public List<string> wordsList = new List<string>();
    private List<string> imagesList = new List<string>();
    private List<string> audiosList = new List<string>();
    /// <summary>
    /// In normal mode this holds every word from GetAllWords. In explain mode it holds the
    /// '|'-split explain content.
    /// </summary>
    public List<string> tempList = new List<string>();

    public STQustionCtrl stQuestionCtrl;
    public STAnswerCtrl stAnswerCtrl;

    public Transform train;

    public AudioClip correct;
    public AudioClip wrong;
    public AudioClip enterClip;

    /// <summary>
    /// Number of correct drops still needed. TrainEnter sets it to wordsList.Count, and JudgeAnswer
    /// lowers it.
    /// </summary>
    public static int count = 4;
    public static bool isInitOver = false;

    public List<ElementData> elementDatas = new List<ElementData>();
    /// <summary>
    /// Points at the next element in elementDatas and goes up after each NextElement.
    /// </summary>
    int elementIndex;

    public List<Transform> recordButtons = new List<Transform>();

    public List<Transform> playButtons = new List<Transform>();

    public RecordPanelCtrl recordPanelCtrl;
    public StarGroupCtrl starGroupCtrl;
    private Transform recordButton;


    public int recordCount = 0;
    private bool isRecord = false;
    private float itemScore;
    /// <summary>
    /// False after a low score, so a click can only re-record the same button.
    /// </summary>
    private bool isNext = true;// 本条记录可否换条
    private int starCount_Explain;
    /// <summary>
    /// Length of the train move in seconds. StartGame sets it to enterClip's length so the move
    /// lasts as long as the sound, and it stays 1 when there is no clip.
    /// </summary>
    private float tempTi = 1;

    public override void Start()
    {
        // Explain mode (InType.Class) gets the explain bar before the opening tween runs.
        if (Director.inType == Director.InType.Class)
        {
            CreateExplainBar();
        }
        purdahCtrl.Open(() =>
        {
            // base.Start and StartGame run only after the curtain opens and the explain coroutine
            // finishes.
            StartCoroutine(PlayGameExplain(!Data.isPlayed, () =>
            {

                base.Start();
                StartGame();
                gameTopBar.SetTitle("");
            }));
        });
        

    }

    private void Test()
    {
        wordsList.Add("fetch");
        wordsList.Add("flew");
        wordsList.Add("sixth");
        wordsList.Add("tenth");
    }

    /// <summary>
    /// Loads the sprite from Resources at "Word/Image/" plus the word.
    /// </summary>
    public static Sprite GetSprite(string word)
    {
        return Resources.Load<Sprite>("Word/Image/" + word);
    }

    public static AudioClip GetAudioClip(string word)
    {
        return Tools.LoadAudio(word, "word");
    }

    public override void Update()
    {
        base.Update();

        if (CoreEngine.Get.voiceModule.isClick)
        {
            // Once the voice module reports a click, the try-again prompt is hidden.
            if (recordPanelCtrl.GetStateTryAgainObj())
            {
                recordPanelCtrl.ShowTryAgainObj(false);
            }
        }
    }

    public override void StartGame()
    {
        count = 4;
        base.StartGame();
        if (enterClip != null)
        {
            tempTi = enterClip.length; 
        }
        if (Director.inType == Director.InType.Class)
        {
            starCount_Explain = 0;
            LoadQuestion_Explain();
        }
        else
        {
            LoadQuestion();
        }
    }


    public override void LoadQuestion()
    {
        elementIndex = 0;
        base.LoadQuestion();

        wordsList.Clear();
        imagesList = null;
        audiosList = null;
        // Requests the run's word elements with 4 passed as the amount. The image and audio lists
        // are null so that later code uses each word as its own resource key.
        elementDatas = SetRunElementList(ElementType.Word, 4, null);
        gameTopBar.InitSchedule(1);
        NextElement(elementIndex);
    }

    public override void LoadQuestion_Explain()
    {
        wordsList.Clear();
        imagesList.Clear();
        audiosList.Clear();
        base.LoadQuestion_Explain();
        // Explain content is a '|'-separated list, and word, image and audio lists are built from
        // it.
        tempList = new List<string>(ExplainManage.explainItem.content.Split('|'));
        wordsList = GetWordList_Explain(tempList);
        imagesList = GetWordImageList_Explain(tempList);
        audiosList = GetWordAudioList_Explain(tempList);
        Init();
    }

    /// <summary>
    /// Rebuilds one round from wordsList, imagesList and audiosList. It resets scores, hides the
    /// record buttons, sets up question slots, answer boxes and record buttons, and sets isInitOver
    /// at the end.
    /// </summary>
    private void Init()
    {
        recordCount = 0;
        isInitOver = false;
        itemScore = 0;
        recordPanelCtrl.LocalMoveY(800, 2f, () => { });
        HideRecordButtons();

        if (wordsList.Count != 0)
        {
            // At most four question slots are used. For example, 6 words still gives 4 slots.
            stQuestionCtrl.Init(Mathf.Min(wordsList.Count, 4));

            foreach (var button in playButtons)
            {
                button.gameObject.SetActive(false);
            }
            
            TrainEnter(() =>
            {
                // Question images and play buttons appear only after the entry animation's
                // callback.
                StartCoroutine(stQuestionCtrl.ShowImage(wordsList, imagesList, audiosList));

                for (int i = 0; i < wordsList.Count; i++)
                {
                    playButtons[i].gameObject.SetActive(true);
                }
            });
            

            // Record buttons and answer boxes take the words in the order of this index list, not
            // in question order.
            List<int> wordsIndexList = Tools.CreateRandom(wordsList.Count, wordsList.Count);
            List<string> wordsGroupList = new List<string>();
            List<string> audiosGroupList = new List<string>();

            foreach (var buttonObj in recordButtons)
            {
                buttonObj.gameObject.SetActive(false);
            }

            for (int i = 0; i < wordsIndexList.Count; i++)
            {
                recordButtons[i].gameObject.SetActive(true);
                // The button's name becomes the text sent for scoring, so it must equal the word.
                recordButtons[i].name = wordsList[wordsIndexList[i]];
                wordsGroupList.Add(wordsList[wordsIndexList[i]]);
                audiosGroupList.Add(audiosList == null ? wordsList[wordsIndexList[i]] : audiosList[wordsIndexList[i]]);
            }

            foreach (var item in recordButtons)
            {
                item.GetComponent<Button>().onClick.RemoveAllListeners();
                item.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Clicks are ignored while a recording is running. Callback clears isRecord
                    // after the panel tween ends.
                    if (!isRecord)
                    {
                        starGroupCtrl.Init();
                        isRecord = true;
                        if (isNext)
                        {
                            // A new word starts with afg at 0, and Callback increases it after
                            // each try.
                            afg = 0;
                            recordButton = item;
                            recordButton.GetComponent<Image>().enabled = false;
                            Chivox.SentText = recordButton.name;
                            // The voice module is parented to the clicked button so it shows at
                            // that button.
                            CoreEngine.Get.voiceModule.transform.SetParent(item);
                            CoreEngine.Get.voiceModule.onRecordButtonClicked();
                            recordPanelCtrl.LocalMoveY(800, 1f, () =>
                            {
                                starGroupCtrl.Init();
                            });
                        }
                        else
                        {
                            // After a failed try, only the button that failed can record again.
                            if (recordButton == item)
                            {
                                CoreEngine.Get.voiceModule.onRecordButtonClicked();
                            }
                        }
                    }
                });
            }
            stAnswerCtrl.Init(wordsGroupList, audiosGroupList);

            isInitOver = true;
        }
    }

    protected override void NextElement(int num)
    {
        base.NextElement(num);

        // The current element's id is the target word, and it is always put into the round below.
        word = elementDatas[elementIndex].id;

        tempList = GetAllWords();

        // With fewer than 4 words, all of them are shuffled. Otherwise 4 follow on from a random
        // start after a shuffle. For example, with 10 words the start is between 0 and 5.
        if (tempList.Count < 4)
        {
            wordsList = Tools.GetRandomList(tempList);
            Debug.Log("少于四个单词");
        }
        else
        {
            tempList = Tools.GetRandomList(tempList);

            wordsList = Tools.GetRandomList(tempList.GetRange(UnityEngine.Random.Range(0, tempList.Count - 4), 4));
            Debug.Log("大于四个单词");
        }
        // If the target word was not drawn, it replaces a random entry, so the round size does not
        // change.
        if (!wordsList.Contains(word))
        {
            int index = UnityEngine.Random.Range(0, wordsList.Count);
            Debug.Log("i:    " + index + "    --------------------------    wordsList.count:" + wordsList.Count);
            wordsList[index] = word;
        }

        Debug.Log("传入的单词" + word);

        elementIndex++;
        Init();
    }

    /// <summary>
    /// Runs when every box is matched. The record buttons become visible and the recording phase
    /// starts.
    /// </summary>
    public void OverGame()
    {
        stAnswerCtrl.JudgeAnswer();
        Debug.Log("游戏结束");
        ShowRecordButtons();
    }

    #region 单词出现动画
    public void TrainEnter(Action action = null)
    {
        // Resets the number of drops needed to the number of words in this round.
        count = wordsList.Count;
        if(stAnswerCtrl.direction == Direction.FLY)
        {
            stAnswerCtrl.GetComponent<STAnswerCtrl>().ShowButterfly(action);
            return;
        }
        soundPlayer.PlaySound(enterClip);
        Sequence sequence = DOTween.Sequence();
        sequence.Append(train.GetComponent<RectTransform>().DOLocalMoveX(0, tempTi));
        sequence.AppendCallback(() =>
        {
            action?.Invoke();
        });
    }

    /// <summary>
    /// Parks the voice module on the background and waits 2 seconds. It then moves the group out:
    /// LEFT goes to x 1900, RIGHT to -1900, and FLY uses HideButterfly. next() runs after that.
    /// </summary>
    private IEnumerator TrainExti()
    {
       CoreEngine.Get.voiceModule.transform.SetParent(GameObject.Find("Canvas/BGImage").transform);
       yield return new WaitForSeconds(2f);
        recordPanelCtrl.LocalMoveY(800, tempTi, null);
        soundPlayer.PlaySound(enterClip);
        Sequence sequence = DOTween.Sequence();
        
        switch (stAnswerCtrl.direction)
        {
            case Direction.LEFT:
                sequence.Append(train.GetComponent<RectTransform>().DOLocalMoveX(1900, tempTi));
                break;
            case Direction.RIGHT:
                sequence.Append(train.GetComponent<RectTransform>().DOLocalMoveX(-1900, tempTi));
                break;
            case Direction.FLY:
                stAnswerCtrl.GetComponent<STAnswerCtrl>().HideButterfly(() => {
                    Debug.Log("离开1");
                    next();
                });
                break;
        }
        if (stAnswerCtrl.direction != Direction.FLY)
        {
            sequence.AppendCallback(() =>
            {
                // The train goes back to the saved start position so the next TrainEnter starts
                // from the same place.
                train.position = stAnswerCtrl.beginPos;
                next();
            });
        }
    }
    private void next()
    {
        if (Director.inType == Director.InType.Class)
        {
            ExplainManage.NextExplain(ExplainManage.explainItem.P, false);
        }
        else
        {
            // After LoadQuestion and one NextElement, elementIndex is 1, so this branch goes to
            // NextGame after 2 seconds.
            if (elementIndex < 1)
            {
                count = 4;
                NextElement(elementIndex);
            }
            else
            {
                StartCoroutine(NextGame(2f));
            }
        }
        
    }
    #endregion

    /// <summary>
    /// Runs after each scored recording. A grade of at least 20, or the third try (afg at 3), is
    /// accepted. For example, grades 10 and 12 bring a retry, and the third try is accepted
    /// whatever its grade. An accepted try gives stars, stores the grade, and starts the exit once
    /// enough words are recorded.
    /// </summary>
    public override void Callback()
    {
        base.Callback();

        afg++;
        recordPanelCtrl.LocalMoveY(428, 1f,() =>
        {
         isRecord = false;
        });

        if((int)Chivox.WordGrade >= 20 || afg >= 3)
        {
            Debug.Log("Game---单词：" + Chivox.SentText + "---成绩：" + Chivox.WordGrade);
            isNext = true;
            starGroupCtrl.gameObject.SetActive(true);

            recordCount++;
            int star = starGroupCtrl.StarsCtrl(Chivox.WordGrade, true);
            starCount_Explain += star;
            CoreEngine.Get.voiceModule.transform.SetParent(GameObject.Find("Canvas/BGImage").transform);
            if (Director.inType == Director.InType.Class)
            {
                Data.runTaskData.runScore += Chivox.WordGrade;
                Data.runTaskData.ElementData(Chivox.SentText, ElementType.Word).score = Chivox.WordGrade;
                // In explain mode the exit waits until gold for the collected stars has been
                // added.
                if (recordCount >= count)
                {
                    StartCoroutine(AddGold(starCount_Explain, () =>
                    {
                        StartCoroutine(TrainExti());
                    }));
                }
            }
            else
            {
                Data.student.starCount += star;
                Data.runTaskData.runScore += Chivox.WordGrade;
                // Each word is added to the run's word list only once, even if it is recorded
                // again.
                if (!Data.runData.wordList.Contains(Chivox.SentText))
                    Data.runData.wordList.Add(Chivox.SentText);
                Data.runTaskData.ElementData(Chivox.SentText, ElementType.Word).score = Chivox.WordGrade;
                UpdateGold(true);

                if (recordCount >= wordsList.Count)
                {
                    StartCoroutine(TrainExti());
                }
            }
        }
        else
        {
            // A rejected try hides the stars, shows the try-again prompt and locks recording to
            // this button.
            starGroupCtrl.gameObject.SetActive(false);
            recordPanelCtrl.ShowTryAgainObj(true);
            isNext = false;
        }

    }


    public void JudgeAnswer()
    {
        // Nothing is judged until both a box and a dragged item have been chosen.
        if (STGameManager.currentBox == null || STGameManager.currentDragUI == null)
            return;

        Debug.Log("drage: " + STGameManager.currentDragWord + "    Box: " + STGameManager.currentBoxWord);
        if (STGameManager.currentBoxWord == STGameManager.currentDragWord)
        {
            // On a match the dragged item becomes a child of the box. This is what
            // STAnswerCtrl.JudgeAnswer looks for later.
            STGameManager.currentDragUI.SetParent(STGameManager.currentBox);
            STGameManager.currentBox.GetComponent<BoxUI>().button.SetActive(false);
            soundPlayer.PlaySound(correct);

            // Choices are cleared after a match, and a wrong drop keeps them.
            STGameManager.currentDragUI = null;
            STGameManager.currentBox = null;
            STGameManager.currentBoxWord = "";
            STGameManager.currentDragWord = "";
            count--;
            if (count == 0)
            {
                OverGame();
            }
        }
        else
        {
            soundPlayer.PlaySound(wrong);
        }
    }

    /// <summary>
    /// Only the Image is disabled, so the buttons stay active and keep their listeners.
    /// </summary>
    private void HideRecordButtons()
    {
        foreach (var buttonObj in recordButtons)
        {
            buttonObj.GetComponent<Image>().enabled = false;
        }
    }

    private void ShowRecordButtons()
    {
        foreach (Transform buttonObj in recordButtons)
        {
            buttonObj.GetComponent<Image>().enabled = true;
        }
    }

    /// <summary>
    /// Raises recordCount and rebinds the current record button so a click records again under its
    /// name.
    /// </summary>
    private void Record()
    {
        if (recordButton != null)
        {
            recordCount++;
            recordButton.GetComponent<Button>().onClick.RemoveAllListeners();
            recordButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                Chivox.SentText = recordButton.name;

                CoreEngine.Get.voiceModule.transform.SetParent(recordButton);
                CoreEngine.Get.voiceModule.onRecordButtonClicked();
            });
        }
    }
}
