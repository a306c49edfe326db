/*
 * Hides its own object two seconds after each time it is enabled.
 */
using UnityEngine;

public class SaveHint : MonoBehaviour
{
    private void OnEnable()
    {
        Invoke("Close", 2);
    }
    private void Close()
    {
        gameObject.SetActive(false);
    }
}
