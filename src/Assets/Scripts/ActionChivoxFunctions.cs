/*
 * An action-list step that, on its first run, calls one method on AIChat.Get chosen by
 * functionName, then keeps running while the global boolean AIChatVars.VarPaused is true and ends
 * once it is false. The first Run call dispatches and returns defaultPauseTime; each later call
 * only polls the flag.
 */
using UnityEngine;
using FenraRa;
using AC;

namespace AC
{
    [System.Serializable]
    public class ActionChivoxFunctions : Action
    {
        /// <summary>
        /// A value with no case in the switch calls nothing, but the step still goes on to wait on
        /// VarPaused.
        /// </summary>
        public ChivoxFunctions functionName;

        public ActionChivoxFunctions()
        {
            this.isDisplayed = true;
            category = ActionCategory.Custom;
            title = "Custom Functions";
            description = "Calls Chivox custom functions from Asset File.";
        }

        override public float Run()
        {
            if (!isRunning)
            {

                switch (functionName)
                {
                    case ChivoxFunctions.AIChatMainLoop:
                        AIChat.Get.RunMainLoop();
                        break;
                    case ChivoxFunctions.AIChatEndgame:
                        AIChat.Get.onWinGame2();
                        break;
                    case ChivoxFunctions.ChoiceSetWordLabels:
                        AIChat.Get.SetWordChoiceLabels();
                        break;
                    case ChivoxFunctions.ChoiceOnSelected:
                        AIChat.Get.onChoiceSelected();
                        break;
                    case ChivoxFunctions.IpaExplain:
                        // Only this case and WeakestIpaForWord raise VarPaused before the call, so
                        // the step holds until the flag is cleared; the other cases leave the flag
                        // as it was, and if it is already false the step ends on the next poll.
                        GlobalVariables.SetBooleanValue(AIChatVars.VarPaused, true);
                        AIChat.Get.IPAExplain();
                        break;
                    case ChivoxFunctions.WeakestIpaForWord:
                        GlobalVariables.SetBooleanValue(AIChatVars.VarPaused, true);
                        AIChat.Get.WeakestIPAforWord();
                        break;
                    case ChivoxFunctions.WeakestIpaOverall:
                        AIChat.Get.WeakestIPAOverall();
                        break;
                    case ChivoxFunctions.MinimalPairs:
                        AIChat.Get.MinimalPairs();
                        break;
                    case ChivoxFunctions.IpaSentences:
                        AIChat.Get.IPASentences();
                        break;

                }

                // Set after the dispatch so that the next Run goes to the polling branch instead
                // of calling again.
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
