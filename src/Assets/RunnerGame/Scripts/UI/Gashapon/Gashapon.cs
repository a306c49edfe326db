/*
 * Drives a prize wheel from a number typed into the input field. BtnEvent_0 spins the arrow,
 * BtnEvent_1 spins the award ring, and BtnEvent_2 starts a highlight frame that Update steps
 * across the awards one per frame. Each action first reads the number through GetIndex and does
 * nothing unless it is a whole number from 0 to 9. Update also resets every award's world rotation
 * to zero so the icons stay upright while the wheel turns.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 转盘游戏 备用的转盘游戏
/// </summary>
public class LuckDraw : MonoBehaviour
{
    public Transform _Arrow;
    public Transform _Awards;
    public Transform _Kuang;
    public Transform[] _AwardList;
    public InputField _InputField;
    Tweener _tweener;
    int _index_1;
    int index_2;
    bool _playKuang;
    int _rollTimes = 5;
    int kuang_rollTimes;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < _AwardList.Length; i++)
        {
            _AwardList[i].eulerAngles = Vector3.zero;
        }
        if (_playKuang)
        {
            PlayKuang();
        }
    }

    bool GetIndex()
    {
        if (!int.TryParse(_InputField.text, out _index_1))
        {
            return false;
        }
        _index_1 = int.Parse(_InputField.text);
        if (_index_1 < 0 || _index_1 > 9)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// 指针转动
    /// </summary>
    public void ArrowRoll()
    {
        if (!GetIndex())
        {
            return;
        }
        // Five full turns plus a 45-degree step per index, starting from -90. For index 3: -90 -
        // 1800 - 135 = -2025 degrees. FastBeyond360 makes the tween run through all of the turns.
        float angle_z = -90 - _rollTimes * 360 - _index_1 * 360 / 8;
        _tweener = _Arrow.DORotate(new Vector3(0, 0, angle_z), 2, RotateMode.FastBeyond360);
    }
    /// <summary>
    /// 准备好的按钮
    /// </summary>
    public void BtnEvent_0()
    {
        ArrowRoll();
    }
    /// <summary>
    /// 奖品转动
    /// </summary>
    public void BtnEvent_1()
    {
        if (!GetIndex())
        {
            return;
        }
        // 36 degrees per index: index 3 gives 108, and five turns added make 1908 degrees over 5
        // seconds.
        float angle_z = _index_1 * 360 / 10;
        _tweener = _Awards.DORotate(new Vector3(0, 0, angle_z + 360 * 5), 5, RotateMode.FastBeyond360);
    }
    /// <summary>
    /// 抽取奖品 就是最后的停止位置
    /// </summary>
    public void BtnEvent_2()
    {
        if (!GetIndex())
        {
            return;
        }
        _Kuang.gameObject.SetActive(true);
        index_2 = 0;
        kuang_rollTimes = 0;
        _playKuang = true;
    }

    void PlayKuang()
    {
        // After five laps over awards 0 to 7, the frame restarts at 0 and steps one award per
        // frame up to _index_1, then stops. With _index_1 at 0 it stops where it already is.
        if (kuang_rollTimes == _rollTimes)
        {
            if (index_2 < _index_1)
            {
                index_2++;
                _Kuang.position = _AwardList[index_2].position;
                Debug.Log("框下标2：" + index_2);

            }
            else
            {
                _playKuang = false;
            }
            return;
        }

        // Reaching 8 wraps back to 0 and counts a lap, so each lap shows awards 0 to 7.
        if (index_2 == 8)
        {
            index_2 = 0;
            kuang_rollTimes++;
        }

        _Kuang.position = _AwardList[index_2].position;

        index_2++;
        if (kuang_rollTimes == _rollTimes)
        {
            index_2 = 0;//重新循环一遍
        }
    }
}
