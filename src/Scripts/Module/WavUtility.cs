/*
 * Builds a whole WAV file in memory from an AudioClip: a 44-byte RIFF header for 16-bit PCM, then
 * every interleaved sample. It can also save the file under persistentDataPath. BinaryWriter
 * writes integers little-endian and these ASCII chars one byte each, as the format needs.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// AudioClip 转 16 位 PCM 的 WAV 数据（可同时存成文件）
/// </summary>
public class WavUtility
{
    /// <summary>
    /// 把录音剪辑转成 WAV 字节；saveAsFile 时存到 persistentDataPath/dirname 下，filepath 给出文件路径
    /// </summary>
    public static byte[] FromAudioClip(AudioClip audioClip, out string filepath, bool saveAsFile = true, string dirname = "recordings")
    {
        float[] data = new float[audioClip.samples * audioClip.channels];
        audioClip.GetData(data, 0);
        byte[] bytes;
        using (MemoryStream stream = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            // Each sample takes two bytes, so 1000 stereo frames give 2000 floats and 4000 data
            // bytes.
            int dataSize = data.Length * 2;
            writer.Write(new char[] { 'R', 'I', 'F', 'F' });
            // The RIFF size excludes its own 8 bytes: 44 - 8 = 36, plus the data.
            writer.Write(36 + dataSize);
            writer.Write(new char[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
            writer.Write(16);
            writer.Write((ushort)1);
            writer.Write((ushort)audioClip.channels);
            writer.Write(audioClip.frequency);
            // The byte rate for 44100 Hz stereo is 44100 * 2 * 2 = 176400. The next value is the
            // frame size in bytes.
            writer.Write(audioClip.frequency * audioClip.channels * 2);
            writer.Write((ushort)(audioClip.channels * 2));
            writer.Write((ushort)16);
            writer.Write(new char[] { 'd', 'a', 't', 'a' });
            writer.Write(dataSize);
            foreach (float f in data)
            {
                // Clamping stops loud samples from wrapping. For example, 0.5 becomes 16383.5,
                // which truncates to 16383.
                writer.Write((short)(Mathf.Clamp(f, -1f, 1f) * short.MaxValue));
            }
            writer.Flush();
            bytes = stream.ToArray();
        }
        filepath = null;
        if (saveAsFile)
        {
            string dir = Path.Combine(Application.persistentDataPath, dirname);
            Directory.CreateDirectory(dir);
            // A UTC timestamp down to milliseconds separates recordings of the same clip.
            filepath = Path.Combine(dir, DateTime.UtcNow.ToString("yyMMdd-HHmmss-fff") + "_" + audioClip.name + ".wav");
            File.WriteAllBytes(filepath, bytes);
        }
        return bytes;
    }
}
