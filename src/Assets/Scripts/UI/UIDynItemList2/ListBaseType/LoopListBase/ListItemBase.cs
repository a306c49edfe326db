/*
 * Base item class whose data index starts at -1 until a subclass sets it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListItemBase : MonoBehaviour
{
    protected int mItemDataIndex = -1;
}
