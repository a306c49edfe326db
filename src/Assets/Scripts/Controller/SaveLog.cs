/*
 * Saves selected Unity log output to Unitylog.txt under Constants.SavePath. A threaded log
 * callback filters messages into a queue, and Update writes at most one queued entry per frame
 * through LogToFile, which appends a timestamped header followed by the message. On Awake, the
 * file is emptied when its first timestamp header is more than seven days old. The object is kept
 * across scene loads, so logging continues from scene to scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
public class SaveLog : MonoBehaviour
{
    private float length = 0;
    /// <summary>
    /// 代表保存队列
    /// </summary>
    private Queue queue;

    void Awake()
    {
        // Runs before the version line is written, so a file that was just cleared begins with
        // this new header.
        DeleteLog();
        DontDestroyOnLoad(this);
        LogToFile("Version of the runtime: " + Application.unityVersion, true, false);

        // The threaded callback may fire off the main thread; it only queues strings, and the file
        // writes happen in Update.
        Application.logMessageReceivedThreaded += OnReceiveLogMsg; //注册输出日志回调函数
        queue = new Queue();         //初始化队列

        Logger.instance.InitLogger();
    }

    /// <summary>
    /// 清除Unity后台log
    /// </summary>
    public void DeleteLog()
    {
        //读取用户文件路径
        string text = GetTime();
        if (text != "")
        {
            // text is the first header's time with its dashes stripped, parsed back by
            // Convert.ToDateTime under the current culture.
            DateTime old = Convert.ToDateTime(text);
            // Days counts whole days only: an age of 7 days 23 hours keeps the file, while 8 days
            // clears it.
            if ((DateTime.Now - old).Days > 7)
            {
                //保存文档消息置空
                File.WriteAllText(Constants.SavePath + "/Unitylog.txt", string.Empty);
            }
        }
    }

    /// <summary>
    /// Returns the first line containing the dash marker with the marker removed, or an empty
    /// string when the file is missing or has no such line. LogToFile writes that marker before
    /// DateTime.Now, so the result is the time of the oldest entry.
    /// </summary>
    public string GetTime()
    {
        string s = "";
        string path = Constants.SavePath + "/Unitylog.txt";
        if (!File.Exists(path))
        {
            return s;
        }
        FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite);
        //使用StreamReader类来读取文件
        using (StreamReader sr = new StreamReader(fs))
        {
            // 使用StreamReader类来读取文件
            string line = "";
            bool b = true;
            while (b)
            {
                // 从文件读取一行line
                line = sr.ReadLine();
                // 如果line为空，则退出便利
                if (line == null)
                {
                    break;
                }
                // Stopping at the first match makes the result the earliest header in the file.
                if (line.Contains("---------"))
                {
                    Debug.Log(line);
                    b = false;
                    s = line.Replace("---------", "");
                }
            }
            sr.Close();
        }
        fs.Close();
        return s;
    }

    private void OnReceiveLogMsg(string condition, string stackTrace, LogType type)
    {
        string strType = "";
        string str = "";
        switch (type)
        {
            // Errors are stored together with their stack trace.
            case LogType.Error:
                strType = "error";
                str = "[MSG]:" + condition + "--[station]:" + stackTrace + "-[LogType]:" + strType;
                queue.Enqueue(str);
                break;
            case LogType.Assert:
                strType = "Assert";
                break;
            case LogType.Warning:
                strType = "Warning";
                break;
            // Plain logs are kept only when they carry the "[MSG]:" tag; assert, warning and
            // exception messages are only classified, never queued.
            case LogType.Log:
                strType = "Log";
                if (condition.Contains("[MSG]:"))
                {
                    str = condition;
                    queue.Enqueue(str);
                }
                break;
            case LogType.Exception:
                strType = "Exception";
                break;
            default:
                break;
        }
    }

    void Update()
    {
        CheckLogs();
    }

    /// <summary>
    /// 检查队列，将队列中元素写入文件
    /// </summary>
    private void CheckLogs()
    {
        if (queue.Count == 0)
            return;
        // The entry is peeked and removed only in the callback, which runs after the write has
        // closed the file. A write that throws therefore leaves the entry queued, and it is tried
        // again next frame.
        LogToFile(queue.Peek().ToString(), true, true, delegate { queue.Dequeue(); });
    }

    /// <summary>
    /// 将字符串写入日志文件
    /// </summary>
    /// <param name="str">字符串</param>
    /// <param name="bwithTime">是否带时间</param>
    /// <param name="bAppendLineFeed">是否加上新行</param>
    public void LogToFile(string str, bool bwithTime, bool bAppendLineFeed, Action callback = null)
    {
        if (null == str)
            return;

        try
        {
            string szFileName = Constants.SavePath + "/Unitylog.txt";//getting full log-file path
            if (string.IsNullOrEmpty(szFileName) || szFileName == null)
            {
                return;
            }
            // Opens in append mode, creating the file if it does not exist yet.
            StreamWriter sw = new StreamWriter(szFileName, true, Encoding.Default);
            
            // The header is a blank-line gap, the dash marker and the current time; GetTime later
            // reads this marker back.
            if (bwithTime)
            {
                sw.WriteLine("\r\n\r\n---------" + DateTime.Now.ToString());
            }
            if (bAppendLineFeed)
            {
                sw.WriteLine(str);
            }
            else
            {
                sw.Write(str);
            }
            sw.Close();
            // The callback only runs after a completed write.
            callback?.Invoke();
        }
        catch
        {
            throw;
        }
    }
}
