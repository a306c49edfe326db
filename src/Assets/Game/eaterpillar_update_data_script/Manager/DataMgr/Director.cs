/*
 * Builds a randomized list of mini-game scene names for a study session and plays them one at a
 * time by loading the matching Unity scene. Each Start*Run method clears the shared static state
 * (runGames, questionIdx, the per-group copies) and fills runGames from the static catalogs. It
 * then asks Data to prepare run data, and calls LoadGame only if that succeeds. NextElement
 * advances the index and loads the next game until runGames is empty. The GetBookUnit*Score
 * methods are a separate helper path: they average element states for the current book unit,
 * scaled by 100 and floored, or return -1 when the unit has no items of that kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using TalnoRex;

public class Director
{
    public static bool inExam = false;

    public static bool inMe = false;
    public enum InType { Book, Dictionary, Class, Game, Task };
    private static InType _intype;
    /// <summary>
    /// Plain wrapper over _intype with no checks, so any InType value can be set from anywhere.
    /// </summary>
    public static InType inType
    {
        get { return _intype; }
        set { _intype = value; }
    }

    public static bool inGame = false;

    public static ElementData element;
    public static GameModule game;
    public static bool isHaveDialogue = true;

    /// <summary>
    /// questionIdx counts games already finished in the current run. questionsTotal is captured by
    /// LoadGame when questionIdx is 0 and is the denominator of runProgress.
    /// </summary>
    static int questionIdx = 0;
    static int questionsTotal = 0;

    /// <summary>
    /// Scene name of the game last picked by LoadGame.
    /// </summary>
    static string gameName;
    static int TKBookGamesIdx = 0;
    static int TKDicGamesIdx = 0;

    /// <summary>
    /// StartGameRun keeps only grouped names that also appear in this flat catalog, and the review
    /// run picks straight from it. StartRun and StartDicRun use the groups without this filter.
    /// </summary>
    public static List<string> WordGames = new List<string>() {"WhatsMissing","SmallTrain","SmallTrain3","WhatsMissing3", "Fishing" , "Turntable" , "Turntable2" , "Turntable3", "WhackAMole2" , "SmallTrain2" , "WhackAMole" , "WhatsMissing2" };//单词游戏
    public static List<string> TKAWordGames = new List<string>() { "BasicWord", "ladybirdGame" ,"FindImage", "WordMemory", "WordPicSelect"};
    public static List<string> SentenceGames = new List<string>() { "MakeSentence1", "MakeSentence2" , "Checterboard" , "Checterboard2" , "MakeSentence3" , "Checterboard3","SentenceQueandSwer" };//短句游戏

    /// <summary>
    /// GetWordGamesList takes at most one name per group, so the two word games it returns come
    /// from different families.
    /// </summary>
    public static List<List<string>> WordGameLists = new List<List<string>>()//单词游戏
    {
        new List<string>(){"WhackAMole" , "WhackAMole2" , "Fishing"},
        new List<string>(){"WhatsMissing" , "WhatsMissing2" , "WhatsMissing3" },
        new List<string>(){"SmallTrain" , "SmallTrain2" , "SmallTrain3" },
        new List<string>(){"Turntable" , "Turntable2" , "Turntable3"}
    };

    public static List<List<string>> SentenceGameLists = new List<List<string>>()//句子游戏
    {
        new List<string>(){"MakeSentence1" , "MakeSentence2" , "MakeSentence3"},
        new List<string>(){"Checterboard" , "Checterboard2" , "Checterboard3"}
    };

    public static List<string> ParagraphGames = new List<string>();
    public static  List<string> TKASentenceGames = new List<string>() { "TKASent", "TKACompleteSentence", "TKAFindWrongWord" };

    public static List<string> DialogueGames = new List<string>() { };


    static List<List<string>> TKBookGames = new List<List<string>>()
    {
        new List<string>(){"WhatsMissing","SmallTrain","Checterboard"},
        new List<string>(){"WhackAMole","Turntable","MakeSentence1"},
        new List<string>(){"WhatsMissing2","Turntable2","Checterboard3"},
        new List<string>(){"SmallTrain2","WhackAMole2","MakeSentence3"},
        new List<string>(){"SmallTrain3","Turntable3","Checterboard2"},
        new List<string>(){"Fishing","WhatsMissing3","MakeSentence2"},
    };
    static List<List<string>> TKDicGames = new List<List<string>>()
    {
        new List<string>(){"WhatsMissing","SmallTrain"},
        new List<string>(){"WhackAMole","Turntable"},
        new List<string>(){"WhatsMissing2","Turntable2"},
        new List<string>(){"SmallTrain2","WhackAMole2"},
        new List<string>(){"SmallTrain3","Turntable3"},
        new List<string>(){"Fishing","WhatsMissing3"},
    };

    /// <summary>
    /// Scene names still to be played in the current run; LoadGame removes each one as it is
    /// loaded. wordTempGames and sentenceTempGames are per-run copies of the grouped lists that the
    /// Get*GamesList methods consume.
    /// </summary>
    public static List<string> runGames = new List<string>();
    public static List<List<string>> wordTempGames = new List<List<string>>();
    public static List<List<string>> sentenceTempGames = new List<List<string>>();

    public static void StartGameRun()
    {
        runGames.Clear();
        questionIdx = 0;
        Debug.Log("开始游戏");

        // The default mix is two word games and one sentence game. A task with no sentences gets
        // three word games instead. A task with no words gets no word games, so it can end up with
        // only the sentence game or none.
        int wordGameNum = 2;
        int sentenceGameNum = 1;
        if (Data.runData.NowTask.Study.Sentences == null || Data.runData.NowTask.Study.Sentences.Count == 0)
        {
            sentenceGameNum = 0;
            wordGameNum = 3;
        }
        if (Data.runData.NowTask.Study.Words == null || Data.runData.NowTask.Study.Words.Count == 0)
        {
            wordGameNum = 0;
        }
        // TKA books draw from their own catalogs with plain random picks and skip the group logic.
        if (BookTool.IsTKA(Data.runData.NowTask.GetBook()))
        {
            Debug.Log("是TKA！");
            runGames.AddRange(GetRanDomGame(TKAWordGames, wordGameNum));
            runGames.AddRange(GetRanDomGame(TKASentenceGames, sentenceGameNum));
        }
        else
        {
            Debug.Log("是TK！");

            if (wordGameNum > 0)
            {
                Debug.Log("设置单词游戏"+ WordGames.Count);
                // With 12 names and a quota of 2 or 3 this branch runs; if the catalog were not
                // larger than the quota, every word game would be added as is.
                if (WordGames.Count > wordGameNum)
                {
                    List<string> templist = new List<string>();

                    int nullCount = 0;
                    List<string> runlist = new List<string>();
                    // Round-robin collection: each pass takes one random, enabled, not-yet-chosen
                    // name from every group. After the last group the loop restarts with i = -1,
                    // which the for step turns into 0. A pass where every group came up empty ends
                    // the loop. With four groups of three, four passes collect all 12 names and
                    // the fifth pass breaks, so templist holds every enabled grouped game.
                    for (int i = 0; i < WordGameLists.Count; i++)
                    {
                        runlist.Clear();
                        foreach (string gn in WordGameLists[i])
                        {
                            if (WordGames.Contains(gn) && (!templist.Contains(gn)))
                            {
                                runlist.Add(gn);
                            }
                        }
                        if (runlist.Count > 0)
                        {
                            templist.Add(runlist[UnityEngine.Random.Range(0, runlist.Count)]);
                        }
                        else
                        {
                            nullCount++;
                        }

                        if (i == WordGameLists.Count - 1)
                        {
                            if (nullCount == WordGameLists.Count)
                            {
                                Debug.Log("单词游戏数量不足！");
                                break;
                            }
                            nullCount = 0;
                            i = -1;
                        }
                    }
                    // The final choice is a random draw of wordGameNum distinct entries from that
                    // pool.
                    runGames.AddRange(GetRanDomGame(templist, wordGameNum));
                }
                else
                {
                    runGames.AddRange(WordGames);
                }
                Debug.Log("单词游戏设置完成！");
            }

            if (sentenceGameNum > 0)
            {
                Debug.Log("设置句子游戏" + SentenceGames.Count);
                if (SentenceGames.Count > sentenceGameNum)
                {
                    List<string> templist = new List<string>();

                    int nullCount = 0;
                    List<string> runlist = new List<string>();

                    // Same round-robin as for word games: two groups of three give three passes of
                    // two picks and break on the fourth.
                    for (int i = 0; i < SentenceGameLists.Count; i++)
                    {
                        runlist.Clear();
                        foreach(string gn in SentenceGameLists[i])
                        {
                            if(SentenceGames.Contains(gn) && (!templist.Contains(gn)))
                            {
                                runlist.Add(gn);
                            }
                        }
                        if (runlist.Count > 0)
                        {
                            templist.Add(runlist[UnityEngine.Random.Range(0, runlist.Count)]);
                        }
                        else
                        {
                            nullCount++;
                        }

                        if (i == SentenceGameLists.Count - 1)
                        {
                            if (nullCount == SentenceGameLists.Count)
                            {
                                Debug.Log("句子游戏数量不足！");
                                break;
                            }
                            i = -1;
                            nullCount = 0;
                        }
                    }
                    runGames.AddRange(GetRanDomGame(templist, sentenceGameNum));
                }
                else
                {
                    runGames.AddRange(SentenceGames);
                }
                Debug.Log("句子游戏设置完成！");
            }
            
        }
        // runGames is replaced by the list Tools.GetRandomList returns before logging and loading.
        runGames = Tools.GetRandomList(runGames);
        
        foreach (string str in runGames)
        {
            Debug.Log("[gameName]-->" + str);
        }
        // LoadGame runs only when Data accepts the pack; otherwise the list is built but nothing
        // is loaded.
        if (Data.CreatRunData())
        {
            LoadGame();
        }
        else
        {
            Debug.Log("Pack has no content!");
        }
    }

    public static void StartRun()
    {
        runGames.Clear();
        questionIdx = 0;

        // A book id containing TKA selects the TKA path; with isHaveDialogue set, the run is the
        // single Dialogue scene.
        if (Data.BookID.Contains("TKA"))//是tka教材
        {
            if (isHaveDialogue)
            {
                runGames.Add("Dialogue");
            }
            else
            {
                if (TKAWordGames.Count > 2)
                {
                    // Tools.CreateRandom supplies the indices of the two games taken when there
                    // are more than two to choose from; with two or fewer, all are used.
                    foreach (int num in Tools.CreateRandom(2, TKAWordGames.Count))
                    {
                        runGames.Add(TKAWordGames[num]);
                    }
                }
                else
                {
                    runGames.AddRange(TKAWordGames);
                }
                if (TKASentenceGames.Count > 1)
                {
                    foreach (int num in Tools.CreateRandom(1, TKASentenceGames.Count))
                    {
                        runGames.Add(TKASentenceGames[num]);
                    }
                }
                else
                {
                    runGames.AddRange(TKASentenceGames);
                }
            }
        }
        else
        {
            // The grouped lists are copied name by name into fresh lists because GetWordGamesList
            // and GetSentenceGamesList remove what they pick. Copying keeps the static catalogs
            // intact for later runs. Empty groups are skipped.
            wordTempGames.Clear();
            sentenceTempGames.Clear();
            //单词
            if (wordTempGames.Count == 0)
            {
                foreach (List<string> temp in WordGameLists)
                {
                    if (temp.Count != 0)
                    {
                        List<string> ls = new List<string>();
                        foreach (string str in temp)
                        {
                            ls.Add(str);
                        }
                        wordTempGames.Add(ls);
                    }
                }
            }

            if (sentenceTempGames.Count == 0)
            {
                foreach (List<string> temp in SentenceGameLists)
                {
                    if (temp.Count != 0)
                    {
                        List<string> ls = new List<string>();
                        foreach (string str in temp)
                        {
                            ls.Add(str);
                        }
                        sentenceTempGames.Add(ls);
                    }
                }
            }

            // Yields two word games from the first two non-empty groups and one sentence game from
            // the first non-empty sentence group.
            runGames.AddRange(GetWordGamesList());
            runGames.AddRange(GetSentenceGamesList());
        }

        runGames = Tools.GetRandomList(runGames);

        foreach (string str in runGames)
        {
            Debug.Log("[gameName]-->" + str);
        }
        if (Data.CreateRunData())
        {
            LoadGame();
        }
        else
        {
            Debug.Log("Pack has no content!");
        }
    }

    /// <summary>
    /// Returns every entry when num covers the list. Otherwise it draws num distinct entries,
    /// removing each pick from a working copy so the caller's list is unchanged. A num of 0 yields
    /// an empty list. Example: five names and num 2 give two different names in draw order.
    /// </summary>
    private static List<string> GetRanDomGame(List<string> games,int num)
    {
        List<string> runlist = new List<string>();
        if (games.Count <= num)
        {
            runlist.AddRange(games);
        }
        else
        {
            List<string> temp = new List<string>();
            temp.AddRange(games);
            for (int i = 0; i < num; i++)
            {
                int index = UnityEngine.Random.Range(0, temp.Count);
                runlist.Add(temp[index]);
                temp.RemoveAt(index);
            }
        }

        return runlist;
    }

    /// <summary>
    /// Dictionary runs use word games only, built the same way as the non-TKA book run.
    /// </summary>
    public static void StartDicRun()
    {
        runGames.Clear();
        wordTempGames.Clear();
        questionIdx = 0;
        if (wordTempGames.Count == 0)
        {
            foreach (List<string> temp in WordGameLists)
            {
                if (temp.Count != 0)
                {
                    List<string> ls = new List<string>();
                    foreach (string str in temp)
                    {
                        ls.Add(str);
                    }
                    wordTempGames.Add(ls);
                }
            }
        }
        runGames.AddRange(GetWordGamesList());

        if (Data.CreateDicRunData())
        {
            LoadGame();
        }
        else
        {
            Debug.Log("Pack has no content!");
        }
    }

    /// <summary>
    /// Review runs ignore the groups. They pick one game straight from the flat word catalog when
    /// the unit has words, and one from the sentence catalog when it has sentences.
    /// </summary>
    public static void StartReviewRun()
    {
        runGames.Clear();
        wordTempGames.Clear();
        questionIdx = 0;
        //单词游戏
        if (Data.bookWordData.book.words.Count > 0)
        {
            runGames.Add(GetRanDomWord());
        }

        if (Data.bookWordData.book.sentences.Count > 0)
        {
            Debug.Log(Data.bookWordData.book.sentences.Count);
            //句子
            runGames.Add(GetRanDomSen());
        }

        if (Data.CreatReviewRunData())
        {
            LoadGame();
        }
        else
        {
            Debug.Log("游戏加载失败！");
        }
    }

    private static string GetRanDomWord()
    {
        return WordGames[UnityEngine.Random.Range(0, WordGames.Count)];
    }

    private static string GetRanDomSen()
    {
        return SentenceGames[UnityEngine.Random.Range(0, SentenceGames.Count)];
    }

    /// <summary>
    /// Walks the groups in order, taking and removing a random name from each non-empty group, and
    /// stops at two names, so later groups are reached only when earlier ones are empty. Because
    /// picks are removed, later calls on the same copies return different names until the groups
    /// run dry.
    /// </summary>
    public static List<string> GetWordGamesList()
    {
        List<string> list = new List<string>();
        foreach (List<string> temp in wordTempGames)
        {
            if (temp.Count != 0)
            {
                int index = UnityEngine.Random.Range(0, temp.Count);
                list.Add(temp[index]);
                temp.RemoveAt(index);

                if (list.Count >= 2)
                {
                    break;
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Same as GetWordGamesList but stops after a single name, which therefore comes from the first
    /// non-empty group.
    /// </summary>
    public static List<string> GetSentenceGamesList()
    {
        List<string> list = new List<string>();
        foreach (List<string> temp in sentenceTempGames)
        {
            if (temp.Count != 0)
            {
                int index = UnityEngine.Random.Range(0, temp.Count);
                list.Add(temp[index]);
                temp.RemoveAt(index);

                if (list.Count >= 1)
                {
                    break;
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Called when a game finishes; once runGames is empty, LoadGame logs and returns without
    /// changing scene.
    /// </summary>
    public static void NextElement()
    {
        questionIdx++;
        LoadGame();
    }

    /// <summary>
    /// Progress is computed before the pick. With three games, the first call records
    /// questionsTotal = 3 and progress 0, and the call after NextElement gives 1/3.
    /// </summary>
    private static void LoadGame()
    {
        if (questionIdx == 0) questionsTotal = runGames.Count;
        Data.runData.runProgress = (float)questionIdx / (float)questionsTotal;
        int gameIndex = 0;
        if (runGames.Count == 0)
        {
            Debug.Log("请至少选择一项游戏");
            return;
        }
        else
        {
            // The next game is chosen at random from what remains, independently of list order.
            gameIndex = UnityEngine.Random.Range(0, runGames.Count);
        }
        gameName = runGames[gameIndex];
        // Remove drops only the first matching name, so a name present twice can be played twice.
        runGames.Remove(gameName);

        // Each name is recorded in PlayedGameNames the first time it is played and saved at once.
        // Data.isPlayed tells the loaded scene whether it has been shown before.
        if (Data.gameBankData.PlayedGameNames.Contains(gameName))
        {
            Debug.Log("已经播放过");
            Data.isPlayed = true;
        }
        else
        {
            Data.isPlayed = false;
            Data.gameBankData.PlayedGameNames.Add(gameName);
            Data.SaveGameBankData();
        }

        // Game names double as Unity scene names, so every catalog entry needs a scene of the same
        // name in the build.
        SceneManager.LoadScene(gameName);
    }


    /// <summary>
    /// Averages the state of every word element of the current unit, scales by 100 and floors; -1
    /// means the unit has no words. Example: states 1, 0 and 1 give floor(2 / 3 * 100) = 66.
    /// </summary>
    static public int GetBookUnitWordScore(int pUnitIndex)
    {
        BookWordData.UnitWordStruct book = Data.bookWordData.book;
        if (book.words.Count == 0)
            return -1;
        int sum = 0;
        foreach (var word in book.words)
        {
            var wordElement = Data.FindElement(word, ElementType.Word);
            sum += wordElement.state;
        }

        return (int)Mathf.Floor(sum / (float)book.words.Count * 100);
    }

    /// <summary>
    /// Same averaging over paragraph ids, loading master paragraph data first so FindElement can
    /// resolve them; -1 when the list is null or empty.
    /// </summary>
    static public int GetBookUnitParagraphScore(int pUnitIndex)
    {
        int sum = 0;
        if (Data.bookWordData.book.paragraphids != null && Data.bookWordData.book.paragraphids.Count > 0)
        {
            Data.LoadMasterParagraphData();
            foreach (var parid in Data.bookWordData.book.paragraphids)
            {
                var parElement = Data.FindElement(parid, ElementType.Paragraph);
                sum += parElement.state;
            }
        }
        else
        {
            return -1;
        }

        return (int)Mathf.Floor(sum / (float)Data.bookWordData.book.paragraphids.Count * 100);
    }

    /// <summary>
    /// Same averaging over the unit's sentences; -1 when there are none.
    /// </summary>
    static public int GetBookUnitSentenceScore(int pUnitIndex)
    {
        int sum = 0;
        if (Data.bookWordData.book.sentences != null && Data.bookWordData.book.sentences.Count > 0)
        {
            var masterSentences = Data.masterSentences;
            foreach (var stn in Data.bookWordData.book.sentences)
            {
                var stnElement = Data.FindElement(stn, ElementType.Sentence);
                sum += stnElement.state;
            }
        }
        else
        {
            return -1;
        }

        return (int)Mathf.Floor(sum / (float)Data.bookWordData.book.sentences.Count * 100);
    }
    /// <summary>
    /// Same averaging over dialogue ids after loading the master dialogue list; -1 when there are
    /// none.
    /// </summary>
    static public int GetBookUnitDialogueScore(int pUnitIndex)
    {
        int sum = 0;
        if (Data.bookWordData.book.dialogueids != null && Data.bookWordData.book.dialogueids.Count > 0)
        {
            Data.LoadMasterDialogueList();
            foreach (var parid in Data.bookWordData.book.dialogueids)
            {
                var parElement = Data.FindElement(parid, ElementType.Dialogue);
                sum += parElement.state;
            }
        }
        else
        {
            return -1;
        }

        return (int)Mathf.Floor(sum / (float)Data.bookWordData.book.dialogueids.Count * 100);
    }

    /// <summary>
    /// Both this and QuitGame leave by loading the scene named App.
    /// </summary>
    public static void ReturnToEntrance()
    {
        SceneManager.LoadScene("App");
    }

    public static void OpenUnit(int pUnit)
    {
    }

    // game1 -> ui-> ui 正常退出
    public static void QuitGame()
    {
        SceneManager.LoadScene("App");
    }

}
