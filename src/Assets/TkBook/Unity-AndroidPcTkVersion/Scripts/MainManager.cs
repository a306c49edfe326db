/*
 * Runs the main screen. On first entry it fetches settings, review data and today's task in
 * sequence, then drives a state machine on TKData.State that decides which panel opens. Start
 * calls LoadState directly in Init, and InitMain does the fetching before switching to Review. In
 * other states it refreshes settings, fills the UI from cached TKData and reopens that state's
 * panel. ReadReview can change the state and call LoadState again, chaining Review to Today or
 * Task. StudyBegin checks access through JudeCard, offers the one trial or activation when it
 * fails, then preloads assets in a coroutine before starting the game or the prepare scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using new_Engine;

namespace TalnoRex
{
public class MainManager : MonoBehaviour
{
	public static MainManager Get;
    public RawImage HeadIcon;
    public Text UserName;

    public GameObject NoTask;
    public GameObject LoadBar;
    public TKFreeBar FreeBar;
    public GameObject HisBar;
    public TaskBarManager _taskManager;

    
	void Awake()
    {

		Get = this;
	}

	// Use this for initialization
	void Start () {
        if(TKData.State == TKState.Init)
        {
            LoadState();
        }
        else
        {
            // LoadSet gets no callback here, so FeedData and LoadState use the data already in
            // TKData while the settings request is still running.
            OnLoad(true);

            LoadSet();

            FeedData();

            LoadState();
            OnLoad(false);
            
        }
        GlobalControl.Get.OpenLoad(false);
    }
	
    public void OnLoad(bool active)
    {
        LoadBar.SetActive(active);
    }

    public void LoadState()
    {
        switch (TKData.State)
        {
            case TKState.Init:
                InitMain();
                break;
            case TKState.Review:
                ReadReview();
                break;
            case TKState.Today:
                ReadToday();
                break;
            case TKState.Task:
                ReadTask();
                break;
            case TKState.Free:
                ReadFree();
                break;
            case TKState.His:
                ReadHis();
                break;
        }
    }


    private void InitMain()
    {
        OnLoad(true);

        // The nested callbacks set the order settings, review, today, then UI fill and the switch
        // to Review; each step starts only after the one before calls back.
        LoadSet(() => {
        LoadReview(() =>
        {
            LoadToday(() =>
            {
                FeedData();

                TKData.State = TKState.Review;

                LoadState();
                OnLoad(false);
            });
        });
        });
    }

    /// <summary>
    /// 读取设置
    /// </summary>
    /// <param name="action"></param>
    private void LoadSet(Action action = null)
    {
        string url = Constants.GetSetting;
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("account", TKData.Instance.account);
        StartCoroutine(WebTools.SendData(url, data, (str) =>
        {
            Debug.Log("[设置读取:]" + str);
            if (TKData.Instance.SetSetting(str))
                action?.Invoke();
            else
            {
                Debug.LogError("读取失败");
                // The retry button calls LoadSet again with the same callback, so the InitMain
                // chain resumes after a success; cancel ends the chain.
                ADHint.Get.SetHint("网络错误或信息错误,请重试", false, null, "取消", () => LoadSet(action), "重试");
            }
        }));
    }

    /// <summary>
    /// 读取复习数据
    /// </summary>
    /// <param name="action"></param>
    private void LoadReview(Action action = null)
    {
        string url = Constants.GetReview;
        Dictionary<string,string> data = new Dictionary<string, string>();
        data.Add("account", TKData.Instance.account);
        StartCoroutine(WebTools.SendData(url, data, (str) =>
        {
            Debug.Log("[读取每日复习数据:]"+str);
            // The callback goes to SetReview, which decides when the chain continues.
            TKData.Instance.SetReview(str, action);
        }));

    }

    /// <summary>
    /// 读取每日任务
    /// </summary>
    /// <param name="action"></param>
    private void LoadToday(Action action = null)
    {
        string url = Constants.GetToDayTask;
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("account", TKData.Instance.account);
        StartCoroutine(WebTools.SendData(url, data, (str) =>
        {
            Debug.Log("[读取每日任务数据:]" + str);
            // An empty response skips SetToday and still continues the chain.
            if (!string.IsNullOrEmpty(str))
                TKData.Instance.SetToday(str, action);
            else
                action?.Invoke();
        }));
    }

    public void LoadTask(Action action = null)
    {
        TaskList.Get.LoadData();
        //如果自定义任务存在，并且每日任务不存在，读取自定义每日任务
        if(TKData.Instance.HasSelfTask && !TKData.Instance.HasSeverToday && !TKData.Instance.HasLocalToday)
        {
            _taskManager.LoadLocalToday();
        }
        action?.Invoke();
    }
    /// <summary>
    /// 填充数据
    /// </summary>
    void FeedData()
    {
        TKData.Instance.InitTask();

        //加载数据Ui
        HeadIcon.texture = TKData.Instance.headIcon;
        UserName.text = TKData.Instance.userName;

        ////判断是否有复习

        if (TKData.Instance.HasReview ) {
            TaskBtnBar.Get.SetReviewBtn(true);
        }
        else {
            TaskBtnBar.Get.SetReviewBtn(false);
        }
        // The work button is on unless there is neither a server daily task nor a self task.
        TaskBtnBar.Get.SetWorkBtn(true);


        //判断是当日任务还是自定义任务
        if (!TKData.Instance.HasSeverToday && !TKData.Instance.HasSelfTask)
        {
            TaskBtnBar.Get.SetWorkBtn(false);
        }

        //加载任务列表
        if (TKData.Instance.HasTask)
        {
            LoadTask();
        }
    }

    void ReadReview()
    {
        // The show flags make each prompt appear once: review opens first; on the next pass Review
        // moves to Today if today is still unshown, else to Task. With HasTodayShow set while the
        // state is not Review, nothing happens.
        if (TKData.Instance.HasReview && TKData.Instance.HasReviewShow)
        {
            //每日复习任务显示
            TKData.Instance.HasReviewShow = false;
            _taskManager.OpenReview();

        }
        else
        {
            if (TKData.Instance.HasTodayShow)
            {
                if (TKData.State == TKState.Review)
                {
                    TKData.Instance.HasTodayShow = false;
                    TKData.State = TKState.Today;
                    LoadState();
                }
            }
            else
            {
                TKData.State = TKState.Task;
                LoadState();
            }
        }
    }

    void ReadToday()
    {
        // Both branches open the daily panel when a task exists; NoTask shows only when there is
        // neither a server daily task nor any task.
        if (TKData.Instance.HasSeverToday)
        {
            //有每日任务 弹出每日任务框
            _taskManager.OpenTody();
        }
        else
        {
            if (!TKData.Instance.HasTask)
            {
                //无任务
                NoTaskShow();
            }
            else
            {
                _taskManager.OpenTody();
            }
       
        }
    }

    void NoTaskShow(bool active = true)
    {
        NoTask.SetActive(active);
    }
    void ReadTask()
    {
        //读取任务列表
        if (!TKData.Instance.HasTask)
        {
            //无任务
            NoTaskShow();
        }
    }

    void ReadFree()
    {
        FreeBar.LoadState();
    }

    void ReadHis()
    {
        HisBar.SetActive(true);
    }

    /// <summary>
    /// 开始复习
    /// </summary>
    public void ReviewBegin()
    {
        StartCoroutine(LoadReviewData());
    }

    /// <summary>
    /// 预加载复习数据
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadReviewData()
    {
        OnLoad(true);
        TKData.Instance.RunDataInit();
        // Review runs without a book, so BookID is cleared.
        Data.BookID = "";
        TKData_Sent.Get.BookData = new TKSendData(Director.inType);
        AssetbundleManager.LoadWordBundle();
        // Each loading step gets a fixed half second before the next starts.
        yield return new WaitForSeconds(0.5f);
        Data.LoadReviewData();
        yield return new WaitForSeconds(0.5f);
        TKData.Instance.LoadMatter(()=> {
            TKData.State = TKState.Review;
            Director.StartReviewRun();
        });
    }

    private bool JudeCard(TaskData data)
    {
        // Without a card, a used trial (HasFirst false) allows only the unit named in FirstName:
        // "A_1_2" allows book A, level 1, unit 2. Split throws if FirstName has fewer than three
        // parts. With a card, only book and level are checked.
        if (!TKData.Instance.HasCard)
        {
            if (!TKData.Instance.HasFirst)
            {
                //自由体验
                string[] ls = TKData.Instance.FirstName.Split('_');
                if (data.GetBook() == ls[0] && data.GetLevel() == ls[1] && data.GetUnit() == ls[2])
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            Debug.Log("判断是否有权限:" + data.GetBook() + "-" + data.GetLevel() + "-" + data.GetUnit());
            return TKCardManager.Instance.HasCard(data.GetBook(), data.GetLevel());
        }
    }

    /// <summary>
    /// 开始学习
    /// </summary>
    /// <param name="data"></param>
    public void StudyBegin(TaskData data)
    {
        if (!JudeCard(data))
        {
            if (TKData.Instance.HasFirst)
            {
                // Accepting stores this unit as the trial and clears HasFirst, so the recursive
                // StudyBegin passes JudeCard.
                ADHint.Get.SetHint("您有一次体验机会，是否使用？", true, () => {
                    ADHint.Get.CloseHint();
                    TKData.Instance.HasFirst = false;
                    TKData.Instance.FirstName = data.GetBook() + "_" + data.GetLevel() + "_" + data.GetUnit();
                    StudyBegin(data);
                },"是", () => {
                    ADHint.Get.CloseHint();
                },"否");
            }
            else
            {
                ADHint.Get.SetHint("当前级别未激活,请激活后使用", true, () => {
                    //切换到卡密管理
                    TkSettingManager.Get.OpenCDKBar();
                    ADHint.Get.CloseHint();
                }, "激活", () => {
                    ADHint.Get.CloseHint();
                }, "取消");
            }

            return;
        }

		GlobalControl.Get.TimeBegin (data.GetBook(), data.GetLevel());

        OnLoad(true);
        // The task is replaced by its study-words version before it is stored and loaded.
        data = TKData.Instance.GetTaskStudyWordsData(data);
        TKData.Instance.NowData = data;
        Debug.Log("开始学习：" + data.GetBook() + data.GetLevel() + data.GetUnit());
        TKData.IsPhonics = BookTool.IsTKP(data.GetBook());
        StartCoroutine(LoadStudyData(data));
    }

    /// <summary>
    /// 预加载学习界面数据
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    IEnumerator LoadStudyData(TaskData data) {
        TKData.Instance.RunDataInit();
        Data.BookID = data.Tag;
        Data.StartStudyBook();
        TKData_Sent.Get.BookData = new TKSendData(Director.inType);
        AssetbundleManager.LoadWordBundle();
        yield return new WaitForSeconds(0.5f);
        AssetbundleManager.LoadAndriodBook(data.AbName);
        yield return new WaitForSeconds(0.5f);
        Data.runData = new RunData();
        Data.runData.NowTask = data;
        Data.LoadBookData(data);
        yield return new WaitForSeconds(0.5f);
        // The start time is taken after the half-second waits, so loading time is not counted.
        data.StartTime = Tools.GetTimeStamp(true);

        // HasPrepare sends the user to the prepare scene before the game.
        if (TKData.Instance.HasPrepare)
        {
            TKSceneManager.Get.LoadPrePare();
        }
        else
        {
            Director.StartGameRun();
        }
    }

    /// <summary>
    /// 自定义任务 读取自定义每日任务 重置
    /// </summary>
    public void ReLocalToday()
    {
        // Only without a server daily task; when a local one already exists, the user must confirm
        // before it is rebuilt.
        if (!TKData.Instance.HasSeverToday)
        {
            if (TKData.Instance.HasSelfTask)
            {
                TaskBtnBar.Get.SetWorkBtn(true);
                if (TKData.Instance.HasLocalToday)
                {
                    ADHint.Get.SetHint("是否重置当前自定义每日任务？", true, () =>
                    {
                        _taskManager.LoadLocalToday();
                    }, "是", () =>
                    {
                        ADHint.Get.CloseHint();
                    }, "否");
                }
            }
            else
            {
                TaskBtnBar.Get.SetWorkBtn(false);
            }
        }
    }

    public void SaveSetData(Action action = null)
    {
        // The loading bar stays up until TKData's save coroutine calls back, and the caller's
        // action runs before it is hidden.
        OnLoad(true);
        StartCoroutine(TKData.Instance.SaveSetData(() =>
        {
            action?.Invoke();
            OnLoad(false);
        }));
    }


    public void OnOLGame()
    {
        TKSceneManager.Get.LoadOLGame();
    }

    public void OnAwardClick()
    {
        TKSceneManager.Get.LoadHouse();
    }
}

}
