/*
 * Controls one book or dictionary tile, identified by its GameObject name. On each enable it marks
 * the current book, loads the book's word data and the student's record, and then picks the tile's
 * overlay. The overlay is a lock when the card check fails, a download button when the bundle file
 * is absent, and an update button when the local and server versions differ. Otherwise it shows
 * the learning progress. Progress is the share of words, sentences and dialogue lines that have a
 * recorded score; once progress reaches 100, the average score sets the star count. The overlay
 * buttons hand downloads to the shared DownloadImage panel, which re-enables this tile when the
 * download finishes.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using new_Engine;

public class ExerPanelBookCtrl : MonoBehaviour
{

    public List<Image> stars = new List<Image>();
    public List<Sprite> starType1s = new List<Sprite>();
    public List<Sprite> starType2s = new List<Sprite>();
    public GameObject label;
    public GameObject grayImage;
    public GameObject starsBG;
    public Text textSchedule;
    public Image imageSchedule;

    public BookWordData bookWordData;
    public StudentData.BookObj bookObj; // 书的原有数据
    public StudentData.DictionaryObj dictionaryObj;

    public Director.InType InType = Director.InType.Book;

    public List<string> dialogueSentenceIDs;

    private Transform downImage;
    private string bookName;
    internal GameObject bgImage;
    internal Button downLoadButton;
    internal Button deleteButton;
    internal Button updateButton;
    internal Button clock;

    [HideInInspector]
    public Transform text;
    public Sprite sprite;
    private VersionDataObj bookSersion;

    /// <summary>
    /// isAB is true when the bundle file is on disk. ExerPanel reads it in delete mode to choose
    /// between a delete button and a cover.
    /// </summary>
    internal bool isAB;   // 是否下载本地(默认无)

    // Start is called before the first frame update
    void Start()
    {

    }

    private void OnEnable()
    {
        if (InType == Director.InType.Book)
        {
            if (Data.BookID == this.transform.name)
            {
                label.gameObject.SetActive(true);
            }
            else
            {
                label.gameObject.SetActive(false);
            }
        }

        // LoadData must run before InitDownLoad, because SetSchedule reads bookWordData, bookObj
        // and dictionaryObj.
        LoadData();
        InitDownLoad();
    }

    private void InitDownLoad()
    {
        // The overlay prefab is created once per tile and reused on later enables, so its
        // listeners are added only once.
        if (downImage == null)
        {
            downImage = Instantiate(Resources.Load<Transform>(Constants.pathPrefabRes + "DownLoadImage"), this.transform);
            downImage.SetAsLastSibling();
            InitDownLoadImage(downImage);
        }

        // The default is true, so when Constants.IsYun is set, every tile counts as owned and the
        // lock is never shown.
        bool isHasCard = true;
        if (!Constants.IsYun)
        {
            if (InType == Director.InType.Book)
            {
                if (transform.name.Contains("TKA"))
                {
                    // For TKA tiles only the fourth character of the name is checked; for example,
                    // "TKA11" passes "1".
                    isHasCard = TKCardManager.Instance.HasCard("TK English Advance", transform.name[3].ToString());
                }
                else if (transform.name.Contains("TKP"))
                {
                    isHasCard = TKCardManager.Instance.HasCard("TK Phonics", transform.name);
                }
                else
                {
                    isHasCard = TKCardManager.Instance.HasCard("TK English", transform.name);
                }
            }
            else if (InType == Director.InType.Dictionary)
            {
                // Dictionary tiles are checked by the first character of their name.
                isHasCard = TKCardManager.Instance.HasCard("TK Dictionary", transform.name[0].ToString());
            }
        }

        if (isHasCard)
        {
            clock.gameObject.SetActive(false);

            // For the name "TKA11", this gives "SCHOOL_TKA11_0" passed through Tools.ToLower. The
            // file looked for is that name plus ".ab" under Constants.SavePath.
            bookName = Tools.ToLower("SCHOOL_" + transform.name + "_0");

            FileInfo t = new FileInfo(Constants.SavePath + "/" + bookName + ".ab");

            bookSersion = Data.FindVersion(bookName);

            if (!t.Exists)
            {
                starsBG.SetActive(false);
                grayImage.SetActive(false);
                bgImage.SetActive(true);
                downLoadButton.gameObject.SetActive(true);
                deleteButton.gameObject.SetActive(false);
                updateButton.gameObject.SetActive(false);

                isAB = false;
            }
            else
            {
                isAB = true;

                VersionDataObj serverVersion = Data.FindServerVersion(bookName);
                // The update button appears only when a server version is known and differs from
                // the local one. A book with no server entry is treated as up to date.
                if (serverVersion != null && bookSersion.version != serverVersion.version)
                {
                    starsBG.SetActive(false);
                    grayImage.SetActive(false);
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

                    SetSchedule();
                }
            }
        }
        else
        {
            bgImage.SetActive(true);
            updateButton.gameObject.SetActive(false);
            downLoadButton.gameObject.SetActive(false);
            deleteButton.gameObject.SetActive(false);
            clock.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Looks up the overlay's parts by child name, hides them, and wires the three action buttons.
    /// It is called only when the overlay is first created.
    /// </summary>
    private void InitDownLoadImage(Transform pTra)
    {
        bgImage = pTra.Find("BGImage").gameObject;
        downLoadButton = pTra.Find("DownLoadButton").GetComponent<Button>();
        deleteButton = pTra.Find("DeleteButton").GetComponent<Button>();
        updateButton = pTra.Find("UpdateButton").GetComponent<Button>();
        clock = pTra.Find("ClockButton").GetComponent<Button>();

        bgImage.SetActive(false);
        downLoadButton.gameObject.SetActive(false);
        deleteButton.gameObject.SetActive(false);
        updateButton.gameObject.SetActive(false);

        downLoadButton.onClick.AddListener(() =>
        {
            // The shared isDownload flag allows only one download at a time across all tiles.
            if (!PageManager.Get.DownloadImage.isDownload)
            {
                // 加载下载界面
                PageManager.Get.DownloadImage.Init(this.gameObject);
                PageManager.Get.DownloadImage.gameObject.SetActive(true);
                StartCoroutine(PageManager.Get.DownloadImage.DownLoadAssetsWithDependencies2Local(Constants.DownloadURL, Tools.ToLower(bookName) + ".ab", Constants.SavePath,
                () =>
                {
                    // The server version is saved as the local version before Over re-enables this
                    // tile, so the refresh finds matching versions and shows progress instead of
                    // the update button.
                    bookSersion.version = Data.FindServerVersion(bookName).version;
                    Data.SaveVersionData();

                    PageManager.Get.DownloadImage.Over();

                    isAB = true;
                }));
            }
        });

        deleteButton.onClick.AddListener(() =>
        {
            FileInfo t = new FileInfo(Constants.SavePath + "/" + Tools.ToLower(bookName) + ".ab");
            // 存在就删除
            if (t.Exists)
            {
                t.Delete();
            }

            // Toggling the tile reruns OnEnable, which finds the file missing and shows the
            // download button again.
            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);

            isAB = false;
        });

        updateButton.onClick.AddListener(() =>
        {
            if (!PageManager.Get.DownloadImage.isDownload)
            {
                // 加载下载界面
                PageManager.Get.DownloadImage.Init(this.gameObject);
                PageManager.Get.DownloadImage.gameObject.SetActive(true);
                StartCoroutine(PageManager.Get.DownloadImage.DownLoadAssetsWithDependencies2Local(Constants.DownloadURL, Tools.ToLower(bookName) + ".ab", Constants.SavePath,
                () =>
                {
                    bookSersion.version = Data.FindServerVersion(bookName).version;
                    Data.SaveVersionData();

                    PageManager.Get.DownloadImage.Over();

                    isAB = true;

                    // After an update, a bundle name held by AssetbundleManager that matches this
                    // book is cleared.
                    if (AssetbundleManager.BookName != null && AssetbundleManager.BookName != "" && Tools.ToLower(AssetbundleManager.BookName).Equals(bookName))
                    {
                        AssetbundleManager.BookName = "";
                    }
                }));
            }
        });
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Progress at or below 0 hides both overlays, and progress at or above 100 shows the stars.
    /// Anything in between shows the grey overlay with a truncated percent and a fill. For example,
    /// 62.5 shows "62%" with a fill of 0.625.
    /// </summary>
    private void SetSchedule()
    {
        starsBG.SetActive(false);
        grayImage.SetActive(false);

        float pro = CalculateSchedule();
        if (pro <= 0)
        {
            starsBG.SetActive(false);
            if (InType == Director.InType.Book)
            { 
                grayImage.SetActive(false);
            }

            return;
        }
        else if (pro >= 100)
        {
            grayImage.SetActive(false);

            starsBG.SetActive(true);
            SetStars(CalculateScore());
        }
        else
        {
            grayImage.SetActive(true);
            for (int i = 0; i < grayImage.transform.childCount; i++)
            {
                grayImage.transform.GetChild(i).gameObject.SetActive(true);
            }
            starsBG.SetActive(false);

            if (InType == Director.InType.Book)
            {
                textSchedule.text = ((int)pro).ToString() + "%";
            }
            imageSchedule.fillAmount = pro / 100;
        }
    }

    private void LoadData()
    {
        bookWordData = Data.GetBookData("SCHOOL_" + transform.name + "_0");

        switch (InType)
        {
            case Director.InType.Book:
                // Only the record that matches InType is loaded; the other one keeps its previous
                // value.
                bookObj = Data.student.Book(transform.name);
                break;
            case Director.InType.Dictionary:
                dictionaryObj = Data.student.Dictionary(transform.name);
                break;
        }
    }

    /// <summary>
    /// The total counts words, sentences and dialogue lines, and level counts the items that have a
    /// non-null score. Each dialogue id is split into an eight-character prefix and a starting
    /// number, and one sentence id is made per line with a two-digit counter. For example, prefix P
    /// with number 05 and three lines gives P05, P06 and P07.
    /// </summary>
    private float CalculateSchedule()
    {
        float wordCount = bookWordData.book.words.Count + bookWordData.book.sentences.Count;

        dialogueSentenceIDs = new List<string>();
        if (bookWordData.book.dialogueids != null && bookWordData.book.dialogueids.Count != 0)
        {
            foreach (var item in bookWordData.book.dialogueids)
            {
                if (transform.name == "TKA11")
                {
                    Debug.Log(item);
                }
                string head = item.Substring(0, 8);
                int offset = int.Parse(item.Substring(8));

                int lineLength = Data.FindDialogue(item).lines.Count;
                wordCount += lineLength;

                for (int i = 0; i < lineLength; i++)
                {
                    dialogueSentenceIDs.Add(head + offset.ToString("00"));
                    offset++;
                }
            }
        }


        float level = 0;

        switch (InType)
        {
            case Director.InType.Book:
                // Without a student record, progress is 0 and no per-item check is done.
                if (bookObj == null)
                {
                    return 0;
                }

                foreach (var item in bookWordData.book.words)
                {
                    if (bookObj.WordScore(item) != null)
                        level = level + 1;
                }

                foreach (var item in bookWordData.book.sentences)
                {
                    if (bookObj.SentenceScore(item) != null)
                        level = level + 1;
                }

                if (dialogueSentenceIDs.Count != 0)
                {
                    foreach (var item in dialogueSentenceIDs)
                    {
                        if (bookObj.SentenceScore(item) != null)
                            level = level + 1;
                    }
                }
                break;
            case Director.InType.Dictionary:
                if (dictionaryObj == null)
                {
                    return 0;
                }

                // The dictionary case counts only word scores, but divides by the same total used
                // for books.
                foreach (var item in bookWordData.book.words)
                {
                    if (dictionaryObj.WordScore(item) != null)
                        level = level + 1;
                }
                break;
        }

        // For example, 30 scored items out of 48 gives 62.5.
        return (level / wordCount) * 100;
    }

    /// <summary>
    /// Sums every score in the student's record and divides by the same item total, so unscored
    /// items count as zero. For example, scores summing to 4080 over 48 items average 85, which
    /// gives two stars.
    /// </summary>
    private float CalculateScore()
    {
        int wordCount = bookWordData.book.words.Count + bookWordData.book.sentences.Count;
        if (bookWordData.book.dialogueids != null && bookWordData.book.dialogueids.Count != 0)
        {
            foreach (var item in bookWordData.book.dialogueids)
            {
                wordCount += Data.FindDialogue(item).lines.Count;
            }
        }

        float allscore = 0;

        switch (InType)
        {
            case Director.InType.Book:
                foreach (var item in bookObj.words)
                {
                    allscore += item.score;
                }
                foreach (var item in bookObj.sentences)
                {
                    allscore += item.score;
                }
                break;
            case Director.InType.Dictionary:
                foreach (var item in dictionaryObj.words)
                {
                    allscore += item.score;
                }
                break;
        }

        return (allscore / wordCount);
    }

    /// <summary>
    /// Score bands: from 1 to 40 gives one star, above 40 up to 85 gives two, and above 85 gives
    /// three. Anything below 1 gives none, so 85 gives two stars while 85.5 gives three.
    /// </summary>
    private void SetStars(float _score)
    {
        GameObject gray = transform.Find("GrayStarsImage/Image")?.gameObject;

        if (gray != null)
        {
            gray.SetActive(true);
        }
        if (_score >= 1 && _score <= 40) 
        {
            ShowStars(1);
            return;
        }
        else if (_score > 40 && _score <= 85)
        {
            ShowStars(2);
            return;
        }
        else if (_score > 85)
        {
            ShowStars(3);
            return;
        }
        else
        {
            ShowStars(0);
            return;
        }
    }

    /// <summary>
    /// Every star is first reset to its starType2s sprite, and then the first count stars get their
    /// starType1s sprite. Both sprite lists are indexed in step with stars, so each must be at
    /// least as long as it.
    /// </summary>
    private void ShowStars(int count)
    {
        if (InType == Director.InType.Book)
        {
            grayImage.SetActive(false);
        }

        for (int j = 0; j < stars.Count; j++)
        {
            stars[j].sprite = starType2s[j];
        }
        for (int i = 0; i < stars.Count; i++)
        {
            if (i < count)
            {
                stars[i].sprite = starType1s[i];
            }
            else
            {
                stars[i].sprite = starType2s[i];
            }
        }
    }

    /// <summary>
    /// Run from the component's context menu in the Inspector, this turns off the Image on the
    /// GrayStarsImage child.
    /// </summary>
    [ContextMenu("SetData")]
    void SetData()
    {
        transform.Find("GrayStarsImage").GetComponent<Image>().enabled = false;

    }
}
