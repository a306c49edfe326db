/*
 * Lists the AI dialogue functions an action can call. Values follow declaration order, from
 * AIChatMainLoop = 0 to IpaSentences = 8, so inserting a member renumbers every later one.
 */
namespace AC
{
    /// <summary>
    /// ActionChivoxFunctions 可调用的 AI 对话函数
    /// </summary>
    public enum ChivoxFunctions
    {
        AIChatMainLoop,
        AIChatEndgame,
        ChoiceSetWordLabels,
        ChoiceOnSelected,
        IpaExplain,
        WeakestIpaForWord,
        WeakestIpaOverall,
        MinimalPairs,
        IpaSentences,
    }
}
