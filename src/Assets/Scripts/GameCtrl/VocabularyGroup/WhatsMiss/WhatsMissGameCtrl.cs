/*
 * Runs one read-aloud vocabulary question at a time: imageGroupCtrl shows four candidate words,
 * and the player records the target word for Chivox to grade. StartGame picks the question source
 * by mode. In class mode the words, images and audio come from the explain item, and runWords
 * serves each word once in random order. In other modes word elements are loaded, and NextElement
 * builds a four-word set around element.id. Init hands the current set to the card group, and
 * Callback turns each grade into either a retry or a score. OnNext then clears the scene and loads
 * the next question until elementIndex reaches the end, which finishes with gold or the next game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//找缺少,点哪个单词，对应哪个图片出现  
public class WhatsMissGameCtrl : GameModule
{
    public WhatsMissImageGroupCtrl imageGroupCtrl;
    public StarGroupCtrl starGroupCtr;
    public RecordPanelCtrl recordPanelCtrl;

    /// <summary>
    /// In class mode the word, image and audio lists are parallel: entry i of each belongs to the
    /// same word, and RandomWordList_Explain keeps it that way when it reorders them.
    /// </summary>
    private List<string> wordsList = new List<string>();
    private List<string> imagesList = new List<string>();
    private List<string> audiosList = new List<string>();
    /// <summary>
    /// Class-mode words not yet asked; NextWord_Explain removes each word as it picks it, so no
    /// word is asked twice.
    /// </summary>
    private List<string> runWords = new List<string>();
    /// <summary>
    /// Number of questions loaded so far; it is incremented after a question is set up, so inside
    /// Callback it already includes the current question.
    /// </summary>
    private int elementIndex;
    private List<ElementData> elementDatas = new List<ElementData>();
    public AudioClip cardAudio;

    /// <summary>
    /// Stars gathered over the whole class-mode session, handed to AddGold once the last word is
    /// scored.
    /// </summary>
    int starCount_Explain = 0;

    public override void Start()
    {        
        if (Director.inType == Director.InType.Class)
        {
            CreateExplainBar();
        }
        // The explanation starts only after the curtain opens, and base.Start and StartGame run
        // only when it finishes, so no question loads while it plays.
        purdahCtrl.Open(()=> { StartCoroutine(PlayGameExplain(!Data.isPlayed, () =>
        {
            base.Start();
            StartGame();
            gameTopBar.SetTitle("");
        })); });
    }

    public override void Update()
    {
        base.Update();
        // Hides the try-again prompt as soon as the voice module reports a new record click.
        if (CoreEngine.Get.voiceModule.isClick && recordPanelCtrl.GetStateTryAgainObj())
        {
            recordPanelCtrl.ShowTryAgainObj(false);
        }

    }

    void Test()
    {
        Singleton<FenraRa.AiEngineManager>.Instance.Init();
        wordsList.Add("fetch");
        wordsList.Add("flew");
        wordsList.Add("sixth");
        wordsList.Add("tenth");
    }


    public override void StartGame()
    {
        base.StartGame();
        if (Director.inType == Director.InType.Class)
        {
            starCount_Explain = 0;
            LoadQuestion_Explain();
        }
        else
        {
            LoadQuestion();
        }
            
        // Init must follow the loaders because it reads the word and wordsList they set.
        Init();
    }

    public override void LoadQuestion()
    {
        starGroupCtr.gameObject.SetActive(false);
        //放在开头可以跳过rest等请求网络延时
        base.LoadQuestion();
        // In this mode only words are used; the image and audio lists reach imageGroupCtrl.Init as
        // null.
        imagesList = null;
        audiosList = null;
        elementDatas = SetRunElementList(ElementType.Word, 5);
        // The progress bar is sized from the elements actually returned rather than from the 5
        // requested.
        gameTopBar.InitSchedule(elementDatas.Count);
        NextElement(elementIndex);

    }

    public override void LoadQuestion_Explain()
    {
        starGroupCtr.gameObject.SetActive(false);
        //放在开头可以跳过rest等请求网络延时
        base.LoadQuestion_Explain();
        // The explain content is a '|'-separated list, and the three helpers all read the same
        // pieces, so their results line up by index.
        List<string> words_unit = new List<string>(ExplainManage.explainItem.content.Split('|'));
        List<string> wordList = GetWordList_Explain(words_unit);
        wordsList = wordList;
        imagesList = GetWordImageList_Explain(words_unit);
        audiosList = GetWordAudioList_Explain(words_unit);
        for (int i = 0; i < wordsList.Count; i++)
        {
            runWords.Add(wordsList[i]);
        }
        NextWord_Explain();
    }

    protected override void NextElement(int num)
    {
        //数据更新
        base.NextElement(num);


        //单词列表//单词列表少于4个情况。

        List<string> words_unit=new List<string>();

        // elementIndex is read before it is incremented at the end of this method, so the first
        // call uses element 0.
        element = elementDatas[elementIndex];
        word = element.id;

        //本次测试所学
        words_unit = GetAllWords();

        // With fewer than four known words the set is padded from the book's words by 4 - Count,
        // e.g. 2 known words get 2 more; otherwise the words are shuffled, and a random run of
        // four is taken and shuffled again.
        if (words_unit.Count < 4)
        {
            wordsList = LoadWords.LoadRandomWordsInDictionary(words_unit, 4 - words_unit.Count, word);
            Debug.Log("少于四个单词");
        }
        else
        {
            words_unit = Tools.GetRandomList(words_unit);

            wordsList = Tools.GetRandomList(words_unit.GetRange(Random.Range(0, words_unit.Count - 4), 4));
            //同时不少于4个但需要包含题目单词
        }

        // The chosen four may miss the target word, so one slot is overwritten with it to keep the
        // question answerable.
        if (!wordsList.Contains(word))
        {
            int selectIndex = Random.Range(0, 3);
            wordsList[selectIndex] = word;
        }
        Debug.Log("传入的单词" + word);
        elementIndex++;
    }

    public void NextWord_Explain()
    {
        word = runWords[Random.Range(0, runWords.Count)];
        runWords.Remove(word);

        RandomWordList_Explain();

        elementIndex++;   
    }

    void RandomWordList_Explain()
    {
        List<string> removeWord = new List<string>();
        List<string> removeImage = new List<string>();
        List<string> removeAudio = new List<string>();
        // Copies are taken first because the loop below writes into the same lists it reads;
        // without them an entry could be overwritten before it was moved.
        foreach (string str in wordsList)
        {
            removeWord.Add(str);
        }
        foreach (string str in imagesList)
        {
            removeImage.Add(str);
        }
        foreach (string str in audiosList)
        {
            removeAudio.Add(str);
        }

        // One index list reorders all three lists, so each word keeps its own image and audio.
        List<int> randomId = Tools.CreateRandom(wordsList.Count, wordsList.Count);
        for (int i = 0; i < randomId.Count; i++)
        {
            wordsList[i] = removeWord[randomId[i]];
            imagesList[i] = removeImage[randomId[i]];
            audiosList[i] = removeAudio[randomId[i]];
        }
    }

    void Init()
    {
        //afg表示这个题目尝试了多少次。
        afg = 0;
        nextButton.gameObject.SetActive(false);
        // Chivox grades against SentText; the on-screen copy stays hidden until the second weak
        // attempt or the final score.
        Chivox.SentText = word;
        recordPanelCtrl.sentText.text = word;
        recordPanelCtrl.sentText.gameObject.SetActive(false);
        // The first callback slides the record panel up, and the second plays cardAudio.
        imageGroupCtrl.Init(
            wordsList, word, imagesList, audiosList,
            () =>
            {
                recordPanelCtrl.MoveUp(1f, null);
            },
            () =>
            {
            soundPlayer.PlaySound(cardAudio);
            });
        starGroupCtr.Init();
    }

    public override void FlagDone()
    {
        base.FlagDone();

        // EndGame runs only when the flag was answered correctly.
        if (answerIsCorrect)
        {
            EndGame();
        }


    }
    /// <summary>
    /// sdk回调1
    /// </summary>
    public override void Callback()
    {
        base.Callback();
        
        // Attempts are counted before the check. Grades 10, 15 and 12 give afg 1 with a retry, afg
        // 2 with a retry and the text shown, and then afg 3, which is scored at 12 with no stars.
        afg++;
        if (Chivox.WordGrade < 20 && afg < 3)
        {
            recordPanelCtrl.ShowTryAgainObj(true);
            if (afg == 2)
            {
                recordPanelCtrl.sentText.gameObject.SetActive(true);
                recordPanelCtrl.sentText.text = Chivox.SentText;
            }
            // Clearing isClick keeps the try-again prompt up until the next record click sets it
            // again.
            CoreEngine.Get.voiceModule.isClick = false;

        }
        else
        { 
        recordPanelCtrl.sentText.gameObject.SetActive(true);
        Debug.Log(Chivox.WordGrade);
        
        starGroupCtr.gameObject.SetActive(true);
        // StarsCtrl both displays the stars and returns their count, e.g. a grade of 85 gives 4.
        int star = starGroupCtr.StarsCtrl(Chivox.WordGrade);

        starCount_Explain += star;

        if (Director.inType == Director.InType.Class)
        {
            Data.runTaskData.runScore += Chivox.WordGrade;
            Data.runTaskData.ElementData(Chivox.SentText, ElementType.Word).score = Chivox.WordGrade;
            // elementIndex already counts this word, so reaching wordsList.Count means every word
            // has been read.
            if (elementIndex >= wordsList.Count)
            {
                //每次做完更新属性值                
                StartCoroutine(AddGold(starCount_Explain, ExplainManage.explainItem.P));
            }
            else
            {
                StartCoroutine(OnNext());
            }            
        }
        else
        {
            //每次做完更新属性值
            Data.student._starCount += star;
            Data.runTaskData.runScore += Chivox.WordGrade;

            UpdateGold();

            if (element != null)
            {
                element.score = Chivox.WordGrade;
            }

            Data.runData.wordList.Add(Chivox.SentText);
            // isClick stays true during the pause before the next question; OnNext clears it once
            // the panel has moved down.
            CoreEngine.Get.voiceModule.isClick = true;
            //确保下一次测试该单词评测后会存入成绩列表
            if (elementIndex < scoreList.Count)
            {
                scoreList[elementIndex] = Chivox.WordGrade;
            }
            else
            {
                scoreList.Add(Chivox.WordGrade);
            }

            // After the last element, e.g. the fifth of five, the full image is shown and the
            // schedule is filled from scoreList. The next game then starts 2 seconds later.
            if (elementIndex >= elementDatas.Count)
            {
                imageGroupCtrl.ShowImage();
                gameTopBar.SetSchedule(elementDatas.Count, scoreList);
                StartCoroutine(NextGame(2f));
            }
            else
            {
                element.score = Chivox.WordGrade;
                StartCoroutine(OnNext());            
                

            }
        }
        }
    }


    IEnumerator OnNext()
    {
        // The record button stays disabled through the 2-second pause and the scene change, and is
        // enabled again only after the next question is set up.
        CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().interactable = false;
        yield return new WaitForSeconds(2);
      
        recordPanelCtrl.MoveDown(1f, ()=> {           
            starGroupCtr.gameObject.SetActive(false);
            CoreEngine.Get.voiceModule.isClick = false;
        });

        // The next question is chosen by mode before Init, because Init reads the new word and
        // list.
        imageGroupCtrl.ClearScene(() =>
        {
            if (Director.inType == Director.InType.Class)
            {
                NextWord_Explain();
                Init();
                CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().interactable = true;
            }
            else
            {
                NextElement(elementIndex);
                Init();
                CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().interactable = true;
            }
        });
    }
}
