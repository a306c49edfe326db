/*
 * Keeps one persistent object across scenes that watches for idle time while a user is logged in,
 * switches between fullscreen and windowed mode, and runs the logout-and-quit sequence. Update
 * adds to the usage timers, checks how long it has been since the last key or mouse button, and
 * calls OverGame once MaxTime seconds pass with no input. OverGame opens a warning panel and
 * starts a ten-second countdown; when it ends, the countdown signs the user out through chained
 * web calls before quitting. The same panel also serves the error and overwrite dialogs. Quitting
 * while logged in is cancelled at first and routed through the same logout chain.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using TalnoRex;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using FenraRa;
using System;
using new_Engine;

public class GlobalDetection : MonoBehaviour
{
    /// <summary>
    /// Seconds with no input before the idle warning appears; 180 is three minutes.
    /// </summary>
    public float MaxTime = 180f;


    private static GameObject obj;
    public Text _Score;
    /// <summary>
    /// Mirrors the current screen mode so that Update only calls SetFull when the mode actually
    /// changes.
    /// </summary>
    public static bool isFull = true;
    /// <summary>
    /// Gates the idle check in Update. It is set by isLogin, IsPauseTimer and Continue, and cleared
    /// just before the warning fires so that OverGame runs only once.
    /// </summary>
    private static bool isopenCheck = false;
    public static GlobalDetection Get;
    /// <summary>
    /// Invoked at the end of every SetFull, so other code can react to a screen mode change.
    /// </summary>
    public static Action ac = null;
    public string PhoneNumber;//登陆账号

    /// <summary>
    /// The first instance becomes Get and survives scene loads. Any later copy is destroyed
    /// immediately and returns, so only one instance stays active.
    /// </summary>
    void Awake()
    {
        if (Get == null)
        {
            Get = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            DestroyImmediate(this.gameObject);
            return;
        }
    }
    /// <summary>
    /// Restores the screen mode that SetFull saved as "true" or "false", and defaults to windowed
    /// when nothing is saved.
    /// </summary>
    void Start()
    {
        if (PlayerPrefs.HasKey("Full"))
        {
            SetFull(bool.Parse(PlayerPrefs.GetString("Full")));
        }
        else
        {
            SetFull(false);
        }
    }
    private float nowTime;
    private float offsetTime;

    private static bool _islogin = false;
    /// <summary>
    /// Setting this to true restarts the idle clock from now, so time spent before login is never
    /// counted as idle; setting it to false stops the idle check.
    /// </summary>
    public static bool isLogin
    {
        get => _islogin;
        set
        {
            _islogin = value;
            if (_islogin)
            {
                _time_last = Time.time;
                isopenCheck = true;
            }
            else
            {
                isopenCheck = false;
            }
        }
    }

    /// <summary>
    /// Passing true suspends the idle check. Passing false resumes it and resets the last-activity
    /// time, so the paused span does not count as idle.
    /// </summary>
    public static void IsPauseTimer(bool b)
    {
        if (b)
        {
            Debug.Log("---停止3分钟闲置计时---");
            isopenCheck = false;
        }
        else
        {
            Debug.Log("---开始3分钟闲置计时---");
            _time_last = Time.time;
            isopenCheck = true;
        }
    }


    /**登陆游戏时间开始统计**/
    public void BeginTime(string bookId)
    {
        // Builds the label and number passed to TKCardManager. Dictionary mode uses the first
        // character of bookId, ids containing "TKA" use the fourth character, and any other id is
        // used whole; for example, "TKA2" gives "TK English Advance" and "2".
        string _label = "";
        string _num = "";
        if(Director.inType == Director.InType.Dictionary)
        {
            _label = "TK Dictionary";
            _num = bookId[0].ToString();
        }
        else
        {
            if (bookId.Contains("TKA"))
            {
                _label = "TK English Advance";
                _num = bookId[3].ToString();
            }
            else
            {
                _label = "TK English";
                _num = bookId;
            }
        }
        TKCardManager.Instance.SetUseCard(_label, _num);
        // Restarts the card timer, which Update then advances every frame while runCard is true.
        time_card = 0;
        runCard = true;
        Debug.Log("------计时开始------");
    }
    /// <summary>
    /// Does nothing unless logged in. It stops the card timer and reports the elapsed time,
    /// truncated to whole seconds, with the account, then reloads account data through LoadCard in
    /// the callback.
    /// </summary>
    public void OverTime()
    {
        if (isLogin)
        {
            runCard = false;
            TKCardManager.Instance.UpdateCard((int)time_card, Data.loginData.data.account, delegate
            {
                LoadCard();
                Debug.Log("------计时结束------");
            });
        }
    }

    public void SetScore(float score)
    {
        if (_Score != null)
        {
            _Score.text = score.ToString();
        }
        else
        {
            Debug.Log(_Score);
            return;
        }
    }

    /// <summary>
    /// Usage time grows only while logged in and Constants.IsYun is true; the card timer grows only
    /// between BeginTime and OverTime.
    /// </summary>
    void Update()
    {
        if (_Score == null)
        {
            Debug.LogError("没了！！！！");
        }
        if (isLogin&&Constants.IsYun)
        {
            Data.useTime += Time.deltaTime;
        }
        if (runCard)
        {
            time_card += Time.deltaTime;
        }
        if (isopenCheck)
        {
            nowTime = Time.time;
            // Holding any key or mouse button counts as activity and moves the last-activity time
            // to now.
            if (Input.anyKey)
            {
                _time_last = nowTime;
            }
            // With MaxTime 180 and the last activity at 100 s, the warning fires at the first
            // frame where the time passes 280 s, for example 281 s, which gives an offset of 181.
            offsetTime = Mathf.Abs(nowTime - _time_last);
            if (offsetTime > MaxTime)
            {
                Debug.Log("当前时间是：" + nowTime);
                Debug.Log("上次记录的时间是：" + _time_last);
                Debug.Log("长时间无操作,提示退出！");
                isopenCheck = false;
                OverGame();
            }
        }

        // Escape is read as held, and F11 as a single press. The isFull guards keep SetFull from
        // running again each frame while a key stays down.
        if (Input.GetKey(KeyCode.Escape) && isFull)
        {
            SetFull(false);
        }
        if (Input.GetKeyDown(KeyCode.F11) && !isFull)
        {
            SetFull(true);
        }
    }
    /// <summary>
    /// Fullscreen uses 1920x1080 and windowed uses 1280x720. The choice is saved under "Full" so
    /// that Start can restore it on the next launch.
    /// </summary>
    private void SetFull(bool active)
    {
        if (active)
        {
            isFull = true;
            Screen.SetResolution(1920, 1080, true);
            Screen.fullScreen = true;
            PlayerPrefs.SetString("Full", "true");
        }
        else
        {
            isFull = false;
            Screen.SetResolution(1280, 720, false);
            Screen.fullScreen = false;
            PlayerPrefs.SetString("Full", "false");
        }
        ac?.Invoke();
    }

    /// <summary>
    /// Time.time of the last input. It is static so the static isLogin and IsPauseTimer can reset
    /// it.
    /// </summary>
    private static float _time_last;
    /// <summary>
    /// These parts of the shared warning panel are used by OverGame, TimeOver, Continue, ErroHint
    /// and PDFHint.
    /// </summary>
    [HideInInspector] public GameObject OverBar;
    [HideInInspector] public TextMeshProUGUI Head;
    [HideInInspector] public TextMeshProUGUI Hint;
    [HideInInspector] public GameObject ConBtn;
    [HideInInspector] public GameObject MainGroup;
    [HideInInspector] public int ErroNum = 0;
    /// <summary>
    /// Starts the coroutine by its string name, because Continue stops it with
    /// StopCoroutine("TimeOver"), which only matches coroutines started by name.
    /// </summary>
    private void OverGame()
    {
        OverBar.SetActive(true);
        Head.text = "Warning";
        StartCoroutine("TimeOver");
    }

    /// <summary>
    /// Hides Cancel and Retry and shows only the continue button. It then counts 10 down to 1,
    /// updating the hint once per second, for about ten seconds in total.
    /// </summary>
    IEnumerator TimeOver()
    {
        CancelBtn.gameObject.SetActive(false);
        RetryBtn.gameObject.SetActive(false);
        ConBtn.SetActive(true);
        float _time = 10;
        for (int i = 0; i < 10; i++)
        {
            Hint.text = "For your security, the session will be logged out in <color=red>" + _time + "</color>  seconds";
            yield return new WaitForSeconds(1);
            _time--;
        }
        ConBtn.SetActive(false);
        // Clearing isLogin here also turns off the idle check before the logout calls start.
        isLogin = false;
        Singleton<AiEngineManager>.Instance.DeleteEngin();
        // With login data, the calls run in a strict chain: user state, TKAQuit, logout, then a
        // practice-time upload (dictionary time first, otherwise book time). UpdateUseTime is used
        // as both the success and the failure callback, so the chain always reaches the final
        // quit. Without login data, the app quits at once.
        if(Data.loginData != null)
        {
            StartCoroutine(WebData.SetUserState(13, Data.loginData.data.account, delegate
            {
                //更新使用时长
                StartCoroutine(WebData.TKAQuit(delegate
                {
                    StartCoroutine(WebData.LoGoutCode(delegate
                    {
                        if(Data.dicPracticeTime != null)
                        {
                            StartCoroutine(WebData.UpPracticeTime(Data.dicPracticeTime, Director.InType.Dictionary, UpdateUseTime, UpdateUseTime));
                        }
                        else if(Data.bookPracticeTime != null)
                        {
                            StartCoroutine(WebData.UpPracticeTime(Data.bookPracticeTime, Director.InType.Book, UpdateUseTime, UpdateUseTime));
                        }
                        else
                        {
                            UpdateUseTime();
                        }
                        
                    }));
                }));
            }));
        }
        else
        {
            Debug.Log("正式退出！");
            Application.Quit();
        }
    }
    /// <summary>
    /// Uploads the usage time and quits in the callback, without deleting the engine or clearing
    /// isLogin as UpdateUseTime does.
    /// </summary>
    private void UpDateUseTime()
    {
        StartCoroutine(WebData.UpDateUseTime((int)Data.useTime, delegate
        {
            Debug.Log("正式退出！");
            Application.Quit();
        }));
    }

    /// <summary>
    /// Cancels the countdown by name, closes the panel, and restarts idle checking from the current
    /// time.
    /// </summary>
    public void Continue()
    {
        StopCoroutine("TimeOver");
        OverBar.SetActive(false);
        _time_last = Time.time;
        isopenCheck = true;
    }
    [HideInInspector] public Button CancelBtn;
    [HideInInspector] public Button RetryBtn;
    /// <summary>
    /// Shows a message on the shared panel with the continue button hidden. Each side button
    /// appears only when its action is given, and clicking it closes the panel before running that
    /// action. Listeners are removed first, so repeated calls never stack old handlers.
    /// </summary>
    public void ErroHint(string errostr, string _LBtn = "Cancel", string _RBtn = "Retry", System.Action _Laction = null, System.Action _Raction = null)
    {
        OverBar.SetActive(true);
        Head.text = "Warning";
        Hint.text = errostr;
        ConBtn.SetActive(false);
        if (_Laction != null)
        {
            CancelBtn.gameObject.SetActive(true);
            CancelBtn.transform.GetComponentInChildren<Text>().text = _LBtn;
            CancelBtn.onClick.RemoveAllListeners();
            CancelBtn.onClick.AddListener(() =>
            {
                OverBar.SetActive(false);
                _Laction?.Invoke();
            });
        }
        else
        {
            CancelBtn.gameObject.SetActive(false);
        }
        if (_Raction != null)
        {
            RetryBtn.gameObject.SetActive(true);
            RetryBtn.transform.GetComponentInChildren<Text>().text = _RBtn;
            RetryBtn.onClick.RemoveAllListeners();
            RetryBtn.onClick.AddListener(() =>
            {
                OverBar.SetActive(false);
                _Raction?.Invoke();
            });
        }
        else
        {
            RetryBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same as the other overload, except the button labels are fixed as "Cancel" and "Retry".
    /// </summary>
    public void ErroHint(string errostr, System.Action Caction = null, System.Action Raction = null)
    {
        OverBar.SetActive(true);
        Head.text = "Warning";
        Hint.text = errostr;
        ConBtn.SetActive(false);
        if (Caction != null)
        {
            CancelBtn.gameObject.SetActive(true);
            CancelBtn.transform.GetComponentInChildren<Text>().text = "Cancel";
            CancelBtn.onClick.RemoveAllListeners();
            CancelBtn.onClick.AddListener(() =>
            {
                OverBar.SetActive(false);
                Caction?.Invoke();
            });
        }
        else
        {
            CancelBtn.gameObject.SetActive(false);
        }
        if (Raction != null)
        {
            RetryBtn.gameObject.SetActive(true);
            RetryBtn.transform.GetComponentInChildren<Text>().text = "Retry";
            RetryBtn.onClick.RemoveAllListeners();
            RetryBtn.onClick.AddListener(() =>
            {
                OverBar.SetActive(false);
                Raction?.Invoke();
            });
        }
        else
        {
            RetryBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Asks whether to overwrite the grade report. "No" only closes the panel; "Yes" closes it and
    /// then runs action.
    /// </summary>
    public void PDFHint(System.Action action = null)
    {
        OverBar.SetActive(true);
        Head.text = "Confirm File Overwrite";
        Hint.text = "\"Grade Report\" already exists.\nDo you want to replace it?";
        ConBtn.SetActive(false);
        CancelBtn.gameObject.SetActive(true);
        CancelBtn.transform.GetComponentInChildren<Text>().text = "No";
        CancelBtn.onClick.RemoveAllListeners();
        CancelBtn.onClick.AddListener(() =>
        {
            OverBar.SetActive(false);
        });
        RetryBtn.gameObject.SetActive(true);
        RetryBtn.transform.GetComponentInChildren<Text>().text = "Yes";
        RetryBtn.onClick.RemoveAllListeners();
        RetryBtn.onClick.AddListener(() =>
        {
            OverBar.SetActive(false);
            action?.Invoke();
        });
    }

    /// <summary>
    /// Seconds elapsed since BeginTime; the value is only advanced while runCard is true.
    /// </summary>
    private float time_card = 0;
    private bool runCard = false;

    /// <summary>
    /// Needs Data.loginData to be set already, because the account is read from it.
    /// </summary>
    public void LoadCard(System.Action action = null)
    {
        string timeStamp = Tools.GetTimeStamp(true);
        string url = Constants.TKSpeedyLoginURL;
        Dictionary<string, string> Map = new Dictionary<string, string>();
        // The request is signed with Tools.UserMd5 applied to the secret id concatenated with the
        // timestamp. The same timestamp is sent alongside it.
        Map.Add("safekey", Tools.UserMd5(Constants.TKsecretid + timeStamp));
        Map.Add("timestamp", timeStamp);
        Map.Add("account", Data.loginData.data.account);
        Map.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
        StartCoroutine(WebTools.SendData(url, Map, delegate (string str)
        {
            Debug.Log("账号信息：" + str);
            // Only errorid 1 replaces Data.loginData, updates the card data, refreshes the main
            // view and runs action. Every other code leaves the data unchanged and never calls
            // action.
            int _errcode = int.Parse(JsonMapper.ToObject(str)["errorinfo"]["errorid"].ToString());
            switch (_errcode)
            {
                case 1:
                    Data.loginData = JsonUtility.FromJson<LoginData>(str);
                    TKCardManager.Instance.SetData(Data.loginData.data.card);
                    AppMain.Get.ReFreshMain();
                    action?.Invoke();
                    break;
                case 21:
                    break;
                case 22:
                    break;
                default:
                    break;
            }
        }));
    }

    /// <summary>
    /// While logged in, the quit is cancelled and WantToQuit runs instead. UpdateUseTime clears
    /// isLogin before calling Application.Quit again, so that second call takes the else branch and
    /// the app closes.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (isLogin)
        {
            Application.CancelQuit();
            WantToQuit();
        }
        else
        {
            Singleton<AiEngineManager>.Instance.DeleteEngin();
            Debug.Log("正式退出！");
            Application.Quit();
        }
    }
    /// <summary>
    /// Runs the same logout chain as TimeOver and needs Data.loginData to be set.
    /// </summary>
    private void WantToQuit()
    {
        StartCoroutine(WebData.SetUserState(13, Data.loginData.data.account, delegate
        {
            StartCoroutine(WebData.TKAQuit(delegate
            {
                StartCoroutine(WebData.LoGoutCode(delegate
                {
                    if (Data.dicPracticeTime != null)
                    {
                        StartCoroutine(WebData.UpPracticeTime(Data.dicPracticeTime, Director.InType.Dictionary, UpdateUseTime, UpdateUseTime));
                    }
                    else if (Data.bookPracticeTime != null)
                    {
                        StartCoroutine(WebData.UpPracticeTime(Data.bookPracticeTime, Director.InType.Book, UpdateUseTime, UpdateUseTime));
                    }
                    else
                    {
                        UpdateUseTime();
                    }

                }));
            }));
        }));
    }
    /// <summary>
    /// Sends the usage time, truncated to whole seconds. In the callback it deletes the engine and
    /// clears isLogin before quitting, so OnApplicationQuit does not intercept the quit again.
    /// </summary>
    private void UpdateUseTime()
    {
        StartCoroutine(WebData.UpDateUseTime((int)Data.useTime, delegate
        {
            Singleton<AiEngineManager>.Instance.DeleteEngin();
            Debug.Log("正式退出！");
            isLogin = false;
            Application.Quit();
        }));
    }
}
