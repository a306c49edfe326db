/*
 * Base for explain panels; both callbacks do nothing unless a subclass overrides them.
 */
using UnityEngine;

public class ExplainPanel : MonoBehaviour
{

    public virtual void VedioCallback()
    {
        
    }

    public virtual void Callback()
    {

    }
}
