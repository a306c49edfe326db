/*
 * Static holders for loaded asset bundles, plus lookups: book JSON from the book bundle, word
 * sprites through Tools, and word audio from Resources.
 */
using System;
using UnityEngine;

public class BundleData
{
    public static AssetBundle wordbankBundle;
    public static AssetBundle bookBundle;
    public static string bookBundleName;

    public static TextAsset GetBookJson(string pBookname)
    {
        return bookBundle.LoadAsset<TextAsset>(pBookname);
    }

    public static Sprite GetWordSprite(string pWord)
    {
        return Tools.LoadWordSprite(pWord);
    }

    public static AudioClip GetWordAudio(string pWord)
    {
        // A blank word returns null without any Resources lookup.
        if (pWord.Trim() == "") return null;
        return Resources.Load(Constants.pathWordAudio + pWord) as AudioClip;
    }
}
