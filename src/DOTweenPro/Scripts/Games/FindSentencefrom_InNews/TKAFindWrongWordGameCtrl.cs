/*
 * Runs a sentence game. In each full group of words, one letter of one word is altered and tagged
 * in the text's link ids, and the player then reads the sentence aloud for scoring. For each
 * sentence, Init resets state and SetContent builds TextMeshPro link markup for the text selector.
 * The panel then slides in and Update plays the sentence once. ReadyRecord arms the record button,
 * Callback scores the reading or asks for a retry, and NextElement slides the panel out and either
 * advances or ends the game.
 */
using static FenraRa.AiEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.UI;
using static SentenceData;

public class TKAFindWrongWordGameCtrl : GameModule
{
    int elementIndex;
    ElementData elementData;
    List<ElementData> elementDatas = new List<ElementData>();

    SentenceObj sentenceObj;
    List<SentenceObj> sentenceObjs = new List<SentenceObj>();

    int correctCount = 0;
    public StarGroupCtrl starGroupCtrl;
    public Button playButton;
    public GameObject recordMaskObj;
    /// <summary>
    /// Set when a recording starts so that repeated clicks are ignored. Init and a rejected attempt
    /// in Callback clear it.
    /// </summary>
    bool isRecord = false;

    /// <summary>
    /// The slide-in callback in Init sets this flag and Update consumes it, so the sentence audio
    /// plays once after the panel arrives.
    /// </summary>
    bool isPlaySentence=false;

    /// <summary>
    /// Planted wrong words for the current sentence. The key is the word's index in the whole
    /// sentence and the value is the original word without its edge punctuation.
    /// </summary>
    Dictionary<int, string> wrongWordsDic = new Dictionary<int, string>();

    public Transform contentPanel;
    public Transform outPanel;
    public Transform inPanel;

    public List<Sprite> BGSprites = new List<Sprite>();

    public Sprite contentSpriteS;
    public Sprite contentSpriteB;
    public Image BG;

    public AudioClip goInCLip;
    public AudioClip goOutClip;
    public AudioClip openDoorClip;

    public GameObject tryAgainObj;

    static TKAFindWrongWordGameCtrl instance;
    public static TKAFindWrongWordGameCtrl Instance
    {
        get => instance;
        set => instance = value;
    }

    private void OnEnable()
    {
        Instance = this;
    }
    public void SetStartGame(bool b)
    {
        isStartGame = b;
    }

    public override void Start()
    {
        // Order: open purdahCtrl, play the explanation (its flag is !Data.isPlayed), then run
        // base.Start and StartGame and clear the title.
        purdahCtrl.Open(()=> { StartCoroutine(PlayGameExplain(!Data.isPlayed,()=> { base.Start(); StartGame();gameTopBar.SetTitle(""); })); });
    }

    public override void Update()
    {
        base.Update();
        if (isStartGame)
        {
            // Does nothing until isStartGame is set, so a slide-in that ends before the game
            // starts leaves the flag pending.
            if (isPlaySentence)
            {
                soundPlayer.PlaySentenceAudio(sentenceObj.id);
                recordMaskObj.GetComponent<Image>().enabled = false;
                isPlaySentence = false;
            }
        }
    }

    public override void StartGame()
    {
        base.StartGame();

        // Must be set before LoadQuestion, because SetContent reads CountPerGroup when it splits
        // the first sentence.
        OBTENORSentenceGameManager.CountPerGroup = 8;

        LoadQuestion();

        BG.sprite = BGSprites[0];

        OBTENORSentenceGameManager.action = ReadyRecord;

        tryAgainObj.SetActive(false);
    }

    public override void LoadQuestion()
    {
        base.LoadQuestion();

        elementDatas = SetRunElementList(ElementType.Sentence, 5);
        sentenceObjs = GetSentenceDataList(elementDatas);

        gameTopBar.InitSchedule(elementDatas.Count);

        NextElement(elementIndex);
    }

