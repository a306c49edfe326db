using UnityEngine;
using UnityEngine.SceneManagement;

public class PrizePanelCtrl : MonoBehaviour
{
    public AudioSource audioSource;
    // Start is called before the first frame update
    private void Start()
    {
        
    }

    // Update is called once per frame
    private void Update()
    {

    }

    public void OnStickersButtonClicked()
    {
        // Loads the MyHouse scene by name, so it must be in the build's scene list.
        audioSource.Play();
        SceneManager.LoadScene("MyHouse");
    }

    public void OnPuzzlesButtonClicked()
    {
        audioSource.Play();
        PageManager.Get.jigsawPanel.SetActive(true);//我的课本
    }

    /// <summary>
    /// Only plays the click sound.
    /// </summary>
    public void OnEggsButtonClicked()
    {
        audioSource.Play();
    }
}
