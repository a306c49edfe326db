// TK 版场景（Login_Android、Main_Android）里按下标找子对象的重复布局：星、任务卡片、游戏开关。
using System.Collections.Generic;
using System.Linq;

namespace Player
{
    /// <summary>
    /// Each method returns a flat list of paths, with the parent before its children. Entries of
    /// the form "PATH=Type,Type" name components to attach. Example: Stars("A") yields "A", then
    /// "A/S0", "A/S0/On=Image" and so on through S4, 11 entries in all.
    /// </summary>
    public static class TkScenes
    {
        /// <summary>PATH/Stars 下五颗星，每颗的第 0 个子对象是亮的那颗。</summary>
        public static IEnumerable<string> Stars(string path) =>
            new[] { path }.Concat(Enumerable.Range(0, 5).SelectMany(i => new[] { path + "/S" + i, path + "/S" + i + "/On=Image" }));

        /// <summary>任务地图的一张卡片（TaskCardManager）：第 1 个子对象下 N 个 TaskItem，各自 Btn 下依次是题头、单元、锁、星。</summary>
        public static IEnumerable<string> TaskCard(string card, int items) =>
            new[] { card + "=TalnoRex.TaskCardManager", card + "/Title", card + "/Items" }
                .Concat(Enumerable.Range(0, items).SelectMany(i =>
                {
                    // Items are named Item0 to Item(items-1). A count of 0 leaves only the three
                    // card entries.
                    var it = card + "/Items/Item" + i;
                    // Each item adds 7 entries plus 11 from Stars. Example: a card with 3 items
                    // yields 3 + 3×18 = 57 paths.
                    return new[] { it + "=TalnoRex.TaskItem", it + "/Btn=Image,Button", it + "/Btn/Head", it + "/Btn/Head/Text=Text",
                        it + "/Btn/Unit", it + "/Btn/Unit/Text=Text", it + "/Btn/Lock" }.Concat(Stars(it + "/Btn/Stars"));
                }));

        /// <summary>游戏设置里一组游戏开关，名字即游戏名（Director 的游戏表）。</summary>
        public static IEnumerable<string> Toggles(string path, IEnumerable<string> names) =>
            new[] { path }.Concat(names.Select(n => path + "/" + n + "=Toggle"));
    }
}