    public override void Callback()
    {
        base.Callback();


        // afg counts scored attempts on this sentence, and Init resets it. A grade under 20 on the
        // first or second attempt shows the retry prompt and clears isRecord so the record button
        // works again. On the third attempt the result is accepted whatever the grade: grades of
        // 12, 15 and 9 give retry, retry, accept.
        afg++;

        if (Chivox.WordGrade<20&&afg< 3)
        {
            tryAgainObj.SetActive(true);
            AudioController.Instance?.PlaySound(Resources.Load<AudioClip>("Audio/please try again"));
            isRecord = false;
            return;

        }

        starGroupCtrl.gameObject.SetActive(true);
        // Stars, run score and the sentence record change only for an accepted attempt. A sentence
        // is added to sentenceDict only once.
        Data.student._starCount += starGroupCtrl.StarsCtrl(Chivox.WordGrade);
        Data.runTaskData.runScore += Chivox.WordGrade;

        if (!Data.runData.sentenceDict.ContainsKey(sentenceObj.id))
        {
            Data.runData.sentenceDict.Add(sentenceObj.id, sentenceObj);
        }

        UpdateGold();
        if (element != null)
        {
            element.score = Chivox.WordGrade;
        }
        if (elementData != null)
        {
            elementData.score = Chivox.WordGrade;
        }

        recordMaskObj.GetComponent<Image>().enabled = true;

        if (elementIndex < scoreList.Count)
        {
            scoreList[elementIndex] = Chivox.WordGrade;
        }
        else
        {
            scoreList.Add(Chivox.WordGrade);
        }

        // The sentence audio replays after scoring, and the next sentence starts only when that
        // audio ends.
        StartCoroutine(PlaySentenceAudio(0, () => {StartCoroutine(NextElement());}));
    }

    IEnumerator NextElement()
    {
        yield return new WaitForSeconds(0.1f);

        // elementIndex already points past the sentence just finished, so with 5 sentences it
        // reaches 5 after the last one and the game ends.
        if (elementIndex>= elementDatas.Count)
        {
            soundPlayer.PlaySound(goOutClip);
            OBTENORSentenceGameManager.MoveTF(contentPanel, outPanel,()=> {

                soundPlayer.PlaySound(openDoorClip);
                // Next(1, Count - 1) gives an index from 1 to Count - 2, so it never picks the
                // starting background at index 0.
                int index = new System.Random().Next(1, BGSprites.Count - 1);
                BG.sprite = BGSprites[index];

                gameTopBar.SetSchedule(elementDatas.Count, scoreList);
                StartCoroutine(NextGame(4));

            });
        }
        else
        {
            soundPlayer.PlaySound(goOutClip);
            OBTENORSentenceGameManager.MoveTF(contentPanel, outPanel, () => {

                NextElement(elementIndex);
            });
        }
    }

    protected override void NextElement(int num)
    {
        // Init loads the sentence at the current elementIndex, and the index is advanced only
        // afterwards. num is only passed to the base method.
        base.NextElement(num);       
        Init();
        elementIndex++;

    }

    private void Init()
    {
        afg = 0;
        recordMaskObj.GetComponent<Image>().enabled =true;
        isRecord = false;
        playButton.gameObject.SetActive(true);
        starGroupCtrl.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(false);
        elementData = elementDatas[elementIndex];
        sentenceObj = sentenceObjs[elementIndex];

        // Listeners are cleared first so that the play button holds a single handler for each
        // sentence.
        playButton.onClick.RemoveAllListeners();
        playButton.onClick.AddListener(()=> { StartCoroutine(PlaySentenceAudio()); });

        SetContent();

        soundPlayer.PlaySound(goInCLip);
        OBTENORSentenceGameManager.MoveTF(contentPanel, inPanel, () => {
                isPlaySentence = true;        
        });
    }

    public void ReadyRecord()
    {
        // Listeners on the shared record button are replaced, so only this sentence's handler
        // runs. The isRecord guard lets only one recording start per attempt.
        CoreEngine.Get.voiceModule.isClick = false;

        Chivox.SentenceID = sentenceObj.id;
        Chivox.SentText = sentenceObj.sentence;

        CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().onClick.RemoveAllListeners();
        CoreEngine.Get.voiceModule.recordButton.GetComponent<Button>().onClick.AddListener(

            () => {
                if (!isRecord)
                {
                    CoreEngine.Get.voiceModule.onRecordButtonClicked(RecordType.SENTENCE);
                    isRecord = true;
                    tryAgainObj.SetActive(false);
                }
            });
        playButton.gameObject.SetActive(false);
    }

    IEnumerator PlaySentenceAudio(float t=0,System.Action action=null)
    {
        // If no clip is found, only the extra delay t is waited before action runs.
        AudioClip tempS = Tools.LoadAudio(sentenceObj.id,"sentence");
        if (tempS!=null)
        {
            soundPlayer.PlaySound(tempS);
            yield return new WaitForSeconds(tempS.length);
        }

        yield return new WaitForSeconds(t);
        action?.Invoke();
    }

