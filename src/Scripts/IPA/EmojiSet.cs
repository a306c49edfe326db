namespace FenraRa
{
    /// <summary>
    /// AI 对话表情图的套别（图片 Chat/Emoji_套别_表情）
    /// </summary>
    public enum EmojiSet
    {
    }

    /// <summary>
    /// AI 对话表情图的表情
    /// </summary>
    public enum EmojiExpression
    {
    }
}
