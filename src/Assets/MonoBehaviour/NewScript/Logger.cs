/*
 * Mirrors every Unity log message into output.txt under Constants.SavePath. InitLogger deletes any
 * previous file, creates an empty one when the directory exists, and subscribes to
 * Application.logMessageReceived. After that, each message's text and stack trace are appended.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using LitJson;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Logger
{
    private string fullPath;

    private static Logger s_instance = null;

    public void InitLogger()
    {
        fullPath = Constants.SavePath + "/output.txt";
        if (File.Exists(fullPath))//如果文件存在,则删除
        {
            File.Delete(fullPath);
        }
        if (Directory.Exists(fullPath.Replace("/output.txt","")))
        {
            //文件不存在的时候再去创建此文件
            FileStream fs = File.Create(fullPath);
            fs.Close();
            // Each call adds another subscription, so calling InitLogger twice writes every
            // message twice.
            Application.logMessageReceived += new Application.LogCallback(logCallBack);

        }
        else
        {
            Debug.LogError("directory is not exist");
        }
    }

    /// <summary>
    /// Opens and closes the file for every message regardless of log type, and writes nothing once
    /// the file no longer exists.
    /// </summary>
    void logCallBack(string condition, string stackTrace, LogType type)
    {
        if (File.Exists(fullPath))
        {
            using (StreamWriter sw = File.AppendText(fullPath))
            {
                sw.WriteLine(condition);
                sw.WriteLine(stackTrace);
            }
        }

    }

    public static Logger instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new Logger();
            }
            return s_instance;
        }
    }
}
