/*
 * Picks which main-menu page to open at startup from the login state and where the user came from,
 * and otherwise hides the menu and runs first-launch setup and login. It also runs the
 * confirmation prompts. Each button handler sets confirmMode and opens CoreEngine's shared confirm
 * dialog with onConfirmYesClicked as the yes callback. ConfirmSwitch then reads confirmMode to run
 * the matching action. The static Get accessor finds the scene's AppMain once and caches it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using static Constants;
namespace new_Engine
{
    public class AppMain : MonoBehaviour
    {

        /// <summary>
        /// Looks up the AppMain in the scene only while no instance is cached, then reuses it; it
        /// gives null while the scene holds none.
        /// </summary>
        public static AppMain Get
        {
            get
            {
                if(instance == null)
                {
                    instance = FindObjectOfType<AppMain>();
                }
                return instance;
            }
        }


        private static AppMain instance;
        public GameObject mainGroup; //主菜单容器
        public GameObject confirmDialog;
        public Text confirmText; //提示消息
        public GameObject confirmCancelButton;//提示框的取消按钮
        /// <summary>
        /// Selects what ConfirmSwitch runs: 1 logs out, 2 deletes local data and 3 restores
        /// tutorials. 0 runs nothing, so yes only closes the dialog.
        /// </summary>
        int confirmMode = 0; //确认窗口按模式显示提示消息
        /// <summary>
        /// When false, Start calls Tools.FAKE_Login instead of loading the stored login info.
        /// </summary>
        private bool isOnline = true;
        
        void Awake()
        {
        }

        void Start()
        {
            // The branches are tested in order, so a logged-in user returning from Book,
            // Dictionary or Class reaches that page before the imported-unit check is looked at.
            if (LoginTools.isLogin && Director.inType == Director.InType.Book) //登录成功后返回课程界面再打开的情况
            {
                mainGroup.SetActive(true);

                PageManager.Get.ChangePage(Constants.AppPage.Exer);

            }
            else if (LoginTools.isLogin && Director.inType == Director.InType.Dictionary) //词典界面
            {
                Director.inMe = false;
                mainGroup.SetActive(true);
                PageManager.Get.ChangePage(Constants.AppPage.Dictionary);

            }
            else if (LoginTools.isLogin && Director.inType == Director.InType.Class)    //英语之声界面
            {
                mainGroup.SetActive(true);
                PageManager.Get.ChangePage(Constants.AppPage.BookVideo);
            }
            else if (Data.currentUnit != -1)//自己导入进来的
            {
                Director.inGame = false;
                mainGroup.SetActive(true);
                // A badge course keeps the menu visible but does not switch to the Course page.
                if(Data.courseObj.courseid!="BADGE")
                    PageManager.Get.ChangePage(Constants.AppPage.Course);
            }
            else
            {

                // First entry: the menu stays hidden while tools initialise and the login step
                // runs.
                mainGroup.SetActive(false);
                Tools.Init();

                // A failure in StartGame is only logged, so the login step below still runs.
                try
                {
                    TalnoRex.GlobalRecordMark.Get.StartGame();
                }
                catch (Exception e)
                {

                    Tools.Error(e.ToString());
                }
                if (isOnline)
                {
                    LoginTools.Get.LoadPlayerLoginInfo();
                }
                else
                {
                    Tools.FAKE_Login();
                }
            }
        }
        void OnEnable()
        {
            // IsYun comes from the statically imported Constants. OverTime is skipped when it is
            // set or when GlobalDetection has no instance.
            if (!IsYun)
            {
                GlobalDetection.Get?.OverTime();
            }
        }


        // Update is called once per frame
        void Update()
        {

        }

        public void onConfirmYesClicked()
        {
            CoreEngine.Get.confirmDialog.SetActive(false);

            // Acts on the mode set by the last prompt; after onCourseExpired (mode 0) nothing more
            // happens.
            ConfirmSwitch();
        }

        public void onConfirmNoClicked()
        {
            CoreEngine.Get.confirmDialog.SetActive(false);
        }

        private void OpenConfirmDialog(string pMessage, bool cancelEnabled = true)
        {
            confirmText.text = pMessage;
            confirmCancelButton.SetActive(cancelEnabled);
            confirmDialog.SetActive(true);
        }

        public void onCourseExpired(DateTime pExpireDate)
        {
            confirmMode = 0;

            DateTime vActiveDate = new DateTime(2017, 1, 1);
            string vMsg = "The course is not activated. Please contact the school.";
            // Expiry dates on or before the fixed cutoff count as never activated. Later dates are
            // reported as expired, with the date shown.
            if (pExpireDate > vActiveDate)
            {
                vMsg = "The course has expired at " + pExpireDate.ToShortDateString() + "Please contact your school.";
            }
            // confirmMode is 0 here, and ConfirmSwitch has no case for it, so pressing yes only
            // closes the prompt.
            CoreEngine.Get.ConfirmDialog(
                vMsg, onConfirmYesClicked,
                delegate ()
                {
                    return;
                }, false);
        }

        public void onConfigButtonClicked()
        {

        }

        public void onExitAccountClicked()
        {
            confirmMode = 1;
            CoreEngine.Get.ConfirmDialog("Are you sure to log out?", onConfirmYesClicked, onConfirmNoClicked);
        }

        public void onDeleteAllDataClicked()
        {
            confirmMode = 2;
            CoreEngine.Get.ConfirmDialog("Are you sure to perform the operation? " +
                "Data may not be recovered. (Only used when the system fails.)", onConfirmYesClicked, onConfirmNoClicked);
        }

        public void onResetTutorialClicked()
        {
            confirmMode = 3;
            CoreEngine.Get.ConfirmDialog("Restore all tutorials?", onConfirmYesClicked, onConfirmNoClicked);
        }

        void ConfirmSwitch()
        {
            switch (confirmMode)
            {
                case 1: //退出账号：设置页的注销流程
                    PageManager.Get.settingPanel.GetComponent<SettingsPanel>().OnDeleteSchoolAccountButtonClicked();
                    break;
                case 2: //删除本地学习数据
                    Data.DeleteAllData();
                    break;
                case 3: //恢复教程：首次打开的提示重新显示
                    PlayerPrefs.DeleteKey("FirstOpen");
                    break;
            }
        }

        /// <summary>
        /// Turning the group off and on makes its active children run OnDisable and OnEnable again,
        /// which redoes whatever setup they perform there.
        /// </summary>
        public void ReFreshMain()
        {
            mainGroup.SetActive(false);
            mainGroup.SetActive(true);
           
        }
    }


}
