using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class DialogueData
{
    public List<DialogueObj> dialoguelist;

    public DialogueObj Dialogue(string pID)
    {
        var temp = dialoguelist.Where(obj => obj.id == pID).SingleOrDefault();
        return temp;
    }
}
