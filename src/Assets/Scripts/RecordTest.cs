/*
 * Test component that starts a paragraph recording on click and stops it when a countdown runs
 * out. In Start, GlobalRecordMark receives three callbacks: one toggles the countdown, one sets
 * its length, and one logs the overall grade.
 */
using static FenraRa.AiEngine;
using TalnoRex;
using UnityEngine;
using UnityEngine.UI;

public class RecordTest : MonoBehaviour
{
    public string ReText;
    private float _recordTime;
    private bool IsRecord = false;
    // Start is called before the first frame update
    void Start()
    {
        GlobalRecordMark.Get.Init(SetRecord, SetRecordTime, CallBack);
    }
    public void OnClick()
    {
        GlobalRecordMark.Get.StartRecord(ReText, RecordType.PARAGRAPH);
    }
    // Update is called once per frame
    void Update()
    {
        // The countdown runs only while GlobalRecordMark has reported recording as active through
        // SetRecord.
        if (IsRecord)
        {
            _recordTime -= Time.deltaTime;
            if (_recordTime <= 0)
            {
                GlobalRecordMark.Get.StopRecord();
            }
        }
    }

    public void SetRecord(bool active)
    {
        IsRecord = active;
    }

    public void SetRecordTime(float time)
    {
        _recordTime = time;
    }

    public void CallBack()
    {
        Debug.Log("评测成绩：" + GlobalRecordMark.Get.OverallGrade);
    }

    
}
