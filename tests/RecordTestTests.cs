// 录音测试页与日志文件：场景 RecordTest，TK 登录后的录音器；评测成绩写进日志，SaveLog/Logger 写进保存文件夹。
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Records once on the RecordTest scene after a TK login, then checks what is written to the
    /// two log files in the save folder.
    /// </summary>
    public class RecordTestTests : ServerHarness
    {
        public RecordTestTests()
        {
            // The microphone reads a wav made with OnlineClassTests' default arguments.
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", OnlineClassTests.Wav(Path.Combine(Root, "voice.wav")));
            OnlineClassTests.TkLoggedIn();
            Directory.CreateDirectory(Constants.SavePath);   // 应用的保存文件夹（载入课本时建的）
        }

        public override void Dispose()
        {
            // Clears the microphone file, so later tests don't read this one.
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", null);
            base.Dispose();
        }

        [Fact]
        public void RecordTestScoresARecordingAndTheLogFilesHoldTheMessages()
        {
            Load("RecordTest");
            Do("click Canvas/RecordTest/RecordBtn");
            FrameLoop.Step(100);

            var output = File.ReadAllText(Path.Combine(Constants.SavePath, "output.txt"));
            // Takes the number after the 5-character label up to the end of its line: "评测成绩：87"
            // followed by a newline gives 87.
            var score = int.Parse(output.Substring(output.IndexOf("评测成绩：") + 5).Split('\n')[0].Trim());
            Assert.InRange(score, 50, 100);
            Assert.Contains("设备名称：Microphone", output);

            // An error sent to the Unity log should be written to Unitylog.txt with its type, one
            // frame later.
            Debug.LogError("录音失败");
            FrameLoop.Step();
            var unityLog = File.ReadAllText(Path.Combine(Constants.SavePath, "Unitylog.txt"));
            Assert.Contains("Version of the runtime: " + Application.unityVersion, unityLog);
            Assert.Contains("[MSG]:录音失败--[station]:-[LogType]:error", unityLog);
            // The score goes only to output.txt, not to the Unity log.
            Assert.DoesNotContain("评测成绩", unityLog);
        }
    }
}
