/// <summary>
/// Global-namespace enums for the game's own data, outside the AC namespace, each member with an
/// explicit integer value so that an unset field of any of them holds 0.
/// </summary>
public enum ADDRESSFAM
{
    IPv4 = 0,
    IPv6 = 1,
}

public enum BadgeType
{
    Power = 0,
    Book = 1,
    Exam = 2,
}

public enum BookType
{
    TK = 0,
    TKA = 1,
    DICTIONARY = 2,
}

public enum ChartLabelAlignment
{
    Top = 0,
    Base = 1,
}

public enum ClassDownType
{
    idle = 0,
    download = 1,
    updata = 2,
    delete = 3,
    close = 4,
    clock = 5,
}

public enum Direction
{
    LEFT = 0,
    RIGHT = 1,
    FLY = 2,
}

public enum ElementType
{
    Word = 0,
    Sentence = 1,
    Dialogue = 2,
    Paragraph = 3,
    Problem = 4,
}

public enum ExplainType
{
    TL = 0,
    VI = 1,
    MC = 2,
    SING = 3,
    SS = 4,
    WS = 5,
    WA = 6,
    WM = 7,
    MCG = 8,
    DIA = 9,
    GAMEW1 = 10,
    GAMEW2 = 11,
    GAMEW3 = 12,
    GAMEW4 = 13,
    GAMEW5 = 14,
    GAMEW6 = 15,
    GAMEW7 = 16,
    GAMEW8 = 17,
    GAMEW9 = 18,
    GAMEW10 = 19,
    GAMEW11 = 20,
    GAMEW12 = 21,
    GAMEW13 = 22,
    GAMEW14 = 23,
    GAMEW15 = 24,
    GAMEW16 = 25,
    GAMEN1 = 26,
    GAMEN2 = 27,
    GAMEN3 = 28,
    GAMEN4 = 29,
    GAMEN5 = 30,
    GAMEN6 = 31,
    GAMEN7 = 32,
    GAMEN8 = 33,
    /// <summary>
    /// GAMEW17 to GAMEW20 take 34 to 37 after GAMEN8, so the GAMEW values are not one contiguous
    /// run: GAMEW16 is 25 but GAMEW17 is 34.
    /// </summary>
    GAMEW17 = 34,
    GAMEW18 = 35,
    GAMEW19 = 36,
    GAMEW20 = 37,
}

//登录状态：上报给服务器的学生状态码（WebData.SetUserState）
public enum LoginState
{
    /// <summary>
    /// The only member is 12, so a field left unset holds 0, which names no LoginState member.
    /// </summary>
    Login = 12,
}

public enum MyMessageType
{
    JoinGame = 0,
    Other = 1,
}

public enum Prctype
{
    sen = 0,
    word = 1,
    other = 2,
}

public enum PuzzleGameState
{
    Load = 0,
    Playing = 1,
    Pause = 2,
    Win = 3,
}

public enum UserType
{
    Teacher = 0,
    Student = 1,
}
