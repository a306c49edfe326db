/*
 * Drives one book button on the video page. Each time it is enabled it hides its progress UI, asks
 * WebData for the book's interactive classes, and turns on the Label child if this book is
 * BookVideoManager's current book. When the request succeeds, CalClassSchedule totals the finished
 * classes and stars. SetSchedule then shows either a percentage fill for an unfinished book or a
 * 0–3 diamond rating for a finished one. Clicking the book copies bookid and the fetched data into
 * BookVideoManager's static state, where the unit panel reads it, and then opens that panel.
 */
using static InteractiveClassData;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class BookVideoBookCtrl : MonoBehaviour {

	public Text scheduleText;
	public Image scheduleImage;
	public List<GameObject> diamondList = new List<GameObject>();
	/// <summary>
	/// Set only by a successful GetInteractiveClassesData callback and null until then;
	/// OnButtonClicked hands over whatever it holds at click time.
	/// </summary>
	InteractiveClassWebData interactiveClassWebData;

	public BookVideoSelectUnitPanel unitPanel;
	[SerializeField]
	private string bookid;

	[HideInInspector] public Transform image;
	[HideInInspector] public Transform diamondParent1;
	[HideInInspector] public Transform diamondParent2;
	[HideInInspector] public Transform diamondParent3;
	[HideInInspector] public Transform diamond;
	[HideInInspector] public Transform text;

	//被启用后:隐藏UI,获取课堂列表,初始化UI
	void OnEnable()
	{
		HideUI();
		// The request runs as a coroutine, so Init runs before the data arrives and the progress
		// UI is filled in later from the callback.
		GetInteractiveClassesData();
		Init();
	}

	void Start()
	{
		GetComponent<Button>().onClick.AddListener(OnButtonClicked);
		
	}
	void Update()
	{

	}

	/// <summary>
	/// 书籍被点击
	/// </summary>
	public void OnButtonClicked()
	{
		// Assigning a different book clears BookVideoManager.UnitID, so a unit chosen in another
		// book is dropped.
		BookVideoManager.BookID = bookid;
		BookVideoManager._interactiveClassData = interactiveClassWebData;
		unitPanel.ShowUnits(bookid);
	}

	/// <summary>
	/// 隐藏完成情况的UI
	/// </summary>
	public void HideUI()
	{
		transform.Find("GrayStarsImage/Image").gameObject.SetActive(false);
		SetScheduleText(false, 0f);
	}

	/// <summary>
	/// 获取课堂数据
	/// </summary>
	public void GetInteractiveClassesData()
	{
		StartCoroutine(WebData.GetInteractiveClasses(bookid, (bool b, InteractiveClassWebData data) =>
		{
			// On failure the old data stays and the UI stays as HideUI left it.
			if (b)
			{
				interactiveClassWebData = data;
				CalClassSchedule();
			}
		}));
	}

	/// <summary>
	/// 初始化
	/// </summary>
	public void Init()
	{
		if (BookVideoManager.BookID == bookid)
		{
			transform.Find("Label").gameObject.SetActive(true);
		}
		else
		{
			transform.Find("Label").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 计算进度,将数据传给UI显示
	/// </summary>
	public void CalClassSchedule()
	{
		if (interactiveClassWebData.classes == null || interactiveClassWebData.classes.Count <= 0)
		{
			// A missing or empty class list hides the progress text and shows the gray overlay.
			SetSchedule(false, false, 0, 0);
			return;
		}
		bool isF = true;
		float schedule = 0.0f;
		int finishCount = 0;
		int starCount = 0;
		int starMaxCount = 0;
		float score = 0.0f;
		foreach (InteractiveClass item in interactiveClassWebData.classes)
		{
			if (!item.isEnd)
				isF = false;
			else
				finishCount++;
			starCount += item.starCount;
			starMaxCount += item.starMax;
		}
		// A book is finished only when every listed class has isEnd set and at least 20 are
		// finished; schedule is finishCount over 20, e.g. 5 finished gives 0.25.
		if (finishCount < 20)
		{
			isF = false;
		}
		schedule = (float)finishCount / 20.0f;
		// Score is the star ratio, e.g. 14 of 20 stars gives 0.7; a zero star maximum gives 0
		// rather than dividing by zero.
		if (starMaxCount <= 0)
			score = 0;
		else
			score = (float)starCount / (float)starMaxCount;
		SetSchedule(isF, true, schedule, score);
	}

	/// <summary>
	/// 将数据传给UI并显示
	/// </summary>
	/// <param name="isFinish">是否完成</param>
	/// <param name="isHave">是否存在</param>
	/// <param name="schedule">进度</param>
	/// <param name="score">分数</param>
	void SetSchedule(bool isFinish, bool isHave, float schedule, float score)
	{
		// Only one overlay is active: the stars overlay when finished, the gray progress overlay
		// otherwise.
		transform.Find("GrayStarsImage").gameObject.SetActive(isFinish);
		transform.Find("GrayImage").gameObject.SetActive(!isFinish);

		if (!isFinish)
		{
			SetScheduleText(isHave, schedule);
		}
		else
		{
			SetStarsCount(score);
		}
	}

	/// <summary>
	/// 显示进度
	/// </summary>
	/// <param name="isShow"></param>
	/// <param name="schedule"></param>
	private void SetScheduleText(bool isShow, float schedule)
	{
		if (isShow)
		{
			string s;
			// The value is formatted with no decimals first, so a progress that rounds to 0 hides
			// the progress children rather than showing 0%.
			scheduleText.text = s = (schedule * 100).ToString("0");
			if (int.Parse(s) > 0)
			{
				for (int i = 0; i < transform.Find("GrayImage").childCount; i++)
				{
					transform.Find("GrayImage").GetChild(i).gameObject.SetActive(true);
				}
				scheduleImage.fillAmount = schedule;
				scheduleText.text = (schedule * 100).ToString("0") + "%";
				return;
			}
		}
		for (int i = 0; i < transform.Find("GrayImage").childCount; i++)
		{
			transform.Find("GrayImage").GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 显示星级
	/// </summary>
	/// <param name="score"></param>
	private void SetStarsCount(float score)
	{
		transform.Find("GrayStarsImage/Image").gameObject.SetActive(true);
		// Ratio thresholds: 0.9 or more shows 3 diamonds, 0.7 shows 2, 0.5 shows 1, lower shows
		// none.
		if (score >= 0.9f)
		{
			ShowStars(3);
		}
		else if (score >= 0.7f)
		{
			ShowStars(2);
		}
		else if (score >= 0.5f)
		{
			ShowStars(1);
		}
		else
		{
			ShowStars(0);
		}
	}

	/// <summary>
	/// 显示星级
	/// </summary>
	/// <param name="count">显示几颗星</param>
	private void ShowStars(int count)
	{
		Debug.Log("课本：" + bookid);
		foreach (GameObject item in diamondList)
		{
			item.transform.Find("Image").gameObject.SetActive(false);
		}

		for (int i = 0; i < count; i++)
		{
			diamondList[i].transform.Find("Image").gameObject.SetActive(true);
		}
	}


	/// <summary>
	/// 可以隐藏Gray，这样方便拷贝UI
	/// </summary>
	[ContextMenu("SetData")]
	void SetData()
	{
		transform.Find("GrayImage").GetComponent<Image>().enabled = false;
	}

}
