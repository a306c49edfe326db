/*
 * Runs a word-matching round. Five word slots are laid out, and three of them are turned to show
 * their spelled word while their pictures go onto three icon cards, which the player matches
 * against the words. Words come from the run's element list or, in Class mode, from a
 * '|'-separated explain string that pairs each word with its .mp3 and .png tokens. Start loads the
 * words, and GameInit binds the scene objects and starts PlayEx, which waits out the intro clip
 * before CardInit deals the cards. BeginDrag, AnswerCorrect and AnswerWrong are driven from
 * outside and count the three matches down through _GameCount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchingGame : GameModule 
{
    private static MatchingGame _instance;
    /// <summary>
    /// Finds the component on the scene object named "CoreEngine" on the first call and keeps it in
    /// the static field for later calls.
    /// </summary>
    public static MatchingGame instance()
    {
        if (_instance == null)
        {
            _instance = GameObject.Find("CoreEngine").GetComponent<MatchingGame>();
        }
        return _instance;
    }
    List<GameWord> _Words = new List<GameWord>();
    List<GameObject> _ShowWord = new List<GameObject>();
    Queue<GameObject> _ShowCard = new Queue<GameObject>();
    private List<ElementData> elementDatas = new List<ElementData>();
    /// <summary>
    /// Matches still needed this round. 3 - _GameCount is the number already made, and that is the
    /// value NextElement receives.
    /// </summary>
    private int _GameCount = 3;

    public override void Start()
    {
        if (Director.inType == Director.InType.Class) CreateExplainBar();
        base.Start();
        StartGame();
    }

    public override void StartGame()
    {
        _GameCount =3;
        if (Director.inType == Director.InType.Class) LoadQuestion_Explain();
        else LoadQuestion();
        GameInit();
    }

    public override void LoadQuestion()
    {
        base.LoadQuestion();
        elementDatas = SetRunElementList(ElementType.Word, 5);
        // Progress is scheduled for two fewer steps than the words loaded, so 5 words give 3
        // steps, one per match.
        gameTopBar.InitSchedule(elementDatas.Count - 2);
        // This runs before any match, so it passes 0.
        NextElement(3- _GameCount);
        for (int i = 0; i < elementDatas.Count; i++)
        {
            _Words.Add(new GameWord(elementDatas[i].id));
        }
    }
    public override void LoadQuestion_Explain()
    {
        base.LoadQuestion_Explain();
        
        // Empty tokens, such as those from a trailing or doubled '|', are removed. i is stepped
        // back so the token that shifts into the removed index is checked too.
        List<string> tempWords = new List<string>(ExplainManage.explainItem.content.Split(new char[] { '|' }));
        for (int i = 0; i < tempWords.Count; i++)
        {
            if (tempWords[i]=="")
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
        // For each word, every remaining token whose trimmed start equals the word, ignoring case,
        // is consumed. A token with ".mp3" becomes the word's audio and one with ".png" its icon,
        // so for "cat" both "Cat.mp3" and "cat.png" match. Consumed tokens are removed, with j
        // stepped back, so a later word cannot claim them.
        for (int i = 0; i < Words.Count; i++)
        {
            _word = Words[i];
            int len = _word.Length;
            for (int j = 0; j < tempWords.Count; j++)
            {
                _text = tempWords[j];
                if (_text.Trim().Length < len) continue;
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
        for (int i = 0; i < 5; i++)
        {
            GameObject _obj = GameObject.Find("Card" + (i + 1));
            _ShowWord.Add(_obj);
            _obj.SetActive(false);
        }


        // Surplus slots are dropped at random so there is one slot per word; 4 words remove one of
        // the five cards. With more than five words num is negative and nothing is removed.
        if (_Words.Count != _ShowWord.Count)
        {
            int num = _ShowWord.Count - _Words.Count;
            for (int i = 0; i < num; i++)
            {
                _ShowWord.RemoveAt(Random.Range(0, _ShowWord.Count));
            }
        }


        // The three icon cards go into a queue that CardInit rotates through when it assigns them.
        for (int i = 0; i < 3; i++)
        {
            GameObject _obj = GameObject.Find("Icon" + (i + 1));
            _ShowCard.Enqueue(_obj);
            _obj.SetActive(false);
        }

        gameExplain = Resources.Load<AudioClip>("Matching_Begin");
        winClip = Resources.Load<AudioClip>("Matching_Great");
        seCorrect = Resources.Load<AudioClip>("Matching_Correct");
        seWrong = Resources.Load<AudioClip>("Matching_Wrong");
        StartCoroutine(PlayEx());
    }
    IEnumerator PlayEx()
    {
        if (soundPlayer == null) soundPlayer = GameObject.Find(Constants.objGameController).GetComponent<AudioController>();
        soundPlayer.PlaySound(gameExplain);
        // Input stays blocked until the intro clip has fully played.
        yield return new WaitForSeconds(gameExplain.length);
        aff = false;
        clearBlocker.SetActive(false);
        CardInit();

    }

    void CardInit()
    {
        foreach (var item in _ShowWord)
        {
            item.SetActive(true);
        }
        foreach (var item in _ShowCard)
        {
            item.SetActive(true);
        }

        // Each slot is renamed to its word's spelling. That name is the key later compared with
        // dragged cards and looked up by GetWordAudio.
        for (int i = 0; i < _Words.Count; i++)
        {
            _ShowWord[i].name = _Words[i].Spell;
            _ShowWord[i].transform.GetChild(0).GetComponent<Text>().text = _ShowWord[i].name;
            _ShowWord[i].transform.GetChild(1).GetComponent<Image>().sprite = _Words[i].GetIcon();
        }
        // Draws three distinct slot indices. The loop only ends when at least three slots exist.
        List<int> tempList = new List<int>();
        while (tempList.Count != 3)
        {
            int m = Random.Range(0, _ShowWord.Count);
            if (!tempList.Contains(m))
            {
                tempList.Add(m);
            }
        }

        // Each chosen slot takes the next icon card from the queue; the card gets the slot's name
        // and picture and is requeued at the back, so the three icons are assigned in slot order.
        // Chosen slots show their word and all other slots show their picture.
        for (int i = 0; i < _ShowWord.Count; i++)
        {
            if(tempList.Contains(i))
            {
                GameObject _card = _ShowCard.Dequeue();
                _card.name = _ShowWord[i].name;
                _card.transform.GetChild(0).GetComponent<Image>().sprite = _ShowWord[i].transform.GetChild(1).GetComponent<Image>().sprite;
                _ShowCard.Enqueue(_card);
                ShowWord(_ShowWord[i]);
            }
            else
            {

                CardReplace(_ShowWord[i]);
            }
        }

    }

    void ShowWord(GameObject card)
    {
        card.transform.GetChild(0).gameObject.SetActive(true);
        card.transform.GetChild(1).gameObject.SetActive(false);
    }

    void CardReplace(GameObject card)
    {
        card.transform.GetChild(1).gameObject.SetActive(true);
        card.transform.GetChild(0).gameObject.SetActive(false);
    }


    /// <summary>
    /// Each correct drop turns the given card to its picture side and adds its name to the run's
    /// word list. The third match adds 100 to the score and 5 stars.
    /// </summary>
    public void AnswerCorrect(GameObject card)
    {
        soundPlayer.PlaySound(seCorrect);
        CardReplace(card);
        _GameCount--;
        Data.runData.wordList.Add(card.name);
        if (_GameCount == 0)
        {
            Data.runTaskData.runScore += 100;
            Data.student._starCount += 5;
            UpdateGold(true);
            // Class mode awards gold and returns here, so the NextElement call below runs only
            // outside Class mode.
            if (Director.inType == Director.InType.Class)
            {
                StartCoroutine(AddGold(5, ExplainManage.explainItem.P));
                return;
            }
            else
                StartCoroutine(NextGame(2f));
            }
        // Outside Class mode this advances on every match, including the last one, where it passes
        // 3 while NextGame is already scheduled.
        if (Director.inType != Director.InType.Class) NextElement(3 - _GameCount);
    }
    

    /// <summary>
    /// BeginDrag hid the dragged card, so a wrong drop shows it again for another try.
    /// </summary>
    public void AnswerWrong(GameObject card)
    {
        soundPlayer.PlaySound(seWrong);
        card.SetActive(true);
    }

    /// <summary>
    /// Plays the dragged card's word, found through the card's name, then hides the card while it
    /// is dragged.
    /// </summary>
    public void BeginDrag(GameObject _DargCard)
    {
        
        if (soundPlayer == null) soundPlayer = GameObject.Find(Constants.objGameController).GetComponent<AudioController>();
        soundPlayer.PlaySound(GetWordAudio(_DargCard.name));
        _DargCard.SetActive(false);

    }

    /// <summary>
    /// Searches by exact spelling and returns null when no word matches.
    /// </summary>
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
    /// <summary>
    /// Set on the first Next click and not cleared here, so later clicks return at once.
    /// </summary>
    bool IsClick = false;
    public override void onNextButtonClicked()
    {
        if (IsClick) return;
        IsClick = true;
        soundPlayer.PlaySound(buttonClip);
        aff = true;
        // Only Book and Dictionary runs move on from here. Other modes just play the button sound
        // and set aff.
        if (Director.inType == Director.InType.Book || Director.inType== Director.InType.Dictionary)
        {

            if (Director.runGames.Count != 0)
            {
                Director.NextElement();
            }
            else
            {
                Data.runTaskData.endTime = System.DateTime.Now.ToFileTimeUtc();
                // With no games left, the end time is stored. Phonics tasks that have a P part go
                // to the PhonicsPGame scene, and everything else goes to GameResult.
                if (TalnoRex.TKData.IsPhonics)
                {
                    if (Data.runData.NowTask.Study.HasP)
                    {
                        UnityEngine.SceneManagement.SceneManager.LoadScene("PhonicsPGame");
                    }
                    else
                        UnityEngine.SceneManagement.SceneManager.LoadScene("GameResult");
                }
                else
                    UnityEngine.SceneManagement.SceneManager.LoadScene("GameResult");
            }
        }
    }

}
