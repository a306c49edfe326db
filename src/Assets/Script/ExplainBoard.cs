/*
 * Shows a Chinese translation of the current exam question. Setup picks the problem for
 * Exam.ExamNum, and GetTranslateStr flattens its choice questions and essay into one English text.
 * Translate signs that text and posts it as a form to TranslateCtrl.URL. The SendPost coroutine
 * then appends each returned translated line to resultText. OnEnable clears the shown result each
 * time the board is opened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using LitJson;

public class ExplainBoard : MonoBehaviour
{
    private ProblemType problem;
    private string translateStr;
    private string translateRes;
    public Text translateText;
    public Text resultText;

    private string sign;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    void AWake()
    {

    }

    /// <summary>
    /// translateRes is cleared only here, so a second Setup while the board stays active appends to
    /// the earlier translation.
    /// </summary>
    private void OnEnable()
    {
        resultText.text = "";
        translateRes = "";
    }

    public void Setup()
    {
        problem = Data.examConstanData.units[Exam.ExamNum];
        Translate(GetTranslateStr());
    }

    public void CloseBoard()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Null or empty text sends nothing. The request carries a random salt and a signature from
    /// Tools.UserMd5 over app id, text, salt and key in that order, with source en and target zh.
    /// </summary>
    public void Translate(string str)
    {
        if (str != null && str != "")
        {
            int salt = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
            string content = str;

            sign = Tools.UserMd5(TranslateCtrl.APPID + content + salt + TranslateCtrl.KEY);

            WWWForm form = new WWWForm();
            form.AddField("q", content, System.Text.Encoding.UTF8);
            form.AddField("from", "en", System.Text.Encoding.UTF8);
            form.AddField("to", "zh", System.Text.Encoding.UTF8);
            form.AddField("appid", TranslateCtrl.APPID, System.Text.Encoding.UTF8);
            form.AddField("salt", salt);
            form.AddField("sign", sign, System.Text.Encoding.UTF8);

            StartCoroutine(SendPost(form));
        }
    }

    /// <summary>
    /// On a network error only a log line is written. On success the JSON is mapped to ResultData,
    /// and each dst string is added on its own line, refreshing resultText after each one.
    /// </summary>
    IEnumerator SendPost(WWWForm form)
    {
        WWW postData = new WWW(TranslateCtrl.URL, form);
        yield return postData;
        if (postData.error != null)
        {
            //翻译工具错误
            Debug.Log("有问题");
        }
        else
        {
            ResultData resultdata = JsonMapper.ToObject<ResultData>(postData.text);
            if (resultdata != null && resultdata.trans_result != null && resultdata.trans_result.Any())
            {
                Debug.Log(resultdata.trans_result[0].src + ": " + resultdata.trans_result[0].dst);
                foreach (var result in resultdata.trans_result)
                {
                    translateRes += result.dst + "\n";
                    resultText.text = translateRes;
                }
            }

        }
    }

    /// <summary>
    /// translateStr starts as null, and C# string concatenation treats null as empty. It therefore
    /// stays null only when there is no problem or both lists are empty, in which case Translate
    /// skips the request.
    /// </summary>
    public string GetTranslateStr()
    {
        string translateStr = null;
        if (problem != null)
        {
            //选择题
            if (problem.problems.Count != 0)
            {
                foreach (ChoiseProblem cp in problem.problems)
                {
                    translateStr += cp.id + ".";
                    if (cp.question != "")
                    {
                        translateStr += cp.question + "\n";
                    }
                    if (cp.model != "")
                    {
                        translateStr += cp.model + "\n";
                    }
                    // Options A to D are appended with a semicolon only when non-empty, while E
                    // and F each add either the option or a newline. Example: id 1, a question, A
                    // to D filled and E, F empty give 1.question, newline, A;B;C;D; and two
                    // newlines.
                    if (cp.A != "")
                    {
                        translateStr += cp.A + ";";
                    }

                    if (cp.B != "")
                    {
                        translateStr += cp.B + ";";
                    }

                    if (cp.C != "")
                    {
                        translateStr += cp.C + ";";
                    }

                    if (cp.D != "")
                    {
                        translateStr += cp.D + ";";
                    }

                    if (cp.E != "")
                    {
                        translateStr += cp.E + ";";
                    }
                    else
                    {
                        translateStr += "\n";
                    }

                    if (cp.F != "")
                    {
                        translateStr += cp.F + ";";
                    }
                    else
                    {
                        translateStr += "\n";
                    }
                }
            }
            //作文
            if (problem.essay.Count != 0)
            {
                // All essay sentences are joined with no separator, then each choices string
                // follows on its own new line.
                foreach (Sentence sentence in problem.essay)
                {
                    translateStr += sentence.sentences;
                }
                foreach (Sentence sentence in problem.essay)
                {
                    translateStr += "\n" + sentence.choices;
                }
            }

        }

        return translateStr;
    }
}
