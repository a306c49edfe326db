/*
 * Holds one puzzle tile's grid indices, its solved position and a hide switch. Assigning
 * CurrentPos moves the tile either at once or with a DOTween tween, depending on
 * JigsawPuzzleCtrl.Instance.moveType, so that Instance must be set first.
 */
using DG.Tweening;
using UnityEngine;

public class TileCtrl : MonoBehaviour
{
    public int rowIndex;        //行（从下往上）
    public int columnIndex;     //列（从左往右）

    /// <summary>
    /// Hiding turns off both rendering and the collider, so a hidden tile is also skipped by
    /// raycasts.
    /// </summary>
    public bool HideFlag
    {
        get
        {
            return this.hideFlag;
        }
        set
        {
            this.hideFlag = value;
            this.GetComponent<MeshRenderer>().enabled = !this.hideFlag;
            this.GetComponent<BoxCollider>().enabled = !this.hideFlag;
        }
    }
    private bool hideFlag;

    // 当前的所在的位置
    public Vector2 CurrentPos {
        get { return currentPos; }
        set
        {
            currentPos = value;
            // moveType 0 sets the world position, then forces local z to 0; moveType 1 tweens the
            // local position over movePeriod with z at 0; any other value only stores the new
            // position.
            if (JigsawPuzzleCtrl.Instance.moveType == 0)
            {
                transform.position = currentPos;
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
            }
            else if(JigsawPuzzleCtrl.Instance.moveType == 1)
            {
                Sequence seq = DOTween.Sequence();
                seq.Append(this.GetComponent<Transform>().DOLocalMove(currentPos, MyPuzzle.movePeriod)); //将currentPos插值给transform.localPosition
            }
        }
    }
    private Vector2 currentPos;
    
    // 终点位置（图片位置）
    public Vector2 RightPos {
        get { return rightPos; }
        set { rightPos = value; }
    }
    private Vector2 rightPos;

    // 刷新拼图块
    public void RefreshTitleCurrentPos (int i,int j)
    {
        // i is the column (x) and j the row (y): (2, 1) gives CurrentPos (2, 1), rowIndex 1 and
        // columnIndex 2.
        this.CurrentPos = new Vector2(i, j);
        rowIndex = j;
        columnIndex = i;
    }

    // 记录拼图块目标位置
    public void RecordTitleRightPos(int i, int j)
    {
        this.RightPos = new Vector2(i, j);
    }

    void Start()
    {

    }

    void Update()
    {
    }
}
