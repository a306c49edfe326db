/*
 * Controls the free-study area: switching between its sub-panels, showing a unit list, and
 * downloading book asset bundles. OpenBar remembers the open panel index in TKData, so LoadState
 * can reopen it. Downloads go from Constants.DownLoadPath into a Book folder under
 * persistentDataPath. StartDown is the user-confirmed download, with a progress bar fed by Update.
 * SetDown retries without prompting and calls its action once the download succeeds or retries run
 * out.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TalnoRex
{
    public class TKFreeBar : MonoBehaviour
    {
        public static TKFreeBar Get;
        public GameObject BtnBar;
        public List<GameObject> Bars;
        /// <summary>
        /// The entry of Bars currently shown, or null after CloseBar.
        /// </summary>
        private GameObject NowBar;
        //下载界面
        public GameObject DownBar;
        public TKUnitBar Unit;
        public Text DownHint;
        public GameObject LoadBar;
        public Image Plan;
        public GameObject OverBar;
        public Text OverHint;
        private string DownBook;
        /// <summary>
        /// True only while a StartDown download runs; Update reads it to refresh the fill bar.
        /// </summary>
        private bool isDown;
        /// <summary>
        /// Action passed to OpenDown, run later by DownOver.
        /// </summary>
        private System.Action downOver;
        private void Awake()
        {
            Get = this;
        }

        public void LoadState()
        {
            BtnBar.SetActive(true);
            OpenBar(TKData.Instance.FreeBar);
        }

        public void OpenBar(int num)
        {
            Debug.Log("打开的是"+num);
            if (NowBar != null)
            {
                NowBar.SetActive(false);
            }
            // num indexes Bars directly and must be in range.
            Bars[num].SetActive(true);

            NowBar = Bars[num];
            TKData.Instance.FreeBar = num;
            // A unit list cached from an earlier visit is shown again on every panel switch.
            if (TKData.Instance.UnitData != null)
            {
                Unit.gameObject.SetActive(true);
                SetUnit(TKData.Instance.UnitData);
            }
        }
        public void CloseBar()
        {
            if (NowBar != null)
            {
                NowBar.SetActive(false);
                NowBar = null;
            }
        }

        public void OpenDown(string name, System.Action action = null)
        {
            // A name of tk_Book1 becomes the file tk_book1.ab.
            DownBook = (name + ".ab").ToLower();
            Debug.Log("下载："+DownBook);
            // The prefix tests use the name before lowercasing, so they are case-sensitive: tk_X
            // shows X, tka_a_b shows Unit b, and anything else gets the generic text. The tka form
            // needs at least three parts.
            string[] books = name.Split('_');
            if (books[0]=="tk")
            {
                DownHint.text = books[1] + " 资源需要更新是否进行下载？";
            }
            else if (books[0] == "tka")
            {
                DownHint.text = "Unit" + books[2] + " 资源需要更新是否进行下载？";
            }
            else
            {
                DownHint.text = "课本资源需要更新是否进行下载？";
            }
            DownBar.SetActive(true);
            downOver = action;
        }

        public void StartDown()
        {
            isDown = true;
            LoadBar.SetActive(true);
            // Uses the DownBook set by the most recent OpenDown or SetDown call.
            StartCoroutine(WebTools.DownFile(Path.Combine(Constants.DownLoadPath, DownBook), Path.Combine(Application.persistentDataPath, Path.Combine("Book", DownBook)), (b) =>
            {
                isDown = false;
                OverBar.SetActive(true);
                if (b)
                {
                    OverHint.text = "下载完成！";
                    // The version record is written only after a successful download.
                    AbVerData.WriteData(DownBook);
                }
                else
                {
                    OverHint.text = "下载失败！（网络错误或课本未上架）";
                }
                // Disabling and re-enabling the object runs OnDisable and OnEnable again on it and
                // its active children, so they refresh after the download.
                this.gameObject.SetActive(false);
                this.gameObject.SetActive(true);
            }));
        }
        private void Update()
        {
            if (isDown)
            {
                Plan.fillAmount = WebTools.plan;
            }
        }
        public void SetUnit(List<TaskData> datas)
        {
            Unit.SetData(datas);
            // Cached in TKData so OpenBar can restore it.
            TKData.Instance.UnitData = datas;
        }

        /// <summary>
        /// Retry counter shared by all SetDown calls on this component.
        /// </summary>
        private int num = 0;
        public void SetDown(string Abname, System.Action action = null)
        {
            DownBook = (Abname + ".ab").ToLower();
            StartCoroutine(WebTools.DownFile(Path.Combine(Constants.DownLoadPath, DownBook), Path.Combine(Application.persistentDataPath, Path.Combine("Book", DownBook)), (b) =>
            {
                if (b)
                {
                    Debug.Log("下载成功");
                    AbVerData.WriteData(DownBook);
                    action?.Invoke();
                }
                else
                {
                    // Once the counter reaches 10, it resets to 0 and action still runs, so
                    // callers go on whether or not the file arrived; before that, each failure
                    // starts SetDown again.
                    if (num >= 10)
                    {
                        num = 0;
                        action?.Invoke();
                        return;
                    }
                    Debug.Log(Abname + "下载失败");
                    SetDown(Abname, action);
                    num++;
                }
            }));
        }



        ///下载回调函数
        public void DownOver()
        {
            downOver?.Invoke();
        }

        //点击退出按钮

        public void QuitFree()
        {
            CloseBar();
            transform.GetChild(0).gameObject.SetActive(false);
            // Returns the app state to the task view after hiding the area.
            TKData.State = TKState.Task;
        }
    }
}
