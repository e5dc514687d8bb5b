/// <summary>
/// The scene of Wisp.
/// </summary>
public static class WispScene
{
    public static void Build()
    {
        MenuScene.Console();
    }
}
