/*
 * Runs a single-word speaking round. For each word element it shows a word card, plays the word's
 * audio, then starts recording through voiceModule once playback ends. Update acts as a small
 * state machine: isPlayWord starts the audio, and isPlayWordOver, once the voice module is idle,
 * starts recording. Callback stores the grade, stars, gold and schedule score, replays the
 * recording and offers the next-word button. After NextElement, elementIndex points one past the
 * current element.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using FenraRa;
using RecordType = FenraRa.AiEngine.RecordType;

public class BasicWord : GameModule
{
    private List<ElementData> elementDatas = new List<ElementData>();

    public WordCard wordCard;

    public StarGroupCtrl starGroupCtr;
    /// <summary>
    /// Set while playback or recording is running, so OnRecordButton and onClicked cannot start a
    /// second cycle.
    /// </summary>
    public bool isRecord;

    public VoiceModule voiceModule;
    private List<string> wordsList = new List<string>();
    public GameObject startObj;
    private int elementIndex;
    /// <summary>
    /// Set by Init so the next Update starts the word audio once; cleared as soon as it has
    /// started.
    /// </summary>
    private bool isPlayWord;
    /// <summary>
    /// Set when the word audio has finished. It makes Update start recording, and Callback clears
    /// it.
    /// </summary>
    private bool isPlayWordOver;

    public GameObject nextWordButton;

    /// <summary>
    /// base.Start and StartGame run immediately, not after the curtain, because the explanation
    /// callback is empty.
    /// </summary>
    public override void Start()
    {
        wordCard.gameObject.SetActive(false);
        purdahCtrl.Open(() =>
        {
            StartCoroutine(PlayGameExplain(!Data.isPlayed, () =>
            {
            }));
        });
        base.Start();

        StartGame();
        gameTopBar.SetTitle("");
    }

    public override void Update()
    {
        base.Update();

        // Nothing runs until isStartGame is set, for example by onClicked.
        if (isStartGame)
        {
            if (isPlayWord)
            {
                StartCoroutine(PlaySound()); isPlayWord = false;
            }

            // OnRecordButton sets isRecord, so this fires only once per armed playback.
            if (isPlayWordOver && !voiceModule.isClick && !isRecord)
            {
                Debug.Log("---------开始录音----------");
                startObj.SetActive(false);

                OnRecordButton();
            }
        }
    }

    public override void StartGame()
    {
        base.StartGame();
        LoadQuestion();
    }

    public override void EndGame()
    {
        base.EndGame();
    }

    public override void LoadQuestion()
    {


        wordCard.gameObject.SetActive(true);
        starGroupCtr.gameObject.SetActive(false);
        base.LoadQuestion();


        elementDatas = SetRunElementList(ElementType.Word, 5);

        gameTopBar.InitSchedule(elementDatas.Count);
        NextElement(elementIndex);

    }

    protected override void NextElement(int num)
    {
        base.NextElement(num);
        
        List<string> words = new List<string>();
        // element and word hold the current target. elementIndex still points at it here and is
        // raised at the end.
        element = elementDatas[elementIndex];

        word = element.id;
        words = GetAllWords();
        if (words.Count < 4)
        {
            // With fewer than four words in total, random words from the unit fill the list up to
            // four.
            wordsList = LoadWords.LoadRandomWordsInUnit(words, 4 - words.Count, word);
            Debug.Log("少于四个单词");
        }
        else
        {
            words = Tools.GetRandomList(words);
            // Shuffles, takes a random run of four, then shuffles that run. Integer Random.Range
            // excludes its maximum, so with 10 words the start is 0 to 5.
            wordsList = Tools.GetRandomList(words.GetRange(UnityEngine.Random.Range(0, words.Count - 4), 4));

        }

        // Makes sure the target is among the choices by overwriting index 0, 1 or 2, since
        // Random.Range(0, 3) never returns 3.
        if (!wordsList.Contains(word))
        {
            int randomNum1 = UnityEngine.Random.Range(0, 3);
            wordsList[randomNum1] = word;
        }

        Debug.Log("传入的单词" + word);
        Init();

        elementIndex += 1;
    }

    /// <summary>
    /// Resets the per-word state and sets the word as the Chivox reference text for scoring. It
    /// then asks Update to play the word audio.
    /// </summary>
    private void Init()
    {
        isRecord = false;
        CoreEngine.Get.voiceModule.isClick = false;
        nextWordButton.SetActive(false);
        Chivox.SentText = word;
        wordCard.LoadWord(word);
        voiceModule.LoadWord(word);

        starGroupCtr.Init();

        //准备播放单词音频
        isPlayWord = true;
        isPlayWordOver = false;
    }

    public override void onOkButtonClicked()
    {
        base.onOkButtonClicked();
    }

    public void onNextWordButtonClicked()
    {
        // Ignored while the voice module is still scoring. On the last element it posts the
        // schedule and moves to the next game after 2 s.
        if (!CoreEngine.Get.voiceModule.IsCalculating)
        {
            aff = true;
            if (elementIndex >= elementDatas.Count)
            {
                nextWordButton.SetActive(false);
                gameTopBar.SetSchedule(elementDatas.Count, scoreList);
                StartCoroutine(NextGame(2f));
            }
            else
            {
                NextElement(elementIndex);
            }
        }
    }

    /// <summary>
    /// The first click starts the game. Later clicks replay the word and re-arm recording, unless a
    /// cycle is already running.
    /// </summary>
    public void onClicked()
    {
        if (!isStartGame)
        {
            isStartGame = true;
        }
        if (!isRecord)
        {
            isRecord = true;
            StartCoroutine(OnClickItem(RecordType.WORD));
        }
    }

    /// <summary>
    /// The next button is disabled while the word plays. Clearing isRecord together with setting
    /// isPlayWordOver lets Update start recording.
    /// </summary>
    private IEnumerator OnClickItem(RecordType recordType)
    {
        AudioClip audioClip1 = Tools.LoadAudio(word, "word");
        nextWordButton.GetComponent<Button>().interactable = false;
        if (audioClip1 != null)
        {
            soundPlayer.PlaySound(audioClip1);

            yield return new WaitForSeconds(audioClip1.length);
        }


        isRecord = false;
        isPlayWordOver = true;
        Debug.Log("【准备录音】");
    }

    public void OnRecordButton()
    {
        if (!isRecord)
        {
            isRecord = true;
            voiceModule.onRecordButtonClicked();
        }
    }

    /// <summary>
    /// 判断选择对错
    /// </summary>
    /// <param name="answer">Answer.</param>
    public void JudgeAnswer(string answer)
    {
        onWrongAnswer();
    }

    public override void FlagDone()
    {
        base.FlagDone();
        EndGame();
    }

    /// <summary>
    /// Records the result of one word attempt. Repeated attempts write to an existing scoreList
    /// slot when there is one, and append otherwise.
    /// </summary>
    public override void Callback()
    {
        base.Callback();
        Debug.Log(Chivox.WordGrade);
        startObj.SetActive(true);
        voiceModule.recordButton.GetComponent<Image>().enabled = true;
        starGroupCtr.gameObject.SetActive(true);
        Data.student._starCount += starGroupCtr.StarsCtrl(Chivox.WordGrade, true);
        Data.runTaskData.runScore += Chivox.WordGrade;

        UpdateGold(true);
        Data.runData.wordList.Add(Chivox.SentText);

        if (element != null)
        {
            element.score = Chivox.WordGrade;
        }
        if (elementIndex < scoreList.Count)
        {
            scoreList[elementIndex] = Chivox.WordGrade;
        }
        else
        {
            scoreList.Add(Chivox.WordGrade);
        }

        // The learner's recording is replayed automatically before the next button appears.
        voiceModule.onReplayButtonClicked();
        nextWordButton.SetActive(true);
        nextWordButton.GetComponent<Button>().interactable = true;
        isRecord = false;
        // Clearing isPlayWordOver stops Update from starting another recording until the word is
        // played again.
        isPlayWordOver = false;
    }

    #region 操作面板事件

    /// <summary>
    /// 暂停游戏按钮事件
    /// </summary>
    public override void onPauseButtonClicked()
    {
        base.onPauseButtonClicked();
    }

    /// <summary>
    /// 继续游戏按钮的点击事件
    /// </summary>
    public override void onContinueButtonClicked()
    {
        base.onContinueButtonClicked();
    }
    public override void onCorrectAnswer()
    {
        //调用父类的方法
        base.onCorrectAnswer();
    }
    public override void onWrongAnswer()
    {
        //调用父类的方法
        base.onWrongAnswer();
    }
    //得到游戏结果的方法
    public override void onResultsGot()
    {
        base.onResultsGot();
    }

    /// <summary>
    /// After the delay it either ends the round, when the last element is done, or moves to the
    /// next word after a further 2 s.
    /// </summary>
    protected IEnumerator CloseTime(float time)
    {
        yield return new WaitForSeconds(time);
        isRecord = false;

        if (elementIndex >= elementDatas.Count)
        {
            gameTopBar.SetSchedule(elementDatas.Count, scoreList);
            StartCoroutine(NextGame(2f));
        }
        else
        {
            StartCoroutine(OnNext());
        }
    }

    IEnumerator OnNext()
    {
        yield return new WaitForSeconds(2);
        NextElement(elementIndex);
    }

    /// <summary>
    /// Plays the word automatically after Init. It then hides startObj and arms recording, even
    /// when the clip is missing.
    /// </summary>
    IEnumerator PlaySound()
    {
        AudioClip audioClip1 = Tools.LoadAudio(word, "word");
        if (audioClip1 != null)
        {
            soundPlayer.PlaySound(audioClip1);

            yield return new WaitForSeconds(audioClip1.length);
        }

        startObj.SetActive(false);
        isPlayWordOver = true;
    }

    #endregion
}
