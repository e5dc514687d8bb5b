/// <summary>
/// The scene of Dawn.
/// </summary>
public static class DawnScene
{
    public static void Build()
    {
        MenuScene.Console();
    }
}
