/*
 * A dialogue with its id, speaker names and lines, each Lines entry pairing a text line with the
 * int field s.
 */
using System.Collections.Generic;

[System.Serializable]
public class DialogueObj
{
    public string id;
    public List<string> speakers;
    public List<Lines> lines;
}
[System.Serializable]
public class Lines
{
	public int s;
	public string line;
}
