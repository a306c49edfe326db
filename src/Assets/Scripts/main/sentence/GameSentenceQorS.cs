/*
 * Runs one picture-choice round: a question and its answer are shown, then three face-down cards
 * turn over and the player taps the matching picture. Start calls StartGame, which finds the scene
 * objects and wires the cards in GameInit. StartGame then loads the round data in Class mode, or
 * calls Director.NextElement otherwise, and starts PlayEx. PlayEx plays the intro clip, lifts the
 * blocker and runs ShowQuesion, which reveals everything on a timer and then calls base.StartGame.
 * ImageSelect accepts one pick and marks it right or wrong, and GameOver awards 5 or 0 gold a
 * second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameSentenceQorS : GameModule {
    /// <summary>
    /// These values index _PesonState, so the children of Peson must be in idle, smile, cry order.
    /// </summary>
    private enum PesonState
    {
        Idle,
        Smile,
        Cry
    }
    
    private GameObject[] _PesonState = new GameObject[3];
    /// <summary>
    /// Set by the pick and read by GameOver to choose the gold amount.
    /// </summary>
    private bool _isright = true;
    /// <summary>
    /// Guards ImageSelect so only the first tap in a round counts; cleared in GameInit.
    /// </summary>
    private bool _isSelected = false;

    private Text _qusionBar;
    private Text _answerBar;
    private Button _card1;
    private Button _card2;
    private Button _card3;

    private Sprite _check;
    private Sprite _cross;
    /// <summary>
    /// Name of the correct picture; cards are renamed to their picture names, so a pick is judged
    /// by comparing names.
    /// </summary>
    private string _CheckName;

    private AudioClip _QuesionClip;

    private string _Qusion;
    private string _Answer;

    /// <summary>
    /// 初始化信息
    /// </summary>
    private void GameInit()
    {
        GameObject peson = GameObject.Find("Canvas/BG/bg/Peson");
        // Fills the three state slots from Peson's children in order.
        for(int i = 0; i < peson.transform.childCount; i++)
        {
            _PesonState[i] = peson.transform.GetChild(i).gameObject;
        }

        PesonStateReplace(PesonState.Idle);

        _qusionBar = GameObject.Find("Qusion").transform.GetComponent<Text>();
        _answerBar = GameObject.Find("Canvas/BG/bg/Cloud/Hint").transform.GetComponent<Text>();

        _qusionBar.text = "";
        _answerBar.text = "";
        _isSelected = false;
        
        _card1 = GameObject.Find("Card1").transform.GetComponent<Button>();
        _card2 = GameObject.Find("Card2").transform.GetComponent<Button>();
        _card3 = GameObject.Find("Card3").transform.GetComponent<Button>();
        // Each listener captures its own card, so ImageSelect knows which button was pressed.
        _card1.onClick.AddListener(() => {
            ImageSelect(_card1);
        });
        _card2.onClick.AddListener(() => {
            ImageSelect(_card2);
        });
        _card3.onClick.AddListener(() => {
            ImageSelect(_card3);
        });

        // Hides each card's picture face and the mark inside it until CardOpen runs.
        CardInit(_card1.gameObject);
        CardInit(_card2.gameObject);
        CardInit(_card3.gameObject);

        _check = Resources.Load<Sprite>("Check");
        _cross = Resources.Load<Sprite>("Cross");

        seCorrect = Resources.Load<AudioClip>("clap");
        seWrong = Resources.Load<AudioClip>("Game_QandS_Wrong");
        gameExplain = Resources.Load<AudioClip>("SQ_Begin");
    }

    public override void Start()
    {
        // Class mode adds the explain bar before base.Start runs.
        if(Director.inType == Director.InType.Class)
        {
            CreateExplainBar();
        }
        base.Start();
        StartGame();
    }
    //播放游戏开场介绍
    private IEnumerator PlayEx()
    {
        // Looks up the AudioController on the game controller object if soundPlayer is not yet
        // set.
        if(soundPlayer == null)
        {
            soundPlayer = GameObject.Find(Constants.objGameController).GetComponent<AudioController>();
        }
        soundPlayer.PlaySound(gameExplain);
        // Waits for the intro clip's full length before input is unblocked and the question is
        // shown.
        yield return new WaitForSeconds(gameExplain.length);
        aff = false;
        clearBlocker.SetActive(false);
        StartCoroutine(ShowQuesion(_Qusion, _Answer));
    }

    public override void StartGame()
    {
        GameInit();

        if (Director.inType == Director.InType.Class)
        {
            LoadQuestion_Explain();
        }
        else
        {
            Director.NextElement();
        }

        StartCoroutine(PlayEx());
    }

    public override void LoadQuestion()
    {
        base.LoadQuestion();
    }

    public override void LoadQuestion_Explain()
    {
        base.LoadQuestion_Explain();
        // The item content is a |-separated list: the first word is the question with its audio,
        // the second is the answer, and the image list supplies the three card pictures.
        List<string> data = new List<string>(ExplainManage.explainItem.content.Split('|'));
        _Qusion = GetWordList_Explain(data)[0];
        string _QuestionSound = GetWordAudioList_Explain(data)[0];
        _Answer = GetWordList_Explain(data)[1];
        List<string> explan = GetWordImageList_Explain(data);
        // Count holds image indices in the order from Tools.CreateRandom. Card k gets image
        // Count[k] together with that image's name, so the sprite and name on each card agree.
        // Example: Count = [2, 0, 1] puts the correct picture, explan[0], on card 2. At least
        // three images are needed.
        List<int> Count = Tools.CreateRandom(explan.Count,explan.Count);
        List<Sprite> word = new List<Sprite>();
        foreach(int rA in Count)
        {
            word.Add(Tools.LoadWordSprite(explan[rA]));
        }
        // The correct answer is whichever picture comes first in the data, before shuffling.
        _CheckName = explan[0];
        Debug.Log(_CheckName);
        CardImageReplace(_card1.transform, word[0], explan[Count[0]]);
        CardImageReplace(_card2.transform, word[1], explan[Count[1]]);
        CardImageReplace(_card3.transform, word[2], explan[Count[2]]);
        Debug.Log(GetWordAudioList_Explain(data)[0]);
        _QuesionClip = Tools.LoadAudio(_QuestionSound,"word");
        Debug.Log(_QuesionClip);
    }

    private IEnumerator ShowQuesion(string qusion, string answer)
    {
        // Timing: question text and audio appear at once, the answer after 2 s, then the cards
        // open at 4, 4.5 and 5 s.
        WaitForSeconds _stop = new WaitForSeconds(0.5f);
        _qusionBar.text = qusion;
        soundPlayer.PlaySound(_QuesionClip);
        yield return new WaitForSeconds(2);
        _answerBar.text = answer;
        yield return new WaitForSeconds(2);
        CardOpen(_card1.gameObject);
        yield return _stop;
        CardOpen(_card2.gameObject);
        yield return _stop;
        CardOpen(_card3.gameObject);
        // base.StartGame runs only after all cards are open.
        base.StartGame();
    }

    private void CardInit(GameObject card)
    {
        // Child 1 is the picture face and its child 0 is the check/cross mark.
        card.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);
        card.transform.GetChild(1).gameObject.SetActive(false);
    }

    private void CardImageReplace(Transform card, Sprite icon, string name)
    {
        card.GetChild(1).GetComponent<Image>().sprite = icon;
        card.gameObject.name = name;
    }

    private void CardOpen(GameObject card)
    {
        // Child 0 is the card back.
        card.transform.GetChild(0).gameObject.SetActive(false);
        card.transform.GetChild(1).gameObject.SetActive(true);
    }

    private void ImageSelect(Button _btn)
    {
        if (_isSelected)
        {
            return;
        }
        _isSelected = true;
        GameObject check = _btn.gameObject.transform.GetChild(1).GetChild(0).gameObject;
        check.SetActive(true);
        // Judged by the card's object name, set in CardImageReplace to its picture name.
        if (_CheckName == _btn.gameObject.name)
        {
            check.transform.GetComponent<Image>().sprite = _check;
            AnswerCheck();
        }
        else
        {
            check.transform.GetComponent<Image>().sprite = _cross;
            AnswerCross();
        }
        // The check or cross shows at once; the gold award follows a second later.
        StartCoroutine(GameOver());
    }

    private void AnswerCheck()
    {
        PesonStateReplace(PesonState.Smile);
        soundPlayer.PlaySound(seCorrect);
        _isright = true;
    }

    private void AnswerCross()
    {
        PesonStateReplace(PesonState.Cry);
        soundPlayer.PlaySound(seWrong);
        _isright = false;
    }

    private void PesonStateReplace(PesonState state)
    {
        // Exactly one of the three state objects is active after each call.
        switch (state)
        {
            case PesonState.Idle:
                _PesonState[0].SetActive(true);
                _PesonState[1].SetActive(false);
                _PesonState[2].SetActive(false);
                break;
            case PesonState.Smile:
                _PesonState[0].SetActive(false);
                _PesonState[1].SetActive(true);
                _PesonState[2].SetActive(false);
                break;
            case PesonState.Cry:
                _PesonState[0].SetActive(false);
                _PesonState[1].SetActive(false);
                _PesonState[2].SetActive(true);
                break;
            default:
                break;
        }
    }

    private IEnumerator GameOver()
    {
        yield return new WaitForSeconds(1);
        // 5 gold for a right pick and 0 for a wrong one; both pass the item's P value to AddGold.
        if (_isright)
        {
            StartCoroutine(AddGold(5,ExplainManage.explainItem.P));
        }
        else
        {
            StartCoroutine(AddGold(0,ExplainManage.explainItem.P));
        }
    }
}
