/*
 * Static settings and state shared by the puzzle scripts: board side length, cover sprite, tween
 * time, shuffle count, game state and unlock fraction.
 */
using UnityEngine;

public class MyPuzzle
{
    //当前游戏状态
    public static PuzzleGameState currentGameState;

    //拼图边长
    public static int chessboardSize = 4;

    //封面模板
    public static int spriteIndex = 10;
    //封面名
    public static string spriteName = "";

    //移动时间
    public static float movePeriod = 0.5f;

    //随机摆放折磨度
    public static int randomStepNum = 50;

    //书籍完成度
    public static float bookSchedule = 0f;
}
