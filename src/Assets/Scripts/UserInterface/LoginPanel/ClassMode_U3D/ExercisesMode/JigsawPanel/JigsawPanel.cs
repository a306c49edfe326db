using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// 拼图
/// </summary>
public class JigsawPanel : MonoBehaviour
{
    void OnEnable()
    {

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void onButtonClicked(string bookID)
    {
        // bookID is not used; every book loads the same scene.
        SceneManager.LoadScene("JigsawPuzzle");
    }
}
