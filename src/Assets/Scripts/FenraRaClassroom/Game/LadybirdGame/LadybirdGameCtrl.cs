/*
 * Runs a five-round word-reading game in which a ladybird crosses rows of leaves. Each round loads
 * three word elements onto the current leaf row, shows the next row without clicks, and waits for
 * a leaf tap. The word is played, then the voice module moves into that leaf and records. Callback
 * either asks for another try or awards stars, stores the grade and starts MoveLadybird.
 * MoveLadybird flies or jumps the ladybird onto the leaf, fades the leaves, slides the strip and
 * loads the next round; after the fifth round the ladybird goes to overLeaf and NextGame starts.
 */
using FenraRa;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LadybirdGameCtrl : GameModule
{
    private List<ElementData> elementDatas = new List<ElementData>();
    public Transform voiceModule;
    public StarGroupCtrl starGroupCtrl;
    public Ladybird_LeatAllCtrl ladybird_LeatAllCtrl;
    public LadybirdCtrl ladybirdCtrl;
    private Ladybird_LeafCtrl ladybird_LeafCtrl;
    public Transform overLeaf;
    private int elementIndex = 0;
    private bool isMoving = false;
    public bool isFly = true;
    public GameObject tryAgainObj;
    public override void Start()
    {
        // base.Start and StartGame run only after the curtain opens and the explanation coroutine
        // ends. The explanation plays only when Data.isPlayed is false.
        purdahCtrl.Open(() =>
        {
            StartCoroutine(PlayGameExplain(!Data.isPlayed, () =>
            {
                base.Start();
                StartGame();
                gameTopBar.SetTitle("");
            }));
        });
    }

    public override void Update()
    {
        base.Update();
        // Init resets isClick to false, so the try-again prompt stays up until the voice module
        // sets isClick again.
        if(CoreEngine.Get.voiceModule.isClick&&tryAgainObj.activeSelf)
        {
            tryAgainObj.SetActive(false);
        }
    }

    public override void StartGame()
    {
        Debug.Log("start...");
        base.StartGame();
        LoadQuestion();
        tryAgainObj.SetActive(false);
    }

    public override void LoadQuestion()
    {
        Debug.Log("load...");
        base.LoadQuestion();
        nextButton.gameObject.SetActive(false);
        // Five schedule steps match the five rounds MoveLadybird runs before the game ends.
        gameTopBar.InitSchedule(5);
        NextElement(elementIndex);
    }

    protected override void NextElement(int num)
    {
        base.NextElement(num);
        starGroupCtrl.Init();
        starGroupCtrl.gameObject.SetActive(false);
        // Three elements, one per leaf; Init reads exactly indexes 0 to 2.
        elementDatas = base.SetRunElementList(ElementType.Word, 3, null);
        Init();
        // Init has already run with the zero-based round number, so the first round uses leaf row
        // 0 and previews row 1.
        elementIndex++;
    }

    void Init()
    {
        // afg counts the recording attempts in this round and is read by Callback.
        afg = 0;
        Debug.Log("init...");
        CoreEngine.Get.voiceModule.isClick = false;
        voiceModule.GetComponent<VoiceModule>().LoadWord(word);
        starGroupCtrl.Init();

        string[] words = new string[3];
        for (int i = 0; i < 3; i++)
        {
            words[i] = elementDatas[i].id;
        }

        ladybird_LeatAllCtrl.Init(elementIndex, words, true);
        // The following row is filled without clicks as a preview; if that index is past the row
        // array, Ladybird_LeatAllCtrl.Init ignores it.
        ladybird_LeatAllCtrl.Init(elementIndex+1, words, false);

        isMoving = false;
    }

    public void OnLeafButtonClicked()
    {
        if(!isStartGame)
        {
            isStartGame = true;
        }
        // isMoving blocks further leaf taps for the rest of the round, retries included, until
        // Init clears it for the next round.
        if(!isMoving)
        {
            isMoving = true;
            Debug.Log("点击了树叶");
            // The tapped leaf is read from the event system's selected object, so this method must
            // run from that leaf's button click.
            GameObject obj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
            ladybird_LeafCtrl = obj.GetComponent<Ladybird_LeafCtrl>();
            string selectWord = ladybird_LeafCtrl.GetWord();
            // Recording starts only after the word's audio has played. element is matched by id so
            // the grade lands on the tapped word.
            StartCoroutine(PlayWord(selectWord, () => {
                Chivox.SentText = selectWord;
                element = elementDatas.Find((ElementData e) => { return e.id == selectWord; });
                voiceModule.SetParent(ladybird_LeafCtrl.GetRecordButtonArea());
                voiceModule.GetComponent<FenraRa.VoiceModule>().onRecordButtonClicked();
                tryAgainObj.SetActive(false);
            }));
        }
    }

    /// <summary>
    /// 播放单词
    /// </summary>
    /// <param name="w"></param>
    /// <param name="action"></param>
    private IEnumerator PlayWord(string w, System.Action action = null)
    {
        AudioClip clip = Tools.LoadAudio(w, "word");
        if (clip != null)
        {
            soundPlayer.PlaySound(clip);
            // Waits the clip's full length; if no clip loads, the action runs at once.
            yield return new WaitForSeconds(clip.length);
        }
        action?.Invoke();
    }

    public override void Callback()
    {
        base.Callback();
        afg++;
        // A grade under 20 allows a retry on the first two attempts only, and the third attempt is
        // accepted whatever its grade. Example: grades 10, 15 and 12 give two retry prompts, then
        // 12 is scored.
        if (Chivox.WordGrade < 20 && afg < 3)
        {
            tryAgainObj.SetActive(true);
            //语音提示'再试一次'
            AudioController.Instance?.PlaySound(Resources.Load<AudioClip>("Audio/please try again"));
            tryAgainObj.transform.SetParent(ladybird_LeafCtrl.GetStartsArea());
        }
        else
        {
            // The voice module goes back to the background before the stars appear on the leaf.
            voiceModule.SetParent(GameObject.Find("Canvas/BGImage").transform);
            starGroupCtrl.transform.SetParent(ladybird_LeafCtrl.GetStartsArea());
            starGroupCtrl.gameObject.SetActive(true);
            Data.student._starCount += starGroupCtrl.StarsCtrl(Chivox.WordGrade);
            Data.runTaskData.runScore += Chivox.WordGrade;
            UpdateGold();
            Data.runData.wordList.Add(Chivox.SentText);

            //更新题单。
            if (element != null)
            {
                element.score = Chivox.WordGrade;
            }
            // elementIndex was raised in NextElement, so it is 1 in the first round. An existing
            // slot is overwritten; otherwise the grade is appended.
            if (elementIndex < scoreList.Count)
            {
                scoreList[elementIndex] = Chivox.WordGrade;
            }
            else
            {
                scoreList.Add(Chivox.WordGrade);
            }

            StartCoroutine(MoveLadybird());
        }
    }

    IEnumerator MoveLadybird()
    {
        // The two-second wait lets the stars show before they are hidden.
        yield return new WaitForSeconds(2);
        starGroupCtrl.gameObject.SetActive(false);
        if (isFly)
        {
            // The ladybird's move and the leaf fade start together; the round change waits only on
            // the selected leaf's two-second fade.
            ladybirdCtrl.Move(ladybird_LeafCtrl.transform, () =>
            {
                ladybird_LeafCtrl.transform.Find("Text").gameObject.SetActive(false);
                ladybird_LeafCtrl.transform.parent.GetComponent<Ladybird_LeafGroupCtrl>().HideOtherLeaf();
            });
            ladybird_LeafCtrl.transform.parent.GetComponent<Ladybird_LeafGroupCtrl>().HideSelectLeaf(() =>
            {
                // elementIndex reaches 5 after the fifth NextElement, which sends this branch to
                // the ending.
                if (elementIndex < 5)
                {
                    NextElement(elementIndex);
                    ladybird_LeatAllCtrl.Move(() =>
                    {
                        
                    });
                }
                else
                {
                    ladybird_LeatAllCtrl.Move(() =>
                    {
                        ladybirdCtrl.Move(overLeaf, () =>
                        {
                            StartCoroutine(NextGame());
                        });
                    });
                }
            });
        }
        else
        {
            // This path clears the ladybird's label before the jump and, on landing, copies the
            // leaf's word onto it.
            if(ladybirdCtrl.transform.Find("Text") != null)
            {
                ladybirdCtrl.transform.Find("Text").GetComponent<Text>().text = "";
            }
            ladybirdCtrl.Jump(ladybird_LeafCtrl.transform, () =>
            {
                ladybird_LeafCtrl.transform.Find("Text").gameObject.SetActive(false);
                if (ladybirdCtrl.transform.Find("Text") != null)
                {
                    ladybirdCtrl.transform.Find("Text").GetComponent<Text>().text = ladybird_LeafCtrl.transform.Find("Text").GetComponent<Text>().text;
                }
                ladybird_LeafCtrl.transform.parent.GetComponent<Ladybird_LeafGroupCtrl>().HideOtherLeaf();
            });
            ladybird_LeafCtrl.transform.parent.GetComponent<Ladybird_LeafGroupCtrl>().HideSelectLeaf(() =>
            {
                if (elementIndex < 5)
                {
                    NextElement(elementIndex);
                    ladybird_LeatAllCtrl.Move(() =>
                    {

                    });
                }
                else
                {
                    ladybird_LeatAllCtrl.Move(() =>
                    {
                        if (ladybirdCtrl.transform.Find("Text") != null)
                        {
                            ladybirdCtrl.transform.Find("Text").GetComponent<Text>().text = "";
                        }
                        ladybirdCtrl.Jump(overLeaf, () =>
                        {
                            StartCoroutine(NextGame());
                        });
                    });
                }
            });
        }
    }
}
