/*
 * A sorting game: words are grouped by first letter, up to two letters are picked, and every kept
 * word of those letters becomes three cards that ride down a conveyor. FixedUpdate moves belt
 * segments and released cards while aff is false; DargWord reports drops, and a card dropped on
 * the letter target named after its first letter is removed. When every card is placed, the game
 * awards points and moves on. aff pauses the belt during the explanation audio and during drags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class ConveGame : GameModule
{
    private static ConveGame _instance;
    private Transform _ConveBegin, _ConveEnd;
    private GameObject _Conves;
    private Transform _CardBegin, _CardEnd;
    private Transform _Canvas;
    public Transform _letters1, _letters2;
    private List<GameWord> _Words = new List<GameWord>();
    private List<string> _letterList = new List<string>();
    private List<string> _cardList = new List<string>();
    private Queue<GameObject> _CardsManager = new Queue<GameObject>();
    private List<GameObject> _showCard = new List<GameObject>();
    private GameObject _wordCard;
    private float _interval;
    private int CardCount;
    private bool IsClick;
    /// <summary>
    /// Looks the component up once on the object named Constants.objGameController and caches it;
    /// DargWord reaches the game through this.
    /// </summary>
    public static ConveGame instance()
    {
        if (_instance == null)
        {
            _instance = GameObject.Find(Constants.objGameController).GetComponent<ConveGame>();
        }
        return _instance;
    }

    private ConveGame() { }


    public override void Start()
    {
        // In Dictionary mode EndGame starts a scene load immediately; base.Start and StartGame
        // below still run.
        if (Director.inType == Director.InType.Class)
        {
            CreateExplainBar();
        }
        Debug.Log(Director.inType);
        if (Director.inType == Director.InType.Dictionary)
        {
            EndGame();
        }
        base.Start();
        StartGame();

  


    }

    private void FixedUpdate()
    {
        ConMove();
    }

    public override void StartGame()
    {
        // The belt stays paused until PlayEx has played the explanation; cards are created only
        // after that, and GameInit must run before CardCreate uses the card prefab and parents.
        aff = true;
        GameInit();

        if (Director.inType == Director.InType.Class)
        {
            LoadQuestion_Explain();
        }
        else
        {
            LoadQuestion();

        }
        StartCoroutine(PlayEx());
    }


    IEnumerator PlayEx()
    {
        if (soundPlayer == null)
        {
            soundPlayer = GameObject.Find(Constants.objGameController).GetComponent<AudioController>();
        }
        soundPlayer.PlaySound(gameExplain);
        yield return new WaitForSeconds(gameExplain.length);
        aff = false;
        clearBlocker.SetActive(false);
        CardCreate();
    }

    /// <summary>
    /// 加载试题
    /// </summary>
    public override void LoadQuestion()
    {
        List<string> _allWord = GetAllWords();
        for (int i = 0; i < _allWord.Count; i++)
        {
            this._Words.Add(new GameWord(_allWord[i].ToString()));
        }
        WordDispose();
    }
    /// <summary>
    /// 加载微课试题
    /// </summary>
    public override void LoadQuestion_Explain()
    {
        base.LoadQuestion_Explain();

        // Content is split on '|' and empty entries removed, stepping i back so the entry shifted
        // into place is also checked.
        List<string> _w = new List<string>(ExplainManage.explainItem.content.Split('|'));
        for (int i = 0; i < _w.Count; i++)
        {
            if (_w[i].Equals(""))
            {
                _w.RemoveAt(i);
                i--;
            }
        }
        List<string> _Wkey = GetWordList_Explain(_w);
        string Wimg;
        string Waud;
        string Wkey;
        Wimg = "";
        Waud = "";
        _Words.Clear();
        for (int i = 0; i < _Wkey.Count; i++)
        {
            Wkey = _Wkey[i];
            // Each key claims the remaining entries whose trimmed text starts with it, ignoring
            // case: a name with .mp3 becomes its audio, one with .png its image, and every claimed
            // entry is removed so later keys cannot reuse it. Example: entries cat, cat.png,
            // cat.mp3 with key cat give image cat.png and audio cat.mp3.
            for (int j = 0; j < _w.Count; j++)
            {

                if (_w[j].Trim().Length >= Wkey.Length && _w[j].Trim().Substring(0, Wkey.Length).ToLower().Equals(Wkey.ToLower()))
                {
                    if (_w[j].Contains(".mp3"))
                    {
                        Waud = _w[j].Trim();
                    }
                    else if (_w[j].Contains(".png"))
                    {
                        Wimg = _w[j].Trim();
                    }
                    _w.RemoveAt(j);
                    j--;
                }
            }

            _Words.Add(new GameWord(Wkey, Wimg, Waud));
        }
        WordDispose();
    }

    /// <summary>
    /// 处理词汇
    /// </summary>
    void WordDispose()
    {
        // Groups words by their first character, compared case-sensitively, keeping at most the
        // first two words of each; every spell must be non-empty.
        Dictionary<string, List<string>> WordContainers = new Dictionary<string, List<string>>();
        for (int i = 0; i < _Words.Count; i++)
        {
            string _letter, _word;
            _letter = _Words[i].Spell[0].ToString();
            _word = _Words[i].Spell;

            if (!WordContainers.ContainsKey(_letter))
            {
                WordContainers.Add(_letter, new List<string>());
            }

            if (WordContainers[_letter].Count < 2)
            {
                WordContainers[_letter].Add(_word);
            }
        }

        //Random Letter
        List<int> _key = new List<int>();
        // Picks two distinct group positions at random when there are at least two groups,
        // otherwise position 0; a position counts entries in the dictionary's enumeration.
        if (WordContainers.Count >= 2)
        {
            while (_key.Count != 2)
            {
                int _ran = Random.Range(0, WordContainers.Count);
                if (!_key.Contains(_ran))
                {
                    _key.Add(_ran);
                }
            }
        }
        else
        {
            _key.Add(0);
        }


        int i_letter = new int();
        i_letter = -1;
        // Selected letters go to _letterList and their words to both _cardList and the run's
        // wordList.
        foreach (KeyValuePair<string, List<string>> kv in WordContainers)
        {
            i_letter++;
            if (_key.Contains(i_letter))
            {
                _letterList.Add(kv.Key);
                string[] _w = kv.Value.ToArray();
                for (int i = 0; i < _w.Length; i++)
                {
                    _cardList.Add(_w[i]);
                    Data.runData.wordList.Add(_w[i]);
                }

            }
        }

        List<string> _r = new List<string>();

        // Each word is inserted three times at random positions, then the list is reinserted at
        // random into _cardList, so CardCount is three times the word count. Example: b with bat
        // and bag plus c with cat gives 9 cards.
        for (int i = 0; i < 3; i++)
        {
            foreach (string g in _cardList)
            {
                _r.Insert(Random.Range(0, _r.Count), g);
            }
        }

        _cardList.Clear();
        foreach (string f in _r)
        {
            _cardList.Insert(Random.Range(0, _cardList.Count), f);
        }

        CardCount = _cardList.Count;
    }
    /// <summary>
    /// 游戏数据初始化
    /// </summary>
    private void GameInit()
    {
        _ConveBegin = GameObject.Find("ConBegin").transform;
        _ConveEnd = GameObject.Find("ConEnd").transform;
        _CardBegin = GameObject.Find("CardBegin").transform;
        _CardEnd = GameObject.Find("CardEnd").transform;
        _letters1 = GameObject.Find("fox1").transform;
        _letters2 = GameObject.Find("fox2").transform;
        _wordCard = Resources.Load<GameObject>("Card");
        _Canvas = GameObject.Find("CardP").transform;
        _Conves = GameObject.Find("Conves");
        gameExplain = Resources.Load<AudioClip>("Conve_Begin");
        winClip = Resources.Load<AudioClip>("Conve_Over");
        seCorrect = Resources.Load<AudioClip>("Conve_Correct");
        seWrong = Resources.Load<AudioClip>("Conve_Wrong");

        _letters1.GetComponent<Text>().text = "";
        _letters2.GetComponent<Text>().text = "";

    }
    /// <summary>
    /// 生成单词
    /// </summary>
    private void CardCreate()
    {
        foreach (string s in _cardList)
        {
            // Each card is named by its spell: audio lookup and the drop check in DargWord rely on
            // that name. The x offset is an int in -40..39.
            GameObject go = Instantiate(_wordCard, new Vector3(_CardBegin.position.x + Random.Range(-40, 40), _CardBegin.position.y), Quaternion.identity, _Canvas);
            go.name = s;
            go.transform.GetChild(0).GetComponent<Image>().sprite = GetWordIcon(s);
            _CardsManager.Enqueue(go);
        }
        // The letter targets are named and labeled with the chosen letters; at least one letter is
        // required, and with only one the second target stays blank.
        _letters1.name = _letterList[0];
        _letters2.name = _letterList.Count > 1 ? _letterList[1] : "";
        _letters1.GetComponent<Text>().text = _letterList[0];
        _letters2.GetComponent<Text>().text = _letterList.Count > 1 ? _letterList[1] : "";
    }

    /// <summary>
    /// 获取单词音频
    /// </summary>
    /// <param name="spell"></param>
    /// <returns></returns>
    private AudioClip GetWordAudio(string spell)
    {
        // Returns the clip of the first word with exactly this spell, or null if none matches.
        AudioClip Result = null;
        for (int i = 0; i < _Words.Count; i++)
        {
            if (_Words[i].Spell.Equals(spell))
            {
                Result = _Words[i].GetAudio();
                break;
            }
        }
        return Result;
    }
    /// <summary>
    /// 获取单词图标
    /// </summary>
    /// <param name="spell"></param>
    /// <returns></returns>
    private Sprite GetWordIcon(string spell)
    {

        Sprite Result = null;
        for (int i = 0; i < _Words.Count; i++)
        {
            if (_Words[i].Spell.Equals(spell))
            {
                Result = _Words[i].GetIcon();
                break;
            }
        }
        return Result;
    }


    /// <summary>
    /// 单词下移
    /// </summary>
    private void ConMove()
    {
        // Runs once per physics step. _interval starts at 0, so the first card is released on the
        // first step and one more every 4 seconds while cards wait in the queue.
        if (!aff)
        {
            _interval -= Time.fixedDeltaTime;

            if (_interval < 0)
            {

                _interval = 4f;
                ShowCard();
            }

            // Belt segments move down one unit per step and jump back to the start once below the
            // end marker, giving a looping belt.
            for (int i = 0; i < _Conves.transform.childCount; i++)
            {
                _Conves.transform.GetChild(i).transform.Translate(Vector3.down);
                if (_Conves.transform.GetChild(i).transform.position.y < _ConveEnd.position.y)
                {
                    _Conves.transform.GetChild(i).transform.position = _ConveBegin.position;
                }
            }

            for (int i = 0; i < _showCard.Count; i++)
            {
                _showCard[i].transform.Translate(Vector3.down);
                // A card that passes the bottom unanswered returns to the queue at a fresh start
                // position, so it comes around again.
                if (_showCard[i].transform.position.y < _CardEnd.position.y)
                {
                    _CardsManager.Enqueue(_showCard[i]);
                    _showCard[i].transform.position = new Vector3(_CardBegin.position.x + Random.Range(-40, 40), _CardBegin.position.y);
                    _showCard.Remove(_showCard[i]);
                }
            }

        }
    }
    /// <summary>
    /// 加载单词
    /// </summary>
    private void ShowCard()
    {
        if (_CardsManager.Count > 0)
        {
            _showCard.Add(_CardsManager.Dequeue());
        }
    }

    /// <summary>
    /// 拖拽开始
    /// </summary>
    /// <param name="_DargCard"></param>
    public void DargBegin(GameObject _DargCard)
    {
        soundPlayer.PlaySound(GetWordAudio(_DargCard.name));
        // Pauses the belt while a card is being dragged; CorrectAnswer or WrongAnswer resumes it.
        aff = true;
    }

    /// <summary>
    /// 正确回答
    /// </summary>
    /// <param name="_obj"></param>
    public void CorrectAnswer(GameObject _obj)
    {
        soundPlayer.PlaySound(seCorrect);
        _showCard.Remove(_obj);
        _obj.SetActive(false);
        CardCount--;
        // In class mode the reward goes through AddGold and aff stays true; otherwise the score
        // gains 100, stars 5, and the next game starts after 2 seconds.
        if (CardCount <= 0)
        {
            _letters1.GetComponent<Text>().text = "";
            _letters2.GetComponent<Text>().text = "";
            if (Director.inType == Director.InType.Class)
            {
                StartCoroutine(AddGold(5, ExplainManage.explainItem.P));
                return;
            }

            soundPlayer.PlaySound(winClip);
            Data.student._starCount += 5;
            Data.runTaskData.runScore += 100;
            UpdateGold(true);
            StartCoroutine(NextGame(2));

        }
        aff = false;
    }


    /// <summary>
    /// 错误回答
    /// </summary>
    public void WrongAnswer()
    {

        soundPlayer.PlaySound(seWrong);
        // The card stays in _showCard, so after DargWord shows it again it keeps moving from where
        // it was.
        aff = false;
    }

    /// <summary>
    /// 结束游戏
    /// </summary>
    public override void EndGame()
    {
        // IsClick makes EndGame act once, so repeated calls do not load a scene twice.
        if (IsClick)
        {
            return;
        }
        IsClick = true;
        aff = true;

        Data.runTaskData.endTime = System.DateTime.Now.ToFileTimeUtc();

        // Phonics tasks that have a P study go to the phonics scene; every other case goes to the
        // result screen.
        if (TalnoRex.TKData.IsPhonics)
        {
            if (Data.runData.NowTask.Study.HasP)
            {
                SceneManager.LoadScene("PhonicsPGame");
                return;
            }
            SceneManager.LoadScene("GameResult");
        }
        else
        {
            SceneManager.LoadScene("GameResult");
        }
    }

    public override void onNextButtonClicked()
    {
        soundPlayer.PlaySound(buttonClip);
        aff = true;
        // Only Book and Dictionary modes move on; in other modes the click only plays the sound
        // and pauses the belt.
        switch (Director.inType)
        {
            case Director.InType.Book:
            case Director.InType.Dictionary:
                if (Director.runGames.Count != 0)
                {
                    Director.NextElement();
                }
                else
                {
                    EndGame();
                }
                break;
        }


    }
}
