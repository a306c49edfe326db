/*
 * Eager singleton that loads scenes by name through SceneManager, with one helper per scene.
 * Returning to the main scene first opens the loading view and ends study time through
 * GlobalControl.
 */
using TalnoRex;
using UnityEngine.SceneManagement;

public class TKSceneManager
{
    private static TKSceneManager _instance = new TKSceneManager();
    public static TKSceneManager Get => _instance;
    private TKSceneManager() { }
    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void LoadTalnoRexMain()
    {
        // Both GlobalControl calls run before the scene switch begins.
        GlobalControl.Get.OpenLoad(true);
        GlobalControl.Get.StudyTimeOver();
        LoadScene("Main_Android");
    }
    public void LoadPrePare()
    {
        LoadScene("Prepare");
    }
    public void LoadGameResult()
    {
        LoadScene("GameResult");
    }
    public void LoadOLGame()
    {
        LoadScene("OnLine_Android");
    }
    public void LoadLogin()
    {
        LoadScene("Login_Android");
    }
    public void LoadHouse()
    {
        LoadScene("MyHouse");
    }
}
