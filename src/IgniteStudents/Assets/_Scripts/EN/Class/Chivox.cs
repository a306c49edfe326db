/*
 * Keeps static state for one speech-evaluation recording and passes start, stop and playback calls
 * to the AiEngineManager singleton. StartRecord stores the prompt text and record type, and for
 * LIMITED it splits the text on '|' into the candidate sentence list. In fake-login mode the
 * engine is skipped: StartRecord starts nothing, and StopRecord builds offline results from the
 * stored text and type. The score properties and SentRec have public setters and are not written
 * in this file. ChooseSentence matches SentRec against the candidate list, so StartRecord with
 * LIMITED or ChooseSentenceRecord must run first.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using FenraRa;
using UnityEngine.Networking;
using static WordBankData;
using static FenraRa.AiEngine;

public class Chivox
{
    /// <summary>
    /// Prompt text of the latest StartRecord call; StopRecord reuses it for offline results in
    /// fake-login mode.
    /// </summary>
    private static string _sentText;
    public static string SentText
    {
        get
        {
            return _sentText;
        }
        set
        {
            _sentText = value;
        }
    }

    private static string _sentenceid;
    public static string SentenceID
    {
        get
        {
            return _sentenceid;
        }
        set
        {
            _sentenceid = value;
        }
    }

    public static string warrantId = "";


    private static List<WordBankObj.CharaObj> _charalist = new List<WordBankObj.CharaObj>();
    public static List<WordBankObj.CharaObj> Charalist
    {
        get
        {
            return _charalist;
        }
        set
        {
            _charalist = value;
        }
    }

    /// <summary>
    /// Record type of the latest StartRecord call, paired with _sentText for the offline results.
    /// </summary>
    private static RecordType _recordType;

    private static float _wordGrade;
    private static int _fluencyOverall;
    private static int _integrity;
    private static int _accuracy;
    private static string _sentRec;
    public static float WordGrade
    {
        get
        {
            return _wordGrade;
        }
        set
        {
            _wordGrade = value;
        }
    }

    public static int FluencyOverall
    {
        get
        {
            return _fluencyOverall;
        }
        set
        {
            _fluencyOverall = value;
        }
    }

    public static int Integrity
    {
        get
        {
            return _integrity;
        }
        set
        {
            _integrity = value;
        }
    }

    public static int Accuracy
    {
        get
        {
            return _accuracy;
        }
        set
        {
            _accuracy = value;
        }
    }

    public static string SentRec
    {
        get
        {
            return _sentRec;
        }
        set
        {
            _sentRec = value;
        }
    }

    //选择句子功能要用到，句子列表
    private static List<string> sentences;

    private static string _result;
    public static string Result
    {
        get
        {
            return _result;
        }
        set
        {
            _result = value;
        }
    }

    private static string _id;
    public static string ID
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
        }
    }
    public static void StartRecord(string pText, RecordType pRecordType , float pRrcordTime = 2f ,Action action = null)
    {
        _sentText = pText;
        _recordType = pRecordType;
        // Only LIMITED replaces the list; other record types leave the previous candidate list in
        // place.
        if (pRecordType == RecordType.LIMITED) sentences = new List<string>(pText.Split('|'));//限定句：ChooseSentence 在这几句里找
        // In fake-login mode no recording starts, and StopRecord produces results offline instead.
        if (!Tools.isFakeLogin){
            Singleton<AiEngineManager>.Instance.StartRecordInWin(pText, pRecordType, pRrcordTime, action);
        }
    }

    /// <summary>
    /// Returns true in fake-login mode; otherwise returns the engine's StopRecordInWin result.
    /// </summary>
    public static bool StopRecord(AudioClip audioClip = null)
    {
        bool tIcurstate = true;
        if (Tools.isFakeLogin)
        {
            Tools.FAKE_OffLineResults(_sentText, _recordType);
        }
        else
        {
            tIcurstate = Singleton<AiEngineManager>.Instance.StopRecordInWin();
        }
        return tIcurstate;
    }

    public static void StartPlayback() {
        Singleton<AiEngineManager>.Instance.StartPlayback();
    }

    //得到录音音频
    public static AudioClip GetRecordAudio() {
        return Singleton<AiEngineManager>.Instance.GetAiEngine().GetAudio();
    }


    /// <summary>
    /// An empty list returns at once without recording and keeps the old candidate list. Otherwise
    /// the sentences are joined with '|', for example ["a","b","c"] into "a|b|c". StartRecord then
    /// splits that string again, so sentences ends up as a fresh list with the same items.
    /// </summary>
    public static void ChooseSentenceRecord(List<string> pSentences)
    {
        if (pSentences.Count <= 0)
        {
            return;
        }
        sentences = pSentences;

        // Starts as null; concatenating null acts like an empty string, so the joined text has no
        // leading separator.
        string tText = null;
        for (int i = 0; i < pSentences.Count ; i++)
        {
            if (i < pSentences.Count - 1)
            {
                tText = tText + pSentences[i] + "|";
            }
            else {
                tText = tText + pSentences[i];
            }
        }

        Chivox.StartRecord(tText, RecordType.LIMITED);
    }

    /// <summary>
    /// Linear search that returns the index of the first sentence exactly equal to SentRec
    /// (ordinal, case-sensitive), or -1 if none matches. Both the candidate list and SentRec must
    /// be non-null.
    /// </summary>
    public static int ChooseSentence()
    {
        int tLocation = -1;
        for (int i = 0; i < sentences.Count; i++)
        {
            if (_sentRec.Equals(sentences[i]))
            {
                tLocation = i;
                break;
            }
        }
        return tLocation;
    }
}
