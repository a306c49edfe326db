/*
 * Runs a spelling game in which letters appear as bubbles and the player taps them in word order.
 * StartGame fills the GameWord list either from run data or from an explanation item's
 * pipe-separated content. GameInit then finds scene objects and plays the intro, after which
 * GameJudge starts the word loop. For each word, WordSet shows it and QueUpdate builds a queue of
 * its characters plus a bubble-letter list with three random decoys; BornBubble pools and places
 * the bubbles without overlaps. BubbleClick checks each tap against the queue: a wrong tap
 * restarts the word, and emptying the queue scores it and moves on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class LetterBubble : GameModule
{

    /// <summary>
    /// _BUbbleList holds the bubbles currently shown, _RecList holds hidden pooled bubbles, and
    /// _BornList is scratch space used while placing them.
    /// </summary>
    List<GameObject> _BornList = new List<GameObject>();
    List<GameObject> _BUbbleList = new List<GameObject>();
    List<GameObject> _RecList = new List<GameObject>();
    List<GameWord> _Words = new List<GameWord>();
    /// <summary>
    /// _WordOrder holds every character of the word, including spaces and hyphens. _leterList holds
    /// one entry per bubble: the word's letters plus decoys.
    /// </summary>
    Queue<string> _WordOrder = new Queue<string>();
    List<string> _leterList = new List<string>();

    Transform _ShowWord;
    GameObject _WordIconShow;

    GameObject _bubble;
    Transform _Canvas;
    GameObject _scope;
    Bounds _ScopeBound;
    int elementIndex;
    List<ElementData> elementDatas = new List<ElementData>();
    GameWord _useword;
    bool IsClick = false;

    public override void Start()
    {
        if (Director.inType == Director.InType.Class)
        {
            CreateExplainBar();
        }
        base.Start();
        StartGame();
    }
    public override void StartGame()
    {
        if (Director.inType == Director.InType.Class)
        {
            LoadQuestion_Explain();
        }
        else
        {
            LoadQuestion();
        }
        GameInit();
    }

    public override void LoadQuestion()
    {
        base.LoadQuestion();
        elementDatas = SetRunElementList(ElementType.Word, 5, null);
        for (int i = 0; i < elementDatas.Count; i++)
        {
            _Words.Add(new GameWord(elementDatas[i].id));
        }
    }


    public override void LoadQuestion_Explain()
    {
        base.LoadQuestion_Explain();
        // Empty entries from doubled or trailing separators are removed; i-- keeps the loop from
        // skipping the entry that shifts into the removed slot.
        List<string> list = new List<string>(ExplainManage.explainItem.content.Split('|'));
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == "")
            {
                list.RemoveAt(i);
                i--;
            }
        }
        List<string> words = GetWordList_Explain(list);
        string icon = "", audio = "";
        string text;
        _Words.Clear();
        for (int i = 0; i < words.Count; i++)
        {
            text = words[i];
            int length = text.Length;
            // Consumes every entry that starts with the word (case-insensitive), storing ".mp3"
            // entries as audio and ".png" entries as the icon. For example, "cat.mp3" and
            // "cat.png" both attach to "cat".
            for (int j = 0; j < list.Count; j++)
            {
                if (list[j].Trim().Length >= length)
                {
                    if (list[j].Trim().Substring(0, length).ToLower().Equals(text.ToLower()))
                    {
                        if (list[j].Contains(".mp3"))
                        {
                            audio = list[j].Trim();
                        }
                        else if (list[j].Contains(".png"))
                        {
                            icon = list[j].Trim();
                        }
                        list.RemoveAt(j);
                        j--;
                    }
                }
            }
            _Words.Add(new GameWord(text, icon, audio));
        }
    }
    #region GameMethod
    private void GameInit()
    {
        gameExplain = Resources.Load<AudioClip>("Audio/Bubble_Begin");
        winClip = Resources.Load<AudioClip>("Audio/Bubble_Over");
        seWrong = Resources.Load<AudioClip>("Audio/Bubble_Wrong");
        _WordIconShow = GameObject.Find("WordIcon");
        _WordIconShow.SetActive(false);
        _ShowWord = GameObject.Find("Word").transform;
        _Canvas = GameObject.Find("Canvas/BG").transform;
        _bubble = Resources.Load<GameObject>("LetterBubble");
        _scope = GameObject.Find("Scope");
        // Bubbles are later placed so that they lie fully inside these bounds.
        _ScopeBound = _scope.GetComponent<BoxCollider2D>().bounds;
        StartCoroutine(PlayEx());
    }

    IEnumerator PlayEx()
    {
        if (null == soundPlayer)
            soundPlayer = GameObject.Find(Constants.objGameController).GetComponent<AudioController>();
        soundPlayer.PlaySound(gameExplain);
        yield return new WaitForSeconds(gameExplain.length);
        aff = false;
        clearBlocker.SetActive(false);
        GameJudge();
    }

    private void GameJudge()
    {
        // While words remain, the next one is shown and new bubbles are spawned. Otherwise the win
        // clip plays and the bubbles are hidden; class mode then awards gold and other modes go to
        // the next game.
        if (_Words.Count > 0)
        {
            _WordIconShow.SetActive(false);
            /*赋值单词*/
            WordSet();
            /*产生小球*/
            BornBubble();
        }
        else
        {
            soundPlayer.PlaySound(winClip);

            for (int i = 0; i < _BUbbleList.Count; i++)
            {
                _BUbbleList[i].SetActive(false);
            }
            _WordIconShow.SetActive(false);
            if (Director.inType == Director.InType.Class)
            {
                StartCoroutine(AddGold(5, ExplainManage.explainItem.P));
            }
            else
            {
                StartCoroutine(NextGame(2));
            }
        }
    }

    /// <summary>
    /// 初评加载
    /// </summary>
    private void WordSet()
    {
        // For example, with 5 elements and 4 words left, the index is 1. In class mode
        // elementDatas stays empty, so the element step is skipped.
        elementIndex = elementDatas.Count - _Words.Count;
        if (Director.inType != Director.InType.Class)
            NextElement(elementIndex);
        _useword = _Words[0];
        _ShowWord.GetComponent<Text>().text = _useword.Spell;
        _ShowWord.name = _useword.Spell;
        QueUpdate(_useword.Spell);
        soundPlayer.PlaySound(_useword.GetAudio());
        _WordIconShow.transform.GetComponent<Image>().sprite = _useword.GetIcon();
        // The word is removed only after it has been loaded, and _useword keeps it for the
        // correct-answer step.
        _Words.RemoveAt(0);
    }

    /// <summary>
    /// 队列更新
    /// </summary>
    /// <param name="word"></param>
    private void QueUpdate(string word)
    {
        _WordOrder.Clear();
        _leterList.Clear();
        string la;
        for (int i = 0; i < word.Length; i++)
        {
            la = word[i].ToString();
            // Spaces and hyphens get no bubble; BubbleClick writes them into the answer
            // automatically.
            if (la != " " && la != "-")
            {
                _leterList.Add(la);
            }
            _WordOrder.Enqueue(la);
        }
        /*添加随机数*/
        for (int i = 0; i < 3; i++)
        {
            // Character codes 97 up to 121 (the upper bound is excluded) give decoys from 'a' to
            // 'y'. A decoy can duplicate one of the word's letters.
            la = ((char)UnityEngine.Random.Range(97, 122)).ToString();
            _leterList.Add(la);
        }
    }

    /// <summary>
    /// 产生小球
    /// </summary>
	private void BornBubble()
    {
        BornBubbleNum(_leterList.Count);
        BubbleLoad();
        // Clears the spelled-so-far text for the new round.
        _ShowWord.GetChild(0).transform.GetComponent<Text>().text = null;
    }

    /// <summary>
    /// 产生气泡的个数
    /// </summary>
    /// <param name="num"></param>
    private void BornBubbleNum(int num)
    {
        // Every shown bubble is hidden and returned to the pool before reuse.
        if (_BUbbleList.Count != 0)
        {
            for (int i = 0; i < _BUbbleList.Count; i++)
            {
                _BUbbleList[i].SetActive(false);
            }
            foreach (var bubble in _BUbbleList)
            {
                bubble.SetActive(false);
                _RecList.Add(bubble);
            }
            _BUbbleList.Clear();
        }
        if (_RecList.Count < num)
        {
            // Only the shortfall is instantiated, and each click listener captures its own bubble.
            int temp = num - _RecList.Count;
            for (int i = 0; i < temp; i++)
            {
                GameObject bubble = Instantiate(_bubble, _Canvas);
                bubble.GetComponent<Button>().onClick.AddListener(() => BubbleClick(bubble));
                _RecList.Add(bubble);
            }
        }
        for (int i = 0; i < num; i++)
        {
            _BornList.Add(_RecList[0]);
            _RecList.RemoveAt(0);
        }
        for (int i = 0; i < _BornList.Count; i++)
        {
            _BornList[i].SetActive(true);

            // The position is rerolled until the bubble overlaps none of those already placed.
            // Inset by the bubble's extents keeps it inside the scope.
            do
            {
                Bounds _baseBound = _BornList[i].transform.GetComponent<BoxCollider2D>().bounds;
                float _moveX = UnityEngine.Random.Range(_ScopeBound.min.x + _baseBound.extents.x, _ScopeBound.max.x - _baseBound.extents.x);
                float _moveY = UnityEngine.Random.Range(_ScopeBound.min.y + _baseBound.extents.y, _ScopeBound.max.y - _baseBound.extents.y);
                _BornList[i].transform.position = new Vector3(_moveX, _moveY, 0);
            }
            while (IsIntersects(_BornList[i]));
            _BUbbleList.Add(_BornList[i]);
        }
        _BornList.Clear();
    }

    /// <summary>
    /// 判断是否相交
    /// </summary>
    /// <returns></returns>
    private bool IsIntersects(GameObject cur)
    {
        if (_BUbbleList.Count > 0)
        {
            foreach (var bubble in _BUbbleList)
            {
                if (bubble != cur)
                {
                    Bounds _bubbleBounds = bubble.GetComponent<SpriteRenderer>().bounds;
                    // The overlap test uses each sprite's centre with the collider's size.
                    _bubbleBounds.extents = bubble.GetComponent<BoxCollider2D>().bounds.extents;
                    Bounds _curBound = cur.GetComponent<SpriteRenderer>().bounds;
                    _curBound.extents = cur.GetComponent<BoxCollider2D>().bounds.extents;

                    if (_bubbleBounds.Intersects(_curBound))
                    {
                        return true;
                    }
                }

            }
        }

        return false;
    }


    /// <summary>
    /// 小球负值
    /// </summary>
    private void BubbleLoad()
    {
        for (int i = 0; i < _BUbbleList.Count; i++)
        {
            // Bubble i gets letter i. The bubble's name serves as its answer in BubbleClick and as
            // its sound lookup key.
            _BUbbleList[i].name = _leterList[i];
            _BUbbleList[i].transform.GetComponent<Image>().sprite = Resources.Load<Sprite>("Letter/" + _leterList[i]) as Sprite;
        }
    }


    #endregion
    #region 答题
    public IEnumerator OnCorrectAnswer()
    {
        yield return new WaitForSeconds(1);
        _WordIconShow.SetActive(true);
        soundPlayer.PlaySound(_useword.GetAudio());
        Data.student._starCount += 1;
        Data.runTaskData.runScore += 20;
        UpdateGold(true);
        // Records the completed word in the run's word list.
        Data.runData.wordList.Add(_ShowWord.name);
        yield return new WaitForSeconds(3);
        GameJudge();
    }
    #endregion
    public override void onWrongAnswer()
    {
        soundPlayer.PlaySound(seWrong);
        // Rebuilds the queue from the current word and respawns all bubbles at new positions, so
        // the spelling restarts from the first letter.
        QueUpdate(_ShowWord.name);
        BornBubble();
    }

    private void BubbleClick(GameObject button)
    {
        // A space or hyphen is written out automatically, and the next queued letter becomes the
        // one the tap is checked against.
        string ss = _WordOrder.Dequeue();
        if (ss == " ")
        {
            _ShowWord.GetChild(0).transform.GetComponent<Text>().text += " ";
            ss = _WordOrder.Dequeue();
        }
        else if (ss == "-")
        {
            _ShowWord.GetChild(0).transform.GetComponent<Text>().text += "-";
            ss = _WordOrder.Dequeue();
        }
        // Plays the tapped letter's sound from Resources/Audio/ before judging the tap.
        soundPlayer.PlaySound(FindClip(button.name));
        if (button.name == ss)
        {
            _ShowWord.GetChild(0).transform.GetComponent<Text>().text += button.name;
            button.SetActive(false);
            // The queue empties only after the word's last character has been matched.
            if (_WordOrder.Count == 0)
            {
                StartCoroutine(OnCorrectAnswer());
            }
        }
        else
        {
            onWrongAnswer();
        }
    }

    public AudioClip FindClip(string _name)
    {

        AudioClip clip;
        clip = Resources.Load<AudioClip>("Audio/" + _name);
        return clip;
    }
    #region ButtonEvent


    public override void onNextButtonClicked()
    {
        soundPlayer.PlaySound(buttonClip);
        aff = true;
        // Next advances or ends the game only in Book and Dictionary modes.
        if (Director.inType == Director.InType.Book || Director.inType == Director.InType.Dictionary)
        {
            /*下一个*/
            if (Director.runGames.Count != 0)
            {
                Director.NextElement();
            }
            else
            {
                EndGame();
            }
        }

    }


    public override void EndGame()
    {
        // IsClick ensures the end-of-game steps run only once.
        if (IsClick) return;
        IsClick = true;
        Data.runTaskData.endTime = DateTime.Now.ToFileTimeUtc();

        // A phonics run whose task has a P part loads the PhonicsPGame scene; every other run goes
        // to GameResult.
        if (TalnoRex.TKData.IsPhonics)
        {
            if (Data.runData.NowTask.Study.HasP)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("PhonicsPGame");
                return;
            }
        }
        SceneManager.LoadScene("GameResult");
    }
    #endregion
}
