/*
 * Loads the App scene without logging in first and checks that it lands on the Login page, with
 * the login panel visible and the main group inactive.
 */
using Xunit;

namespace Tests
{
    public class StartTests : Harness
    {
        [Fact]
        public void AppSceneWithNobodyLoggedInShowsTheLoginPage()
        {
            Load("App");

            Assert.Equal(Constants.AppPage.Login, PageManager.Get.CurrentPage);
            Assert.True(PageManager.Get.loginPanel.activeInHierarchy);
            Assert.False(new_Engine.AppMain.Get.mainGroup.activeSelf);
        }
    }
}
