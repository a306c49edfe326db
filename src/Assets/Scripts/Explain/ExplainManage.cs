/*
 * Runs an explain session for the current book and unit. Init picks a countdown length, loads the
 * unit's item list, and calls InitData to rebuild Data.runData and Data.runTaskData from the
 * items' content strings. NextExplain then moves between items by page. It either hands
 * Explain-scene types to the Explain component or loads the scene tied to a game type. The static
 * fields are state shared with the top bar, which decrements explainTime and sets isexplainEnd,
 * and with the panels. Quit ends the session and returns to the App scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using System;
using System.Linq;

public class ExplainManage
{
    /// <summary>
    /// True from Init until Quit, which clears it.
    /// </summary>
    public static bool inExplain = false;
    /// <summary>
    /// Item currently shown; it is replaced at the start of every NextExplain call.
    /// </summary>
    public static ExplainItem explainItem;
    public static ExplainDataObj explainDataObj;
    /// <summary>
    /// Remaining session time in seconds. Init sets it and ExplainTopBarCtrl counts it down each
    /// frame.
    /// </summary>
    public static float explainTime;

    /// <summary>
    /// Set once the countdown runs out; after that NextExplain only goes on for the last page in
    /// the list.
    /// </summary>
    public static bool isexplainEnd;
    #region -----------自己添加----------
    public static readonly string explainName = "Explain";
    private static readonly string wordSpell = "WordSpell";
    private static readonly string wordSL = "WordGAMES";
    private static readonly string iamgeMatche = "ImageMatche";
    /// <summary>
    /// Types shown inside the Explain scene itself rather than in a separate game scene.
    /// </summary>
    public static readonly List<string> explainList = new List<string>()
    {
        ExplainType.VI.ToString(),
        ExplainType.MC.ToString(),
        ExplainType.SING.ToString(),
        ExplainType.SS.ToString(),
        ExplainType.WS.ToString(),
        ExplainType.WA.ToString(),
        ExplainType.TL.ToString(),
        ExplainType.MCG.ToString()
    };

    /// <summary>
    /// Types whose content is read as a sentence plus its audio file when building sentence
    /// entries.
    /// </summary>
    private static List<string> SSList = new List<string>()
    {
        ExplainType.SS.ToString(),
        ExplainType.GAMEN1.ToString(),
        ExplainType.GAMEN2.ToString(),
        ExplainType.GAMEN3.ToString(),
        ExplainType.GAMEN4.ToString(),
        ExplainType.GAMEN5.ToString(),
        ExplainType.GAMEN6.ToString()
    };

    /// <summary>
    /// Types whose content fields are read as words, skipping fields that name audio or image
    /// files.
    /// </summary>
    private static List<string> WSList = new List<string>()
    {
        ExplainType.GAMEW1.ToString(),
        ExplainType.GAMEW2.ToString(),
        ExplainType.GAMEW3.ToString(),
        ExplainType.GAMEW4.ToString(),
        ExplainType.GAMEW5.ToString(),
        ExplainType.GAMEW6.ToString(),
        ExplainType.GAMEW7.ToString(),
        ExplainType.GAMEW8.ToString(),
        ExplainType.GAMEW9.ToString(),
        ExplainType.GAMEW10.ToString(),
        ExplainType.GAMEW11.ToString(),
        ExplainType.GAMEW12.ToString(),
        ExplainType.GAMEW17.ToString(),
        ExplainType.GAMEW19.ToString()
    };
    #endregion

    #region ----------方法---
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="page"></param>
    public static void Init(string page = "")
    {
        // Book A1 gets 600 seconds (10:00 on the timer); every other book gets 1140 seconds
        // (19:00).
        if(Data.interactiveClass.bookID == "A1")
        {
            explainTime = 600;
        }
        else
        {
            explainTime = 1140;
        }
        isexplainEnd = false;
        // Item lists are keyed by book ID, then P, then a two-digit unit number. For example,
        // bookID A1 and unitID "3" give A1P03, and unitID must parse as an integer.
        explainDataObj = Data.LoadMsarerExplainList().FindExplainDataObj(Data.interactiveClass.bookID + "P" + int.Parse(Data.interactiveClass.unitID).ToString("00"));
        inExplain = true;
        // InitData reads explainDataObj, so it must follow the load above.
        InitData();
        // With no page given, the session opens on a generated title item that leads to the first
        // page.
        if (page == "")
        {
            NextExplain(explainDataObj.explainobjlist[0].page,true);
        }
        else
        {
            NextExplain(page);
        }
    }



    /// <summary>
    /// 初始化Data
    /// </summary>
    public static void InitData()
    {

        // Replaces data collected in an earlier session, so words and sentences come only from
        // this unit.
        Data.runData = new RunData();
        Data.runData.wordList = new List<string>();
        Data.runData.sentenceDict = new Dictionary<string, SentenceData.SentenceObj>();

        // Unless Constants.IsYun is set, timing for the book starts through GlobalDetection.
        if(!Constants.IsYun) GlobalDetection.Get.BeginTime(Data.BookID);

        for (int i =0;i< explainDataObj.explainobjlist.Count;i++)
        {
            //单词短句游戏内容
            if (SSList.Contains(explainDataObj.explainobjlist[i].type))
            {
                UnityEngine.Debug.Log(explainDataObj.explainobjlist[i].page);
                UnityEngine.Debug.Log(explainDataObj.explainobjlist[i].content);
                string[] strs = explainDataObj.explainobjlist[i].content.Split('|');

                string temStr = strs[0].Trim();
                string temStr2 = strs[1].Trim().Replace(".mp3","");
                // The first item with a given audio key wins; later sentences with the same key
                // are ignored.
                if (!Data.runData.sentenceDict.Keys.Contains(temStr2))
                {
                    SentenceData.SentenceObj sentenceObj = new SentenceData.SentenceObj();
                    sentenceObj.id = temStr2;
                    sentenceObj.sentence = temStr;

                    Data.runData.sentenceDict.Add(temStr2, sentenceObj);
                }
            }

            //单词训练说话内容
            if (explainDataObj.explainobjlist[i].type == ExplainType.WS.ToString())
            {
                // Only the first field of a WS item is taken as its word, so WS is handled apart
                // from WSList.
                string temStr = explainDataObj.explainobjlist[i].content.Split('|')[0].Trim();
                if (!Data.runData.wordList.Contains(temStr))
                {
                    Data.runData.wordList.Add(temStr);
                }
            }

            //单词游戏内容
            if (WSList.Contains(explainDataObj.explainobjlist[i].type))
            {
                string[] strs = explainDataObj.explainobjlist[i].content.Split('|');
                for (int j = 0; j < strs.Length; j++)
                {
                    // Every field that names no .mp3 or .png file counts as a word, so one item
                    // can add several words; duplicates are dropped.
                    if (!strs[j].Contains(".mp3") && !strs[j].Contains(".png"))
                    {
                        string temStr = strs[j].Trim();
                        if (!Data.runData.wordList.Contains(temStr))
                        {
                            Data.runData.wordList.Add(temStr);
                        }
                    }
                }
            }
        }




        // One element with zero score and zero attempts is created for each collected word and
        // each sentence key.
        Data.runTaskData = new RunTaskData();
        Data.runTaskData.wordElementList = new List<ElementData>();
        Data.runTaskData.sentenceElementList = new List<ElementData>();
        Data.runTaskData.version = Data.interactiveClass.bookID+" "+ Data.interactiveClass.unitID;
        // Start time is stored as a UTC Windows file time (100-nanosecond ticks since 1601).
        Data.runTaskData.startTime = DateTime.Now.ToFileTimeUtc();

        foreach (string s in Data.runData.wordList)
        {
            ElementData ed = new ElementData();
            ed.id = s;
            ed.type = ElementType.Word;
            ed.score = 0f;
            ed.attempts = 0;
            Data.runTaskData.wordElementList.Add(ed);
        }

        foreach (string s in Data.runData.sentenceDict.Keys)
        {
            ElementData ed = new ElementData();
            ed.id = s;
            ed.type = ElementType.Sentence;
            ed.score = 0f;
            ed.attempts = 0;
            Data.runTaskData.sentenceElementList.Add(ed);
        }
    }


    /// <summary>
    /// 下一个游戏
    /// </summary>
    /// <param name="pPage"></param>
    public static void NextExplain(string pPage,bool isNew = false)
    {
        // The generated title item has type TL, a P that points at the first page, and content
        // holding the unit key twice, e.g. A1P03|A1P03.
        if(isNew)
        {
            explainItem = new ExplainItem();
            explainItem.page = "TL";
            explainItem.P = explainDataObj.explainobjlist[0].page;
            explainItem.content = Data.interactiveClass.bookID + "P" + int.Parse(Data.interactiveClass.unitID).ToString("00") + "|" + Data.interactiveClass.bookID + "P" + int.Parse(Data.interactiveClass.unitID).ToString("00");
            explainItem.type = ExplainType.TL.ToString();
        }
        else
        {
            // A page that is not found yields null, which ends the session below.
            explainItem = explainDataObj.FindExplainItem(pPage);
        }


        if(explainItem!=null)
        {
            UnityEngine.Debug.Log(explainItem.page);
        }
        else
        {
            UnityEngine.Debug.Log(null);
            // A missing item hands control to GameModule.ExplainQuit instead of loading anything.
            CoreEngine.Get.gameObject.GetComponent<GameModule>().ExplainQuit();
            return;
        }


        // explainItem has already been replaced above. Once time is up, though, only a request for
        // the last page goes on; any other request returns here.
        if (isexplainEnd)
        {
            if (pPage != explainDataObj.explainobjlist[explainDataObj.explainobjlist.Count - 1].page)
            {
                return;
            }
        }

        // If the Explain scene is already loaded, its Explain component shows the new item
        // directly; otherwise the Explain scene is loaded.
        if (explainList.Contains(explainItem.type.ToString()))
        {
            if (Application.loadedLevelName != explainName)
            {
                SceneManager.LoadScene(explainName);
            }
            else
            {
                CoreEngine.Get.gameObject.GetComponent<Explain>().NextExplain();
            }
        }
        else if (explainItem.type == ExplainType.GAMEN3.ToString())
        {
            // Game types map to scene names in Director's lists. A type that matches no branch
            // leaves the current scene unchanged.
            SceneManager.LoadScene(Director.SentenceGames[0]);
        }
        else if (explainItem.type == ExplainType.GAMEN4.ToString())
        {
            SceneManager.LoadScene(Director.SentenceGames[1]);
        }
        else if (explainItem.type == ExplainType.GAMEN5.ToString())
        {
            SceneManager.LoadScene(Director.SentenceGames[4]);
        }
        else if (explainItem.type == ExplainType.GAMEN7.ToString())
        {
            SceneManager.LoadScene(Director.SentenceGames[6]);
        }

        else if (explainItem.type == ExplainType.GAMEW1.ToString())
        {
            SceneManager.LoadScene(Director.WordGames[0]);
        }
        else if (explainItem.type == ExplainType.GAMEW2.ToString())
        {
            SceneManager.LoadScene(Director.WordGames[1]);
        }
        else if (explainItem.type == ExplainType.GAMEW3.ToString())
        {
            SceneManager.LoadScene(Director.WordGames[2]);
        }
        else if (explainItem.type == ExplainType.GAMEW4.ToString())
        {
            SceneManager.LoadScene(Director.WordGames[3]);
        }
        else if (explainItem.type == ExplainType.GAMEW5.ToString())
        {
            SceneManager.LoadScene(Director.WordGames[4]);
        }
        else if (explainItem.type == ExplainType.GAMEW6.ToString())
        {
            SceneManager.LoadScene(Director.WordGames[5]);
        }
        else if (explainItem.type == ExplainType.GAMEW7.ToString())
        {
            SceneManager.LoadScene(Director.WordGames[6]);
        }
        else if (explainItem.type == ExplainType.GAMEW8.ToString())
        {
            SceneManager.LoadScene(Director.WordGames[7]);
        }
        else if (explainItem.type == ExplainType.GAMEW9.ToString())
        {
            // GAMEW9 and GAMEW10, and likewise GAMEW11 and GAMEW12, use swapped indices, so the
            // list index differs from the type number here.
            SceneManager.LoadScene(Director.WordGames[9]);
        }
        else if (explainItem.type == ExplainType.GAMEW10.ToString())
        {
            SceneManager.LoadScene(Director.WordGames[8]);
        }
        else if (explainItem.type == ExplainType.GAMEW11.ToString())
        {
            SceneManager.LoadScene(Director.WordGames[11]);
        }
        else if (explainItem.type == ExplainType.GAMEW12.ToString())
        {
            SceneManager.LoadScene(Director.WordGames[10]);
        }

        else if (explainItem.type == ExplainType.GAMEW13.ToString())
        {
            // These games load by fixed scene name instead of through Director.
            SceneManager.LoadScene("MemoryCardGame");
        }
        else if (explainItem.type == ExplainType.GAMEW14.ToString())
        {
            SceneManager.LoadScene("Matching");
        }
        else if (explainItem.type == ExplainType.GAMEW15.ToString())
        {
            SceneManager.LoadScene("Bubble");
        }
        else if (explainItem.type == ExplainType.GAMEW16.ToString())
        {
            SceneManager.LoadScene("Conve");
        }
        else if (explainItem.type == ExplainType.WM.ToString())
        {
            SceneManager.LoadScene(wordSpell);
        }
        else if (explainItem.type == ExplainType.GAMEW17.ToString())
        {
            SceneManager.LoadScene(wordSL);
        }
        else if (explainItem.type == ExplainType.GAMEW18.ToString())
        {
            SceneManager.LoadScene("BasketballGame");
        }
        else if (explainItem.type == ExplainType.GAMEW19.ToString())
        {
            SceneManager.LoadScene(iamgeMatche);
        }
    }


    /// <summary>
    /// 退出游戏
    /// </summary>
    public static void Quit()
    {
        // Time scale returns to 1 so the App scene runs at normal speed.
        inExplain = false;
        Time.timeScale = 1;
        SceneManager.LoadScene("App");
    }

    #endregion
}
