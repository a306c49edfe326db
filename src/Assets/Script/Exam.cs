/// <summary>
/// 考试
/// </summary>
public class Exam
{
    /// <summary>
    /// 当前考试单元在 Data.examConstanData.units 中的序号
    /// </summary>
    public static int ExamNum;
}
