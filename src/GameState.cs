/// <summary>
/// Values of UL.gameState that the dialogue compares and sets.
/// </summary>
public static class GameState
{
    // UL's case 9 reads the chapter's end flag before play goes on in state 10.
    public const int Exploring = 9;
    public const int Dialogue = 20;
}
