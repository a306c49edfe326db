/*
 * Handles a click on a sliding-puzzle tile. A tile next to the empty tile swaps positions, array
 * slots and row/column indices with it, then the step count rises and is shown. tileCtrlArray[r,c]
 * and each tile's rowIndex/columnIndex stay in agreement.
 */
using UnityEngine;

public partial class JigsawPuzzleCtrl
{
    //点中的拼图块与空白块相邻时，两块交换位置
    private void HitTile(TileCtrl hitTile)
    {
        if (hitTile == null || hitTile == emptyTile)
        {
            return;
        }
        int hitRow = hitTile.rowIndex;
        int hitColumn = hitTile.columnIndex;
        int emptyRow = emptyTile.rowIndex;
        int emptyColumn = emptyTile.columnIndex;
        // Adjacency means a Manhattan distance of 1. Hit (1,2) with empty (1,3) gives 0+1 = 1 and
        // swaps. Diagonal (0,2) gives 1+1 = 2 and is ignored.
        if (Mathf.Abs(hitRow - emptyRow) + Mathf.Abs(hitColumn - emptyColumn) != 1)
        {
            return;
        }
        //交换位置（moveType 为 1 时播放移动动画）
        Vector2 hitPos = hitTile.CurrentPos;
        hitTile.CurrentPos = emptyTile.CurrentPos;
        emptyTile.CurrentPos = hitPos;
        //交换数组中的两块，及各自的行列
        TileExchange(ref tileCtrlArray[hitRow, hitColumn], ref tileCtrlArray[emptyRow, emptyColumn]);
        // These assignments use the indices read into locals before the swap, so they don't
        // overwrite each other.
        hitTile.rowIndex = emptyRow;
        hitTile.columnIndex = emptyColumn;
        emptyTile.rowIndex = hitRow;
        emptyTile.columnIndex = hitColumn;
        //记步
        stepNum++;
        StepNumDisplay();
        if (moveType == 1)
        {
            //移动动画结束前不再接受操作
            moveState = true;
            Invoke("TileMoveEnd", MyPuzzle.movePeriod);
        }
    }
}
