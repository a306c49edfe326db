/*
 * Downloads the named asset bundles ("<name>.ab") from Constants.DownloadURL one at a time,
 * updating a fill image and a percentage text as it goes. Each bundle is written under
 * Constants.SavePath, and the server version is recorded locally after every save. The global
 * timer is paused for the whole run and resumed before the optional callback runs.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ClassDownLoad
{
    public static IEnumerator DownLoadBook(System.Collections.Generic.List<string> book, Text schedule, Image image, System.Action action = null)
    {
        GlobalDetection.IsPauseTimer(true);

        int _WhereLength = book.Count;
        Debug.Log("需要下载的课本数量是："+ _WhereLength);
        float allsc = 0;
        int allint = 0;
        for (int i = 0; i < book.Count; i++)
        {
            string tempName = book[i] + ".ab";
            UnityWebRequest request = UnityWebRequest.Get(Constants.DownloadURL + "/" + tempName);
            request.SendWebRequest();

            //等待下载
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.LogError(request.error);
                continue;
            }
            else
            {
                Debug.Log("开始下载：" + tempName);
                while (true)
                {
                    if (request.isDone)
                    {
                    //下载数量文本进度条等的显示

                        Debug.Log("完成1个，还有"+(_WhereLength-i-1)+"个");
                        // Each book gets an equal share of the bar. With 4 books, finishing the
                        // second (i = 1) gives fillAmount 0.5 and the text "50%".
                        allsc = (i + 1f) / _WhereLength;
                        allint = (i + 1) * 100 / _WhereLength;
                        image.fillAmount = allsc;
                        schedule.text = allint + "%";
                        break;
                    }
                    // Adds the current book's partial share: book 2 of 4 at 40% shows 0.25 + 0.4 /
                    // 4 = 0.35 and "35%".
                    image.fillAmount = allsc + request.downloadProgress / _WhereLength;
                    schedule.text = (allint + (int)(request.downloadProgress * 100 / _WhereLength)) + "%";

                    // Yields once per frame until the request reports done.
                    yield return 0;
                }
                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.LogError(request.error);
                    continue;
                }
                FileInfo file = new FileInfo(Constants.SavePath + "/" + tempName);
                if (!Directory.Exists(Constants.SavePath))
                {
                    Directory.CreateDirectory(Constants.SavePath);
                }
                // Any existing file is deleted and recreated, so none of its old bytes remain.
                if (file.Exists)
                {
                    file.Delete();
                }
                Stream stream = file.Create();
                stream.Write(request.downloadHandler.data, 0, request.downloadHandler.data.Length);
                stream.Flush();
                stream.Close();
                stream.Dispose();
                Debug.Log("成功保存！" );
                // The local version is raised only after a file has been saved. A book that failed
                // keeps its old version and is picked again by DownLoadBar.Init's version check.
                Data.FindVersion(book[i]).version = Data.FindServerVersion(book[i]).version;
                Data.SaveVersionData();
            }
        }
        GlobalDetection.IsPauseTimer(false);

        action?.Invoke();
    }
}
