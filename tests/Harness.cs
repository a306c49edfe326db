// 测试的公共部分：每个测试一个新的根文件夹，清空帧循环，经播放器的场景表载入场景。
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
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
            LoginTools.isLogin = false;
        }

        protected static void Load(string scene) => Player.Host.Load(scene);

        public virtual void Dispose()
        {
            FrameLoop.Reset();
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
