/*
 * An action-list step that raises the global VarPaused flag, shows AIChat.Get.checkButton, then
 * re-runs every defaultPauseTime until the flag turns false, so the list waits for whatever clears
 * it.
 */
using UnityEngine;
using FenraRa;
using AC;

namespace AC
{
    [System.Serializable]
    public class ActionPauseButton : Action
    {

        public ActionPauseButton()
        {
            this.isDisplayed = true;
            category = ActionCategory.Custom;
            title = "Pause Button";
            description = "Pauses actionlist until button pressed.";
        }

        override public float Run()
        {
            if (!isRunning)
            {
                // The flag is raised before the button is shown, so the first poll already sees it
                // as true.
                GlobalVariables.SetBooleanValue(AIChatVars.VarPaused, true);
                AIChat.Get.checkButton.SetActive(true);
                isRunning = true;

                return defaultPauseTime;
            }
            else
            {
                if (GlobalVariables.GetBooleanValue(AIChatVars.VarPaused)) //If pause, loop
                    return defaultPauseTime;
                else
                {
                    isRunning = false;
                    return 0f;
                }
            }
        }
    }

}
