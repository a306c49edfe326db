/*
 * Runs a sentence-spelling round. It loads five sentence elements, or in class mode one sentence
 * parsed from the explain item, scatters the sentence's words onto randomly chosen node slots
 * through MonsterCtrl, and plays the sentence audio. Once every word is placed in order,
 * MSGameSentenceCtrl calls ReadyRecord, which arms the voice module's record button. The graded
 * result arrives in Callback, which either asks for a retry or awards stars and advances.
 * NextElement(int) increments elementIndex after Init has read it, so during play the index points
 * one past the sentence on screen.
 */
using static FenraRa.AiEngine;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MSGameCtrl1 : GameModule
{
    private List<ElementData> elementDatas = new List<ElementData>();
    private List<SentenceData.SentenceObj> sentenceObjs = new List<SentenceData.SentenceObj>();
    private int elementIndex = 0;
    private ElementData elementData;
    private SentenceData.SentenceObj sentenceObj;
    public MSGameSentenceCtrl msGameSentenceCtrl;
    public StarGroupCtrl starGroupCtrl;
    public Button playButton;
    public List<Transform> nodes = new List<Transform>();
    public MonsterCtrl monsterCtrl;
    private List<int> randomIndex = new List<int>();
    private List<Transform> randomNodes = new List<Transform>();
    private bool isPlaySound = false;
    private bool isRecord = false;
    public GameObject tryAgainObj;

    // Start is called before the first frame update
    public override void Start()
    {
        // In class mode the explain bar is created before the curtain opens.
        if (Director.inType == Director.InType.Class)
        {
            CreateExplainBar();
        }
        // base.Start and StartGame run only after the curtain has opened and the explanation
        // coroutine has finished. The coroutine's first argument is !Data.isPlayed.
        purdahCtrl?.Open(() =>
        {
            StartCoroutine(PlayGameExplain(!Data.isPlayed, delegate
            {
                base.Start();
                StartGame();
                gameTopBar.SetTitle("");
            }));
        });

        
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
        if (isStartGame)
        {
            // isPlaySound works as a one-shot trigger and is cleared in the same frame. The
            // sentence audio therefore starts once per loaded sentence, and the monster runs
            // forward 1 second after the clip ends.
            if (isPlaySound)
            {
                StartCoroutine(PlaySentenceAudio(1f, delegate
                {
                    monsterCtrl.RunForward();
                }));
                isPlaySound = false;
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
    }

    public override void LoadQuestion()
    {
        base.LoadQuestion();

        // Requests 5 sentence elements. The schedule below is sized from the count actually
        // returned, not from the 5 requested.
        elementDatas = SetRunElementList(ElementType.Sentence, 5, null);
        sentenceObjs = GetSentenceDataList(elementDatas);

        gameTopBar.InitSchedule(elementDatas.Count);
        NextElement(elementIndex);
    }

    public override void LoadQuestion_Explain()
    {
        base.LoadQuestion_Explain();
        string[] temp = ExplainManage.explainItem.content.Split(new char[]{ '|' });
        sentenceObj = new SentenceData.SentenceObj
        {
            id = temp.Length > 1 ? temp[1].Replace(".mp3", "").Trim() : "",
            sentence = temp.Length > 0 ? temp[0].Trim() : ExplainManage.explainItem.content
        };

        tryAgainObj.SetActive(false);
        // afg counts recording attempts for the current sentence. Callback allows a retry only
        // while afg is below 3.
        afg = 0;
        // The nodes are shuffled before indices are drawn, so the same indices map to different
        // slots for each sentence.
        nodes = Tools.GetRandomList(nodes);
        isRecord = false;
        playButton.gameObject.SetActive(true);
        starGroupCtrl.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(false);

        // Listeners are cleared first so that repeated loads do not stack replay handlers on the
        // button.
        playButton.onClick.RemoveAllListeners();
        playButton.onClick.AddListener(delegate
        {
            StartCoroutine(PlaySentenceAudio(0));
        });

        string[] m = GetStringArray(sentenceObj.sentence);
        msGameSentenceCtrl.Init(sentenceObj.sentence);
        // 取与句子相同数量的随机坑位
        randomIndex = Tools.CreateRandom(m.Length, nodes.Count - 1);
        randomNodes = GetRandomNode(randomIndex);
        monsterCtrl.Init(randomNodes);
        isPlaySound = true;
    }

    public void Init()
    {
        tryAgainObj.SetActive(false);

        afg = 0;
        nodes = Tools.GetRandomList(nodes);
        isRecord = false;
        playButton.gameObject.SetActive(true);
        starGroupCtrl.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(false);

        Debug.Log("Index:" + elementIndex);
        Debug.Log("Index:" + elementDatas.Count);
        Debug.Log("Index:" + sentenceObjs.Count);
        // This reads the sentence at elementIndex before NextElement(int) increments it. The
        // caller must ensure the index is below the count, or the lookup throws.
        elementData = elementDatas[elementIndex];
        sentenceObj = sentenceObjs[elementIndex];

        playButton.onClick.RemoveAllListeners();
        playButton.onClick.AddListener(delegate
        {
            StartCoroutine(PlaySentenceAudio(0));
        });


        string[] m = GetStringArray(sentenceObj.sentence);
        Debug.Log("Index:" + m.Length);
        msGameSentenceCtrl.Init(sentenceObj.sentence);
        // 取与句子相同数量的随机坑位
        randomIndex = Tools.CreateRandom(m.Length, nodes.Count - 1);
        randomNodes = GetRandomNode(randomIndex);
        monsterCtrl.Init(randomNodes);
        isPlaySound = true;
    }

    /// <summary>
    /// Maps each index to the entry at that position in the shuffled nodes list, keeping the order
    /// of indexs. An index outside nodes throws.
    /// </summary>
    public List<Transform> GetRandomNode(List<int> indexs)
    {
        List<Transform> temp = new List<Transform>();
        foreach(int n in indexs)
        {
            temp.Add(nodes[n]);
        }
        return temp;
    }

    protected override void NextElement(int num)
    {
        base.NextElement(num);
        // Init must run before the increment because it reads the lists at elementIndex.
        Init();
        elementIndex++;
    }

    /// <summary>
    /// Returns null for a null input. Splitting on single spaces means doubled spaces produce empty
    /// entries, and those entries still count toward the number of slots.
    /// </summary>
    public string[] GetStringArray(string str)
    {
        string[] st = null;
        if (str != null)
        {
            st = str.Split(' ');
        }
        return st;
    }


    /// <summary>
    /// Called once every word has been placed. It hands the sentence id and text to Chivox for
    /// grading and rewires the shared record button. The isRecord guard ignores further clicks
    /// until Callback resets it after a failed attempt. The sentence audio plays in full before
    /// recording begins, and the play button is hidden.
    /// </summary>
    public void ReadyRecord()
    {
        CoreEngine.Get.voiceModule.isClick = false;
        Chivox.SentenceID = sentenceObj.id;
        Chivox.SentText = sentenceObj.sentence;
        CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().onClick.RemoveAllListeners();
        CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().onClick.AddListener(delegate
        {
            if (!isRecord)
            {
                tryAgainObj.SetActive(false);
                StartCoroutine(PlaySentenceAudio(0, delegate
                {
                    CoreEngine.Get.voiceModule.onRecordButtonClicked(RecordType.SENTENCE);
                }));
                
                isRecord = true;
            }
        });
        playButton.gameObject.SetActive(false);
    }

    public override void onNextButtonClicked()
    {
        base.onNextButtonClicked();
    }

    /// <summary>
    /// Runs after a recording has been graded. While WordGrade is below 20 and afg is below 3, it
    /// shows the retry prompt and re-enables recording. On the third attempt the grade is accepted
    /// whatever it is. For example, grades of 10, 15 and 12 give a retry, a retry, and then a score
    /// of 12.
    /// </summary>
    public override void Callback()
    {
        base.Callback();
        starGroupCtrl.gameObject.SetActive(true);
        afg++;
        if (Chivox.WordGrade < 20 && afg < 3)
        {
            starGroupCtrl.gameObject.SetActive(false);
            tryAgainObj.SetActive(true);
            AudioController.Instance?.PlaySound(Resources.Load<AudioClip>("Audio/please try again"));
            isRecord = false;
            return;
        }
        int starNum = starGroupCtrl.StarsCtrl((int)Chivox.WordGrade, true);
        // In class mode the grade is added to the run score and to the task element's record, and
        // gold is added. No NextElement coroutine is started on this path.
        if (Director.inType == Director.InType.Class)
        {
            Data.runTaskData.runScore += (int)Chivox.WordGrade;
            ElementData ed = Data.runTaskData.ElementData(sentenceObj.id, ElementType.Sentence);
            ed.score = (int)Chivox.WordGrade;
            StartCoroutine(AddGold(starNum, ExplainManage.explainItem.P));
        }
        else
        {
            Data.student._starCount += starNum;
            Data.runTaskData.runScore += (int)Chivox.WordGrade;
            // The sentence is stored in sentenceDict once per id; repeated ids are skipped.
            if (!Data.runData.sentenceDict.ContainsKey(sentenceObj.id))
            {
                Data.runData.sentenceDict.Add(sentenceObj.id, sentenceObj);
            }
            UpdateGold(true);
            if (element != null)
            {
                element.score = Chivox.WordGrade;
            }
            if (elementData != null)
            {
                elementData.score = Chivox.WordGrade;
            }
            // Overwrites the entry at elementIndex if that slot already exists; otherwise the
            // grade is appended.
            if (elementIndex < scoreList.Count)
            {
                scoreList[elementIndex] = Chivox.WordGrade;
            }
            else
            {
                scoreList.Add(Chivox.WordGrade);
            }
            // Replays the sentence, after which the NextElement coroutine waits 2 seconds before
            // advancing.
            StartCoroutine(PlaySentenceAudio(0, delegate
            {
                StartCoroutine(NextElement());
            }));
        }



    }

    IEnumerator NextElement()
    {
        yield return new WaitForSeconds(2);
        // Because elementIndex already points past the finished sentence, reaching Count means
        // every sentence is done. In that case the schedule is filled from scoreList and the next
        // game starts; otherwise the old words are destroyed and the next sentence loads.
        if (elementIndex >= elementDatas.Count)
        {
            gameTopBar.SetSchedule(elementDatas.Count, scoreList);
            StartCoroutine(NextGame(2));
        }
        else
        {
            msGameSentenceCtrl.RemoveContent();
            NextElement(elementIndex);
        }
    }

    /// <summary>
    /// Plays the clip for the current sentenceObj id and waits for its length, then waits t more
    /// seconds before calling action. If no clip loads, only the t delay applies.
    /// </summary>
    IEnumerator PlaySentenceAudio(float t, Action action = null)
    {
        AudioClip clip = Tools.LoadAudio(sentenceObj.id, "sentence");
        if(clip != null)
        {
            soundPlayer.PlaySound(clip);
            yield return new WaitForSeconds(clip.length);
        }
        yield return new WaitForSeconds(t);
        action?.Invoke();
    }
}