    void SetContent()
    {
        wrongWordsDic.Clear();
        Debug.Log("[sentence]-->"+sentenceObj.sentence);
        string[] words = sentenceObj.sentence.Split(' ');

        // Sentences of 25 or more words get the large content sprite and shorter ones get the
        // small one. Each is resized to its native size.
        if (words.Length>= 25)
        {
            contentPanel.GetComponent<Image>().sprite = contentSpriteB;
            contentPanel.GetComponent<Image>().SetNativeSize();
        }
        else
        {
            contentPanel.GetComponent<Image>().sprite = contentSpriteS;
            contentPanel.GetComponent<Image>().SetNativeSize();
        }

        List<List<string>> wrongWords = GetSentenceGroup(words);

        string tempS ="";
        int si = 0;
        // si is the number of words in the earlier groups, so si + j is the word's index in the
        // whole sentence and matches the keys GetWordGroup stored. With groups of 8, 8 and 3, word
        // j = 2 of the second group has index 10.
        for (int i = 0; i < wrongWords.Count; i++)
        {
            si = 0;
            for (int k = 0; k < i; k++)
            {
                si += wrongWords[k].Count;
            }

            for (int j = 0; j < wrongWords[i].Count; j++)
            {
                string tempS1 = wrongWords[i][j];
                string tempS2 = tempS1[0].ToString();
                string tempS3 = tempS1[tempS1.Length - 1].ToString();

                // A first or last character outside Constants.alphabet is cut off and written
                // outside the link, so only the word itself sits inside the link.
                if (Constants.alphabet.Contains(tempS2.ToUpper()))
                {
                    tempS2 = "";
                }
                else
                {
                    tempS1 = tempS1.Remove(0, 1);
                } 

                if (Constants.alphabet.Contains(tempS3.ToUpper()))
                {
                    tempS3 = "";
                }
                else
                {
                    tempS1 = tempS1.Remove(tempS1.Length-1, 1);
                }

                string tempS4 = "";
                // Planted words get the link id index_0_0_original, which carries the original
                // spelling. All other words get index_1_0_word. In both cases the link text shows
                // the spelling from the group list.
                if (wrongWordsDic.TryGetValue(si + j, out tempS4)) {
                    Debug.Log("[wrong]-->" + tempS2 + "<link=\"" + (si + j).ToString() + "_0_0_" + tempS4 + "\">" + tempS1 + "</link>" + tempS3 + " ");
                    tempS += tempS2 + "<link=\"" + (si + j).ToString() + "_0_0_" + tempS4 + "\">" + tempS1 + "</link>" + tempS3 + " ";
                }
                else
                {
                    tempS += tempS2 + "<link=\"" + (si + j).ToString() + "_1_0_" + tempS1 + "\">" + tempS1 + "</link>" + tempS3 + " ";
                }
            }
        }

        // Both counters start at the number of planted words, which is one for each group that
        // went through GetWordGroup.
        OBTENORSentenceGameManager.allCount = OBTENORSentenceGameManager.residueCount = wrongWordsDic.Count;

        TKAFindWrongWord_TextSelector_TMP_TextSelector.Instance.Init(tempS);
    }

    List<List<string>> GetSentenceGroup(string[] words)
    {
        List<List<string>> rs = new List<List<string>>();

        // A sentence of up to CountPerGroup words forms one group. A longer sentence is cut into
        // full groups of CountPerGroup words, each processed with si as its start offset, and the
        // leftover words form a last group that is added unchanged. For example, 19 words with 8
        // per group give groups of 8, 8 and 3, with planted words only in the first two.
        if (words.Length<= OBTENORSentenceGameManager.CountPerGroup)
        {
            rs.Add(GetWordGroup(words));
        }
        else
        {

           List<string> tempSL = new List<string>();
            int i = 0;
            int k = 0;
            for (i = 0; i < words.Length / OBTENORSentenceGameManager.CountPerGroup; i++)
            {
                tempSL.Clear();
                int si = OBTENORSentenceGameManager.CountPerGroup * (i + 0);
                for (k = si; k < si + OBTENORSentenceGameManager.CountPerGroup; k++)
                {
                    Debug.Log(words[k]);
                    tempSL.Add(words[k]);
                }
                rs.Add(GetWordGroup(tempSL.ToArray(), si));
            }

            tempSL.Clear();
            for (int j = k; j < words.Length; j++)
            {
                Debug.Log(words[j]);
                tempSL.Add(words[j]);
            }

            rs.Add(tempSL);
        }

        return rs;
    }

