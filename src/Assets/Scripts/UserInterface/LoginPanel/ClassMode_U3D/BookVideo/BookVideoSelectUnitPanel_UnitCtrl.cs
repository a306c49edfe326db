/*
 * Controls one unit button inside a book's unit layout. Init takes the book ID and uses the
 * object's own name as the unit ID, looks up the unit's class record, and shows its progress or
 * star rating. OnEnable builds a download overlay once, then compares the local bundle file and
 * local version with the server version to show download, update or nothing. The overlay buttons
 * download, update or delete the unit's bundle file and keep the saved version data in step.
 * Clicking the unit either resumes an unfinished class through the panel's prompt or loads the
 * bundles and starts a new class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using new_Engine;

public class BookVideoSelectUnitPanel_UnitCtrl : MonoBehaviour
{
    public string bookID;
    public string unitID;
    public InteractiveClassData.InteractiveClass interactiveClass;
    public Image scheduleImage;
    public Transform large;
    public Transform medium;
    public Transform small;
    private Transform downImage;
    private String bookName;
    internal GameObject bgImage;
    internal Button downLoadButton;
    internal Button deleteButton;
    internal Button updateButton;
    private VersionDataObj bookSersion;
    private VersionDataObj serverBookSersion;
    /// <summary>
    /// True when the unit's bundle file is present on disk; the parent panel's delete mode reads
    /// it.
    /// </summary>
    internal bool isAB;

    void Start()
    {
    }

    void Update()
    {
    }

    void OnEnable()
    {
        InitDownLoad();
    }

    /// <summary>
    /// 设置显示内容
    /// </summary>
    /// <param name="bookid"></param>
    public void Init(string bookid)
    {
        bookID = bookid;
        // The object's name must parse as an integer, because InitDownLoad and onButtonClick pass
        // it to int.Parse.
        unitID = transform.name;

        // Listeners are cleared first so that repeated Init calls do not stack click handlers.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(OnUnitButtonClicked);

        // Class records are keyed as bookID + "_" + unitID, e.g. book "A1" and unit "3" give
        // "A1_3".
        interactiveClass = BookVideoManager.FindInteractiveClass(bookID + "_" + unitID);
        SetSchedule();
    }

    private void InitDownLoad()
    {
        // The overlay prefab is created once per unit and kept; it is placed last so it draws
        // above the unit's other children.
        if (downImage == null)
        {
            downImage = Instantiate(Resources.Load<Transform>(Constants.pathPrefabRes + "UnitDownLoadImage"), transform);
            downImage.SetAsLastSibling();
            InitDownLoadImage(downImage);
        }

        bookName = Tools.ToLower(bookID + "P" + int.Parse(unitID).ToString("00"));
        bookSersion = Data.FindVersion(bookName);
        serverBookSersion = Data.FindServerVersion(bookName);
        // There are four states. With no file, the overlay shows plus a download button if the
        // server lists the bundle. With a file whose local version differs from the server's, the
        // overlay shows with an update button. Otherwise everything is hidden.
        if (!new System.IO.FileInfo(Constants.SavePath + "/" + bookName + ".ab").Exists)
        {
            if (serverBookSersion != null)
            {
                bgImage.SetActive(true);
                downLoadButton.gameObject.SetActive(true);
                deleteButton.gameObject.SetActive(false);
                updateButton.gameObject.SetActive(false);
            }
            else
            {
                bgImage.SetActive(true);
                downLoadButton.gameObject.SetActive(false);
                deleteButton.gameObject.SetActive(false);
                updateButton.gameObject.SetActive(false);
            }
            isAB = false;
        }
        else
        {
            isAB = true;
            if (serverBookSersion != null && bookSersion.version != serverBookSersion.version)
            {
                bgImage.SetActive(true);
                updateButton.gameObject.SetActive(true);
                downLoadButton.gameObject.SetActive(false);
                deleteButton.gameObject.SetActive(false);
            }
            else
            {
                bgImage.SetActive(false);
                updateButton.gameObject.SetActive(false);
                downLoadButton.gameObject.SetActive(false);
                deleteButton.gameObject.SetActive(false);
            }
        }
    }

    private void InitDownLoadImage(Transform pTra)
    {
        bgImage = pTra.Find("BGImage").gameObject;
        downLoadButton = pTra.Find("DownLoadButton").GetComponent<Button>();
        deleteButton = pTra.Find("DeleteButton").GetComponent<Button>();
        updateButton = pTra.Find("UpdateButton").GetComponent<Button>();
        bgImage.SetActive(false);
        downLoadButton.gameObject.SetActive(false);
        deleteButton.gameObject.SetActive(false);
        updateButton.gameObject.SetActive(false);

        // Ignored while another download is running. After a download, the local version record
        // takes the server version and is saved before the window closes.
        downLoadButton.onClick.AddListener(() =>
        {
            if (!PageManager.Get.DownloadImage.isDownload)
            {
                PageManager.Get.DownloadImage.Init(gameObject);
                PageManager.Get.DownloadImage.gameObject.SetActive(true);
                StartCoroutine(PageManager.Get.DownloadImage.DownLoadAssetsWithDependencies2Local(Constants.DownloadURL, Tools.ToLower(bookName) + ".ab", Constants.SavePath, () => {
                    bookSersion.version = Data.FindServerVersion(bookName).version;
                    Data.SaveVersionData();
                    PageManager.Get.DownloadImage.Over();
                    isAB = true;
                }));
            }
        });

        // The deletion is by file path only. Toggling the object re-runs OnEnable, so InitDownLoad
        // shows the download state again.
        deleteButton.onClick.AddListener(() =>
        {
            var tempPath = new FileInfo(Constants.SavePath + "/" + Tools.ToLower(bookName) + ".ab");
            if (tempPath.Exists)
            {
                tempPath.Delete();
            }
            gameObject.SetActive(false);
            gameObject.SetActive(true);
            isAB = false;
        });

        updateButton.onClick.AddListener(() =>
        {
            if (!PageManager.Get.DownloadImage.isDownload)
            {
                PageManager.Get.DownloadImage.Init(gameObject);
                PageManager.Get.DownloadImage.gameObject.SetActive(true);
                StartCoroutine(PageManager.Get.DownloadImage.DownLoadAssetsWithDependencies2Local(Constants.DownloadURL, Tools.ToLower(bookName) + ".ab", Constants.SavePath, () => {
                    bookSersion.version = Data.FindServerVersion(bookName).version;
                    Data.SaveVersionData();
                    PageManager.Get.DownloadImage.Over();
                    isAB = true;
                    // The manager's recorded BookName is cleared when it names the bundle just
                    // updated, compared through Tools.ToLower, so it no longer refers to this
                    // bundle.
                    if (AssetbundleManager.BookName != null && AssetbundleManager.BookName != "" && Tools.ToLower(AssetbundleManager.BookName).Equals(bookName)) {
                        AssetbundleManager.BookName = "";
                    }
                }));
            }
        });
    }

    /// <summary>
    /// 当单元按钮被点击
    /// </summary>
    private void OnUnitButtonClicked()
    {
        Data.BookID = bookID;
        Debug.Log("bookid: " + bookID);
        Debug.Log("unitid: " + unitID);
        // With no class record, or a finished one, a new class is started right away after the
        // bundles load.
        if (interactiveClass == null)
        {
            PageManager.Get.LoodBookPanel.SetActive(true);
            StartCoroutine(onButtonClick(bookID, unitID));
        }
        else
        {
            if (!interactiveClass.isEnd)
            {
                Data.CreateInteractiveClass(interactiveClass);
                // Stores the unfinished class in Data and shows the ClearBlocker three parents up;
                // the panel's yes and no handlers then work from Data.interactiveClass.
                transform.parent.parent.parent.Find("ClearBlocker").gameObject.SetActive(true);
            }
            else
            {
                PageManager.Get.LoodBookPanel.SetActive(true);
                StartCoroutine(onButtonClick(bookID, unitID));
            }
        }
    }

    public IEnumerator onButtonClick(string bookid, string unitID)
    {
        AssetbundleManager.LoadWordBundle();
        yield return new WaitForSeconds(0.5f);
        AssetbundleManager.LoadBookBundle(Tools.ToLower(bookid + "P" + int.Parse(unitID).ToString("00")));
        yield return new WaitForSeconds(0.05f);
        Director.inType = Director.InType.Class;
        // Sets the class mode and creates a fresh class only after both bundle loads and waits,
        // then starts with an empty schedule.
        Data.CreateInteractiveClass(bookID,unitID);
        ExplainManage.Init("");
    }

    /// <summary>
    /// 显示单元的星级和分数
    /// </summary>
    public void SetSchedule()
    {
        // All stars are reset and the schedule image starts at full fill, which is what shows when
        // there is no class record.
        large.gameObject.SetActive(false);
        medium.gameObject.SetActive(false);
        small.gameObject.SetActive(false);
        scheduleImage.gameObject.SetActive(true);
        scheduleImage.fillAmount = 1f;
        if (interactiveClass != null)
        {
            if (interactiveClass.isEnd)
            {
                scheduleImage.gameObject.SetActive(false);
                // A finished class hides the fill and shows stars only when starMax is positive.
                if (interactiveClass.starMax > 0)
                {
                    float score = (float)interactiveClass.starCount / (float)interactiveClass.starMax;
                    SetScoreUI(score);
                }
            }
            else
            {
                // The fill shows what remains, e.g. schedulePer 0.3 leaves 0.7 filled.
                scheduleImage.fillAmount = 1f - interactiveClass.schedulePer;
            }
        }
    }



    /// <summary>
    /// 大中小星显示
    /// </summary>
    /// <param name="score"></param>
    private void SetScoreUI(float score)
    {
        // Only one of the three stars is shown; a ratio below 0.5 shows none.
        if (score >= 0.9f)
        {
            large.gameObject.SetActive(true);
        }
        else if (score >= 0.7f)
        {
            medium.gameObject.SetActive(true);
        }
        else if (score >= 0.5f)
        {
            small.gameObject.SetActive(true);
        }
    }


    #region 设置UI
    /// <summary>
    /// 在编辑器模式下点击“设置数据”，
    /// </summary>
    [ContextMenu("SetData")]
    public void SetUI()
    {
        // Editor-only setup. It hides Gray, renames Image to ScheduleImage and binds it, and then
        // creates missing large, medium and small copies from the assigned templates, keeping
        // their anchored position and size.
        transform.Find("Gray").gameObject.SetActive(false);
        scheduleImage = transform.Find("Image").GetComponent<Image>();
        transform.Find("Image").name = "ScheduleImage";

        if (transform.Find("large") == null)
        {
            Transform tra = Instantiate(large, transform);
            tra.name = "large";
            tra.GetComponent<RectTransform>().anchoredPosition = large.GetComponent<RectTransform>().anchoredPosition;
            tra.GetComponent<RectTransform>().sizeDelta = large.GetComponent<RectTransform>().sizeDelta;
        }


        if (transform.Find("medium") == null)
        {
            Transform tra = Instantiate(medium, transform);
            tra.name = "medium";
            tra.GetComponent<RectTransform>().anchoredPosition = medium.GetComponent<RectTransform>().anchoredPosition;
            tra.GetComponent<RectTransform>().sizeDelta = medium.GetComponent<RectTransform>().sizeDelta;
        }

        if (transform.Find("small") == null)
        {
            Transform tra = Instantiate(small, transform);
            tra.name = "small";
            tra.GetComponent<RectTransform>().anchoredPosition = small.GetComponent<RectTransform>().anchoredPosition;
            tra.GetComponent<RectTransform>().sizeDelta = small.GetComponent<RectTransform>().sizeDelta;
        }

    }
    #endregion

}
