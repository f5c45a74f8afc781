/// <summary>
/// Battle phase. The default value (0) has no name: it means the battle has not begun.
/// </summary>
public enum GameStatus
{
    Starting = 1,
    Move,
    Target,
    Shot,
    End,
    ShowResult
}
