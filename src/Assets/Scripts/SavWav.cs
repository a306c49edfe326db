/*
 * Writes an AudioClip to disk as 16-bit PCM WAV through the shared Instance. It adds .wav when the
 * name lacks it (ignoring case) and creates the parent directory first.
 */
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

        // Passing false for saveAsFile stops WavUtility from writing its own timestamped copy.
        File.WriteAllBytes(filename, WavUtility.FromAudioClip(clip, out _, false));
        return true;
    }
}
