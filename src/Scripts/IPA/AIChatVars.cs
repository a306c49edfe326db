namespace FenraRa
{
    /// <summary>
    /// AI 对话用到的 Adventure Creator 全局变量编号与资源路径
    /// </summary>
    public static class AIChatVars
    {
        //对话里学生的编号
        public const int ChatPlayerId = 0;
        //头像、表情等图片
        public const string pathChatRes = "Chat/";
    }
}
