/*
 * Holds a word's spelling along with the icon and audio names used to load its sprite and clip.
 * The one-argument constructor uses the spelling for both names, and a single-character spelling
 * loads a letter sprite instead of a word sprite.
 */
using UnityEngine;

public class GameWord  {

    private string _spell;
    /// <summary>
    /// 词义
    /// </summary>
    private string Icon;
    /// <summary>
    /// 音频
    /// </summary>
    private string Audio;

    public string Spell
    {
        get { return _spell; }
    }

    public GameWord(string spell, string icon, string audio)
    {
        _spell = spell;
        Icon = icon;
        Audio = audio;
    }

    public GameWord(string spell )
    {
        _spell = spell;
        Icon = spell;
        Audio = spell;

    }

    public Sprite GetIcon()
    {
        if (Spell.Length == 1)
            return Tools.LoadLetterSprite(Icon);
        else
            return Tools.LoadWordSprite(Icon);
    }

    public AudioClip GetAudio()
    {
        return Tools.LoadAudio(Audio, "word");
    }
}
