/*
 * Moves the object in a random drift and keeps it inside a fixed local rectangle. StartMove calls
 * Change to pick a random duration and velocity, resets the timer and arms the movement. Update
 * then translates the object each frame until the duration runs out and calls StopMove. Check runs
 * on every armed frame and bounces the velocity off the bounds.
 */
using UnityEngine;

public class AIRandMove : MonoBehaviour
{
    private float stopTime;
    private float moveTime;
    private float vel_x;
    private float vel_y;
    private float vel_z;
    private float timeCounter1;
    private float timeCounter2;

    /// <summary>
    /// These are local-position bounds: Check clamps x to the range -1280 to 1500 and y to the
    /// range -300 to 300.
    /// </summary>
    private float maxPos_x = 1500;
    private float maxPos_y = 300;
    private float minPos_x = -1280;
    private float minPos_y = -300;
    private bool isStartMove;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (isStartMove)
        {
            timeCounter1 += Time.deltaTime;
            if (timeCounter1 < moveTime)
            {
                // A negative component gets +deltaTime here and -deltaTime below, so it stays
                // unchanged. A zero or positive component loses deltaTime each frame until it
                // drops below zero, and from then on it holds steady.
                if (vel_y < 0)
                {
                    vel_y += Time.deltaTime;
                }
                if (vel_x < 0)
                {
                    vel_x += Time.deltaTime;
                }
                vel_x -= Time.deltaTime;
                vel_y -= Time.deltaTime;
                // The velocity is in local units per frame and is not multiplied by deltaTime.
                transform.Translate(vel_x, vel_y, 0);
            }
            else
            {
                StopMove();
            }
            Check();
        }
    }

    public void StartMove()
    {
        Change();
        timeCounter1 = 0;
        isStartMove = true;
    }

    public void StopMove()
    {
        isStartMove = false;
    }

    private void Change()
    {
        stopTime = 3;
        // Integer Random.Range excludes its upper bound, so moveTime is 1 to 9 seconds. Each
        // velocity component is one of -9, -6, -3, 0, 3 or 6.
        moveTime = Random.Range(1, 10);
        vel_x = Random.Range(-3, 3) * 3;
        vel_y = Random.Range(-3, 3) * 3;
    }


    private void Check()
    {
        // An axis that passes a bound is pinned back onto that bound and its velocity sign is
        // flipped, so the next translate points inward. The z value is reset to 0.
        if (transform.localPosition.x > maxPos_x)
        {
            vel_x = -vel_x;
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
}
