/*
 * Top bar for the game scenes, showing the title, mm:ss timer, gold count, pause menu and a row of
 * progress markers. Init connects the buttons to the GameModule found on the
 * Constants.objGameController object, so that object must exist first. InitSchedule clones a
 * hidden template into one marker per step, and SetSchedule then colours finished markers by score
 * and highlights the current one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

    public class GameTopBarCtrl : MonoBehaviour {

        #region Components

        public Text titleText;
        public Text timerText;
        public Text goldText;
        public Slider progressSlider;
        public Button pauseButton;
        public Button continueButton;
        public Button quitButton;
        public GameObject pauseMenu;
        public Button playExplainButton;

        public Transform schedulePrefab;
        #endregion
        public Sprite schduleType1;
        public Sprite schduleType2;
        public Sprite schduleType3;
        #region private fields

        public List<Transform> scheduleImages = new List<Transform>();
        public Sprite greenSprite;
        public Sprite yellowSprite;
        public Sprite redSprite;

        public AudioSource audioSource;

        #endregion

        
        private void OnEnable()
        {
            // Each time the bar is enabled, it refreshes the gold count silently and keeps the
            // marker template hidden.
            UpdateGold(Data.student._starCount.ToString(), false);
            schedulePrefab.gameObject.SetActive(false);
        }

        void Start () {}
    
        public void Init()
        {
            var pGameObject = GameObject.Find(Constants.objGameController);
            var gameModule = pGameObject.GetComponent<GameModule>();
            // pauseButton is optional here; the other three buttons must be assigned.
            pauseButton?.onClick.AddListener(gameModule.onPauseButtonClicked);
            continueButton.onClick.AddListener(gameModule.onContinueButtonClicked);
            quitButton.onClick.AddListener(gameModule.onQuitButtonClicked);
            playExplainButton.onClick.AddListener(gameModule.onPlayExplainButtonClicked);
        }

        void Update () {}

        public void SetTitle(string pText)
        {
            titleText.text = pText;
        }

        public void ShowPauseMenu(bool pShow)
        {
            pauseMenu.SetActive(pShow);
        }

        public void InitSchedule(int count)
        {
            schedulePrefab.gameObject.SetActive(false);
            // Clones are named "1" to count, placed beside the template and appended to
            // scheduleImages, so calling this again adds more markers rather than replacing them.
            for (int i = 0; i < count; i++)
            {
                var item = Instantiate(schedulePrefab,schedulePrefab.parent);
                item.name = (i+1).ToString();
                item.gameObject.SetActive(true);
            item.GetComponent<Image>().sprite = schduleType1;
                scheduleImages.Add(item);
            }
        }

        public void SetSchedule(int index, List<float> scoreList)
        {
            // Markers before index get schduleType3, or green at or above Constants.scoreHigh,
            // yellow at or above Constants.scoreLow, and red below that when a score exists. With
            // 4 markers and index 2, markers 0 and 1 are graded and marker 2 gets schduleType2. No
            // marker is highlighted when index equals the count, and nothing changes when index is
            // larger.
            if (index <= scheduleImages.Count)
            {
                for (int i = 0; i < index; i++)
                {
                    scheduleImages[i].GetComponent<Image>().sprite = schduleType3;
                    if(i< scoreList.Count)
                    {
                        if (scoreList[i] >= Constants.scoreHigh)
                        {
                            scheduleImages[i].GetComponent<Image>().sprite = greenSprite;
                        }
                        else if (scoreList[i] >= Constants.scoreLow)
                        {
                            scheduleImages[i].GetComponent<Image>().sprite = yellowSprite;
                        }
                        else
                            scheduleImages[i].GetComponent<Image>().sprite = redSprite;
                    }

                }

                if (index != scheduleImages.Count)
                    scheduleImages[index].GetComponent<Image>().sprite = schduleType2;
            }
        }

        public void SetStarCountText(int count)
        {
        }

        public void UpdateGold(string value,bool isplay = false)
        {
            // The sound plays only when isplay is true; the text is always replaced.
            if (isplay)
            {
                audioSource.Play();
            }
            goldText.text = value;
        }

    }
