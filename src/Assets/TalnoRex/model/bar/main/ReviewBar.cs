/*
 * Controls the review panel: SetData only shows it, while the buttons either open the settings
 * panel or ask MainManager to start a review session.
 */
using UnityEngine;

namespace TalnoRex
{
    public class ReviewBar : MonoBehaviour
    {
        public void SetData()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            // The state only falls back to Today, with MainManager reloading it, if it is still
            // Review when the panel closes.
            if (TKData.State == TKState.Review)
            {
                TKData.State = TKState.Today;
                MainManager.Get.LoadState();
            }
            gameObject.SetActive(false);
        }

        public void OpenSetting()
        {
            TKGameData.Get.Show();
        }

        public void StartStudy()
        {
            MainManager.Get.ReviewBegin();
        }
    }
}
