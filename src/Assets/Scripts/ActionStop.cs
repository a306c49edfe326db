/*
 * An action-list step that copies its stop field into the global VarStop flag and re-runs every
 * defaultPauseTime while that flag is true, so stop = false lets it finish on the next call.
 */
using UnityEngine;
using FenraRa;
using AC;

namespace AC
{
    [System.Serializable]
    public class ActionStop : Action
    {
        public bool stop;

        public ActionStop()
        {
            this.isDisplayed = true;
            category = ActionCategory.Custom;
            title = "Stops flow";
            description = "Stops actionlist until stop is cancelled.";
        }

        override public float Run()
        {
            if (!isRunning)
            {
                GlobalVariables.SetBooleanValue(AIChatVars.VarStop, stop);
                isRunning = true;

                return defaultPauseTime;
            }
            else
            {
                // Polls VarStop, not VarPaused, so clearing the pause flag does not release this
                // step.
                if (GlobalVariables.GetBooleanValue(AIChatVars.VarStop)) //If stop, loop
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
