using UnityEngine;
using DG.Tweening;

public class Floater : MonoBehaviour
{
    public float degreesPerSecond = 15f;
    public float amplitude = 0.5f;
    public float frequency = 1f;
    Vector2 tempPos = Vector3.zero;
    // Position Storage Variables
    Vector3 posOffset;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        tempPos = GetComponent<RectTransform>().anchoredPosition;
        // The offset adds to the current position each frame. With amplitude 0.5 and frequency 1,
        // each frame moves y by up to ±0.5, and the sine repeats every 2 s.
        tempPos.y += Mathf.Sin(Time.fixedTime * Mathf.PI * frequency) * amplitude;
        GetComponent<RectTransform>().anchoredPosition = tempPos;
    }


}
