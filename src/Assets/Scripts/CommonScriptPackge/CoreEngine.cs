/*
 * Turns speech-scoring replies into game state and also builds shared UI pieces.
 * startEngineCallback stores the raw JSON reply in Chivox.Result and raises a flag. On the next
 * Update, the reply is parsed and branched first on Constants.isAiEngine and then on the request's
 * coreType. That step writes grades and per-character scores into Chivox's static fields and
 * notifies voiceModule. Then it calls GameModule.Callback on the same object, clears
 * VoiceModule.IsCalculating and passes the stored scores to TKData_Sent through SetPrc, in that
 * order. The other methods lazily instantiate error, confirm, quit and explain prefabs under the
 * scene object named Canvas, and fill IPA bar charts from a WordBankObj.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CP.ProChart;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;
using FenraRa;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using static WordBankData;

/// <summary>
/// A MonoBehaviour whose instance is found through the static Get property. Most of its result
/// handling reads and writes the static Chivox fields, so only one scoring reply is in flight at a
/// time.
/// </summary>
public class CoreEngine : MonoBehaviour {
    public VoiceModule voiceModule;
    /// <summary>
    /// Cached scene instance, set in Start and looked up again by Get while it is null.
    /// </summary>
    private static CoreEngine instance = null;
    private ErrorPanelCtrl _errorPanel;                  //错误信息弹出框

    public GameObject confirmDialog;
    public GameObject confirmNewDialog;                      //全局确认框
    protected ExplainBoard explainBoard;

    public GameObject quitPanle;
    private bool isResult = false;
    private static bool isFirst = false;
    public static bool isQuit = true;
    private bool isQuiting;
    private bool isLogout = false;
    /// <summary>
    /// A reference text equal to one of these exact strings gets a 20-point bonus on word scores in
    /// the non-AI branch.
    /// </summary>
    private List<string> wordList = new List<string>() { "sun", "Sun" };
    private static float Test_useTime = 0f;
    /// <summary>
    /// Registers this object as the shared instance and clears the result flag, so a reply stored
    /// before Start is not processed.
    /// </summary>
    private void Start() {
        instance = FindObjectOfType<CoreEngine>();
        isResult = false;
        isFirst = false;
    }
    /// <summary>
    /// The kind of the last processed reply, set in each coreType case. SetPrc reads it to choose
    /// between one whole-word item and a per-character list.
    /// </summary>
    private Prctype _PrcType;
    /// <summary>
    /// Polls for a reply on each frame, so a reply that startEngineCallback stores is handled on
    /// the next frame. If two replies come between frames, only the last one is processed.
    /// </summary>
    private void Update() {
        RecordTools.Update();
        if (isResult) {
            // The flag is cleared before parsing so that a reply that throws is not parsed again
            // on every later frame.
            isResult = false;
            try {
            // JsonMapper.ToObject throws on text that is not JSON; the outer catch then clears
            // IsCalculating and rethrows.
            JsonData jResult = JsonMapper.ToObject(Chivox.Result);
            File.WriteAllText(Application.streamingAssetsPath + "/Test.json", Chivox.Result);
            List<String> charaList = new List<string>();
            List<int> scoreList = new List<int>();
            GameModule game = gameObject.GetComponent<GameModule>();
            if (Constants.isAiEngine) { 
                // An error reply sets the grade to 0 and shows a hint, and voiceModule is not
                // notified. The code still goes on to GameModule.Callback and SetPrc below.
                if (((IDictionary)jResult).Contains("errId")) {
                    Chivox.WordGrade = 0;
                    GlobalDetection.Get.ErroHint("评测发生了错误：" + jResult["errId"] + " " + jResult["error"], "确定", "", () => { return; }, null);
                } else {
                    // The coreType echoed back in the reply's request parameters decides how the
                    // result body is read.
                    string coreType = jResult["params"]["request"]["coreType"].ToString();
                    switch (coreType) {
                        case "en.word.score":
                            _PrcType = Prctype.word;
                            // In this branch the word grade comes from result.pron, while the
                            // other branch uses result.overall.
                            Chivox.WordGrade = int.Parse(jResult["result"]["pron"].ToString());
                            Chivox.Charalist.Clear();
                            // Flattens the phones of every detail entry in order, skipping entries
                            // with no phone array. For example, details [{phone:[a 80, b 60]},
                            // {phone:[c 90]}] give charaList a,b,c and scoreList 80,60,90.
                            for (int i = 0; i < jResult["result"]["details"].Count; i++) {
                                if (((IDictionary)jResult["result"]["details"][i]).Contains("phone")) {
                                    for (int j = 0; j < jResult["result"]["details"][i]["phone"].Count; j++) {
                                        string _char = jResult["result"]["details"][i]["phone"][j]["char"].ToString();
                                        int _score = int.Parse(jResult["result"]["details"][i]["phone"][j]["score"].ToString());
                                        if (_char == "Ollie") {
                                            _char = "Olly";
                                        }
                                        charaList.Add(_char);
                                        scoreList.Add(_score);
                                        WordBankObj.CharaObj cha = new WordBankObj.CharaObj(_char, _score);
                                        Chivox.Charalist.Add(cha);
                                    }
                                }
                            }
                            float grade_word = Chivox.WordGrade;
                            voiceModule.onReturnValueReceived(grade_word, charaList, scoreList);
                            break;
                        case "en.sent.score":
                            _PrcType = Prctype.sen;
                            // An overall score of 0 sets fluency to 0 instead of reading
                            // result.fluency.overall, following the two-tier scoring mode noted
                            // below.
                            int overIgnoreSocre = int.Parse(jResult["result"]["overall"].ToString());
                            Chivox.Integrity = int.Parse(jResult["result"]["integrity"].ToString());
                            Chivox.Accuracy = int.Parse(jResult["result"]["accuracy"].ToString());
                            if (overIgnoreSocre == 0) {//两档制评分
                                Chivox.FluencyOverall = 0;
                            } else {
                                Chivox.FluencyOverall = int.Parse(jResult["result"]["fluency"]["overall"].ToString());
                            }
                            // Weighted grade from three component scores. For example, accuracy
                            // 80, fluency 70 and integrity 90 give 32 + 21 + 27 = 80, and with
                            // overall 0 the same accuracy and integrity give 32 + 0 + 27 = 59.
                            Chivox.WordGrade = 0.4f * Chivox.Accuracy + 0.3f * Chivox.FluencyOverall + 0.3f * Chivox.Integrity;
                            Chivox.Charalist.Clear();

                            // Keeps every detail entry in order. An entry with no score gets -1,
                            // which SetPrc later leaves out of the stored list.
                            for (int i = 0; i < jResult["result"]["details"].Count; i++) {
                                if (((IDictionary)jResult["result"]["details"][i]).Contains("score")) {
                                    string _char = jResult["result"]["details"][i]["char"].ToString();
                                    if (_char.ToLower() == "ollie") {
                                        _char = "Olly";
                                    }
                                    Chivox.Charalist.Add(new WordBankObj.CharaObj(_char, int.Parse(jResult["result"]["details"][i]["score"].ToString())));
                                } else {
                                    Chivox.Charalist.Add(new WordBankObj.CharaObj(jResult["result"]["details"][i]["char"].ToString(), -1));
                                }
                            }
                            voiceModule.onReturnSentenceReceived(Chivox.WordGrade);

                            break;
                        case "en.sent.rec":
                            _PrcType = Prctype.other;
                            // The recognized text is copied and ChooseSentence is called only when
                            // conf is below 75. A conf of 75 or more leaves Chivox.SentRec
                            // unchanged.
                            int threshold = 75;
                            int conf = int.Parse(jResult["result"]["conf"].ToString());
                            if (conf < threshold) {
                                Chivox.SentRec = jResult["result"]["rec"].ToString();
                                Chivox.ChooseSentence();
                            }
                            break;
                        case "en.pred.score":
                            _PrcType = Prctype.other;
                            // The overall score is parsed as a float and truncated, so "87.6"
                            // becomes 87.
                            Chivox.WordGrade = (int)float.Parse(jResult["result"]["overall"].ToString());
                            voiceModule.onReturnParagraphReceived();
                            break;
                        default:
                            // An unknown coreType throws. The outer catch clears IsCalculating and
                            // rethrows, so the callback and SetPrc are skipped.
                            throw new System.Exception("Unsupported RecordType");
                    }
                }
            } else {
                string coreType = jResult["params"]["request"]["coreType"].ToString();
                Debug.Log(coreType);
                switch (coreType) {
                    case "en.word.score":
                        _PrcType = Prctype.word;
                        Chivox.WordGrade = int.Parse(jResult["result"]["overall"].ToString());
                        // Bonus for the words in wordList, capped at 100. For example, 85 + 20 =
                        // 105 is stored as 100.
                        if (wordList.Contains(Chivox.SentText)) {
                            int score = (int)Chivox.WordGrade + 20;
                            if (score > 100) {
                                score = 100;
                            }
                            Chivox.WordGrade = score;
                        }
                        Chivox.Charalist.Clear();
                        for (int i = 0; i < jResult["result"]["details"].Count; i++) {
                            if (((IDictionary)jResult["result"]["details"][i]).Contains("phone")) {
                                for (int j = 0; j < jResult["result"]["details"][i]["phone"].Count; j++) {
                                    string _char = jResult["result"]["details"][i]["phone"][j]["char"].ToString();
                                    int _score = int.Parse(jResult["result"]["details"][i]["phone"][j]["score"].ToString());
                                    // Renames some phone names before they are stored, so
                                    // charaList and Chivox.Charalist hold the renamed form.
                                    switch (_char) {
                                        case "ur":
                                            _char = "ua";
                                            break;
                                        case "oo":
                                            _char = "oh";
                                            break;
                                        case "ir":
                                            _char = "ia";
                                            break;
                                        case "ar":
                                            _char = "ea";
                                            break;
                                        case "Ollie":
                                            _char = "Olly";
                                            break;
                                    }
                                    charaList.Add(_char);
                                    scoreList.Add(_score);
                                    WordBankObj.CharaObj cha = new WordBankObj.CharaObj(_char, _score);
                                    Chivox.Charalist.Add(cha);
                                }
                            }
                        }
                        float grade_word = Chivox.WordGrade;
                        // voiceModule is checked before each call in this branch, so a scene
                        // without one still records scores.
                        if (voiceModule) {
                            voiceModule.onReturnValueReceived(grade_word, charaList, scoreList);
                        }
                        break;
                    case "en.sent.score":
                        _PrcType = Prctype.sen;
                        Chivox.Integrity = int.Parse(jResult["result"]["integrity"].ToString());
                        Chivox.Accuracy = int.Parse(jResult["result"]["accuracy"].ToString());
                        Chivox.FluencyOverall = int.Parse(jResult["result"]["fluency"]["overall"].ToString());
                        Chivox.WordGrade = 0.4f * Chivox.Accuracy + 0.3f * Chivox.FluencyOverall + 0.3f * Chivox.Integrity;
                        Chivox.Charalist.Clear();
                        // Scored words from the reply are queued here and then aligned against the
                        // reference text (refText) below.
                        List<WordBankObj.CharaObj> charalist = new List<WordBankObj.CharaObj>();
                        string str = jResult["refText"].ToString();
                        Debug.Log(str);
                        for (int i = 0; i < jResult["result"]["details"].Count; i++) {
                    string _char = jResult["result"]["details"][i]["char"].ToString();
                            charalist.Add(new WordBankObj.CharaObj(_char, int.Parse(jResult["result"]["details"][i]["score"].ToString())));
                        }
                        // Walks the reference text. When the next queued word matches
                        // case-insensitively at position i, that word is emitted with its score
                        // and skipped past; any other character is emitted alone with -1. For
                        // example, "Hi, Tom." with Hi 90 and Tom 80 yields Hi 90, "," -1, " " -1,
                        // Tom 80, "." -1.
                        for (int i = 0; i < str.Length; i++) {
                            WordBankObj.CharaObj charaObj;
                            // Only the head of the queue is tried, and the length check keeps
                            // ToCharArray inside the string.
                            if (charalist.Count != 0 && i + charalist[0].chara.Length <= str.Length) {
                                var s = str.ToCharArray(i, charalist[0].chara.Length);
                                string s1 = string.Join("", s);
                                if (s1.ToLower().Equals(charalist[0].chara.ToLower())) {
                                    charaObj = charalist[0];
                                    i += charalist[0].chara.Length - 1;
                                    charalist.RemoveAt(0);
                                } else {
                                    charaObj = new WordBankObj.CharaObj(str[i].ToString(), -1);
                                }
                            } else {
                                charaObj = new WordBankObj.CharaObj(str[i].ToString(), -1);
                            }
                            if (charaObj.chara == "Ollie") {
                                charaObj.chara = "Olly";
                            }
                            Chivox.Charalist.Add(charaObj);
                        }
                        voiceModule.onReturnSentenceReceived(Chivox.WordGrade);

                        break;
                    case "en.pcha.score":

                        Chivox.WordGrade = (int)float.Parse(jResult["result"]["overall"].ToString());
                        // Scores below 30 are treated as a failed attempt. In that case the grade
                        // is set to 0 and no sentence is chosen.
                        if (Chivox.WordGrade < 30) {
                            Chivox.WordGrade = 0;
                        } else {
                            // The index is 1-based: index 2 selects lm[1], whose text becomes
                            // Chivox.SentRec.
                            int index = int.Parse(jResult["result"]["index"].ToString());
                            Chivox.SentRec = jResult["params"]["request"]["lm"][index - 1]["text"].ToString();

                            Chivox.ChooseSentence();
                        }
                        if (voiceModule) {
                            voiceModule.onReturnSentenceReceived();
                        }
                        break;
                    case "en.pred.score":
                        _PrcType = Prctype.other;
                        Chivox.WordGrade = (int)float.Parse(jResult["result"]["overall"].ToString());
                        if (voiceModule) {
                            voiceModule.onReturnParagraphReceived();
                        }
                        break;
                    default:
                        throw new System.Exception("Unsupported RecordType");
                }
            }
            if (game) {
                // The game callback has its own try, so an exception there is only logged. The
                // calculating flag is still cleared and SetPrc still runs.
                try {
                    game.Callback();
                } catch (System.Exception e) {
                    Debug.Log(e);
                }
            }
            isFirst = false;
            isResult = false;
            if (voiceModule) {
                voiceModule.IsCalculating = false;
            }
            SetPrc();
            } catch (System.Exception) {
                if (voiceModule) {
                    voiceModule.IsCalculating = false;
                }
                // Rethrows after clearing the calculating flag, so the voice module is not left
                // waiting on a failed reply.
                throw;
            }
        }
    }

    /// <summary>
    /// Builds the list of scored items and stores it in the TKData_Sent section for the current
    /// Director.inType. An inType other than Book, Dictionary or Class stores nothing.
    /// </summary>
    private void SetPrc() {
        List<DetailItem> ipaList = new List<DetailItem>();
        // A word result is stored as a single item: the reference text with the overall grade.
        if (_PrcType == Prctype.word) {
            DetailItem _DetailItem = new DetailItem();
            _DetailItem.chara = Chivox.SentText;
            _DetailItem.score = Chivox.WordGrade;
            ipaList.Add(_DetailItem);
        } else {
            foreach (WordBankObj.CharaObj c in Chivox.Charalist) {
                Debug.Log("测评的是-------->"+c.chara);
                // Items with a negative score are skipped. These include the -1 characters from
                // the sentence alignment above.
                if (c.score >= 0) {
                    DetailItem _DetailItem = new DetailItem();
                    _DetailItem.chara = c.chara;
                    _DetailItem.score = c.score;
                    ipaList.Add(_DetailItem);
                }
            }
        }
        switch (Director.inType) {
            case Director.InType.Book:
                TKData_Sent.Get.BookData.SetPrcs(Chivox.SentText, Chivox.WordGrade, _PrcType, ipaList);
                break;

            case Director.InType.Dictionary:
                // Dictionary entries are always stored as Prctype.other with no item list,
                // whatever kind the reply was.
                TKData_Sent.Get.DictData.SetPrcs(Chivox.SentText, Chivox.WordGrade, Prctype.other, null);
                break;

            case Director.InType.Class:
                TKData_Sent.Get.ClassData.SetPrcs(Chivox.SentText, Chivox.WordGrade, _PrcType, ipaList);
                break;
        }

    }
    /// <summary>
    /// Entry point for a scoring reply. It only stores the text and sets the flag, and Update does
    /// the parsing on the next frame.
    /// </summary>
    public void startEngineCallback(string result) {
        Debug.Log("驰声回调！");
        Debug.Log("[result:]" + result);
        Chivox.Result = result;
        isResult = true;

    }

    /// <summary>
    /// The first callback shows a message and then quits through GameModule. The second callback
    /// calls this method again, so requests repeat for as long as the second callback keeps firing.
    /// </summary>
    private void UpdateTime() {
        WebData.UpdateCardTime(0, () => {
            GlobalDetection.Get.ErroHint("Insufficient use of the product!", () => {
                this.GetComponent<GameModule>().onQuitButtonClicked();
            }, null);
        }, () => {
            UpdateTime();
        });
    }

    /// <summary>
    /// Lazy lookup of the scene instance. It returns null when no CoreEngine exists, and it
    /// searches again on later calls until one is found.
    /// </summary>
    public static CoreEngine Get {
        get {
            if (instance == null) {
                try {
                    instance = FindObjectOfType<CoreEngine>();
                } catch (System.Exception) {
                    instance = null;
                }
            }
            return instance;
        }
    }

    //显示错误信息
    public void Error(string pErrorMessage) {
        // The panel is created once from the ErrorPanel prefab under Canvas and reused on later
        // calls.
        if (_errorPanel == null) {
            GameObject canvasGameObject = GameObject.Find("Canvas");
            string path = Constants.pathPrefabRes + "ErrorPanel";
            _errorPanel = Instantiate<ErrorPanelCtrl>(Resources.Load<ErrorPanelCtrl>(path));
            _errorPanel.gameObject.transform.SetParent(canvasGameObject.transform, false);
            _errorPanel.gameObject.transform.SetAsLastSibling();
            _errorPanel.gameObject.SetActive(true);
        }
        _errorPanel.ShowError(pErrorMessage);
    }
    public void ConfirmDialog(string pMessage, UnityAction onConfirmYesClicked, UnityAction onConfirmNoClicked, bool cancelEnabled = true) {
        if (confirmDialog == null) {
            GameObject canvasGameObject = GameObject.Find("Canvas");
            string path = Constants.pathPrefabRes + "ConfirmGroup";
            confirmDialog = Instantiate<GameObject>(Resources.Load<GameObject>(path));
            confirmDialog.gameObject.transform.SetParent(canvasGameObject.transform, false);
            confirmDialog.gameObject.transform.SetAsLastSibling();
        }

        // The dialog is reactivated on each call, and its listeners are replaced, so only the
        // callbacks from the latest call run.
        confirmDialog.gameObject.SetActive(true);
        confirmDialog.transform.Find("ConfirmDialog/DetailsText").GetComponent<Text>().text = pMessage;

        GameObject noButton = confirmDialog.transform.Find("ConfirmDialog/NoButton").gameObject;
        // When cancelEnabled is false the No button is hidden, but it still gets the new listener.
        noButton.SetActive(cancelEnabled);
        noButton.GetComponent<Button>().onClick.RemoveAllListeners();
        noButton.GetComponent<Button>().onClick.AddListener(onConfirmNoClicked);
        confirmDialog.transform.Find("ConfirmDialog/YesButton").GetComponent<Button>().onClick.RemoveAllListeners();
        confirmDialog.transform.Find("ConfirmDialog/YesButton").GetComponent<Button>().onClick.AddListener(onConfirmYesClicked);
    }

    /// <summary>
    /// Same lazy creation and listener replacement as ConfirmDialog, but with only a Yes button and
    /// no message text.
    /// </summary>
    public void ConfirmNewDialog(UnityAction onConfirmYesClicked) {
        if (confirmNewDialog == null) {
            GameObject canvasGameObject = GameObject.Find("Canvas");
            string path = Constants.pathPrefabRes + "ConfirmNewGroup";
            confirmNewDialog = Instantiate<GameObject>(Resources.Load<GameObject>(path));
            confirmNewDialog.gameObject.transform.SetParent(canvasGameObject.transform, false);
            confirmNewDialog.gameObject.transform.SetAsLastSibling();
        }

        confirmNewDialog.gameObject.SetActive(true);

        confirmNewDialog.transform.Find("ConfirmDialog/YesButton").GetComponent<Button>().onClick.RemoveAllListeners();
        confirmNewDialog.transform.Find("ConfirmDialog/YesButton").GetComponent<Button>().onClick.AddListener(onConfirmYesClicked);
    }

    /// <summary>
    /// Always returns false. On the first call it only builds the panel from its prefab. Later
    /// calls show the panel again after No has hidden it.
    /// </summary>
    private bool WantToQuit() {
        if (quitPanle == null) {
            GameObject canvasGameObject = GameObject.Find("Canvas");
            string path = Constants.pathPrefabRes + "QuitPanel";
            quitPanle = Instantiate<GameObject>(Resources.Load<GameObject>(path));
            quitPanle.gameObject.transform.SetParent(canvasGameObject.transform, false);
            quitPanle.gameObject.transform.SetAsLastSibling();
            quitPanle.transform.Find("Image/Yes").GetComponent<Button>().onClick.RemoveAllListeners();
            quitPanle.transform.Find("Image/No").GetComponent<Button>().onClick.RemoveAllListeners();

            // Yes sets the static isQuit flag before calling Application.Quit.
            quitPanle.transform.Find("Image/Yes").GetComponent<Button>().onClick.AddListener(() => {
                isQuit = true;
                Application.Quit();
            });

            quitPanle.transform.Find("Image/No").GetComponent<Button>().onClick.AddListener(() => {
                quitPanle.SetActive(false);
            });
        } else {
            quitPanle.SetActive(true);
        }
        return false;
    }

    /// <summary>
    /// Creates a new, inactive board under Canvas on every call. The caller owns it and must
    /// activate it.
    /// </summary>
    private ExplainBoard CreateExplainBoard() {
        GameObject canvasGameObject = GameObject.Find("Canvas");
        string path = Constants.pathPrefabRes + "ExplainBoard";
        ExplainBoard explainBoard = Instantiate<ExplainBoard>(Resources.Load<ExplainBoard>(path));
        explainBoard.gameObject.transform.SetParent(canvasGameObject.transform, false);
        explainBoard.gameObject.transform.SetAsLastSibling();
        explainBoard.gameObject.SetActive(false);
        return explainBoard;
    }

    /// <summary>
    /// Rebuilds one bar-chart cell per phone of wordObj inside pContent, using iPAPanel as the
    /// template. The ScrollRect must be the grandparent of pContent.
    /// </summary>
    public void SetIpaBar(WordBankObj wordObj, GameObject pContent, List<Text> barXLabels, List<string> barXipas, GameObject iPAPanel) {
        if (!pContent)
            return;
        ScrollRect scroll = pContent.transform.parent.parent.GetComponent<ScrollRect>();
        scroll.horizontal = false;
        // Horizontal scrolling and the ContentSizeFitter stay off while old cells are destroyed
        // and new ones are added, and both are turned back on after the loop.
        pContent.GetComponent<ContentSizeFitter>().enabled = false;
        // GetComponentInChildren returns pContent's own RectTransform first, so this loop goes
        // over pContent's direct children. Destroy takes effect at the end of the frame.
        foreach (RectTransform t in pContent.GetComponentInChildren<RectTransform>()) {
            if (t.gameObject.name != "IPAPanel") {
                Destroy(t.gameObject);
            }
        }
        RectTransform trans = pContent.GetComponent<RectTransform>();
        // Resets the content to a fixed width and zero height before the fitter is turned back on.
        SetRectTransformDeltaSize(trans, new Vector2(557.39f, 0f));
        barXLabels.Clear();
        barXipas.Clear();
        scroll.horizontal = true;
        foreach (WordBankObj.CharaObj c in wordObj.ipaList) {
            ChartData2D mChartValues = new ChartData2D();
            // Each cell holds one column: series 0 is the score and series 6 is the rest up to
            // Constants.wordScoreMax, so a score of 70 sets series 6 to wordScoreMax minus 70.
            mChartValues[0, 1] = c.score;
            mChartValues[6, 1] = Constants.wordScoreMax - c.score;
            GameObject ip = GameObject.Instantiate(iPAPanel);
           ip.name = c.chara;
            ip.gameObject.SetActive(true);
            ip.transform.SetParent(pContent.transform);
            ip.transform.localScale = Vector3.one;
            Text barLabel = ip.GetComponentInChildren<Text>();
            // The label comes from Constants.ipaChart indexed by the phone's chara. barXipas and
            // barXLabels gain entries in the same order, so their indexes match.
            string label = Constants.ipaChart[c.chara];
            barLabel.text = label;
            barXipas.Add(c.chara);
            barXLabels.Add(barLabel);
            BarChart ipaBar = ip.GetComponentInChildren<BarChart>();
            ipaBar.Spacing = 0.1f;
            ipaBar.Thickness = 1f;
            ipaBar.SetValues(ref mChartValues);

        }
        pContent.GetComponent<ContentSizeFitter>().enabled = true;
        // Sets the z of every child to 0 after the rebuild, keeping the x and y positions.
        foreach (RectTransform t in pContent.GetComponentInChildren<RectTransform>()) {
            t.anchoredPosition3D = new Vector3(t.anchoredPosition3D.x, t.anchoredPosition3D.y, 0);
        }
    }

    /// <summary>
    /// Overload that puts every phone into one BarChart, one column per phone, with a separate
    /// X-axis label object for each.
    /// </summary>
    public void SetIpaBar(WordBankObj wordObj, BarChart ipaBar, List<Text> barXLabels, List<string> barXipas, GameObject axisXLabel) {
        foreach (Text x in barXLabels) {
            Destroy(x.gameObject);
        }
        barXLabels.Clear();
        barXipas.Clear();
        ChartData2D mChartValues = new ChartData2D();
        int i = 0;
        foreach (WordBankObj.CharaObj c in wordObj.ipaList) {
            // Column i holds phone i: its score in series 0 and the rest up to wordScoreMax in
            // series 6.
            mChartValues[0, i] = c.score;
            mChartValues[6, i] = Constants.wordScoreMax - c.score;
            GameObject x = GameObject.Instantiate(axisXLabel);
            x.name = "XLabel" + i;
            x.transform.SetParent(ipaBar.transform,false);
            Text label = x.GetComponent<Text>();
            string _label = Constants.ipaChart[c.chara];
            label.text = _label;
            barXipas.Add(c.chara);
            barXLabels.Add(label);
            i++;
        }
        ipaBar.SetValues(ref mChartValues);
        // Labels are placed at the chart's X-axis positions after SetValues. This requires
        // positions to have no more entries than barXLabels.
        LabelPosition[] positions = ipaBar.GetAxisXPositions();
        if (positions != null) {
            for (int j = 0; j < positions.Length; j++) {
                 barXLabels[j].gameObject.SetActive(true);
                 barXLabels[j].GetComponent<RectTransform>().anchoredPosition = positions[j].position;
            }
        }
    }

    /// <summary>
    /// Sets sizeDelta to newSize while keeping the pivot point where it is. For example, offsets
    /// -100..100 with pivot 0.5 and new width 300 give deltax = -100 and new offsets -150..150.
    /// </summary>
    public void SetRectTransformDeltaSize(RectTransform trans, Vector2 newSize) {
        // The current size is offsetMax minus offsetMin, so deltax is the old width minus the new
        // width.
        float deltax = -newSize.x - trans.offsetMin.x + trans.offsetMax.x;
        float deltay = -newSize.y - trans.offsetMin.y + trans.offsetMax.y;
        trans.offsetMin = new Vector2(trans.offsetMin.x + trans.pivot.x * deltax, trans.offsetMin.y + trans.pivot.y * deltay);
        trans.offsetMax = new Vector2(-(-trans.offsetMax.x + (1 - trans.pivot.x) * deltax), -(-trans.offsetMax.y + (1 - trans.pivot.y) * deltay));
    }

    //=========================================获取使用授权码
    public void GetWarrantId() {
        // The coroutine runs on this MonoBehaviour, so it stops if this object is disabled or
        // destroyed.
        StartCoroutine(Tools.GetWarrantId());
    }
}
