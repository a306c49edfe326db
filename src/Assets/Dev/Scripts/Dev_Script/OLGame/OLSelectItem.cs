/*
 * One answer slot in the selection round. The first SetData finds its child images, result marks
 * and toggle by child position. It keeps the word item it shows and returns that item only while
 * its toggle is on. It shows a right or wrong mark from the item's right flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalnoRex
{
    public class OLSelectItem : MonoBehaviour
    {
        Image Select;
        Image Icon;
        Image Number;

        GameObject Right;
        GameObject Wrong;

        OLSelectGameData.GameItem Data;

        Toggle IsOn;

        bool Init = true;

        private void InitData()
        {
            // Fixed child order: 0 is the selection image; 1 holds the icon as its child 0; 2 is
            // the number image, whose children 1 and 2 are the right and wrong marks; 3 is the
            // toggle.
            Select = transform.GetChild(0).GetComponent<Image>();
            Icon = transform.GetChild(1).GetChild(0).GetComponent<Image>();
            Number = transform.GetChild(2).GetComponent<Image>();
            Right = Number.transform.GetChild(1).gameObject;
            Wrong = Number.transform.GetChild(2).gameObject;
            IsOn = transform.GetChild(3).GetComponent<Toggle>();
            Init = false;
        }

        public void SetData(OLSelectGameData.GameItem data, Sprite select)
        {
            if (Init)
            {
                InitData();
            }
            Data = data;
            OnRight(false);
            OnWrong(false);
            IsOn.isOn = false;
            Icon.sprite = Tools.LoadOLWordIcon(data.word);
            Number.sprite = select;
            // The tint comes from the pixel at the centre of the number sprite's texture, (64, 32)
            // for a 128x64 texture, and GetPixel needs that texture to be readable.
            Select.color = select.texture.GetPixel(select.texture.width/2, select.texture.height/2);
        }

        public void OnRight(bool active = true)
        {
            Right.SetActive(active);
        }

        public void OnWrong(bool active = true)
        {
            Wrong.SetActive(active);
        }

        public OLSelectGameData.GameItem GetSelect()
        {
            if(IsOn.isOn)
            {
                return Data;
            }
            return null;
        }

        public void ShowResult()
        {
            // Unpicked slots keep both marks hidden, as SetData left them.
            if (IsOn.isOn)
            {
                OnRight(Data.right);
                OnWrong(!Data.right);
            }
        }
    }
}
