/*
 * Small behaviours attached to buttons, toggles and texts. Selection rules keep a minimum number
 * of game toggles on, and setting toggles are forwarded to TkSettingManager. A toast-like label
 * hides itself after a countdown, and a button's label greys out when the button is not
 * interactable. The selection checks count Toggle components on sibling objects. When a change
 * would break the minimum, they show an ADHint message and turn the toggle back on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalnoRex
{
    public class BtnsEasyFunc : MonoBehaviour
    {
        public bool ToggleInit;
        public bool Changetext;

        /// <summary>
        /// Set just before a toggle is forced back on. Toggle.isOn raises onValueChanged when the
        /// value changes, so the next call to the matching check returns early here without
        /// reporting the change.
        /// </summary>
        private bool wordSelect = false;
        private bool senSelect = false;

        /// <summary>
        /// Seconds left before an auto-closing object hides; UpdateShow resets it to 4.
        /// </summary>
        private float Showtime = 4;
        public bool IsAutoClose;

        private void OnEnable()
        {
            if (ToggleInit)
            {
                this.GetComponent<Toggle>().isOn = true;
            }
        }
        /// <summary>
        /// Inverted: passing true hides the object.
        /// </summary>
        public void SetActive(bool ison)
        {
            this.gameObject.SetActive(!ison);
        }

        public void SetSelect(bool ison)
        {
            
            if (ison)
            {
                transform.localScale = Vector3.one * 1.2f;
            }
            else
            {
                transform.localScale = Vector3.one;
            }
        }
        /// <summary>
        /// 判断是否可以点击，不能点击则显示提示；
        /// </summary>
        public void SetWordJude() {

            if (wordSelect)
            {
                wordSelect = false;
                return;
            }

            Toggle tmpTog = transform.GetComponent<Toggle>();
            if (!tmpTog.isOn)
            {
                // Runs only when the toggle was just turned off, so this counts the siblings still
                // on. Starting from 3, each toggle that is on decrements num; with 2 still on, num
                // ends at 1 and the change is refused. Every sibling must carry a Toggle.
                int num = 3;
                for (int i = 0; i < transform.parent.childCount; i++)
                {
                    if (transform.parent.GetChild(i).GetComponent<Toggle>().isOn)
                    {
                        num--;
                        if (num <= 0)
                        {
                            break;
                        }
                    }
                }

                
                if (num > 0)
                {
                    ADHint.Get.SetHint("至少选择三个游戏",true,()=> { ADHint.Get.CloseHint(); } ,"确定");
                    wordSelect = true;
                    tmpTog.isOn = true;
                    return;
                }


            }
            // Only accepted changes reach TKGameData, identified by this object's name.
            TKGameData.Get.OnSelectChange(tmpTog.isOn, this.transform.name);
        }
        public void SetsenJude()
        {
            if (senSelect)
            {
                senSelect = false;
                return;
            }

            Toggle tmpTog = transform.GetComponent<Toggle>();
            if (!tmpTog.isOn)
            {
                // Same check with a minimum of one, so turning off the last toggle that is on is
                // refused.
                int num = 1;
                for (int i = 0; i < transform.parent.childCount; i++)
                {
                    if (transform.parent.GetChild(i).GetComponent<Toggle>().isOn)
                    {
                        num--;
                        if (num <= 0)
                        {
                            break;
                        }
                    }
                }

                if (num > 0)
                {
                    ADHint.Get.SetHint("至少选择一个游戏", true, () => { ADHint.Get.CloseHint(); }, "确定");
                    senSelect = true;
                    tmpTog.isOn = true;
                    return;
                }


            }
            TKGameData.Get.OnSelectChange(tmpTog.isOn, this.transform.name);
        }

        public void ChangeEye(bool ison)
        {
            if (ison)
            {
                TkSettingManager.Get.ChangeEye(this.transform.name);
            }
        }
        public void ChangeSpeak(bool ison)
        {
            if (ison)
            {
                TkSettingManager.Get.ChangeSpeak(this.transform.name);
            }
        }
        /// <summary>
        /// The preview and exercise toggles form a pair: ChangePrepare looks at the sibling at
        /// index 3 and ChangeExer at index 2. Turning one off is accepted only while the other is
        /// on. The value reaches TkSettingManager as "True" or "False".
        /// </summary>
        public void ChangePrepare(bool ison)
        {
            if (ison)
            {
                TkSettingManager.Get.ChangePrepare(ison.ToString());
            }
            else if (transform.parent.GetChild(3).GetComponent<Toggle>().isOn)
            {
                TkSettingManager.Get.ChangePrepare(ison.ToString());
            }
            else
            {
                // When the change is refused, the toggle is set back on only after the user
                // confirms the hint.
                ADHint.Get.SetHint("预习和练习模式至少选择一个！", true, () => { ADHint.Get.CloseHint();
                    GetComponent<Toggle>().isOn = true;
                }, "确定");
            }
        }
        public void ChangeExer(bool ison)
        {
            if(ison)
            {
                TkSettingManager.Get.ChangeExer(ison.ToString());
            }
            else if (transform.parent.GetChild(2).GetComponent<Toggle>().isOn)
            {
                TkSettingManager.Get.ChangeExer(ison.ToString());
            }
            else
            {
                ADHint.Get.SetHint("预习和练习模式至少选择一个！", true, () => { ADHint.Get.CloseHint();
                    GetComponent<Toggle>().isOn = true;
                }, "确定");
            }
        }
        public void ChangeMusic(bool ison)
        {
            TkSettingManager.Get.ChangeMusic(ison.ToString());
        }

        private void Update()
        {
            if (IsAutoClose)
            {
                // Counts down only when IsAutoClose is set. CloseShow zeroes the timer, so the
                // next frame hides the object.
                Showtime -= Time.deltaTime;
                if (Showtime <= 0)
                {
                    this.gameObject.SetActive(false);
                }
            }
            if (Changetext)
            {
                // The first child must hold a Text; it is greyed at half alpha whenever the button
                // is not interactable.
                if (!GetComponent<Button>().interactable)
                {
                    transform.GetChild(0).GetComponent<Text>().color =new Color(0.5f,0.5f,0.5f,0.5f);
                }
                else
                {
                    transform.GetChild(0).GetComponent<Text>().color = Color.white;
                }
            }
        }

        public void UpdateShow(string str)
        {
            Showtime = 4;
            GetComponentInChildren<Text>().text = str;
            this.gameObject.SetActive(true);
        }

        public void CloseShow()
        {
            Showtime = 0;
        }

        public void SelectShow(bool ison)
        {
            if (ison)
            {
                GetComponent<Text>().color = Color.green;
            }
            else
            {
                GetComponent<Text>().color = Color.white;
            }
        }
    }
}
