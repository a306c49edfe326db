/*
 * Checks the startup loading stage against server files staged under download. The constructor
 * stages a scoring package with its version, a version table that puts the word and book bundles
 * at version 3, and the two bundle zips, then loads App. Each test logs in and steps frames until
 * the BookVideo page is reached, then checks the files on disk and what Data holds. The tests also
 * cover a bundle that is missing for a while, a second loading pass and a logout followed by a new
 * login.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LoadingTests : ServerHarness
    {
        public LoadingTests()
        {
            Write("download/SSound_Version.json", "{\"version\":\"2\"}");
            // The zip holds an empty eval/ directory entry and a file inside it. The test below
            // expects the file at path_SSound_eval/eval/model.txt, so the folder layout inside the
            // zip is kept on extraction.
            Zip("download/SSound.zip", ("eval/", ""), ("eval/model.txt", "offline scoring model"));
            Write("download/VersionData.json", "{\"versions\":[{\"name\":\"word\",\"version\":\"3\"},{\"name\":\"book\",\"version\":\"3\"}]}");
            Zip("download/word.ab", ("words.txt", "apple"));
            // CourseData names course SCHOOL "School English", and the word list gives apple the
            // IPA "ae p l"; the tests read both back from Data. The other three master lists are
            // empty objects.
            Zip("download/book.ab",
                ("CourseData.json", "{\"courses\":[{\"courseid\":\"SCHOOL\",\"coursename\":\"School English\",\"books\":[{\"version\":\"TKA\",\"grades\":[1]}]}],\"versionnames\":[{\"version\":\"TKA\",\"name\":\"TK English\"}]}"),
                ("MasterWordList.json", "{\"wordlist\":[{\"word\":\"apple\",\"IPA\":\"ae p l\"}]}"),
                ("MasterSentenceList.json", "{}"), ("MasterDialogueList.json", "{}"), ("MasterPhonicsDataList.json", "{}"));
            Load("App");
        }

        [Fact]
        public void LoadingUnzipsTheScoringPackageDownloadsTheBundlesAndFillsData()
        {
            LogIn();

            Assert.True(FrameLoop.StepUntil(() => PageManager.Get.CurrentPage == Constants.AppPage.BookVideo, 50));
            Assert.Equal("offline scoring model", File.ReadAllText(Path.Combine(Constants.path_SSound_eval, "eval", "model.txt")));
            Assert.False(File.Exists(Path.Combine(Constants.path_SSound_eval, "SSound.zip")));
            Assert.True(File.Exists(Path.Combine(Constants.SavePath, "book.ab")));
            Assert.Equal("3", Data.FindVersion("book").version);
            Assert.Equal("School English", Data.courseData.courses[0].coursename);
            Assert.Equal("ae p l", Data.FindMasterWord("apple").IPA);
            Assert.True(new_Engine.AppMain.Get.mainGroup.activeSelf);
        }

        [Fact]
        public void ABundleMissingOnTheServerIsFetchedAgainUntilItComes()
        {
            var book = Path.Combine(DataDir, "download", "book.ab");
            // The book bundle is moved away for 30 frames and then put back. The page can still
            // reach BookVideo only if the client requests the bundle again after the failed
            // attempt.
            File.Move(book, book + ".later");   // 服务器上暂时没有课本包（404）
            LogIn();
            FrameLoop.Step(30);
            File.Move(book + ".later", book);

            Assert.True(FrameLoop.StepUntil(() => PageManager.Get.CurrentPage == Constants.AppPage.BookVideo, 50));
            Assert.Equal("School English", Data.courseData.courses[0].coursename);
            Assert.Equal("3", Data.FindVersion("book").version);
        }

        [Fact]
        public void LoadingKeepsBundlesWhoseVersionIsCurrent()
        {
            LogIn();
            Assert.True(FrameLoop.StepUntil(() => PageManager.Get.CurrentPage == Constants.AppPage.BookVideo, 50));
            // The book bundle is deleted from the server before a second pass through Loading.
            // Course data can then still fill only if the saved book.ab, already at version 3, is
            // kept and not downloaded again.
            File.Delete(Path.Combine(DataDir, "download", "book.ab"));

            // This restores the value the Harness constructor sets before the first load.
            LoadingPanel.isLoad = true;
            PageManager.Get.ChangePage(Constants.AppPage.Loading);

            Assert.True(FrameLoop.StepUntil(() => PageManager.Get.CurrentPage == Constants.AppPage.BookVideo, 50));
            Assert.Equal("School English", Data.courseData.courses[0].coursename);
        }

        [Fact]
        public void ANewUsersWordBankIsKeptAtTheNextLogin()
        {
            Write("tks/v1/logout.json", "{\"errorinfo\":{\"errorid\":1}}");
            LogIn();
            Assert.True(FrameLoop.StepUntil(() => PageManager.Get.CurrentPage == Constants.AppPage.BookVideo, 50));
            var bank = Data.GetStudentDataPath() + Constants.fileStudentWordBankData + ".json";
            // The write time is recorded so that a deleted and recreated word bank would show up
            // as a changed timestamp.
            var saved = File.GetLastWriteTimeUtc(bank);

            Do("click Canvas/AppMain/mainGroup/BottonBar/SetButton");
            Do("click Canvas/SettingsPanel/LogoutButton");
            Do("click Canvas/ConfirmGroup(Clone)/ConfirmDialog/YesButton");
            // The null check lets the condition run while no PageManager is present during the
            // return to the login page.
            Assert.True(FrameLoop.StepUntil(() => PageManager.Get != null && PageManager.Get.CurrentPage == Constants.AppPage.Login, 30));
            LogIn();
            Assert.True(FrameLoop.StepUntil(() => PageManager.Get.CurrentPage == Constants.AppPage.BookVideo, 50));
            Assert.Equal(saved, File.GetLastWriteTimeUtc(bank));   // 没有被删掉重建
        }
    }
}
