// 学校版各页面的测试公共部分：服务器替身里放课本、单元包、课堂记录、贴纸存档，登录后停在课堂模式页。
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Base for the school-edition page tests. The constructor runs after ServerHarness has started
    /// the stub server, so the files it writes add to or replace that server's answers before the
    /// app logs in. Dispose clears the static book, unit and bundle state that opening or
    /// downloading a book leaves behind, and only then lets the base stop the server.
    /// </summary>
    public abstract class SchoolPagesHarness : ServerHarness
    {
        /// <summary>
        /// Each name gets a one-entry zip and a version "2" entry in VersionData.json, so after a
        /// tile download Data.FindVersion reports "2" for it (checked in
        /// SaveFolderChoiceIsKeptAndBookDownloadsGoThere).
        /// </summary>
        protected static readonly string[] Bundles = { "a1p01", "a1p02", "a1p03", "b1p01", "school_tka11_0", "school_a_0" };

        protected SchoolPagesHarness()
        {
            // Overwrites the bare student record from ServerHarness with one that holds a SCHOOL
            // course entry for book TKA1, a scored word and a dictionary entry for letter A; the
            // Course page and unit report read this record.
            Write("tks/v1/student_data/stu01.json", "{\"errorinfo\":{\"errorid\":1},\"data\":{\"account\":\"stu01\",\"starCount\":100," +
                "\"book\":[{\"courseid\":\"SCHOOL\",\"chosenbook\":\"TKA1\",\"words\":[{\"id\":\"apple\",\"score\":90}],\"sentences\":[]}]," +
                "\"dictionary\":[{\"letter\":\"A\",\"words\":[{\"id\":\"apple\",\"score\":80}]}]}}");
            Write("download/SSound_Version.json", "{\"version\":\"1\"}");
            Zip("download/SSound.zip", ("eval/", ""), ("eval/model.txt", "model"));
            Zip("download/word.ab", ("words.txt", "apple"));
            // The catalogue offers two versions under course SCHOOL, so the version picker lists
            // two items, with TK Phonics second. SCHOOL_A_0 lists twelve words, yet the first
            // dictionary level is asserted to hold ten.
            Zip("download/book.ab",
                ("CourseData.json", "{\"courses\":[{\"courseid\":\"SCHOOL\",\"coursename\":\"School English\",\"books\":[{\"version\":\"TKA\",\"grades\":[1]},{\"version\":\"TKP\",\"grades\":[1]}]}]," +
                                    "\"versionnames\":[{\"version\":\"TKA\",\"name\":\"TK English A\"},{\"version\":\"TKP\",\"name\":\"TK Phonics\"},{\"version\":\"A1\",\"name\":\"English A1\"}]}"),
                ("MasterWordList.json", "{\"wordlist\":[{\"word\":\"apple\",\"IPA\":\"ae p l\"}],\"ipalist\":[{\"ipacode\":\"ae\",\"description\":\"open front vowel, as in apple\"}]}"),
                ("MasterSentenceList.json", "{}"), ("MasterDialogueList.json", "{}"), ("MasterPhonicsDataList.json", "{}"),
                ("SCHOOL_TKA1_0.json", "{\"book\":{\"words\":[\"apple\",\"cat\"],\"sentences\":[],\"dialogueids\":[]}}"),
                ("SCHOOL_TKA11_0.json", "{\"book\":{\"words\":[\"apple\",\"cat\"],\"sentences\":[],\"dialogueids\":[]}}"),
                ("SCHOOL_TKA2_0.json", "{\"book\":{\"words\":[\"dog\"],\"sentences\":[],\"dialogueids\":[]}}"),
                ("SCHOOL_TKA_0.json", "{\"book\":{\"words\":[\"apple\",\"cat\"],\"sentences\":[],\"dialogueids\":[]}}"),
                ("SCHOOL_A_0.json", "{\"book\":{\"words\":[\"apple\",\"ant\",\"arm\",\"art\",\"axe\",\"act\",\"add\",\"age\",\"aim\",\"air\",\"ask\",\"ate\"]}}"),
                ("SCHOOL_B_0.json", "{\"book\":{\"words\":[\"bag\"]}}"),
                ("MsarerExplainList.json", "{\"explainlist\":[{\"id\":\"A1P01\",\"explainobjlist\":[{\"page\":\"P1\",\"type\":\"TL\"},{\"page\":\"P3\",\"type\":\"TL\"}]}," +
                                           "{\"id\":\"A1P02\",\"explainobjlist\":[{\"page\":\"P1\",\"type\":\"TL\"}]}]}"));
            // The word and book entries come first, so every appended bundle entry starts with a
            // comma and the joined string stays a valid JSON array body.
            var versions = "{\"name\":\"word\",\"version\":\"1\"},{\"name\":\"book\",\"version\":\"1\"}";
            foreach (var b in Bundles)
            {
                Zip("download/" + b + ".ab", ("bundle.txt", b));
                versions += ",{\"name\":\"" + b + "\",\"version\":\"2\"}";
            }
            Write("download/VersionData.json", "{\"versions\":[" + versions + "]}");
            // Two interactive classes for book A1: unit 1 still open and unit 2 ended.
            Write("tks/v1/interactive_classes/stu01.json", "{\"errorinfo\":{\"errorid\":1},\"data\":{\"classes\":[" +
                "{\"classID\":\"A1_1\",\"bookID\":\"A1\",\"unitID\":\"1\",\"starMax\":10,\"starCount\":4,\"isEnd\":false,\"schedule\":\"P3\",\"schedulePer\":0.3}," +
                "{\"classID\":\"A1_2\",\"bookID\":\"A1\",\"unitID\":\"2\",\"starMax\":10,\"starCount\":9,\"isEnd\":true,\"schedule\":\"P9\",\"schedulePer\":1}]}}");
            Write("tks/v1/paster_data/stu01.json", "{\"errorinfo\":{\"errorid\":1},\"data\":{\"houseDatas\":[{\"houseID\":\"0\",\"pasters\":[{\"id\":\"bed\",\"pastersPos\":[{\"x\":10,\"y\":20}]}]}]}}");
            // Each endpoint the pages post to gets an errorid 1 answer, so every post has a reply
            // file to read.
            foreach (var p in new[] { "save_paster_data", "ipa_scores", "practice_time", "logout", "logout_code", "use_time" })
                Write("tks/v1/" + p + ".json", "{\"errorinfo\":{\"errorid\":1}}");
            // Clears cards left by an earlier test, so tiles and letters start locked until a test
            // calls CardsPassed.
            TKCardManager.Instance.SetData(null);
            // -1 marks no unit as chosen; Dispose sets it again.
            Data.currentUnit = -1;
            Load("App");
            LogIn();
            // Every test starts on BookVideo; this waits up to 60 frames for login and the
            // downloads to finish.
            Assert.True(FrameLoop.StepUntil(() => PageManager.Get.CurrentPage == Constants.AppPage.BookVideo, 60));
        }

        /// <summary>
        /// A missing object counts as not shown, so a test can assert a path is hidden even when it
        /// does not exist.
        /// </summary>
        protected static bool Shown(string path) => Player.Host.FindPath(path)?.activeInHierarchy ?? false;

        protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        /// <summary>
        /// Resets the statics before base.Dispose, which clears the cards and stops the server.
        /// </summary>
        public override void Dispose()
        {
            Data.currentUnit = -1;
            Data.BookID = null;
            new_Engine.AssetbundleManager.WordBundle = null;
            new_Engine.AssetbundleManager.BookBundle = null;
            new_Engine.AssetbundleManager.BookName = "";
            base.Dispose();
        }
    }
}
