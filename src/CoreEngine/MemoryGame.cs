/*
 * Runs a memory-sequence game. A layout of four or eight picture cards is filled with randomly
 * chosen words, a hidden order of three or five of those cards is flashed with their audio, and
 * the player must tap the cards back in the same order. Words come from GetAllWords or, in Class
 * mode, from the '|'-separated explain string. After the intro clip, CardSelect builds the cards
 * and CardPlay fixes the order; pressing Continue starts AnswerPlay, which plays the order and
 * then opens input. OnClick checks taps against the _PlayOrder queue: a full correct run leads
 * through AniswerCorrect to a final replay and the reward, while a wrong tap refills the queue and
 * brings Continue back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MemoryGame : GameModule 
{
    /// <summary>
    /// Cards of the active layout in child order, each named after its word.
    /// </summary>
    List<GameObject> _ShowCard = new List<GameObject>();
    /// <summary>
    /// Cards still expected from the player, front first. OnClick dequeues one per tap.
    /// </summary>
    Queue<GameObject> _PlayOrder = new Queue<GameObject>();
    List<GameWord> _Words = new List<GameWord>();
    List<GameWord> _Show = new List<GameWord>();
    GameObject FourCard;
    GameObject EightCard;
    GameObject _Hflower;
    Sprite _IniCard;
    Sprite _ChangeCard;
    Sprite _Cflower;
    Sprite _Changebtn;
    /// <summary>
    /// Fixed copy of the full order, used to replay it and to refill _PlayOrder after a mistake.
    /// </summary>
    GameObject[] _OrderCard;
    Button _Continue;
    private bool _Isrun;
    public override void Start()
    {
        if (Director.inType == Director.InType.Class) CreateExplainBar();
        base.Start();
        StartGame();
    }

    public override void StartGame()
    {
        if (Director.inType == Director.InType.Class) LoadQuestion_Explain();
        else LoadQuestion();
        GameInit();
    }

    public override void LoadQuestion()
    {
        base.LoadQuestion();
        List<string> _string = GetAllWords();
        for (int i = 0; i < _string.Count; i++)
        {
            _Words.Add(new GameWord(_string[i]));
        }
    }

    public override void LoadQuestion_Explain()
    {
        base.LoadQuestion_Explain();
        
        List<string> tempWords = new List<string>(ExplainManage.explainItem.content.Split(new char[] { '|' }));
        // Empty tokens are dropped, and stepping i back rechecks the token that shifts into place.
        for (int i = 0; i < tempWords.Count; i++)
        {
            if (tempWords[i] == "")
            {
                tempWords.RemoveAt(i);
                i--;
            }
        }
        List<string> Words = GetWordList_Explain(tempWords);
        string _icon;
        string _audio;
        string _word;
        string _text;

        _icon = "";
        _audio = "";
        _Words.Clear();
        for (int i = 0; i < Words.Count; i++)
        {
            _word = Words[i];
            int len = _word.Length;
            // Tokens whose trimmed start equals the word, ignoring case, are consumed: ".mp3" ones
            // set the audio and ".png" ones the icon, as "Dog.png" does for "dog". Removed tokens
            // are not offered to later words.
            for (int j = 0; j < tempWords.Count; j++)
            {
                _text = tempWords[j]; if (_text.Trim().Length < len) continue;
                if (_text.Trim().Substring(0, len).ToLower().Equals(_word.ToLower()))
                {
                    if (_text.Contains(".mp3")) _audio = _text.Trim();
                    else if (_text.Contains(".png")) _icon = _text.Trim();
                    tempWords.RemoveAt(j);
                    j--;

                }
            }
            _Words.Add(new GameWord(_word, _icon, _audio));
        }
       
        
    }

    void GameInit()
    {
        _Hflower = GameObject.Find("Flower");
        _Cflower = Resources.Load<Sprite>("Cflower");
        _IniCard = Resources.Load<Sprite>("InitCard");
        _ChangeCard = Resources.Load<Sprite>("ChangeCard");
        _Changebtn = Resources.Load<Sprite>("again");
        FourCard = GameObject.Find("Four");
        EightCard = GameObject.Find("Eight");
        FourCard.SetActive(false);
        EightCard.SetActive(false);

        gameExplain = Resources.Load<AudioClip>("Memory_Begin");
        winClip = Resources.Load<AudioClip>("Memory_Over");
        seCorrect = Resources.Load<AudioClip>("Memory_Correct");
        seWrong = Resources.Load<AudioClip>("Memory_Wrong");

        _Continue = GameObject.Find("Continue").GetComponent<Button>();
        // The listener is added once here. Continue first starts the sequence and, after a
        // mistake, replays it.
        _Continue.onClick.AddListener(ContinueBtn);
        _Continue.gameObject.SetActive(false);
        StartCoroutine(PlayEx());
    }
    IEnumerator PlayEx()
    {
        if (soundPlayer == null) soundPlayer = GameObject.Find(Constants.objGameController).GetComponent<AudioController>();
        soundPlayer.PlaySound(gameExplain);
        yield return new WaitForSeconds(gameExplain.length);
        aff = false;
        clearBlocker.SetActive(false);
        CardSelect();
    }

    void CardSelect()
    {
        _Continue.gameObject.SetActive(true);
        // Fewer than eight words use the four-card layout, so 5 words give 4 cards and 9 words
        // give 8.
        if (_Words.Count < 8)
        {
            FourCard.SetActive(true);
            for (int i = 0; i < FourCard.transform.childCount; i++)
            {
                // Obj is declared inside the loop, so each listener captures its own card.
                GameObject Obj = FourCard.transform.GetChild(i).gameObject;
                Obj.transform.GetComponent<Button>().onClick.AddListener(() => OnClick(Obj));
                _ShowCard.Add(Obj);
            }
            WordSelect(4);
        }
        else
        {

            EightCard.SetActive(true);
            for (int i = 0; i < EightCard.transform.childCount; i++)
            {
                GameObject Obj = EightCard.transform.GetChild(i).gameObject;
                Obj.transform.GetComponent<Button>().onClick.AddListener(() => OnClick(Obj));
                _ShowCard.Add(Obj);
            }
            WordSelect(8);
        }

        // Card i shows _Show[i]. The name set here is what OnClick and GetWordAudio compare
        // against.
        for (int i = 0; i < _ShowCard.Count; i++)
        {
            _ShowCard[i].name = _Show[i].Spell;
            _ShowCard[i].transform.GetChild(0).GetComponent<Image>().sprite = _Show[i].GetIcon();
        }

        CardPlay();
    }

    /// <summary>
    /// Picks num distinct words and replaces the run's word list with their spellings.
    /// </summary>
    void WordSelect(int num)
    {
        _Show = ListRandom(_Words, num);
        List<string> _list = new List<string>();
        for (int i = 0; i < _Show.Count; i++)
        {
            _list.Add(_Show[i].Spell);
        }
        
        Data.runData.wordList = _list;
    }
    List<GameWord> ListRandom(List<GameWord> tempList,int num)
    {
        List<GameWord> _temp = new List<GameWord>();

        // Keeps drawing until num distinct entries are taken, so it ends only when the list holds
        // at least num different words, for example at least 4 for the four-card layout.
        while (_temp.Count != num)
        {
            int m = Random.Range(0, tempList.Count);
            if (!_temp.Contains(tempList[m]))
            {
                _temp.Add(tempList[m]);
            }
        }
        return _temp;
    }

    void CardPlay()
    {
        // A four-card layout asks for a sequence of 3 cards, and an eight-card layout for 5.
        if (_ShowCard.Count < 8)
        {
            List<int> _list = RandomIndex(3, _ShowCard.Count);
            for (int i = 0; i < _list.Count; i++)
            {
                _PlayOrder.Enqueue(_ShowCard[_list[i]]);
            }

        }
        else
        {
            List<int> _list = RandomIndex(5, _ShowCard.Count);
            for (int i = 0; i < _list.Count; i++)
            {
                _PlayOrder.Enqueue(_ShowCard[_list[i]]);
            }
        }
        _OrderCard = _PlayOrder.ToArray();

    }
    /// <summary>
    /// Returns num distinct values in [0, index) in draw order. It ends only when num is at most
    /// index.
    /// </summary>
    List<int> RandomIndex(int num, int index)
    {
        List<int> _tempIndex = new List<int>();
        int m = 0;
        while (_tempIndex.Count != num)
        {
            m = Random.Range(0, index);
            if (!_tempIndex.Contains(m))
            {
                _tempIndex.Add(m);
            }
        }
        return _tempIndex;
    }

    /// <summary>
    /// Flashes each card of the order with its audio, 1.5 seconds apart, turns each back after its
    /// turn, then opens input.
    /// </summary>
    IEnumerator AnswerPlay()
    {

        for (int i = 0; i < _OrderCard.Length; i++)
        {
            
            CardFlick(_OrderCard[i]);
            yield return new WaitForSeconds(1.5f);
            _OrderCard[i].GetComponent<Image>().sprite = _IniCard;
        }

        _Isrun = true;
        // The queue is empty here only when this replay follows a full correct answer, so the win
        // clip plays and the round ends. In a fresh or retried run the queue is full and the game
        // waits for taps. Outside Class mode this adds another 100 points and 5 stars on top of
        // those from AniswerCorrect.
        if (_PlayOrder.Count == 0)
        {
            soundPlayer.PlaySound(winClip);
            yield return new WaitForSeconds(winClip.length);
            if (Director.inType == Director.InType.Class) StartCoroutine(AddGold(5, ExplainManage.explainItem.P));
            else
            {
                Data.student._starCount += 5;
                Data.runTaskData.runScore += 100;
                UpdateGold(true);
                StartCoroutine(NextGame(2f));
            }
        }
    }

    public override void EndGame()
    {
        base.EndGame();
    }
    /// <summary>
    /// Turns the card face up and plays its word. Cards stay face up until AnswerPlay or a result
    /// resets them.
    /// </summary>
    void CardFlick(GameObject _card)
    {
        _card.GetComponent<Image>().sprite = _ChangeCard;
        soundPlayer.PlaySound(GetWordAudio(_card.name));
    }

    AudioClip GetWordAudio(string spell)
    {
        AudioClip _clip = null;
        for (int i = 0; i < _Words.Count; i++)
        {
            if (_Words[i].Spell.Equals(spell))
            {
                _clip = _Words[i].GetAudio();
                break;
            }
        }
        return _clip;
    }

    #region 卡牌点击事件

    /// <summary>
    /// Taps are ignored during playback or when nothing is left to answer. The front card is
    /// dequeued before the comparison, so order A, C, B needs taps A, then C, then B, and the third
    /// tap empties the queue.
    /// </summary>
    public void OnClick(GameObject btn)
    {

        if (_Isrun && _PlayOrder.Count > 0)
        {
            if (btn.name == _PlayOrder.Dequeue().name)
            {
                CardFlick(btn);
                if (_PlayOrder.Count == 0)
                {
                    StartCoroutine(AniswerCorrect());
                }

            }
            else
            {
               
                AniswerWrong();
            }
        }
        
    }
    

    /// <summary>
    /// Waits a second so the last card's audio can play, then rewards the player, turns every
    /// ordered card back and closes input before replaying the order, which then ends the round.
    /// </summary>
    IEnumerator AniswerCorrect()
    {
        yield return new WaitForSeconds(1f);
        soundPlayer.PlaySound(seCorrect);
        _Hflower.transform.GetComponent<Image>().sprite = _Cflower;
        Data.student._starCount += 5;
        Data.runTaskData.runScore += 100;
        UpdateGold(true);
        foreach (var item in _OrderCard)
        {
            item.GetComponent<Image>().sprite = _IniCard;
        }
        _Isrun = false;
        yield return new WaitForSeconds(seCorrect.length);
        StartCoroutine(AnswerPlay());
    }

    /// <summary>
    /// Closes input and rebuilds the queue from the full order so the same sequence is asked again.
    /// Continue is then shown with the retry sprite.
    /// </summary>
    void AniswerWrong()
    {

        _Isrun = false;
        soundPlayer.PlaySound(seWrong);
        _PlayOrder.Clear();
        foreach (var item in _OrderCard)
        {
            _PlayOrder.Enqueue(item);
            item.GetComponent<Image>().sprite = _IniCard;
        }
        _Continue.gameObject.SetActive(true);
        _Continue.transform.GetComponent<Image>().sprite = _Changebtn;
    }

    /// <summary>
    /// Hides the button so the sequence cannot be started twice while it plays.
    /// </summary>
    void ContinueBtn()
    {
        _Continue.gameObject.SetActive(false);
        StartCoroutine(AnswerPlay());
    }
    #endregion
    /// <summary>
    /// There is no repeat guard here. Book and Dictionary runs go to the next element or end the
    /// game, and other modes only play the sound.
    /// </summary>
    public override void onNextButtonClicked()
    {
        soundPlayer.PlaySound(buttonClip);
        aff = true;
         if (Director.inType == Director.InType.Book || Director.inType == Director.InType.Dictionary)
         {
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
}
