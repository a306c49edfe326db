namespace FenraRa
{
    /// <summary>
    /// 语音评测的公共定义
    /// </summary>
    public static class AiEngine
    {
        /// <summary>
        /// 评测类型
        /// </summary>
        public enum RecordType
        {
            WORD,       //单词（en.word.score，带音素分）
            SENTENCE,   //句子（en.sent.score）
            PARAGRAPH,  //段落（en.pred.score）
            /// <summary>
            /// MakeParam has no case for this, so it falls through to en.word.score.
            /// </summary>
            IPA,        //音标：按单词评测
            LIMITED,    //限定的几句里选一句（文本用 | 分隔）
        }
    }
}
