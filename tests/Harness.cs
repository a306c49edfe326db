// 测试的公共部分：每个测试一个新的根文件夹，清空帧循环，经播放器的场景表载入场景。
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Gives each test a fresh temporary Root and resets static login, loading, TK, course and
    /// tween state to startup values; Dispose resets the frame loop and deletes Root. This state is
    /// static and UNITY_ROOT is process-wide, so the assembly attribute above runs the tests one at
    /// a time.
    /// </summary>
    public abstract class Harness : IDisposable
    {
        protected readonly string Root;

        protected Harness()
        {
            Root = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            Environment.SetEnvironmentVariable("UNITY_ROOT", Root);
            FrameLoop.Reset();
            PlayerPrefs.Reload();
            DG.Tweening.DOTween.KillAll();
            LoginTools.isLogin = false;
            GlobalDetection.isLogin = false;
            LoadingPanel.isLoad = true;
            Constants.IsYun = false;
            TalnoRex.TKData.State = TalnoRex.TKState.Init;   // TK 主界面设的 Review 不留下（否则学校版的游戏按复习去载图片和声音）
            TalnoRex.TKData.IsPhonics = false;
            Director.inType = Director.InType.Book;   // 新开的程序：没有页面设过（学校登录页设的 Class 不留下，否则游戏的下一步按钮不动）
            ExplainManage.inExplain = false;   // 新开的程序：不在课堂里（前一个测试开的课堂不留下，否则等开课的测试不等就往下走）
            new_Engine.AssetbundleManager.WordBundle = new_Engine.AssetbundleManager.BookBundle = null;   // 新开的程序：单词包、课本包还没载入（前一个测试的不留下）
            Singleton<FenraRa.AiEngineManager>.Instance.DeleteEngin();   // 上一个测试没等完的评测不带进来
        }

        protected static void Load(string scene) => Player.Host.Load(scene);

        /// <summary>麦克风替身录音用的 WAV（16 位 PCM 单声道，16 kHz）：seconds 秒 hz 赫兹的正弦音，振幅 amplitude（0 为静音），每秒减轻 fade。</summary>
        internal static string Wav(string path, double seconds, double hz = 220, double amplitude = 20000, double fade = 0)
        {
            int rate = 16000, n = (int)(rate * seconds);
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // The RIFF size counts the bytes after this field: 4 for WAVE, 24 for the fmt
                // chunk with its header, 8 for the data header, plus the samples. For 3 seconds, n
                // = 48000 samples, so the size is 36 + 96000 = 96036.
                w.Write("RIFF".ToCharArray()); w.Write(36 + n * 2); w.Write("WAVEfmt ".ToCharArray());
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
                w.Write("data".ToCharArray()); w.Write(n * 2);
                // Sample i lies at i/rate seconds, and its envelope falls linearly by fade per
                // second. With amplitude 8000 and fade 3000, the envelope is 2000 at 2 s and
                // reaches zero at about 2.67 s.
                for (int i = 0; i < n; i++) w.Write((short)((amplitude - fade * i / rate) * Math.Sin(2 * Math.PI * hz * i / rate)));
            }
            return path;
        }

        /// <summary>像用户在播放器里那样发一条命令。</summary>
        protected static void Do(string command) => Assert.Null(Player.Host.Run(command));

        protected static string TextAt(string path) =>
            Player.Host.FindPath(path).GetComponent<UnityEngine.UI.Text>()?.text ?? Player.Host.FindPath(path).GetComponent<TMPro.TMP_Text>().text;

        public virtual void Dispose()
        {
            FrameLoop.Reset();
            // Only IOException is swallowed, so a folder still held open does not fail the test;
            // other exceptions still propagate.
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
