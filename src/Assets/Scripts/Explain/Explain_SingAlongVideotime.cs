/*
 * Controls one video panel of the sing-along: children 0, 1 and 2 are the VideoPlayer, pause
 * button and play button, and the pause button shows only while the pointer is over the panel.
 * OnEnable rewinds to the start and wires the buttons; when the video ends, a link of "Finish"
 * reveals NextBtn, hides this panel and sets RecordPlay false on SingAlongPanel_Explain, while any
 * other link calls its TeachCallBack to begin recording.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class SingVedioCtrl : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    private UnityEngine.Video.VideoPlayer _VideoPlayer;
    private Transform _Pause;
    private Transform _Play;
    private Explain explain;
    private SingAlongPanel_Explain _SingCtrl;
    public string link;
    public GameObject NextBtn;
    public void OnPointerEnter(PointerEventData eventData){
        _Pause.gameObject.SetActive(true);
    }
    public void OnPointerExit(PointerEventData eventData){
        _Pause.gameObject.SetActive(false);
    }

    private void Awake()
    {
        _VideoPlayer = transform.GetChild(0).GetComponent<UnityEngine.Video.VideoPlayer>();
        _Pause = transform.GetChild(1);
        _Play = transform.GetChild(2);
        explain = CoreEngine.Get.gameObject.GetComponent<Explain>();
        _SingCtrl = explain.singAlongPanel;
        
    }

    void OnEnable()
    {
        _Play.gameObject.SetActive(true);
        _Pause.gameObject.SetActive(false);
        _VideoPlayer.time = 0;
        _Play.GetComponent<Button>().onClick.AddListener(delegate 
        {
            _VideoPlayer.Play();
            _Play.gameObject.SetActive(false);
        });

        _Pause.GetComponent<Button>().onClick.AddListener(delegate {
            _VideoPlayer.Pause();
            _Play.gameObject.SetActive(true);
        });
        // Removing before adding keeps a single subscription however often the panel is enabled.
        _VideoPlayer.loopPointReached -= NextLink;
        _VideoPlayer.loopPointReached += NextLink;
    }

    private void NextLink(UnityEngine.Video.VideoPlayer video) {
        // Clears the play listeners so the next OnEnable adds only one.
        _Play.GetComponent<Button>().onClick.RemoveAllListeners();
        if (link == "Finish")
        {
            NextBtn.SetActive(true);
            transform.gameObject.SetActive(false);
            _SingCtrl.RecordPlay = false;
        }
        else {
            _SingCtrl.TeachCallBack();
        }
    }
}
