/*
 * Runs a word-fishing round. A word card shows the target word, fish offer candidate words, and a
 * correct click drops the hook and opens the record panel for pronunciation. Chivox.WordGrade then
 * decides between a retry and stars with the next word. In Director.InType.Class mode words,
 * images and audio come from '|'-separated explain content; otherwise they come from
 * SetRunElementList elements. Each word follows one chain: NextElement or NextWord_Explain,
 * InitFishes, Judge, Drop, recording, Callback, onNext, then the next word. The chain shares
 * elementIndex, word, nowFish, isRecord and afg.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FishingGameCtrl : GameModule
{
    public WordCard wordCard;
    public AudioClip correctAudio;
    public AudioClip errorAudio;

    public FishesCtrl fishesCtrl;
    public FishHookCtrl fishHookCtrl;

    public List<string> wordsList;
    public StarGroupCtrl starGroupCtrl;
    public RecordPanelCtrl recordPanelCtrl;
    private List<string> contentItemList = new List<string>();
    public List<string> imageList = new List<string>();
    public List<string> audioList = new List<string>();
    private List<ElementData> elementDatas = new List<ElementData>();

    /// <summary>
    /// Index of the next word to load. NextElement and NextWord_Explain advance it after loading,
    /// so elsewhere it is one past the current word.
    /// </summary>
    public int elementIndex = 0;

    // Start is called before the first frame update
    public override void Start()
    {
        // Class mode gets its explain bar before the curtain opens. Setup and StartGame only run
        // after the explain step finishes.
        if (Director.inType == Director.InType.Class)
        {
            CreateExplainBar();
        }


        purdahCtrl.Open(delegate () {
            StartCoroutine(PlayGameExplain(!Data.isPlayed, delegate {
                base.Start();

                StartGame();
                gameTopBar.SetTitle("");
            }));
        });
        
    }

    // Update is called once per frame
    private bool isChange = false;
    public AudioClip moleShowAudio;
    /// <summary>
    /// True while a recording or scoring step is under way. It blocks new record presses and makes
    /// Update keep the try-again prompt hidden.
    /// </summary>
    public bool isRecord = false;
    public override void Update()
    {
        base.Update();

        // Polls every frame because the prompt may reappear while a recording is running.
        if(isRecord && recordPanelCtrl.GetStateTryAgainObj()){
            recordPanelCtrl.ShowTryAgainObj(false);
        }

    }

    #region  逻辑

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
    }

    public override void EndGame()
    {
        base.EndGame();
    }
    public override void LoadQuestion()
    {
        base.LoadQuestion();
        starGroupCtrl.gameObject.SetActive(false);
        // Requests up to 5 word elements. The schedule bar uses the actual count, which may be
        // smaller.
        elementDatas = SetRunElementList(ElementType.Word, 5, null);
        elementIndex = 0;

        gameTopBar.InitSchedule(elementDatas.Count);
        NextElement(elementIndex);
    }


    public override void LoadQuestion_Explain()
    {
        base.LoadQuestion_Explain();
        starGroupCtrl.gameObject.SetActive(false);
        CreateExplainBar();
        gameTopBar.gameObject.SetActive(false);

        elementIndex = 0;
        // Each '|'-separated passage yields one entry in the word, image and audio lists, and
        // NextWord_Explain reads all three at the same index.
        List<string> passages = new List<string>(ExplainManage.explainItem.content.Split('|'));
        wordsList = GetWordList_Explain(passages);
        imageList = GetWordImageList_Explain(passages);
        audioList = GetWordAudioList_Explain(passages);
        NextWord_Explain();
    }

    void InitFishes(){
        // Resets the attempt counter that Callback uses to allow retries.
        afg = 0;
        fishesCtrl.Init(wordsList, word, Judge);
        // The text is prepared but hidden; Callback reveals it after the second low-scoring
        // attempt.
        recordPanelCtrl.sentText.text = word;
        recordPanelCtrl.sentText.gameObject.SetActive(false);

    }

    /// <summary>
    /// The fish that was answered correctly. After Drop its parent is the hook, which onNext
    /// raises.
    /// </summary>
    Transform nowFish;
    //判断是否选择正确
    void Judge(bool b, Transform fish )
    {
        if (!isStartGame)
        {
            isStartGame = true;
        }

        if (b)
        {
            nowFish = fish;
            // Locks every fish so a second click cannot start another hook drop.
            fishesCtrl.EnableClicked();

            soundPlayer.PlaySound(correctAudio);
            fishHookCtrl.Drop(nowFish.GetComponent<FishCtrl>(),  delegate () {

                recordPanelCtrl.MoveUp(1f, delegate{
                    isRecord = false;
                });
                // The record button is rewired for each correct answer so its handler uses the
                // current word. Pressing it plays the word audio first and starts recording only
                // when that audio ends.
                CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().onClick.RemoveAllListeners();
                CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().onClick.AddListener(delegate
                {
                    if(!isRecord){
                        isRecord = true;
                        StartCoroutine(PlayAudio(Tools.LoadAudio(word, "word"), delegate
                        {
                            CoreEngine.Get.voiceModule.onRecordButtonClicked();
                        }));

                    }
                });

            }, null);
        }
        else
        {

            // A wrong pick plays the error sound, then repeats the target word.
            StartCoroutine(PlayAudio(errorAudio,delegate{wordCard.PlayWordSound();}));
        }
    }

    IEnumerator PlayAudio(AudioClip clip, System.Action action = null)
    {
        // With a null clip there is no wait and the action runs at once.
        if(clip != null){
            soundPlayer.PlaySound(clip);
            yield return new WaitForSeconds(clip.length);
        }
        if(action != null) action();
    }

    public List<string> CreateRandomWord(int number, List<string> wordList)
    {
        // The count is capped at the list size: asking for 5 from 3 words gives 3.
        number = Mathf.Min(number, wordList.Count);
        List<string> result = new List<string>();
        // The current element's id is always the first candidate. Reading
        // elementDatas[elementIndex] requires this to run before NextElement advances the index.
        result.Add(elementDatas[elementIndex].id);
        // Random picks are added only if not already present, so the result has no duplicates from
        // wordList.
        while (result.Count < number)
        {
            int index = Random.Range(0, wordList.Count);
            if (!result.Contains(wordList[index]))
            {
                result.Add(wordList[index]);
            }
        }
        return result;
    }
    protected override void NextElement(int num)
    {
        base.NextElement(num);
        element = elementDatas[elementIndex];
        starGroupCtrl.gameObject.SetActive(false);

        starGroupCtrl.Init();
        wordCard.LoadWord(elementDatas[elementIndex].id);
        wordCard.PlayWordSound();
        Chivox.SentText = elementDatas[elementIndex].id;

        nextButton.gameObject.SetActive(false);


        // If fewer than 5 candidates exist, the rest are filled from the dictionary so five fish
        // can appear.
        wordsList = CreateRandomWord(5, GetAllWords());
        if (wordsList.Count < 5)
        {
            wordsList = LoadWords.LoadRandomWordsInDictionary(wordsList, 5 - wordsList.Count, word);
        }
        word = elementDatas[elementIndex].id;
        InitFishes();


        // Advancing here means later code sees elementIndex one past the current word; onNext
        // therefore scores elementIndex - 1.
        elementIndex++;
    }

    void NextWord_Explain(){
        starGroupCtrl.gameObject.SetActive(false);
        starGroupCtrl.Init();

        Debug.Log("索引：" + elementIndex);
        // All three lists are indexed by the same counter, so they must stay aligned and as long
        // as the number of words played.
        word = wordsList[elementIndex];
        string image = imageList[elementIndex];
        string audio = audioList[elementIndex];

        wordCard.LoadWord(word, image, audio);
        wordCard.PlayWordSound();
        Chivox.SentText = word;
        InitFishes();
        elementIndex++;
    }

    public override void onOkButtonClicked()
    {
        base.onOkButtonClicked();
    }

    public override void onNextButtonClicked()
    {
        base.onNextButtonClicked();
    }

    public void JudgeAnswer(string answer)
    {
        onWrongAnswer();
    }

    public override void FlagDone()
    {
        base.FlagDone();
    }

    public override void Callback()
    {
        base.Callback();
        starGroupCtrl.gameObject.SetActive(true);

        // afg counts attempts on the current word. A grade under 20 triggers a retry on attempts 1
        // and 2, and the third attempt is accepted whatever its grade. Example: grades 10, 15, 12
        // give two retries, with the text shown before the third try.
        afg++;
        if ((Chivox.WordGrade < 20) && afg < 3)
        {
            recordPanelCtrl.ShowTryAgainObj(true);
            starGroupCtrl.gameObject.SetActive(false);
            if(afg == 2){
                recordPanelCtrl.sentText.gameObject.SetActive(true);
                recordPanelCtrl.sentText.text = Chivox.SentText;
            }
            // Clearing isRecord lets the record button's handler start another attempt.
            isRecord = false;
            return;
        }
        else{
                        recordPanelCtrl.ShowTryAgainObj(false);
            int num = starGroupCtrl.StarsCtrl(Chivox.WordGrade, true);
            if (Director.inType == Director.InType.Class)
            {
                Data.runTaskData.runScore += Chivox.WordGrade;
                Data.runTaskData.ElementData(Chivox.SentText, ElementType.Word).score = Chivox.WordGrade;
                // elementIndex has already advanced, so this is true while explain words remain.
                // After the last word, gold is awarded instead of moving on.
                if (elementIndex < wordsList.Count)
                {

                    StartCoroutine(onNext());
                }
                else
                {
                    StartCoroutine(AddGold(num, ExplainManage.explainItem.P));
                }
            }
            else
            {
                // Keeps the record button's handler idle until onNext resets the flag.
                isRecord = true;
                CoreEngine.Get.voiceModule.isClick = true;
                Data.student._starCount += num;

                Data.runTaskData.runScore += Chivox.WordGrade;
                UpdateGold(true);
                Data.runData.wordList.Add(Chivox.SentText);
                if (element != null)
                {
                    element.score = Chivox.WordGrade;
                }
                // scoreList is written at elementIndex when it exists and appended to otherwise.
                if(elementIndex < scoreList.Count){
                    scoreList[elementIndex] = Chivox.WordGrade;
                }else{
                    scoreList.Add(Chivox.WordGrade);
                }
                StartCoroutine(onNext());
            }

        }



    }

    IEnumerator onNext()
    {
        
        // The button stays disabled for the 2-second pause and the one-second panel slide, and is
        // enabled again in the slide's callback.
        CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().interactable = false;
        yield return new WaitForSeconds(2f);
        recordPanelCtrl.MoveDown(1f, delegate{
                    CoreEngine.Get.voiceModule.isClick = false;
                    CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().interactable = true;
                    isRecord = false;
                });
        yield return new WaitForSeconds(1f);
                if (Director.inType == Director.InType.Class)
        {
                // The hook now holds nowFish. After the hook rises, the fish returns to the parent
                // stored by FishCtrl.Init.
                fishHookCtrl.Up(nowFish.parent.GetComponent<RectTransform>(), delegate
                {
                    nowFish.transform.SetParent(nowFish.GetComponent<FishCtrl>().parent);
                });

                // In class mode the next word loads only after the wrong fish have swum out.
                fishesCtrl.CleanScene(delegate () {
                    NextWord_Explain();
                });
        }
        else
        {


            // Every element has been played, so the schedule is filled with scoreList and the next
            // game starts after 2 seconds.
            if (elementIndex >= elementDatas.Count)
            {
                
                gameTopBar.SetSchedule(elementDatas.Count, scoreList);

                StartCoroutine(NextGame(2f));



            }
            else
            {
                fishHookCtrl.Up(nowFish.parent.GetComponent<RectTransform>(), delegate
                {
                    nowFish.transform.SetParent(nowFish.GetComponent<FishCtrl>().parent);
                });

                fishesCtrl.CleanScene(delegate () {

                });



                // The finished word is at elementIndex - 1 because NextElement has already
                // advanced the index. Here the next word loads without waiting for CleanScene.
                elementDatas[elementIndex - 1].score = Chivox.WordGrade;
                Debug.Log("next");
                NextElement(elementIndex);
                
            }
        }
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


    #endregion
}
