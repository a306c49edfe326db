/*
 * Runs a word-recognition basketball round. After the explanation plays, it splits the explain
 * item's content into words, audio names and images, builds one ball frame per word, then draws
 * random remaining words and plays their audio. A click on the frame named after the drawn word
 * plays a shot, hides the frame and draws again, or shows the end image when none remain. A wrong
 * click marks the frame, shows the right one in red, waits for the wrong sound and shuffles the
 * frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class BasketballGameCtrl : GameModule
{
    public List<string> wordList = new List<string>();
    public List<string> wordAudioList = new List<string>();
    public List<string> wordImageList = new List<string>();
    /// <summary>
    /// Maps each word to its audio name, so the current word's sound can be played at any time.
    /// </summary>
    private Dictionary<string, string> wordAudioDic = new Dictionary<string, string>();
    public List<Transform> ballFrameList = new List<Transform>();

    public Transform ballFramePrefab;
    public GameObject endImageObj;
    public override void Start()
    {
        CreateExplainBar();
        purdahCtrl.Open(() =>
        {
            // The game starts only when the explanation coroutine calls back; the flag passed is
            // the inverse of Data.isPlayed.
            StartCoroutine(PlayGameExplain(!Data.isPlayed,() => {

                base.Start();
                StartGame();
            }));
        });
    }

    public override void Update()
    {
        base.Update();

    }

    public override void StartGame()
    {
        base.StartGame();
        endImageObj.SetActive(false);
        // Frames must be built from the full list before NextWord removes the first drawn word
        // from it.
        LoadQuestion_Explain();
        NextWord();
    }

    public override void LoadQuestion_Explain()
    {
        base.LoadQuestion_Explain();

        List<string> contents = new List<string>(ExplainManage.explainItem.content.Split('|'));
        wordList = GetWordList_Explain(contents);
        wordAudioList = GetWordAudioList_Explain(contents);
        wordImageList = GetWordImageList_Explain(contents);




        // Pairs by index, so the audio list needs at least as many entries as the words; a
        // repeated word makes Dictionary.Add throw.
        for (int i = 0; i < wordList.Count; i++)
        {
            wordAudioDic.Add(wordList[i], wordAudioList[i]);
        }


        Init();
    }
    void NextWord()
    {
        // Random.Range on ints excludes the upper bound, so any remaining index can be picked;
        // removing it asks each word once.
        word = wordList[Random.Range(0, wordList.Count)];
        wordList.Remove(word);
        global::Chivox.SentText = word;

        AudioController.Instance.PlayWordSound(wordAudioDic[word]);
    }

    public void Init()
    {
        ballFramePrefab.gameObject.SetActive(false);
        foreach (string str in wordList)
        {
            CreateBallFrame(str);
        }
    }

    void CreateBallFrame(string str)
    {
        Transform tf = Instantiate(ballFramePrefab, ballFramePrefab.parent);
        // The frame's name is the word itself, which the click handler and ShowRightTF compare
        // with the current word.
        tf.Find("Text").GetComponent<Text>().text = "<color=#00449B>" + str + "</color>";
        tf.name = str;
        tf.gameObject.SetActive(true);
        tf.Find("Image_1").gameObject.SetActive(false);
        tf.Find("Image_2").gameObject.SetActive(false);
        tf.Find("right").gameObject.SetActive(false);
        tf.Find("wrong").gameObject.SetActive(false);

        tf.GetComponent<Button>().onClick.RemoveAllListeners();
        tf.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (word == str)
            {

                Debug.Log("选择正确");
                // Disabling the button stops an answered frame from being scored again during the
                // animation.
                tf.GetComponent<Button>().interactable = false;
                tf.Find("right").gameObject.SetActive(true);
                //篮球动画
                StartCoroutine(DoShoot(tf,() => {
                    tf.Find("right").gameObject.SetActive(false);
                    tf.gameObject.SetActive(false);
                    // The drawn word was already removed, so zero means it was the last; with
                    // three words the third correct click shows the end image.
                    if (wordList.Count <= 0)
                    {
                        endImageObj.SetActive(true);
                        //通关

                    }
                    else
                    {
                        NextWord();



                    }
                }));

            }
            else
            {
                Debug.Log("选择失败");
                tf.Find("wrong").gameObject.SetActive(true); 


                //展示正确的词组
                Transform rightTf = ShowRightTF();
                StartCoroutine(PlayTryAgain(() => {

                    tf.Find("wrong").gameObject.SetActive(false);
                    rightTf.Find("Text").GetComponent<Text>().text ="<color=#00449B>" + rightTf.name + "</color>";

                    ReSort();
                }));


            }
        });

        ballFrameList.Add(tf);
    }

    /// <summary>
    /// Waits 0.3 s, shows Image_1 for 0.5 s and Image_2 for 0.2 s, then calls back, about one
    /// second in all.
    /// </summary>
    IEnumerator DoShoot(Transform tf,System.Action action)
    {
        yield return new WaitForSeconds(0.3f);
        tf.Find("Image_1").gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        tf.Find("Image_1").gameObject.SetActive(false);
        tf.Find("Image_2").gameObject.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        tf.Find("Image_2").gameObject.SetActive(false);
        action?.Invoke();
    }


    /// <summary>
    /// Recolours the frame matching the current word red and returns it, or null if none matches.
    /// </summary>
    Transform ShowRightTF()
    {
        Transform rightTf = null;
        foreach (var frame in ballFrameList)
        {
            if (frame.name == word) 
            {
                frame.Find("Text").GetComponent<Text>().text = "<color=#FF1D25>" + frame.name + "</color>";
                rightTf = frame;
            }
        }

        return rightTf;
    } 


    IEnumerator PlayTryAgain(System.Action action)
    {
        AudioController.Instance.PlaySound(seWrong);
        yield return new WaitForSeconds(seWrong.length);
        action?.Invoke();
    }


    void ReSort()
    {
        // Each frame, hidden or not, takes the sibling index at its position in the list from
        // Tools.CreateRandom, reordering them under the shared parent.
        List<int> ints = Tools.CreateRandom(ballFrameList.Count, ballFrameList.Count);

        for (int i = 0; i < ints.Count; i++)
        {

            ballFrameList[i].SetSiblingIndex(ints[i]);
        }
    }




    public void OnExitButtonClicked()
    {
        StartCoroutine(AddGold(5, ExplainManage.explainItem.P)); 
    }

    public void OnPlayButtonClicked()
    {
        AudioController.Instance.PlayWordSound(wordAudioDic[word]);
    }


}
