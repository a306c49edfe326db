namespace FenraRa
{
    /// <summary>
    /// AI 对话用到的 Adventure Creator 全局变量编号与资源路径
    /// </summary>
    public static class AIChatVars
    {
        //对话里学生的编号
        public const int ChatPlayerId = 0;
        //居中显示（旁白、成绩卡）的编号
        public const int ChatMiddleId = -1;
        //头像、表情等图片
        public const string pathChatRes = "Chat/";

        //布尔：动作表暂停，等按钮或录音结果
        public const int VarPaused = 0;
        //布尔：动作表停住，直到取消
        public const int VarStop = 1;
        //整数：所选的选项（WeakestIPAforWord 里 1 表示有要练的音）
        public const int VarChoiceId = 4;
        //字符串：所选的音标
        public const int VarChoice = 9;
        //字符串：要读的文字
        public const int VarSentText = 10;
        //字符串：参数（最小对立词、例句所练的音标）
        public const int VarStrParameter0 = 20;
    }
}
