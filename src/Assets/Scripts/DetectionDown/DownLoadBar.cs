/*
 * Shows the download state of one book on its button and runs the download, update and delete
 * actions for that book's part files. Init checks parts p01 to p20 against files on disk and
 * against server versions, then chooses a state and the list of parts to fetch. ChangeDownState
 * turns that state into at most one visible icon. Unlocked books are checked again on every
 * enable; locked ones show a clock and disable the button. Download and update both pass
 * _booksload to ClassDownLoad.DownLoadBook and run Init again when it finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class DownLoadBar : MonoBehaviour
{
    /// <summary>
    /// 下载bar提示UI
    /// </summary>
    public GameObject _DownBar;
    /// <summary>
    /// 这是文件下载的前缀名
    /// </summary>
    public string bookId;
    /// <summary>
    /// 这里是需要下载的书本
    /// </summary>
    private List<string> _booksload;
    /// <summary>
    /// 本书所有文件合集
    /// </summary>
    private List<string> _allbook;
    /// <summary>
    /// 下载图标
    /// </summary>
    public GameObject _DownLoad;
    /// <summary>
    /// 下载类型图标
    /// </summary>
    private GameObject _Down, _Updata, _Delete,_Clock;
    /// <summary>
    /// 用于初始化检查
    /// </summary>
    private FileInfo file;
    /// <summary>
    /// 状态
    /// </summary>
    private ClassDownType type;
    void Awake()
    {
        // The lower-cased object name becomes the prefix of every part file name.
        bookId = Tools.ToLower(name);
        _booksload = new List<string>();
        _allbook = new List<string>();
        type = ClassDownType.idle;
        // Relies on a fixed child order. Child 3 is the icon group, and inside it children 1 to 4
        // are the download, update, delete and clock icons.
        _DownLoad = transform.GetChild(3).gameObject;
        _Down = _DownLoad.transform.GetChild(1).gameObject;
        _Updata = _DownLoad.transform.GetChild(2).gameObject;
        _Delete = _DownLoad.transform.GetChild(3).gameObject;
        _Clock = _DownLoad.transform.GetChild(4).gameObject;

        _Down.GetComponent<Button>().onClick.AddListener(DownLoadClick);
        _Updata.GetComponent<Button>().onClick.AddListener(UpdataClick);
        _Delete.GetComponent<Button>().onClick.AddListener(DeleteClick);
        // The book counts as unlocked in cloud mode, or when a card is held for the first
        // character of the object name.
        if (Constants.IsYun || TKCardManager.Instance.HasCard("GALDARA English", name[0].ToString()))
        {
            type = ClassDownType.close;
        }
        else
        {
            type = ClassDownType.clock;
        }
        ChangeDownState();
    }

    private void OnEnable()
    {
        // Checks again on each enable, because the lock state and the files on disk can change
        // while the object is hidden.
        JudeLock();
    }
    /// <summary>
    /// 初始化时的资源对比
    /// </summary>
    private void Init()
    {
        // Starts from close with an empty list, so when no part needs work, the icon group stays
        // hidden.
        _booksload = new List<string>();
        type = ClassDownType.close; 
        // Checks exactly 20 parts. A bookId of "abc" gives the names "abcp01" to "abcp20".
        for (int i = 0; i < 20; i++)
        {
            string bookname = bookId + "p" + (i + 1).ToString("00");
            VersionDataObj localltemObj = Data.FindVersion(bookname);
            VersionDataObj serverltemObj = Data.FindServerVersion(bookname);
            file = new FileInfo(Constants.SavePath + "/" + bookname + ".ab");
            // Records every possible path once, whether or not the file exists, so delete can
            // later sweep all of them.
            if (!_allbook.Contains(Constants.SavePath + "/" + bookname + ".ab"))
                _allbook.Add(Constants.SavePath + "/" + bookname + ".ab");
            if (!file.Exists)
            {
                // A missing file only needs downloading when the server lists that part.
                if (serverltemObj != null)
                {
                    type = ClassDownType.download;
                    _booksload.Add(bookname);
                }
            }
            else
            {
                // An existing file whose server version differs from the local one needs updating.
                // When some parts are missing and others are outdated, type ends as whichever case
                // came last in the loop, while _booksload holds both kinds.
                if (serverltemObj != null && serverltemObj.version != localltemObj.version)
                {
                    type = ClassDownType.updata;
                    _booksload.Add(bookname);
                }
            }
        }
        ChangeDownState();
    }
    /// <summary>
    /// 下载状态的显示图标
    /// </summary>
    public void ChangeDownState()
    {
        // Resets the button and hides every icon first, so only the case below decides what shows.
        GetComponent<Button>().interactable = true;
        _DownLoad.SetActive(true);
        _Down.SetActive(false);
        _Updata.SetActive(false);
        _Delete.SetActive(false);
        _Clock.SetActive(false);
        switch (type)
        {
            case ClassDownType.close:
                _DownLoad.SetActive(false);
                break;
            case ClassDownType.download:
                _Down.SetActive(true);
                break;
            case ClassDownType.updata:
                _Updata.SetActive(true);
                break;
            case ClassDownType.delete:
                // The delete icon appears only when at least one part file exists on disk.
                for (int i = 0; i < _allbook.Count; i++)
                {
                    if (File.Exists(_allbook[i]))
                    {
                        _Delete.SetActive(true);
                        break;
                    }
                }
                break;
            case ClassDownType.clock:
                _Clock.SetActive(true);
                // A locked book cannot be clicked at all.
                GetComponent<Button>().interactable = false;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 更新内容按钮
    /// </summary>
    private void UpdataClick()
    {
        // Opens the update panel (child 1). In that panel, child 0 is the percentage text, child
        // 1/0 is the fill image, and child 2 is a button that becomes interactable once the
        // download ends.
        _DownBar.SetActive(true);
        GameObject updataobj = _DownBar.transform.GetChild(1).gameObject;
        updataobj.SetActive(true);
        StartCoroutine(ClassDownLoad.DownLoadBook(_booksload, updataobj.transform.GetChild(0).GetComponent<Text>(), updataobj.transform.GetChild(1).GetChild(0).GetComponent<Image>(), delegate
        {
            (updataobj.transform.GetChild(2).GetComponent<Button>()).interactable = true;
            // Running Init again drops the finished parts from _booksload and refreshes the icon.
            Init();
        }));
    }
    /// <summary>
    /// 下载按钮
    /// </summary>
    private void DownLoadClick()
    {
        _DownBar.SetActive(true);
        // Same flow as update, but using the download panel (child 0).
        GameObject downobj = _DownBar.transform.GetChild(0).gameObject;
        downobj.SetActive(true);
        StartCoroutine(ClassDownLoad.DownLoadBook(_booksload, downobj.transform.GetChild(0).GetComponent<Text>(), downobj.transform.GetChild(1).GetChild(0).GetComponent<Image>(), delegate
        {
            (downobj.transform.GetChild(2).GetComponent<Button>()).interactable = true;
            Init();
        }));
    }
    /// <summary>
    /// 删除按钮
    /// </summary>
    private void DeleteClick()
    {
        _DownBar.SetActive(true);
        GameObject delobj = _DownBar.transform.GetChild(2).gameObject;
        delobj.SetActive(true);
        Button _deleteyesButton = delobj.transform.GetChild(2).GetComponent<Button>();
        // Old listeners are cleared first, so opening the dialog again does not stack several
        // delete handlers.
        _deleteyesButton.onClick.RemoveAllListeners();
        _deleteyesButton.onClick.AddListener(delegate ()
        {
            // Deletes every part file that exists; paths with no file are skipped.
            for (int i = 0; i < _allbook.Count; i++)
            {
                if (File.Exists(_allbook[i]))
                {
                    File.Delete(_allbook[i]);
                }
            }
            delobj.transform.GetChild(3).gameObject.SetActive(true);
            // idle matches no case, so ChangeDownState leaves the empty icon group visible and the
            // button enabled.
            type = ClassDownType.idle;
            ChangeDownState();
        });
    }
    /// <summary>
    /// 下载删除图标打开时状态转换
    /// </summary>
    public void DeleteBarOpen()
    {
        // Entering delete mode shows only the delete icon, and only if a part file exists.
        type = ClassDownType.delete;
        ChangeDownState();
    }
    /// <summary>
    /// 下载删除图标关闭时状态转换
    /// </summary>
    public void DeleteBarClose()
    {
        // Closing first hides the icons, then Init works out the download or update state again
        // from the files.
        type = ClassDownType.close;
        ChangeDownState();
        Init();
    }

    public void JudeLock()
    {
        // Same unlock test as in Awake.
        if (Constants.IsYun || TKCardManager.Instance.HasCard("GALDARA English", name[0].ToString()))
        {
            Init();
        }
        else
        {
            type = ClassDownType.clock;
            ChangeDownState();
        }
    }
}
