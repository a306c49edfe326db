/*
 * Runs a sliding-tile puzzle. Start builds an N×N grid of tile objects from a prefab, each showing
 * one slice of a cover texture, and records every tile's solved position. It then hides one tile
 * as the gap, shuffles the board with random arrow-key moves and switches the game to Playing.
 * Update turns mouse clicks (a raycast on the Tile layer) and arrow keys into HitTile calls, but
 * only while Playing and while no move is in progress. TileMoveEnd clears that busy flag and
 * checks for a win. Settings come from static MyPuzzle fields, and TileCtrl reads moveType through
 * Instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class JigsawPuzzleCtrl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so tiles can read moveType through it as soon as their positions are assigned
    /// in Start.
    /// </summary>
    public static JigsawPuzzleCtrl Instance;

    public Transform tilePool;
    public GameObject tilePrefab;
    public TileCtrl[,] tileCtrlArray;

    public Sprite sprite;
    public GameObject bgObj;
    /// <summary>
    /// 0 makes tiles jump straight to a new position and 1 makes them tween there; read by
    /// TileCtrl.CurrentPos.
    /// </summary>
    public int moveType;

    /// <summary>
    /// While true, Update ignores all input; TileMoveEnd clears it.
    /// </summary>
    private bool moveState;

    private TileCtrl emptyTile;

    public Text stepNumText;
    private int stepNum = 0;

    public PurdahCtrl purdahCtrl;

    /// <summary>
    /// How many tiles, counted row by row from index 1, get the cover texture; the rest stay
    /// untextured.
    /// </summary>
    private float showTileCount;

    /// <summary>
    /// False when only part of the picture is unlocked, which makes GameWinJudgement always return
    /// false.
    /// </summary>
    private bool isShowAll = true;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        //显示步数
        stepNumText.text = "步数：" + stepNum.ToString();
        // Example: a 4×4 board with bookSchedule 0.5 gives 8, so only the first two rows of tiles
        // show the picture.
        showTileCount = MyPuzzle.chessboardSize * MyPuzzle.chessboardSize * MyPuzzle.bookSchedule;
        if(showTileCount < MyPuzzle.chessboardSize * MyPuzzle.chessboardSize)
        {
            isShowAll = false;
        }
        //创建拼图块
        tileCtrlArray = new TileCtrl[MyPuzzle.chessboardSize, MyPuzzle.chessboardSize];
        sprite = Resources.Load<Sprite>("Jigsaw/" + MyPuzzle.spriteName);
        //适应摄像机
        Camera.main.orthographicSize = 1.3f * MyPuzzle.chessboardSize / 2;
        Camera.main.transform.position = new Vector3((MyPuzzle.chessboardSize - 1) / 2.0f, (MyPuzzle.chessboardSize - 1) / 2.0f, -10);
        bgObj.transform.localScale = (float)MyPuzzle.chessboardSize * Vector3.one;
        //初始化拼图块
        GameObject cloneObj;
        int index = 0;
        for (int i = 0; i < MyPuzzle.chessboardSize; i++)
        {
            for (int j = 0; j < MyPuzzle.chessboardSize; j++)
            {
                index++;
                cloneObj = Instantiate(tilePrefab, tilePool);
                tileCtrlArray[i, j] = cloneObj.GetComponent<TileCtrl>();
                tileCtrlArray[i, j].name = "Tile" + (MyPuzzle.chessboardSize * i + j);
                if(index <= showTileCount) 
                {
                    tileCtrlArray[i, j].GetComponent<MeshRenderer>().material.mainTexture = sprite.texture;
                }
                // Each tile shows a 1/N by 1/N window of the texture, offset by its column and
                // row; for N = 4, tile [1,2] samples from (0.5, 0.25).
                float tileScale = 1f / MyPuzzle.chessboardSize;
                tileCtrlArray[i, j].GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(tileScale, tileScale);
                tileCtrlArray[i, j].GetComponent<MeshRenderer>().material.mainTextureOffset =
                    tileScale * new Vector2(j, i);
            }
        }
        // Row 0, last column is the gap; HideFlag turns off its renderer and collider, so it can
        // be neither seen nor hit by the raycast.
        emptyTile = tileCtrlArray[0, MyPuzzle.chessboardSize-1];     //空拼图块
        emptyTile.HideFlag = true;
        // Current positions must be set before RecordAll copies them as the solved layout, and
        // both must run before shuffling.
        RefreshAll();
        RecordAll();
        //随机摆放时直接设置位置，不播放移动动画
        moveType = 0;
        moveState = false;
        //随机
        TileRndomize();
        // Reset and redisplay after shuffling, so the shown count starts at zero when play begins.
        stepNum = 0;
        StepNumDisplay();
        MyPuzzle.currentGameState = PuzzleGameState.Playing;
        purdahCtrl.Open();
    }

    void Update()
    {
        if (MyPuzzle.currentGameState == PuzzleGameState.Playing && !moveState)
        {
            if (Input.GetMouseButtonDown(0))
            {
                DetectHitedTileByRaycast();
            }

            // Arrow keys set moveType 1 so the moved tile tweens.
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                moveType = 1;
                MoveTile(KeyCode.UpArrow);
            }
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                moveType = 1;
                MoveTile(KeyCode.DownArrow);
            }
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                moveType = 1;
                MoveTile(KeyCode.RightArrow);
            }
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                moveType = 1;
                MoveTile(KeyCode.LeftArrow);
            }
        }
    }

    //初始化当前位置
    public void RefreshAll()
    {
        for (int i = 0; i < MyPuzzle.chessboardSize; i++)
        {
            for (int j = 0; j < MyPuzzle.chessboardSize; j++)
            {
                tileCtrlArray[i, j].RefreshTitleCurrentPos(j, i);
            }
        }
    }

    //初始化目标位置
    public void RecordAll()
    {
        for (int i = 0; i < MyPuzzle.chessboardSize; i++)
        {
            for (int j = 0; j < MyPuzzle.chessboardSize; j++)
            {
                tileCtrlArray[i, j].RecordTitleRightPos(j, i);
            }
        }
    }

    //投射线检测拼图
    private void DetectHitedTileByRaycast()
    {
        // 生成射线（射线是以视图为原点，过鼠标点的直线——屏幕只有2D）
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;         // 射线撞击到的物体的讯息
        // 只检测Tile层的物块
        int layer = 0;
        // Builds a bit mask for the Tile layer only; the ray reaches 100 units.
        layer += 1 << LayerMask.NameToLayer("Tile");

        if (Physics.Raycast(ray, out hit, 100, layer))
        {
            TileCtrl hitTile = hit.transform.GetComponent<TileCtrl>();
            moveType = 1;
            HitTile(hitTile);
        }
    }

    //方向键移动拼图
    private void MoveTile(KeyCode targetKey)
    {
        // Each key picks the neighbour of the gap on one side and does nothing at the board edge;
        // rows count upward, so UpArrow takes the tile below the gap (row - 1) and RightArrow the
        // tile to its left.
        switch (targetKey)
        {
            case KeyCode.UpArrow:
                if (emptyTile.rowIndex > 0)
                {
                    HitTile(tileCtrlArray[emptyTile.rowIndex - 1, emptyTile.columnIndex]);
                }
                break;
            case KeyCode.DownArrow:
                if (emptyTile.rowIndex < MyPuzzle.chessboardSize - 1)
                {
                    HitTile(tileCtrlArray[emptyTile.rowIndex + 1, emptyTile.columnIndex]);
                }
                break;
            case KeyCode.RightArrow:
                if (emptyTile.columnIndex > 0)
                {
                    HitTile(tileCtrlArray[emptyTile.rowIndex, emptyTile.columnIndex - 1]);
                }
                break;
            case KeyCode.LeftArrow:
                if (emptyTile.columnIndex < MyPuzzle.chessboardSize - 1)
                {
                    HitTile(tileCtrlArray[emptyTile.rowIndex, emptyTile.columnIndex + 1]);
                }
                break;
            default:
                break;
        }
    }

    //交换两个拼图块
    private void TileExchange(ref TileCtrl tileA, ref TileCtrl tileB)
    {
        // Swaps the two references, so when given array slots by ref, the slots exchange contents.
        TileCtrl temp = tileA;
        tileA = tileB;
        tileB = temp;
    }

    //拼图移动结束
    private void TileMoveEnd()
    {
        moveState = false;          //拼图移动完毕
        // 游戏胜利判定
        if (GameWinJudgement())
        {
            // 转换游戏状态
            Debug.Log("拼图成功");
            MyPuzzle.currentGameState = PuzzleGameState.Win;
        }
    }

    //拼图胜利判断
    private bool GameWinJudgement()
    {
        // The inner break only leaves the current row, but isWin stays false once any tile is off
        // its recorded position.
        bool isWin = true;
        if (!isShowAll)
        {
            return false;
        }
        for (int i = 0; i < MyPuzzle.chessboardSize; i++)
        {
            for (int j = 0; j < MyPuzzle.chessboardSize; j++)
            {
                if (tileCtrlArray[i, j].CurrentPos != tileCtrlArray[i, j].RightPos)
                {
                    isWin = false;
                    break;
                }
            }
        }
        return isWin;
    }

    //拼图随机摆放
    private void TileRndomize()
    {
        for (int i = 0; i < MyPuzzle.randomStepNum; i++)
        {
            // Integer Random.Range excludes the upper bound, giving 273..276, the KeyCode values
            // of the four arrow keys.
            int index = Random.Range(273, 277);
            MoveTile((KeyCode)index);
            //防止游戏一开始就成功的情况
            if (i == MyPuzzle.randomStepNum - 1 && GameWinJudgement())
            {
                MyPuzzle.randomStepNum *= 2;
            }
        }
    }

    private void StepNumDisplay()
    {
        stepNumText.text = "步数：" + stepNum;
    }

    //返回到主界面
    public void OnBackButtonClicked()
    {
        // Loads the scene named App.
        SceneManager.LoadScene("App");
    }

}
