/*
 * Builds the results screen shown after a dialogue exercise. When the panel is enabled, it clears
 * the dialogue state held in DialogueManager, plays the win clip and calls SetSent. SetSent
 * averages the four score lists that other code fills (wordGrade, fluencyOverall, accuracy,
 * integrity) into texts and sliders, then rebuilds one row per dialogue line. Each row shows the
 * line's score with a three-band sprite and colored text, can replay that line's saved recording
 * through LoadAudioAndPlay, and when clicked hands the line back to DialogueGame to be recorded
 * again. CreatPdf reuses the same lists to fill a PDFData for the score sheet.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
public class DialogueScoreControl : MonoBehaviour
{
    public Text wordGradeText;
    public Text fluencyOverallText;
    public Text accuracyText;
    public Text integrityText;
    /// <summary>
    /// Per-line scores in dialogue line order. SetSent and CreatPdf index it by line position, so
    /// it needs at least one entry per line of dialogueObj. A value of -1 leaves the line's text
    /// uncolored in SetTextColor.
    /// </summary>
    public List<int> wordGrade = new List<int>();
    public List<int> fluencyOverall = new List<int>();
    public List<int> accuracy = new List<int>();
    public List<int> integrity = new List<int>();
    /// <summary>
    /// Keyed by line index, which is the number before the underscore in a row's name. A true value
    /// enables that row's replay button.
    /// </summary>
    public Dictionary<int, bool> isHaveRecordAudioDic = new Dictionary<int, bool>();
    public Slider fluencyOverallSlider;
    public Slider accuracySlider;
    public Slider integritySlider;
    public Transform leftPanel;
    public GameObject scoreIte;
    public Sprite greenSprite;
    public Sprite yellowSprite;
    public Sprite redSprite;
    public GameObject PracticeModulePanel;
    public GameObject interChangePanel;
    public DialogueObj dialogueObj;
    public DialogueGame dialogueGame;

    AudioController audioController;

    //添加一个记录列表,之后用来在记录界面添加条目
    public List<GameObject> scoreItes = new List<GameObject>();
    // Start is called before the first frame update
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Runs each time the panel is activated, so the averages and rows are rebuilt on every
    /// showing. The DialogueManager references to the current item and content are cleared first.
    /// </summary>
    private void OnEnable()
    {
        DialogueManager.interChangeModule_ItemCtrl = null;
        DialogueManager.currentDialogueContent    = null;
        DialogueGame.isShowResult = true;
        audioController = GameObject.Find("CoreEngine").GetComponent<AudioController>();
        GameObject.Find("CoreEngine").GetComponent<AudioController>().PlaySound(GameObject.Find("CoreEngine").GetComponent<GameModule>().winClip);
        SetSent();
    }
    //点击返回按钮
    public void OnClickBackButton()
    {
        SceneManager.LoadScene("Prepare");
    }
    //点击整体重试
    public void OnClickReplay()
    {
        Director.StartRun();
    }
    //Set记录
    public void SetSent()
    {
        // Each block averages one list with integer division, so the shown value drops any
        // fraction: 70, 75 and 80 sum to 225, and 225 / 3 gives 75, while 70 and 75 give 72. Empty
        // lists are skipped and keep their previous text.
        if (wordGrade.Count != 0)
        {
            int count = 0;
            foreach (int temp in wordGrade)
            {
                count += temp;
            }
            wordGradeText.text = (count / wordGrade.Count).ToString();
        }
        if (fluencyOverall.Count != 0)
        {
            Debug.Log("fluencyOverall:" + fluencyOverall.Count);
            int count = 0;
            foreach (int temp in fluencyOverall)
            {
                count += temp;
            }
            Debug.Log("fluencyOverall:" + count);
            fluencyOverallText.text = (count / fluencyOverall.Count).ToString();
            // The slider gets the same truncated integer average as the text.
            fluencyOverallSlider.value = (count / fluencyOverall.Count);
        }
        if (accuracy.Count != 0)
        {
            Debug.Log("accuracy:" + accuracy.Count);
            int count = 0;
            foreach (int temp in accuracy)
            {
                count += temp;
            }
            Debug.Log("accuracy:" + count);
            accuracyText.text = (count / accuracy.Count).ToString();
            accuracySlider.value = (count / accuracy.Count);
        }
        if (integrity.Count != 0)
        {
            Debug.Log("integrity:" + integrity.Count);
            int count = 0;
            foreach (int temp in integrity)
            {
                count += temp;
            }
            Debug.Log("integrity:" + count);
            integrityText.text = (count / integrity.Count).ToString();
            integritySlider.value = (count / integrity.Count);
        }
        //清除记录列表
        if (scoreItes.Count != 0)
        {
            for (int i = 0; i < scoreItes.Count; i++)
            {
                Destroy(scoreItes[i]);
            }
            scoreItes.Clear();
        }
        if (dialogueObj == null) return;
        // dialogueStartID is split into an 8-character prefix and a numeric suffix. With a suffix
        // of 03 the rows are named 0_<prefix>03, 1_<prefix>04 and so on, pairing each line index
        // with that line's two-digit sentence ID.
        int ID = Int32.Parse(DialogueManager.dialogueStartID.Substring(8));
        string TKIDSub = DialogueManager.dialogueStartID.Substring(0, 8);
        int i2 = 0;
        foreach (var item in dialogueObj.lines)
        {
            GameObject go = Instantiate(scoreIte, leftPanel);
            go.name = i2.ToString() + "_" + TKIDSub + (ID).ToString("00");
            go.transform.Find("ScoreText").GetComponent<Text>().text = wordGrade[i2].ToString();
            // Scores at or above Constants.scoreHigh get the green sprite and those at or above
            // Constants.scoreLow the yellow one; the rest get red. SetTextColor applies the same
            // bands to the line text.
            if(wordGrade[i2] >= Constants.scoreHigh)go.transform.Find("ScoreImage").GetComponent<Image>().sprite = greenSprite;
            else if (wordGrade[i2] >= Constants.scoreLow) go.transform.Find("ScoreImage").GetComponent<Image>().sprite = yellowSprite;
            else go.transform.Find("ScoreImage").GetComponent<Image>().sprite = redSprite;
            //添加音频回放
            go.transform.Find("Button").GetComponent<Button>().interactable = false;
            //获取id对应的录音进行回放
            if (isHaveRecordAudioDic.ContainsKey(Int32.Parse(go.name.Split('_')[0])))
            {
                if (isHaveRecordAudioDic[Int32.Parse(go.name.Split('_')[0])])
                {
                   go.transform.Find("Button").GetComponent<Button>().interactable = true;
                    go.transform.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                    go.transform.Find("Button").GetComponent<Button>().onClick.AddListener(
                        delegate ()
                        {
                            // The clip is looked up by the line index taken from the row name,
                            // which matches the file name LoadAudioAndPlay builds.
                            StartCoroutine(LoadAudioAndPlay(go.name.Split('_')[0]));
                        }
                        );

                }
            }
            //添加完音频回放
            go.transform.Find("SentText").GetComponent<Text>().text = SetTextColor(dialogueObj.speakers[item.s] + ": " + item.line,wordGrade[i2]);
        
            go.SetActive(true);
            // Clicking a row sets DialogueGame.sentenceIndex from the row name. It then hands the
            // sentence ID and text to dialogueGame.RecordInScorePanel so the line can be recorded
            // again.
            go.GetComponent<Button>().onClick.RemoveAllListeners();      
            go.GetComponent<Button>().onClick.AddListener(
            delegate()
            {
                    DialogueGame.sentenceIndex = Int32.Parse(go.name.Split('_')[0]);
                    Debug.Log("[index]-->" + go.name.Split('_')[0]);
                    Debug.Log("[id]-->" + go.name.Split('_')[1]);
                    Debug.Log("[sentence]-->" + item.line);
                    dialogueGame.RecordInScorePanel(go.name.Split('_')[1], item.line);
            }
            );
            scoreItes.Add(go);
            i2++;
            // ID and i2 advance together, so each row's sentence ID is the start suffix plus its
            // index.
            ID++;
        }
    }

    //set评分标准的颜色
    string SetTextColor(string pStr, int pScore)
    {
        // A score of -1 returns the text untouched. Otherwise the same scoreHigh/scoreLow bands
        // used for the row sprites pick one of three rich-text color tags.
        if (pScore == -1)
        {
            return pStr;
        }
        else if (pScore >= Constants.scoreHigh)
        {
            return "<color=#00BE49>" + pStr + "</color>";
        }
        else if (pScore >= Constants.scoreLow)
        {
           
            return "<color=#FFA200>" + pStr + "</color>";
        }
        else
        {
            return "<color=#FF3C00>" + pStr + "</color>";
        }
    }
    //回放音频
    /// <summary>
    /// 播放音频
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public IEnumerator LoadAudioAndPlay(string id)
    {
        // Recordings are read from <streamingAssets>/<account>/DialogueAudios/<line index>.wav.
        // Nothing is played when GetAudioClip returns null.
        string audioPath = Application.streamingAssetsPath + "/" + Data.loginData.data.account + "/DialogueAudios/" + id + ".wav";
        WWW www = new WWW(audioPath);
        yield return www;
        if (www.isDone)
        {
            AudioClip mp3;
            mp3 = www.GetAudioClip();
            if (mp3 != null)
            {
                audioController.PlaySound(mp3);
            }
        }
    }
    //PDF制作
    public PDFData PdfData;
    /// <summary>
    /// The score sheet is built inside the callback given to DialogCapIcon.Get.CapUI and then
    /// passed to GameResultPrint.
    /// </summary>
    public void CreatPdf()//创建评分表
    {
        DialogCapIcon.Get.CapUI(() => {
            PdfData = new PDFData(Data.loginData.data.username);
            string unit = "TK" + Data.BookID;
            if (Data.BookID.Contains("TKA"))
            {
                // For a BookID containing TKA, its fourth and fifth characters become the book and
                // unit numbers; for example, TKA12 gives TKA B1 U2.
                unit = "TKA B" + Data.BookID[3] + " U" + Data.BookID[4];
            }
            PdfData.unit = unit;
            // Start and end times are stored as UTC file times (InterChangeModuleCtrl writes
            // endTime with ToFileTimeUtc) and are converted to local time here.
            DateTime dt = DateTime.FromFileTimeUtc(Data.runTaskData.startTime);
            DateTime beginTime = dt.ToLocalTime();
            dt = DateTime.FromFileTimeUtc(Data.runTaskData.endTime);
            DateTime endTime = dt.ToLocalTime();
            PdfData.date = beginTime.Year + "/" + beginTime.Month + "/" + beginTime.Day;
            // Hours above 12 have 12 subtracted, so 13:05:09 prints as 01:05:09, while hours 12
            // and 0 print as 12 and 00. The single A.M./P.M. suffix is chosen from the start hour
            // only.
            PdfData.time = (beginTime.Hour > 12 ? Mathf.Abs(beginTime.Hour - 12).ToString("00"):beginTime.Hour.ToString("00")) + ":" 
                + beginTime.Minute.ToString("00") + ":" + beginTime.Second.ToString("00") + "~"
                + (endTime.Hour > 12 ? Mathf.Abs(endTime.Hour - 12).ToString("00") : endTime.Hour.ToString("00")) + ":" + endTime.Minute.ToString("00") + ":" + endTime.Second.ToString("00") +" "+ 
                (beginTime.Hour > 12?"P.M.":"A.M.");
            int index = 0;
            float sumScore = 0;
            foreach (var item in dialogueObj.lines)
            {
                PdfData.Scores.Add(item.line, wordGrade[index]);
                sumScore += wordGrade[index];
                index++;
            }
            Debug.Log("共" + index + "道" + sumScore);
            // The overall score is the float mean of the per-line grades, with no truncation. The
            // three detail fields below are truncated to int and fall back to "0" when their list
            // is empty.
            PdfData.score = sumScore / index;
            sumScore = 0;
            foreach (var item in accuracy)
            {
                sumScore += item;
            }
            PdfData.data1 = accuracy.Count <= 0 ? "0" : ((int)(sumScore / accuracy.Count)).ToString();

            sumScore = 0;
            foreach (var item in integrity)
            {
                sumScore += item;
            }
            PdfData.data2 = integrity.Count <= 0 ? "0" : ((int)(sumScore / integrity.Count)).ToString();

            sumScore = 0;
            foreach (var item in fluencyOverall)
            {
                sumScore += item;
            }
            PdfData.data3 = fluencyOverall.Count <= 0 ? "0" : ((int)(sumScore / fluencyOverall.Count)).ToString();
            // The file goes to the Desktop as <name>_<date>_<start time>.pdf, with / and :
            // replaced by - so the name holds no path or drive separators. If a file with that
            // name already exists, creation is passed as a callback to GlobalDetection.Get.PDFHint
            // instead of running directly.
            PdfData.path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), PdfData.name + "_" + PdfData.date.Replace("/", "-") + "_" + PdfData.time.Split('~')[0].Replace(":", "-") + ".pdf");
                if (File.Exists(PdfData.path))
                {
                    GlobalDetection.Get.PDFHint(delegate ()
                    {
                        GameResultPrint.Get.CreatDiaPDF(PdfData);
                    });
                }
                else
                    GameResultPrint.Get.CreatDiaPDF(PdfData);
        });
    }
}
