/*
 * Static HTTP helpers for posting a form, either as a coroutine or synchronously, and for
 * downloading a file to disk while publishing its progress. Down and plan are static, so only one
 * download's progress is tracked at a time; ADHint reads plan each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

namespace TalnoRex
{
    public class WebTools
    {
        private static WWW Down;
        public static float plan;

        /// <summary>
        /// Each pair is added as a UTF-8 form field. action receives the response text, or "" on
        /// error, so callers must treat "" as failure.
        /// </summary>
        public static IEnumerator SendData(string url, Dictionary<string, string> data, Action<string> action)
        {
            WWWForm form = new WWWForm();
            //将字典中的参数依次添加到form表单
            foreach (var item in data)
            {
                form.AddField(item.Key, item.Value, System.Text.Encoding.UTF8);
            }
            //访问相应的后台路径，创建WWW对象的同时，将表单发送到服务器
            //WWW对象有两个参数，一个是路径（url）一个是表单数据（form）
            WWW www = new WWW(url, form);
            yield return www;
            if (www.error != null)
            {
                Debug.LogError(url);
                Debug.LogError(www.error);
                if (action != null)
                {
                    action("");
                }
            }
            else
            {
                if (action != null)
                {
                    action(www.text);

                }
            }
        }

        /// <summary>
        /// Same as SendData, but it polls until done inside the call, blocking the frame.
        /// </summary>
        public static void NowSenData(string url, Dictionary<string, string> data, Action<string> action)
        {
            WWWForm form = new WWWForm();
            foreach (var item in data)
            {
                Debug.Log("key:[" + item.Key + "]");
                form.AddField(item.Key, item.Value, System.Text.Encoding.UTF8);
            }
            //访问相应的后台路径，创建WWW对象的同时，将表单发送到服务器
            //WWW对象有两个参数，一个是路径（url）一个是表单数据（form）
            WWW www = new WWW(url, form);
            while (!www.isDone)
            {
            }
            if (www.error != null)
            {
                Debug.LogError(url);
                Debug.LogError(www.error);
                if (action != null)
                {
                    action("");
                }
            }
            else
            {
                if (action != null)
                {
                    action(www.text);

                }
            }
        }

        public static IEnumerator DownFile(string url,string path,Action<bool> action=null)
        {

            Down = new WWW(url);
            while (!Down.isDone)
            {
                // plan rises from 0 to 1 and is not reset when the download ends.
                plan = Down.progress;
                yield return 0;
            }
            if (Down.error != null)
            {
                Debug.Log(Down.error);
                Debug.Log("[url:]" + url);
                if (action != null)
                {
                    action(false);
                }
            }
            else
            {

                // On success any existing file at path is deleted and replaced with the downloaded
                // bytes. The parent directory must exist, or FileInfo.Create throws.
                FileInfo file = new FileInfo(path);
                if (file.Exists)
                {
                    file.Delete();
                }

                var fs = file.Create();
                fs.Write(Down.bytes, 0, Down.bytes.Length);
                fs.Close();
                fs.Dispose();
                if (action != null)
                {
                    action(true);
                }
            }
        }
    }

}
