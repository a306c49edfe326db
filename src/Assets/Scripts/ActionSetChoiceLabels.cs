/*
 * An action-list step that writes up to four labels into AIChat.Get.fourSelector.options 0 to 3
 * and four answer flags into global booleans, then, like the pause steps, waits while VarPaused is
 * true.
 */
using UnityEngine;
using FenraRa;
using AC;

namespace AC
{
    [System.Serializable]
    public class ActionSetChoiceLabels : Action
    {
        public string choice1;
        public string choice2;
        public string choice3;
        public string choice4;
        public bool answer1;
        public bool answer2;
        public bool answer3;
        public bool answer4;

        public ActionSetChoiceLabels()
        {
            this.isDisplayed = true;
            category = ActionCategory.Custom;
            title = "Set Choice Labels";
            description = "Sets multiple choice labels.";
        }

        override public float Run()
        {
            if (!isRunning)
            {
                // An empty string leaves that option's existing label in place; options must hold
                // at least four entries, or indexing 0 to 3 throws.
                if (choice1 != "")
                    AIChat.Get.fourSelector.options[0].label = choice1;
                if (choice2 != "")
                    AIChat.Get.fourSelector.options[1].label = choice2;
                if (choice3 != "")
                    AIChat.Get.fourSelector.options[2].label = choice3;
                if (choice4 != "")
                    AIChat.Get.fourSelector.options[3].label = choice4;
                // The flags are written for all four slots even when a label was skipped, answerN
                // going to global boolean ID 22+N, e.g. answer3 to 25.
                GlobalVariables.SetBooleanValue(23, answer1);
                GlobalVariables.SetBooleanValue(24, answer2);
                GlobalVariables.SetBooleanValue(25, answer3);
                GlobalVariables.SetBooleanValue(26, answer4);

                isRunning = true;

                return defaultPauseTime;
            }
            else
            {
                // This step never sets VarPaused itself, so it waits only if the flag is already
                // true.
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
