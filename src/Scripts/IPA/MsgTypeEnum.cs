namespace FenraRa
{
    /// <summary>
    /// AI 对话消息类型
    /// </summary>
    public enum MsgTypeEnum
    {
        Str = 0,
        Picture,
        Video,
        WordScore,
        SentenceScore,
    }
}
