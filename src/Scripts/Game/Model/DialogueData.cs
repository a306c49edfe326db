/*
 * Holds the dialogue list and finds one dialogue by id.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class DialogueData
{
    public List<DialogueObj> dialoguelist;

    public DialogueObj Dialogue(string pID)
    {
        // Null when no id matches; SingleOrDefault throws if two dialogues share the id.
        return dialoguelist.Where(obj => obj.id == pID).SingleOrDefault();
    }
}
