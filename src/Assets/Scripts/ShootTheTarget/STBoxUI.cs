using UnityEngine;
using UnityEngine.UI;

public class BoxUI : MonoBehaviour
{
    /// <summary>
    /// Static and shared by all instances; nothing in this class sets it.
    /// </summary>
    public static Transform boxUI;
    public GameObject button;
    public string word;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
