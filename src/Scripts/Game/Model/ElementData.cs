/// <summary>
/// Progress record for one learning element: id, element type, state, score, attempt count and a
/// first time stored as a long.
/// </summary>
[System.Serializable]
public class ElementData
{
    public string id;
    public ElementType type;
    public int state;
    public float score;
    public int attempts;
    public long firsttime;
}
