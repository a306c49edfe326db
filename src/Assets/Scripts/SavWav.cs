using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 把录音保存为 16 位 PCM 的 wav 文件（文件名没有 .wav 时补上）
/// </summary>
public class SavWav
{
    private static SavWav instance;
    public static SavWav Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SavWav();
            }
            return instance;
        }
    }

    public bool Save(string filename, AudioClip clip)
    {
        if (!filename.ToLower().EndsWith(".wav"))
        {
            filename += ".wav";
        }
        Directory.CreateDirectory(Path.GetDirectoryName(filename));

        float[] samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);
        using (var writer = new BinaryWriter(File.Create(filename)))
        {
            int dataSize = samples.Length * 2;
            writer.Write(new[] { 'R', 'I', 'F', 'F' });
            writer.Write(36 + dataSize);
            writer.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)clip.channels);
            writer.Write(clip.frequency);
            writer.Write(clip.frequency * clip.channels * 2);
            writer.Write((short)(clip.channels * 2));
            writer.Write((short)16);
            writer.Write(new[] { 'd', 'a', 't', 'a' });
            writer.Write(dataSize);
            foreach (float s in samples)
            {
                writer.Write((short)(Mathf.Clamp(s, -1f, 1f) * short.MaxValue));
            }
        }
        return true;
    }
}