    /// <summary>
    /// Candidates are words whose core, after a non-letter first or last character is dropped, has
    /// 4 or more characters. One candidate is chosen at random. GetWrongWord alters its core, the
    /// edge characters are put back, and the result is written into the given array and recorded in
    /// wrongWordsDic under w.Key + si. If there is no candidate, a random word from the group is
    /// altered instead.
    /// </summary>
    List<string> GetWordGroup(string[] wordArray,int si=0)
    {
        string[] words = wordArray;
        Dictionary<int,string> wordDic = new Dictionary<int, string>();

        for (int i = 0; i < words.Length; i++)
        {
            string tempS = words[i];
            string tempS1 = words[i][0].ToString();
            string tempS2 = words[i][words[i].Length-1].ToString();
            if (!Constants.alphabet.Contains(tempS1.ToUpper()))
            {
                tempS = tempS.Remove(0, 1);
            }
            else tempS1 = "";

            if (!Constants.alphabet.Contains(tempS2.ToUpper()))
            {
                tempS = tempS.Remove(tempS.Length - 1, 1);
            }
            else tempS2 = "";

            if (tempS.Length>=4)
            {
                wordDic.Add(i, words[i]);
            }
        }


        if (wordDic.Count!=0)
        {
            int index = UnityEngine.Random.Range(0, wordDic.Count-1);

            int j = 0;
            foreach (var w in wordDic)
            {
                if (j==index)
                {
                    string tempS = w.Value;
                    string tempS1 = w.Value[0].ToString();
                    string tempS2 = w.Value[w.Value.Length - 1].ToString();

                    if (Constants.alphabet.Contains(tempS1.ToUpper()))
                    {
                        tempS1 = "";
                    }
                    else tempS = tempS.Remove(0, 1);

                    if (Constants.alphabet.Contains(tempS2.ToUpper()))
                    {
                        tempS2 = "";
                    }
                    else tempS = tempS.Remove(tempS.Length - 1);

                    words[w.Key] = tempS1 + GetWrongWord(tempS) + tempS2;

                    Debug.Log("[word index]-->"+(w.Key + si).ToString()+"    "+tempS);
                    wrongWordsDic.Add( w.Key+si, tempS);
                    break;

                }

                j++;
            }

        }
        else
        {
            int index = UnityEngine.Random.Range(0, words.Length-1);

            string tempS = words[index];
            string tempS1 = words[index][0].ToString();
            string tempS2 = words[index][words[index].Length - 1].ToString();

            if (Constants.alphabet.Contains(tempS1.ToUpper()))
            {
                tempS1 = "";
            }
            else tempS = tempS.Remove(0, 1);

            if (Constants.alphabet.Contains(tempS2.ToUpper()))
            {
                tempS2 = "";
            }
            else tempS = tempS.Remove(tempS.Length - 1);


            words[index] = tempS1 + GetWrongWord(tempS) + tempS2;

            Debug.Log("[word index]-->" + (index + si).ToString() + "    " + tempS);
            wrongWordsDic.Add(index + si, tempS);
        }

        return new List<string>(words);
    }

    /// <summary>
    /// Picks a random position wi. If the character there is an alphabet letter in either case, it
    /// is replaced from adeList, the alphabet without that letter, keeping the original case.
    /// Otherwise the next position is tried the same way. The characters are then joined into the
    /// result.
    /// </summary>
    public string GetWrongWord(string w)
    {
        string rs = "";

        char[] chars1 = w.ToCharArray();
        int wi = UnityEngine.Random.Range(0, chars1.Length-1);

        List<string> adeList = new List<string>();
        List<string> adeList1 = new List<string>();

        foreach (var item in Constants.alphabet)
        {
            if (item.ToLower()!=chars1[wi].ToString().ToLower())
            {
                adeList.Add(item);
            }
            adeList1.Add(item.ToLower());
        }

        if (Constants.alphabet.Contains(chars1[wi].ToString()))
        {
            chars1[wi] = char.Parse(adeList[wi]);
        }
        else if (adeList1.Contains(chars1[wi].ToString()))
        {
            chars1[wi] = char.Parse(adeList[wi].ToLower());
        }
        else
        {
            wi += 1;
            if (wi>w.Length)
            {
                wi = 0;
            }

            if (Constants.alphabet.Contains(chars1[wi].ToString()))
            {
                chars1[wi] = char.Parse(adeList[wi]);
            }
            else if (adeList1.Contains(chars1[wi].ToString()))
            {
                chars1[wi] = char.Parse(adeList[wi].ToLower());
            }
        }


        for (int i = 0; i < chars1.Length; i++)
        {
            rs += chars1[i].ToString();
        }

        return rs;
    }
}
