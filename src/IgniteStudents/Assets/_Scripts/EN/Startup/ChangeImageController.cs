/*
 * Avatar-editing panel. The user picks an image file through the Windows open-file dialog or shows
 * a live webcam feed, scales it with a slider, and confirms. On confirm, the screen area under the
 * mask becomes the new portrait. The file path goes to GetTexture, which loads the image and sizes
 * headImage to cover the mask; the camera button runs StartCam after permission. Both paths record
 * baseline sizes that ChangeImageSize multiplies. DoScreenShot captures pixels at end of frame,
 * stores them in WebData, uploads the PNG and closes the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;
using System.Runtime.InteropServices;

public class ChangeImageController : MonoBehaviour
{
    //按钮-选择文件
    public Button openFileButton;
    //按钮-调用相机
    public Button openCameraButton;
    //取消按钮
    public Button cancleButon;
    //图片缩放的Slider
    public Slider changeSizeSlider;
    //头像修改页面
    public GameObject changeHeadImagePanel;
    //头像
    public Image headImage;
    //摄像头texture
    public RawImage rawImage;
    //遮罩
    public Image mask;
    // 文件夹路径
    private string DataPath;
    //头像Image大小
    private Vector2 headImagerectTransform;
    //摄像头Image大小
    private Vector2 rawImageRectTransform;
    // 图片展示
    public Texture2D img = null;
    private bool click = false;
    //摄像头
    private string deviceName = null;
    /// <summary>
    /// Live webcam texture. It is stopped before a new one is created, on cancel, after a file
    /// image loads, and after OK.
    /// </summary>
    private WebCamTexture tex = null;

    public RawImage userPortrait;

    // Use this for initialization
    void Start()
    {
        headImage.gameObject.SetActive(false);
        rawImage.gameObject.SetActive(false);

        DataPath = Application.streamingAssetsPath;

        openFileButton.onClick.AddListener(() =>
        {
            EnterImage();
            

        });

        openCameraButton.onClick.AddListener(() =>
        {
            headImage.gameObject.SetActive(false);
            rawImage.gameObject.SetActive(true);
            // Baseline size of the camera view, which later slider scaling multiplies.
            rawImageRectTransform = rawImage.GetComponent<RectTransform>().sizeDelta;

            StartCoroutine(StartCam());
        });
        cancleButon.onClick.AddListener(() =>
        {
            changeHeadImagePanel.SetActive(false);
            headImage.gameObject.SetActive(false);
            headImage.sprite = null;
            if (tex != null) tex.Stop();
        });

    }
    /// <summary>
    /// Shows the existing portrait if WebData holds one; loading a file or opening the camera hides
    /// it again.
    /// </summary>
    private void OnEnable()
    {
        if(WebData.UserPortrait != null)
        {
            userPortrait.texture = WebData.UserPortrait;
            userPortrait.gameObject.SetActive(true);
        }
    }
    IEnumerator StartCam()
    {
        // Requested camera size is twice the mask rect's right edge in local units; on portrait
        // screens, screen height is used instead. The request is a square of maxl by maxl at 12
        // fps.
        int maxl = (int)mask.GetComponent<RectTransform>().rect.xMax * 2;
        if (Screen.height > Screen.width)
        {
            maxl = Screen.height;
        }
        // Waits for the permission prompt; if access is denied, the method ends and nothing is
        // shown.
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {

            WebCamDevice[] devices = WebCamTexture.devices;
            //设备的名称
            if (devices.Length > 0)
            {
                // The first listed camera is always used.
                deviceName = devices[0].name;

                if (tex != null) tex.Stop();
                tex = new WebCamTexture(deviceName, maxl, maxl, 12);
                tex.wrapMode = TextureWrapMode.Repeat;
                rawImage.texture = tex;
                tex.Play();

                userPortrait.gameObject.SetActive(false);
            }
            else
            {
                Debug.Log("对不起，当前设备没有摄像头");
                //弹窗提示 
                CoreEngine.Get.ConfirmDialog("Camera not detected. Please make sure it is turned on.", () =>
                {
                    CoreEngine.Get.confirmDialog.SetActive(false);

                }, () =>
                {

                }, false);
            }
        }



    }

    void OpenDialog()
    {
        click = true;
    }

    /// <summary>
    /// 打开文件夹
    /// </summary>
    void EnterImage()
    {
        OpenFileName openFile = new OpenFileName();
        openFile.structSize = Marshal.SizeOf(openFile);//文件对话框结构的大小   

        openFile.filter = "All Files\0*.*\0\0";//文件过滤器   
        openFile.file = new string(new char[256]);//存放用户选择的文件的路径和文件名   
        // maxFile and maxFileTitle tell the dialog how large the 256- and 64-character buffers
        // are.
        openFile.maxFile = openFile.file.Length;
        openFile.fileTitle = new string(new char[64]);//存放用户选择的文件的名称   
        openFile.maxFileTitle = openFile.fileTitle.Length;
        openFile.initialDir = Application.dataPath;//初始目录   
        openFile.title = "Open Project";//标题   
        openFile.defExt = "JPG";//默认扩展名
        openFile.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000200 | 0x00000008;
        // Returns false when the user cancels, so nothing loads; on success the chosen path is
        // written back into openFile.file.
        if (WindowDll.GetOpenFileName(openFile))
        {
            StartCoroutine(GetTexture(openFile.file));
            

        }



    }

    //通过URL
    IEnumerator GetTexture(string url)
    {
        WWW wwwTexture = new WWW("file://" + url);
        yield return wwwTexture;
        if (wwwTexture.isDone)
        {
            img = wwwTexture.texture;
        }

        // The sprite covers the whole texture and pivots at its bottom-left corner.
        Sprite sprite = Sprite.Create(img, new Rect(0, 0, img.width, img.height), Vector2.zero);
        headImage.sprite = sprite;
        headImage.SetNativeSize();

        // Despite their names, max is the width and min is the height. The scale is chosen from
        // the shorter side so that side fills the mask. For example, a 100×50 image with a 200×200
        // mask gives value = 200 / 50 = 4, so the size becomes 400×200.
        float max = sprite.rect.width;
        float min = sprite.rect.height;
        float minl = 0;
        float value = 0.0f;
        //算出哪个最大
        if (max > min)
        {
            minl = min;
            value = mask.rectTransform.rect.height / min;

        }
        else
        {
            minl = max;

            value = mask.rectTransform.rect.width / max;
        }

        // Scaling applies only when the shorter side is smaller than the mask; larger images keep
        // the native size set above.
        if (minl < mask.rectTransform.rect.width || (minl < mask.rectTransform.rect.height))
        {
            headImage.rectTransform.sizeDelta =
          new Vector2((float)(max * value), (float)(min * value));
        }



        // Baseline for slider scaling, taken after the initial fit.
        headImagerectTransform = headImage.GetComponent<RectTransform>().sizeDelta;
        headImage.gameObject.SetActive(true);
        rawImage.gameObject.SetActive(false);
        if (this.tex != null) this.tex.Stop();

        userPortrait.gameObject.SetActive(false);
    }




    /// <summary>
    /// 图片缩放
    /// </summary>
    public void ChangeImageSize()
    {
        // Both views are scaled from their baselines by |1 + slider|, so a value of 0.2 gives 1.2
        // times the baseline. Nothing scales until headImage has a sprite.
        if (headImage.sprite != null)
        {
            headImage.GetComponent<RectTransform>().sizeDelta = headImagerectTransform * Math.Abs((1 + changeSizeSlider.value));
            rawImage.GetComponent<RectTransform>().sizeDelta = rawImageRectTransform * Math.Abs((1 + changeSizeSlider.value));
        }
        else
        {
            Debug.Log("图片为空");
        }
    }
    public void OnClickAmplifyButton()
    {
        // Steps of 0.2; the slider clamps the value to its own range.
        changeSizeSlider.value += 0.2f;
    }
    public void OnClickShrinkButton()
    {
        changeSizeSlider.value -= 0.2f;
    }

    public void OcClickOkButton()
    {
        StartCoroutine(DoScreenShot());
    }

    IEnumerator DoScreenShot()
    {
        var r = this.mask.GetPixelAdjustedRect();
        // Waiting for end of frame lets ReadPixels read the fully rendered frame.
        yield return new WaitForEndOfFrame();


        // The mask's local corners go through this controller's transform, not the mask's, into
        // world space, then through Camera.main into screen pixels.
        Vector2 min = new Vector2(this.mask.rectTransform.rect.xMin, this.mask.rectTransform.rect.yMin);
        Vector3 worldmin = this.transform.TransformPoint(min);
        Vector2 rmin = (Vector2)Camera.main.WorldToScreenPoint(worldmin);

        Vector2 max = new Vector2(this.mask.rectTransform.rect.xMax, this.mask.rectTransform.rect.yMax);
        Vector3 worldmax = this.transform.TransformPoint(max);
        Vector2 rmax = (Vector2)Camera.main.WorldToScreenPoint(worldmax);
        // This local Rect named tex hides the webcam field; the Stop call below uses this.tex to
        // reach the field.
        Rect tex = Rect.MinMaxRect(rmin.x, rmin.y, rmax.x, rmax.y);

        // Size comes from the screen-space corner difference, truncated to int; RGB24 drops alpha.
        Texture2D screenShot = new Texture2D((int)(rmax.x - rmin.x), (int)(rmax.y - rmin.y), TextureFormat.RGB24, false);
        screenShot.ReadPixels(tex, 0, 0);

        screenShot.Apply();
        // The PNG bytes are uploaded, and the texture itself is kept in WebData and its rawImage.
        byte[] bt = screenShot.EncodeToPNG();
        WebData.UserPortrait = screenShot;
        WebData.UserPortrait = screenShot;
        WebData.rawImage.texture = screenShot;
        WebData.UpdatePortrait(bt);

        // headImage now shows the captured crop at mask size, and the baseline resets so later
        // scaling starts from there.
        headImage.sprite = Sprite.Create(screenShot, new Rect(0, 0, screenShot.width, screenShot.height), Vector2.zero);
        headImage.GetComponent<RectTransform>().sizeDelta = this.mask.GetComponent<RectTransform>().sizeDelta;
        headImagerectTransform = headImage.GetComponent<RectTransform>().sizeDelta;

        if (this.tex != null) this.tex.Stop();
        changeHeadImagePanel.SetActive(false);
    }
}

#region WindowDll

/// <summary>
/// Sequential layout with Auto charset, mirroring the Win32 OPENFILENAME structure. The marshaler
/// maps fields by position, so their order must stay as it is, and structSize must hold
/// Marshal.SizeOf of an instance.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class OpenFileName
{

    public int structSize = 0;
    public IntPtr dlgOwner = IntPtr.Zero;
    public IntPtr instance = IntPtr.Zero;
    public string filter = null;
    public string customFilter = null;
    public int maxCustFilter = 0;
    public int filterIndex = 0;
    public string file = null;
    public int maxFile = 0;
    public string fileTitle = null;
    public int maxFileTitle = 0;
    public string initialDir = null;
    public string title = null;
    public int flags = 0;
    public short fileOffset = 0;
    public short fileExtension = 0;
    public string defExt = null;
    public IntPtr custData = IntPtr.Zero;
    public IntPtr hook = IntPtr.Zero;
    public string templateName = null;
    public IntPtr reservedPtr = IntPtr.Zero;
    public int reservedInt = 0;
    public int flagsEx = 0;

}

public class WindowDll
{

    /// <summary>
    /// P/Invoke into comdlg32. The [In, Out] marshaling copies the dialog's output, including the
    /// chosen path, back into the passed object.
    /// </summary>
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]

    public static extern bool GetOpenFileName([In, Out] OpenFileName ofn);

    /// <summary>
    /// Forwards directly to GetOpenFileName.
    /// </summary>
    public static bool GetOpenFileName1([In, Out] OpenFileName ofn)
    {
        return GetOpenFileName(ofn);
    }

}
#endregion
