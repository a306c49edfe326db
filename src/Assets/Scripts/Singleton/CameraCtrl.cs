/*
 * Shows a device camera feed on this object's RawImage, with a dropdown to pick the camera, a
 * 90-degree rotate button and a zoom slider. Enabling the object refills the dropdown and starts
 * the StartWebCam coroutine, which asks for webcam permission, waits for devices and plays the
 * first one. Disabling stops the feed, puts origTexture back and resets the button sprites. The
 * WebCamTexture is static, so every CameraCtrl shares one feed, and StopWebcam sets it back to
 * null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class CameraCtrl : MonoBehaviour
{
    /// <summary>
    /// Zoom gain: the applied scale is 1 + scale × slider value.
    /// </summary>
    public float scale = 1f;
    private static WebCamTexture frontCam;
    WebCamDevice[] devices;
    /// <summary>
    /// Index into devices of the camera in use; StartWebcam and StartWebCam also copy it into the
    /// dropdown value.
    /// </summary>
    int deviceId;
    Texture origTexture;
    private bool isVideo;
    private RectTransform rectTransform;

    /// <summary>
    /// Absolute rotation in degrees, cycling through 0, 90, 180 and 270.
    /// </summary>
    private float rotationZ;

    public GameObject cameraRawParent;

    public Image WebcamButton;
    public Image RotateButton;
    public Slider cameraSlider;
    public GameObject errorText;
    public GameObject rotateButton;
    public GameObject CameraSlider;
    public GameObject cameraMaskImage;

    public TMP_Dropdown dropdown;
    // Use this for initialization
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        rotationZ = 0;
    }
    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        dropdown.ClearOptions();
        // Options are rebuilt on every enable, so the list shows the cameras present at that
        // moment.
        InitDorpdown();
        // Started by name so that StopWebcam can stop it with StopCoroutine using the same string.
        StartCoroutine("StartWebCam");
    }

    void OnDisable()
    {
        StopWebcam();
        rotateButton.SetActive(false);
        CameraSlider.SetActive(false);
    }

    public void SwitchToWebcam()
    {
        // Toggles the feed: a playing camera hides this object, which stops it through OnDisable;
        // otherwise activating the object starts it through OnEnable.
        if (frontCam != null && frontCam.isPlaying)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    public void SwitchDevices()
    {

        // Moves to the next camera. Past the last one the index wraps to 0 and the camera panel is
        // hidden instead.
        deviceId++;
        if (deviceId < devices.Length)
        {
            frontCam.Stop();
            frontCam.deviceName = devices[deviceId].name;
            GetComponent<RawImage>().texture = frontCam;
            frontCam.Play();
        }
        else
        {
            deviceId = 0;
            cameraRawParent.SetActive(false);
        }
    }

    public void InitDorpdown()
    {

        List<string> dropOptions = new List<string>();
        foreach (var webDevice in WebCamTexture.devices)
        {
            dropOptions.Add(webDevice.name);
        }
        // With no cameras the dropdown is hidden and no listener is added.
        if (dropOptions.Count <= 0)
        {
            dropdown.gameObject.SetActive(false);
            return;
        }
        dropdown.AddOptions(dropOptions);
        // Listeners are cleared first so that repeated enables do not stack handlers.
        dropdown.onValueChanged.RemoveAllListeners();
        dropdown.onValueChanged.AddListener((int index) =>
        {
            SwitchDevices(index);
        });


    }

    public void SwitchDevices(int index)
    {
        // index follows dropdown order, which was built from WebCamTexture.devices; without a
        // running feed only deviceId changes.
        deviceId = index;
        if (frontCam != null)
        {
            frontCam.Stop();
            frontCam.deviceName = devices[deviceId].name;
            GetComponent<RawImage>().texture = frontCam;
            frontCam.Play();
        }

    }


    public void StartWebcam()
    {
        // The texture, the original image and the device list are captured only when no feed
        // exists; later calls reuse them and the stored deviceId.
        if (frontCam == null)
        {
            frontCam = new WebCamTexture();
            origTexture = GetComponent<RawImage>().texture;
            devices = WebCamTexture.devices;
            deviceId = 0;
        }
        if (devices.Length > 0)
        {
            frontCam.deviceName = devices[deviceId].name;
            dropdown.value = deviceId;
            GetComponent<RawImage>().texture = frontCam;
            frontCam.Play();
            RotateButton.sprite = Resources.Load<Sprite>("Games/App/AICameraButton-04");
            cameraSlider.value = 0;
            isVideo = true;
            cameraMaskImage.SetActive(false);
        }
        else
        {
            cameraMaskImage.SetActive(true);
        }
        WebcamButton.sprite = Resources.Load<Sprite>("Games/App/AICameraButton-02");
    }

    IEnumerator StartWebCam()
    {
        // Yielding on the request waits until the user answers the permission prompt.
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);

        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            if (frontCam != null)
            {
                frontCam.Stop();
            }
            // Waits up to 300 frames for the device list to become non-empty.
            for (int i = 0; WebCamTexture.devices.Length == 0 && i < 300; i++)
            {
                yield return new WaitForEndOfFrame();
            }
            devices = WebCamTexture.devices;

            if (devices.Length <= 0)
            {
                cameraMaskImage.SetActive(true);
            }
            else
            {
                deviceId = 0;
                // A new texture is created on each run; any earlier one was stopped above.
                frontCam = new WebCamTexture();
                frontCam.deviceName = devices[deviceId].name;
                dropdown.value = deviceId;
                GetComponent<RawImage>().texture = frontCam;
                frontCam.Play();
                RotateButton.sprite = Resources.Load<Sprite>("Games/App/AICameraButton-04");
                cameraSlider.value = 0;
                isVideo = true;
                cameraMaskImage.SetActive(false);
            }
            WebcamButton.sprite = Resources.Load<Sprite>("Games/App/AICameraButton-02");

        }
    }

    void OnApplicationPause(bool pause)
    {
        // Runs on both pause and resume, and calls Play in either case.
        if (frontCam != null)
        {
            frontCam.Play();
        }
    }

    public void StopWebcam()
    {
        StopCoroutine("StartWebCam");
        if (frontCam != null)
        {
            frontCam.Stop();
        }
        GetComponent<RawImage>().texture = origTexture;
        frontCam = null;
        WebcamButton.sprite = Resources.Load<Sprite>("Games/App/AICameraButton-01");
        RotateButton.sprite = Resources.Load<Sprite>("Games/App/AICameraButton-03");
        errorText.SetActive(false);
        isVideo = false;
    }

    public void TakePhoto()
    {
        // Pausing keeps the last frame on screen as the photo.
        frontCam.Pause();
    }

    public void onRotateButtonClicked()
    {
        if (isVideo)
        {
            // Example: from 270, adding 90 gives 360, which wraps to 0. The rotation is set as an
            // absolute value and is not added onto the transform.
            rotationZ += 90;
            if (rotationZ >= 360)
            {
                rotationZ = 0;
            }
            Vector3 euler = new Vector3(0, 0, rotationZ);
            rectTransform.rotation = Quaternion.Euler(euler);
        }
    }

    public void onCameraSliderValueChanged()
    {
        if (isVideo)
        {
            // Example: with scale 1 and the slider at 0.4, x and y are both scaled to 1.4, while z
            // stays 1.
            float m_scale = 1 + (scale * cameraSlider.value);
            rectTransform.localScale = new Vector3(m_scale, m_scale, 1);

        }
    }

    public void Enlargement()
    {

        if (cameraSlider.value < 1)
        {
            // Steps the slider by 0.2 and reapplies the zoom; the slider's own range also clamps
            // the value.
            cameraSlider.value += 0.2f;
            onCameraSliderValueChanged();
        }
    }

    public void Shrink()
    {
        if (cameraSlider.value > 0.2)
        {
            cameraSlider.value -= 0.2f;
            onCameraSliderValueChanged();
        }
    }
}
