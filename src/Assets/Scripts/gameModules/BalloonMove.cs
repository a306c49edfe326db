/*
 * Drifts a word balloon inside a fixed box in alternating phases. For moveTime seconds it
 * translates by a per-frame velocity; it then rests for stopTime seconds before Change draws new
 * durations and speeds. Check clamps the local position to x -500..800 and y -300..300 and
 * reverses the component that crossed. OnEnable shows the word, and hovering plays its sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class BalloonMove : MonoBehaviour {

    public string word;
    //X轴最大位置
    float maxPos_x = 800;
    //Y轴最大位置
    float maxPos_y = 300;

    //X轴最小位置
    float minPos_x = -500;
    //Y轴最小位置
    float minPos_y = -300;
    //停止间隔
    float stopTime;
    //移动间隔
    float moveTime;

    float vel_x;
    float vel_y;
    float vel_z;

    /// <summary>
    /// timeCounter1 times the current move phase; timeCounter2 times the rest that follows it.
    /// </summary>
    float timeCounter1 = 0;
    float timeCounter2 = 0;
    public Text wordText;

    // Use this for initialization
    void Start () {
        //给一个随机的时间间隔来停止和移动
        Change();
	}
    private void OnEnable()
    {
        wordText.text = word;
    }

    // Update is called once per frame
    void Update () {

        timeCounter1 += Time.deltaTime;

        if(timeCounter1 < moveTime)
        {
            // Velocity is applied once per frame in the object's own space.
            transform.Translate(vel_x, vel_y, 0, Space.Self);
        }
        else
        {
            timeCounter2 += Time.deltaTime;

            if(timeCounter2 > stopTime)
            {
                Change();
                timeCounter1 = 0;
                timeCounter2 = 0;
            }
        }

        Check();
	}

    void Change()
    {
        //获取移动和停止的时间间隔
        stopTime = UnityEngine.Random.Range(1,5);
        // The int overload of Random.Range excludes its upper bound, so rests last 1 to 4 seconds
        // and moves last 1 to 19 seconds.
        moveTime = UnityEngine.Random.Range(1,20);

        //xy2轴随机获取到速度
        vel_x = UnityEngine.Random.Range(1,10);
        // Speeds are 1 to 9 units per frame and always start positive, so each new phase heads
        // toward +x and +y until Check reflects them.
        vel_y = UnityEngine.Random.Range(1,10);
    }

    void Check()
    {
        if(transform.localPosition.x > maxPos_x)
        {
            vel_x = - vel_x;
            // For example, x reaching 805 is set back to 800 and vel_x flips from 5 to -5; z is
            // also reset to 0.
            transform.localPosition = new Vector3(maxPos_x, transform.localPosition.y, 0);
        }

        if (transform.localPosition.x < minPos_x)
        {
            vel_x = -vel_x;
            transform.localPosition = new Vector3(minPos_x, transform.localPosition.y, 0);
        }

        if (transform.localPosition.y > maxPos_y)
        {
            vel_y = -vel_y;
            transform.localPosition = new Vector3(transform.localPosition.x, maxPos_y, 0);
        }

        if (transform.localPosition.y < minPos_y)
        {
            vel_y = -vel_y;
            transform.localPosition = new Vector3(transform.localPosition.x, minPos_y, 0);
        }
    }

    private void OnMouseEnter()
    {
        // Plays the balloon's word when the pointer enters it.
        CoreEngine.Get.voiceModule.audioController.PlayWordSound(word);
    }

}
