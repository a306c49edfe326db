// 替身：Unity 的麦克风（Microphone）。设备由环境变量 UNITY_MIC 列出（逗号分隔的名字）：不设则有一个设备 "Microphone"，
// 设为 none 或空串则没有设备。录音的采样取自环境变量 UNITY_MIC_WAV 指名的 16 位 PCM WAV 文件（换成录音的采样率、混成单声道，
// 不够长的部分是静音），不设则全是静音。录音位置随模拟时间 Time.realtimeSinceStartup 前进。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Microphone
    {
        private class Recording { public AudioClip clip; public bool loop; public float start; }
        private static readonly Dictionary<string, Recording> recordings = new Dictionary<string, Recording>();

        public static string[] devices
        {
            get
            {
                var list = Environment.GetEnvironmentVariable("UNITY_MIC");
                if (list == null) return new[] { "Microphone" };
                return list.Split(',').Select(n => n.Trim())
                    .Where(n => n != "" && !n.Equals("none", StringComparison.OrdinalIgnoreCase)).ToArray();
            }
        }

        /// <summary>null 或空名指默认设备（第一个）；不认识的名字得 null。</summary>
        private static string Resolve(string deviceName)
        {
            var all = devices;
            if (string.IsNullOrEmpty(deviceName)) return all.FirstOrDefault();
            return all.Contains(deviceName) ? deviceName : null;
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            var device = Resolve(deviceName);
            if (device == null) { Debug.LogError("Microphone.Start: no microphone device " + (deviceName ?? "(default)")); return null; }
            if (lengthSec <= 0 || frequency <= 0) { Debug.LogError("Microphone.Start: length and frequency must be positive"); return null; }
            var clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            // The whole clip is filled at Start, so GetData can read samples ahead of GetPosition.
            // In Unity, the clip holds only the samples the device has delivered so far.
            clip.SetData(ReadWav(lengthSec * frequency, frequency), 0);
            recordings[device] = new Recording { clip = clip, loop = loop, start = Time.realtimeSinceStartup };
            return clip;
        }

        public static void End(string deviceName)
        {
            var device = Resolve(deviceName);
            if (device != null) recordings.Remove(device);
        }

        /// <summary>不循环的录音在剪辑录满时自己停下。</summary>
        public static bool IsRecording(string deviceName)
        {
            var r = Find(deviceName);
            return r != null && (r.loop || Recorded(r) < r.clip.samples);
        }

        /// <summary>剪辑里已写到的采样位置；不在录音时是 0。设备一开始就送出第一个采样。</summary>
        public static int GetPosition(string deviceName)
        {
            var r = Find(deviceName);
            if (r == null || !IsRecording(deviceName)) return 0;
            return (int)(r.loop ? Recorded(r) % r.clip.samples : Recorded(r));
        }

        private static Recording Find(string deviceName)
        {
            var device = Resolve(deviceName);
            return device != null && recordings.TryGetValue(device, out var r) ? r : null;
        }

        private static long Recorded(Recording r) => 1 + (long)((Time.realtimeSinceStartup - r.start) * r.clip.frequency);

        /// <summary>UNITY_MIC_WAV 的前 count 个采样（按 frequency 取样，各声道平均）；没有文件则是静音。</summary>
        private static float[] ReadWav(int count, int frequency)
        {
            var samples = new float[count];
            var path = Environment.GetEnvironmentVariable("UNITY_MIC_WAV");
            if (string.IsNullOrEmpty(path)) return samples;
            if (!File.Exists(path)) { Debug.LogError("Microphone: UNITY_MIC_WAV file not found: " + path); return samples; }
            var b = File.ReadAllBytes(path);
            if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE")
            { Debug.LogError("Microphone: not a WAV file: " + path); return samples; }
            int format = 0, channels = 0, rate = 0, bits = 0, data = -1, dataLength = 0;
            for (int p = 12; p + 8 <= b.Length;)
            {
                string id = Encoding.ASCII.GetString(b, p, 4);
                int size = BitConverter.ToInt32(b, p + 4);
                if (id == "fmt " && p + 24 <= b.Length)
                {
                    format = BitConverter.ToUInt16(b, p + 8);
                    channels = BitConverter.ToUInt16(b, p + 10);
                    rate = BitConverter.ToInt32(b, p + 12);
                    bits = BitConverter.ToUInt16(b, p + 22);
                }
                else if (id == "data") { data = p + 8; dataLength = Math.Min(size, b.Length - data); break; }
                if (size < 0) break;
                p += 8 + size + (size & 1);
            }
            if ((format != 1 && format != 0xFFFE) || bits != 16 || channels < 1 || rate <= 0 || data < 0)
            { Debug.LogError("Microphone: UNITY_MIC_WAV must be 16-bit PCM: " + path); return samples; }
            long frames = dataLength / (2 * channels);
            for (int i = 0; i < count; i++)
            {
                long f = (long)i * rate / frequency;
                if (f >= frames) break;
                float sum = 0f;
                for (int c = 0; c < channels; c++) sum += BitConverter.ToInt16(b, data + (int)((f * channels + c) * 2)) / 32768f;
                samples[i] = sum / channels;
            }
            return samples;
        }
    }
}
