/// <summary>
/// Indices of UL.wave, the clips that UL.play plays.
/// </summary>
public static class AC
{
    public const int text_A = 0;
    public const int cursorMove = 1;
    public const int confirm = 4;
    public const int text_B = 7;
    public const int underline = 12;
}
