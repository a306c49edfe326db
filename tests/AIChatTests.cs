// AI 对话复习：一次学习留下的弱词进入 "Let's Review"；Adventure Creator 的动作表（Resources/ActionLists/MainSceneWord.asset）带着对话走：
// 选择题（先错后对）、录音评分、最弱的音标的辅导。
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts logged in on the Loading page, with the review memory emptied and a score
    /// of 40 recorded for apple, so apple is the word the review asks about.
    /// </summary>
    public class AIChatTests : ServerHarness
    {
        public AIChatTests()
        {
            Write("login/stu01.json", "{\"account\":\"stu01\",\"username\":\"Tom\",\"phone\":\"13800000001\",\"avatar\":\"avatar/stu01.png\",\"authsoft\":\"3\",\"card\":[]}");
            Write("avatar/stu01.png", "png");
            // The microphone input is a process-wide environment variable, so every test sets it
            // here and Dispose clears it; the first test swaps in a louder file before it records.
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", OnlineClassTests.Wav(Path.Combine(Root, "voice.wav"), fade: true));
            Load("App");
            LogIn();
            Assert.True(FrameLoop.StepUntil(() => PageManager.Get.CurrentPage == Constants.AppPage.Loading, 20));
            // 载入页与一次学习留下的：学生的词库，运行数据，录音得分低的词
            Data.LoadStudentWordBankData();
            FenraRa.AIChatDataMgr.words.Clear();        // 复习表在内存里：别的测试的录音不算
            FenraRa.AIChatDataMgr.sentenceID.Clear();
            // A fresh RunData drops scores left by earlier tests, so only the apple entry below
            // counts.
            Data.runData = new RunData();
            Data.UpdateStudentData("apple", 40);
        }

        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", null);
            base.Dispose();
        }

        /// <summary>
        /// Keeps the text after text= from each screen line under the chat list, so a line ending
        /// text="apple 87" gives "apple 87" with its quotes.
        /// </summary>
        private static string[] Chat() =>
            Player.Host.Screen().Where(l => l.Contains("/mLoopListView/")).Select(l => l.Substring(l.IndexOf("text=") + 5)).ToArray();

        [Fact]
        public void AWellSaidWordLeavesTheReviewWithoutCoaching()
        {
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", OnlineClassTests.Wav(Path.Combine(Root, "loud.wav")));
            Load("AIChat");
            FrameLoop.Step(5);
            Do("click CoreEngine/fourSelector/Option0");
            FrameLoop.Step(5);
            Do("click CoreEngine/voiceModuleFull/RecordPie/recordButton");
            FrameLoop.Step(60);

            Assert.Contains("\"apple 87\"", Chat());
            Assert.Equal("\"Well done, that sounded good!\"", Chat().Last());
            // A good score takes apple off the review list, so no weakest-sound coaching follows
            // and the last chat line is the praise.
            Assert.Empty(FenraRa.AIChatDataMgr.wordlist);
            Assert.True(Player.Host.FindPath("CoreEngine/NextBar/nextButton").activeInHierarchy);
        }

        [Fact]
        public void ReviewRoundWithAWrongAndARightChoiceAndAScoredRecording()
        {
            Load("AIChat");
            FrameLoop.Step(5);
            Assert.Contains("\"Which one is a fruit?\"", Chat());
            Assert.Equal("desk", TextAt("CoreEngine/fourSelector/Option1/Text"));

            // Option1 (desk) is the wrong choice tried first; the right Option0 then leads on to
            // the recording step.
            Do("click CoreEngine/fourSelector/Option1");
            FrameLoop.Step(5);
            Assert.Contains("\"Not quite. Try again!\"", Chat());
            Do("click CoreEngine/fourSelector/Option0");
            FrameLoop.Step(5);
            Assert.Contains("\"Right! Now say the word you found hard.\"", Chat());

            Assert.Equal("apple", TextAt("CoreEngine/voiceModuleFull/wordText"));
            Do("click CoreEngine/voiceModuleFull/RecordPie/recordButton");
            FrameLoop.Step(60);
            var chat = string.Join("\n", Chat());
            Assert.Contains("\"apple 78\"", chat);
            Assert.Contains("<color=#ff6600>l 66</color>", chat);
            Assert.Contains("\"Your weakest sound was /l/. Listen and practise: lamp, flat, clock\"", chat);
            // The last Picture in the chat shows the sprite named after the weakest sound.
            Assert.Equal("l", Player.Host.FindPath("CoreEngine/mLoopListView").GetComponentsInChildren<UnityEngine.UI.Image>().Last(i => i.name == "Picture").sprite.name);
            Assert.True(Player.Host.FindPath("CoreEngine/NextBar/nextButton").activeInHierarchy);
        }
    }
}
