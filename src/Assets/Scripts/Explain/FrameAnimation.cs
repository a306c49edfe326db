/*
 * Plays a sprite sequence on a UI Image, advancing one frame every rateTime seconds while loop is
 * non-zero. Other scripts start a play by setting loop. A negative loop cycles forever, a positive
 * loop counts down once per full cycle, and zero holds the current frame. An editor context-menu
 * action fills the sprite list by reading image files from a directory.
 */
using System.IO;
using UnityEngine;

public class FrameAnimation : MonoBehaviour
{
    [Header("序列帧图片")]
    public Sprite[] spriteList;
    [Header("显示图片")]
    public UnityEngine.UI.Image showImage;
    [Header("播放时间间隔")]
    public float rateTime = 0.05f;
    [Header("是否循环，小于0为无限循环，大于0为相应循环次数，等于0不播放")]
    public int loop;

    public string path;

    float startTime;
    int spriteCount;
    int index;

    // Start is called before the first frame update
    void Start()
    {
        InitAnimation();
    }

    public void InitAnimation()
    {
        spriteCount = spriteList.Length;
        index = 0;
        if (spriteCount > 0)
        {
            showImage.sprite = spriteList[index];
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Example: with 10 sprites and loop 2, frames 1 to 9 then 0 play twice; loop then reaches
        // 0 and the animation holds on frame 0.
        if (startTime + rateTime < Time.time && loop != 0)
        {
            startTime = Time.time;
            index++;
            if (index >= spriteCount)
            {
                index = 0;
                if (loop > 0)
                {
                    loop--;
                }
            }
            showImage.sprite = spriteList[index];
        }
    }



    [ContextMenu("SetImage")]
    private void AddImage()
    {
        FileSystemInfo[] files = new DirectoryInfo(path).GetFileSystemInfos();
        int num = 0;
        // The array is sized for half the directory entries, matching one .meta file per image;
        // only non-.meta files fill it.
        spriteList = new Sprite[files.Length / 2];
        foreach (var file in files)
        {
            //生成文件名
            string temPath = file.ToString();
            int lastIdx = temPath.LastIndexOf("\\");
            string lastName = temPath.Substring(lastIdx + 1);
            if (!lastName.Contains(".meta"))
            {
                Sprite tem = LoadByIO(path + "/" + lastName);
                spriteList[num] = tem;
                num += 1;
            }
        }
    }

    private Sprite LoadByIO(string pPath)
    {
        FileStream fileStream = new FileStream(pPath, FileMode.Open, FileAccess.Read);
        fileStream.Seek(0, SeekOrigin.Begin);
        byte[] data = new byte[fileStream.Length];
        fileStream.Read(data, 0, (int)fileStream.Length);
        fileStream.Close();
        fileStream.Dispose();
        fileStream = null;

        int width = 300;
        int height = 372;

        Texture2D texture2D = new Texture2D(width, height);
        // LoadImage resizes the texture to the image's own size, so the 300x372 start size does
        // not limit it. The sprite covers the whole texture with a centred pivot.
        texture2D.LoadImage(data);
        return Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
    }
}
