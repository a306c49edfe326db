/*
 * Lets the user pick a daily count of personal-task units from a snapping scroll list and
 * highlights the centred label. Counts map to scroll indices as index = 10 - count in both
 * directions. The chosen count reaches TKData only through SaveData.
 */
using UnityEngine;
using UnityEngine.UI;
namespace TalnoRex
{
    public class TKSetTask : MonoBehaviour
    {
        public GreatScrollPanel _Scroll;
        private Text _NowLaber;
        
        //个人任务每天单元数量

        public Color _UnSelect;
        public Color _Select;
        public int NowIndex = 0;
        // Start is called before the first frame update
        void Start()
        {
            ChangeSelect(_Scroll.CenterIndex);
            _Scroll.OnItemCenter.AddListener(ChangeSelect);
        }

        /// <summary>
        /// 个人设置中打开的设置数量
        /// </summary>
        /// <param name="num"></param>
        public void SetData(int num)
        {
            // Counts are stored reversed against scroll position: num 3 snaps to index 7, and
            // SaveData turns index 7 back into 3.
            NowIndex = 10 - num;
            gameObject.SetActive(true);
            Debug.Log("目前是："+num);
            _Scroll.SnapItem(NowIndex);
        }
        /// <summary>
        /// 滑动时更改样式
        /// </summary>
        /// <param name="index"></param>
        private void ChangeSelect(int index)
        {
            // The previous label is reset before the new centred one is coloured; it is null only
            // on the first call from Start.
            if (_NowLaber != null)
            {
                _NowLaber.color = _UnSelect;
            }
            _NowLaber = _Scroll.Content.GetChild(index).GetComponent<Text>();
            _NowLaber.color = _Select;
            // NowIndex follows the scroll's CenterIndex, which SaveData converts back into a
            // count.
            NowIndex = _Scroll.CenterIndex;
        }

        /// <summary>
        /// 保存设置的个人任务数量
        /// </summary>
        public void SaveData()
        {
            TKData.Instance.SelfTaskNumber = (10 - NowIndex);
            gameObject.SetActive(false);
        }
        /// <summary>
        /// 关闭通知
        /// </summary>
        public void Close()
        {
            // Closes without writing, so the count in TKData stays as it was.
            gameObject.SetActive(false);
        }
    }
}
