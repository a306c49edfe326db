using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 转盘游戏的控制
/// </summary>
public class TurntableCtrl : MonoBehaviour
{
    public List<Transform> itemTransforms = new List<Transform> ();
    Transform roolPanel;

    float initSpeed;
    //减速度
    float delta = 0.5f;

    bool isPause = true;
    // Start is called before the first frame update
    void Start()
    {
        roolPanel = this.transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isPause)
        {
            // The negative z axis turns the panel clockwise. Speed is in degrees per second.
            roolPanel.Rotate(new Vector3(0, 0, -1) * initSpeed * Time.deltaTime);
            // The slowdown is per frame, not per second. A start speed of 100–499 therefore stops
            // after 200–998 frames.
            initSpeed -= delta;
            if (initSpeed <= 0)
            {
                isPause = true;
            }
        }
    }

    public void OnClick()
    {
        // Clicks while spinning are ignored.
        if (isPause)
        {
            // The int overload excludes the upper bound, so the speed is 100–499.
            initSpeed = Random.Range(100, 500);
            isPause = false;
        }
    }
}
