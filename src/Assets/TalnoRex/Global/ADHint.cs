/*
 * Shows a reusable modal prompt with configurable Yes/No buttons, a quit confirmation, and a
 * progress panel for downloading resource bundles. SetHint and QuitGame rewire the same two
 * buttons on every call, clearing old listeners first. SetDown starts a WebTools.DownFile
 * coroutine and calls itself again on failure. While IsDown is set, Update copies the shared
 * WebTools.plan progress into the fill image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

namespace TalnoRex
{
    public class ADHint : MonoBehaviour
    {
        /// <summary>
        /// Shared instance that other classes reach the prompt through, as in ADHint.Get.SetHint.
        /// </summary>
        public static ADHint Get;

        public Text _Hint;
        public Button _YesBtn;
        public Button _NoBtn;

        public GameObject downBar;
        public Text DownHint;
        public Image Plan;
        /// <summary>
        /// Failure count carried across SetDown's recursive retries; it is reset to 0 when the
        /// download succeeds or gives up.
        /// </summary>
        int num;
        /// <summary>
        /// While true, Update mirrors the download progress into Plan.
        /// </summary>
        bool IsDown = false;

        /// <summary>
        /// 消失提示
        /// </summary>
        public void CloseHint()
        {
            gameObject.SetActive(false);
        }
        /// <summary>
        /// 显示提示
        /// </summary>
        /// <param name="str">显示文字</param>
        /// <param name="hasNo">NoBtn是否启用</param>
        /// <param name="NoAction">NoBtn点击事件</param>
        /// <param name="noName">NoBtn名称</param>
        /// <param name="YesAction">YesBtn点击事件</param>
        /// <param name="yesName">YesBtn名称</param>
        public void SetHint(string str, bool hasNo = true,Action NoAction = null, string noName = "取消", Action YesAction = null, string yesName = "确定")
        {
            gameObject.SetActive(true);
            _Hint.text = str;
            //赋值Yes
            if (YesAction!=null)
            {
                // Without a YesAction the Yes button is hidden, so a call with hasNo false and no
                // YesAction shows no buttons at all.
                _YesBtn.gameObject.SetActive(true);
                _YesBtn.GetComponentInChildren<Text>().text = yesName;
                // Listeners are cleared first because every prompt reuses the same buttons;
                // otherwise handlers from earlier prompts would also fire.
                _YesBtn.onClick.RemoveAllListeners();
                _YesBtn.onClick.AddListener(() =>
                {
                    // The hint closes before the callback runs, so the callback may open a new
                    // hint and it will not be hidden afterwards.
                    CloseHint();
                    YesAction();
                });
            }
            else
            {
                _YesBtn.gameObject.SetActive(false);
            }
            //赋值No
            if (hasNo)
            {
                _NoBtn.gameObject.SetActive(true);
                _NoBtn.GetComponentInChildren<Text>().text = noName;
                _NoBtn.onClick.RemoveAllListeners();
                if (NoAction != null)
                {
                    _NoBtn.onClick.AddListener(() => {
                        CloseHint();
                        NoAction();
                    });
                }
                else
                {
                    // With no NoAction, the No button only closes the hint.
                    _NoBtn.onClick.AddListener(() =>
                    {
                        CloseHint();
                    });
                }
            }
            else
            {
                _NoBtn.gameObject.SetActive(false);
            }


        }

        public void SetDown(string Abname, Action action = null)
        {
            gameObject.SetActive(true);
            downBar.SetActive(true);
            IsDown = true;

            // The bundle file name is lowercased, e.g. "TK_A" becomes "tk_a.ab". It is used both
            // for the remote path under Constants.DownLoadPath and for the local file under
            // persistentDataPath/Book.
            string DownBook = (Abname + ".ab").ToLower();
            DownHint.text = GetShowName(Abname);
            StartCoroutine(WebTools.DownFile(Path.Combine(Constants.DownLoadPath, DownBook),
                  Path.Combine(Application.persistentDataPath,Path.Combine("Book",DownBook)),(b) =>
                {
                    if (b)
                    {
                        Debug.Log("下载成功");
                        num = 0; 
                        IsDown = false;
                        gameObject.SetActive(false);
                        downBar.SetActive(false);
                        // Only a successful download is recorded with AbVerData.
                        AbVerData.WriteData(DownBook);
                        if (action != null) action();
                    }
                    else
                    {
                        // Each failure increments num and calls SetDown again. With num starting
                        // at 0, that allows at most 11 attempts (1 plus 10 retries) before giving
                        // up. The action also runs on give-up, not just on success.
                        if (num >= 10)
                        {
                            num = 0;
                            IsDown = false;
                            gameObject.SetActive(false);
                            downBar.SetActive(false);
                            if (action != null) action();
                            return;
                        }
                        Debug.Log(Abname + "下载失败");
                        num++;
                        SetDown(Abname, action);
                    }
                })
             );
        }

        private void Update()
        {
            if (IsDown)
            {
                Plan.fillAmount = WebTools.plan;
            }
        }

        /// <summary>
        /// 退出应用
        /// </summary>
        public void QuitGame()
        {
            // The Yes handler leaves the dialog open and hands off to GlobalControl.WantToQuit; No
            // only closes it.
            gameObject.SetActive(true);
            _Hint.text = "是否退出？";
            _YesBtn.gameObject.SetActive(true);
            _YesBtn.GetComponentInChildren<Text>().text = "确定";
            _YesBtn.onClick.RemoveAllListeners();
            _YesBtn.onClick.AddListener(() => {
                GlobalControl.Get.WantToQuit();
            });
            _NoBtn.gameObject.SetActive(true);
            _NoBtn.GetComponentInChildren<Text>().text = "取消";
            _NoBtn.onClick.RemoveAllListeners();
            _NoBtn.onClick.AddListener(() => {
                CloseHint();
            });
        }

        private  string GetShowName(string Abname)
        {
            // Splits the bundle name on '_': "tk_a" gives "正在下载:TK English课本的A", and "tka_book2_3"
            // shows "BOOK2" and unit "3". Other prefixes keep the generic text. The name must have
            // enough parts for its prefix, or the index throws.
            string[] _names = Abname.Split('_');
            string str = "正在下载课本资源";
            switch (_names[0])
            {
                case "tk":
                    str = "正在下载:TK English课本的" + _names[1].ToUpper();
                    break;
                case "tka":
                    str = "正在下载:TK English Advance课本的" + _names[1].ToUpper()+"的"+_names[2]+"单元";
                    break;
                case "dict":
                    str = "正在下载:TK Dictionary的" + _names[1].ToUpper();
                    break;
            }

            return str;
        }

    }
}
