/// <summary>
/// The scene of Underline.
/// </summary>
public static class UnderlineScene
{
    public static void Build()
    {
        MenuScene.Console();
    }
}
