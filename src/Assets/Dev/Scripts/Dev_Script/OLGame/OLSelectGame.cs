/*
 * Shows a two-choice selection round and reports the student's pick. SetData places the right and
 * cover words into the OLSelectItem slots given by their ids, with icons given by their iconIds.
 * OnSelect sends the index of the first toggled slot through RPCTool. BoutOver locks input and
 * shows the right or wrong mark on the chosen slot.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TalnoRex
{
    public class OLSelectGame : MonoBehaviour
    {

        public static OLSelectGame Get;

        public List<OLSelectItem> Selects;
        public List<Sprite> Icons;
        public GameObject NoClik;

        List<Sprite> UseIcon = new List<Sprite>();

        private void Awake()
        {
            Get = this;
        }

        public void SetData(OLSelectGameData data)
        {
            SetData(data.RightWord, data.RightWord.id,data.RightWord.iconId);
            SetData(data.CoverWord, data.CoverWord.id,data.CoverWord.iconId);
            NoClik.SetActive(false);
        }

        private void SetData(OLSelectGameData.GameItem data,int index,int icon)
        {
            // Both index and icon index the lists directly and must be in range. Equal ids put
            // both words in one slot, with the cover word written last.
            Selects[index].SetData(data, Icons[icon]);
        }

        public void OnSelect()
        {
            foreach(OLSelectItem se in Selects)
            {
                if(se.GetSelect() != null)
                {
                    RPCTool.Get.SendSelectResult(Selects.IndexOf(se));
                    break;
                }
            }
        }

        public void BoutOver()
        {
            NoClik.SetActive(true);
            foreach (OLSelectItem se in Selects)
            {
                se.ShowResult();
            }
        }
    }
}
