// 替身：Unity 的摄像头（WebCamTexture、WebCamDevice）与授权请求。摄像头由环境变量 UNITY_WEBCAMS 列出（逗号分隔的名字），不设则没有。
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Lists cameras from the comma-separated UNITY_WEBCAMS variable; Play marks a texture playing
    /// only when its deviceName matches a listed camera.
    /// </summary>
    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices =>
            (Environment.GetEnvironmentVariable("UNITY_WEBCAMS") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(n => new WebCamDevice { name = n.Trim(), isFrontFacing = true }).ToArray();
        public string deviceName { get; set; }
        public bool isPlaying { get; private set; }
        public float requestedFPS { get; set; }
        public WebCamTexture() { }
        public WebCamTexture(string deviceName) { this.deviceName = deviceName; }
        public WebCamTexture(string deviceName, int width, int height) { this.deviceName = deviceName; this.width = width; this.height = height; }
        public WebCamTexture(string deviceName, int width, int height, int fps) : this(deviceName, width, height) { requestedFPS = fps; }
        /// <summary>只有列出的摄像头能打开。</summary>
        public void Play() { isPlaying = devices.Any(d => d.name == deviceName); }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }

    public enum UserAuthorization { WebCam = 1, Microphone = 2 }
}
