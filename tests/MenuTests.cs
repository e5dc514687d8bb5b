/*
 * Walks the console menu with World presses, reading the header, game list, pointer position and
 * typed welcome. It checks that A on a game loads its scene while GB.manager remains.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    private static string Header { get { return World.Get<Text>("GB_Menu/Header").text; } }

    [Fact]
    public void AAndBMoveBetweenTheScreens()
    {
        World.Start();
        Assert.Equal("JUSTICEBEAR NEWS:", Header);
        // B opens the manual from the news screen and B returns. A opens the game list, and B on a
        // game shows its info.
        World.Press("B");
        Assert.Equal("MANUAL:", Header);
        Assert.True(Build.Find("GB_Menu/Manual").activeSelf);
        World.Press("B");
        Assert.Equal("JUSTICEBEAR NEWS:", Header);
        World.Press("A");
        Assert.Equal("CHOOSE GAME:", Header);
        Assert.Equal("UNDERLINE", Build.Find("GB_Menu/GameSelector/GameList").transform.GetChild(2).GetComponent<Text>().text);
        World.Press("Down");
        World.Press("B");
        Assert.Equal("WISP", Header);
        Assert.StartsWith("Shoot your chain", World.Get<Text>("GB_Menu/Info").text);
        World.Press("B");
        Assert.Equal("CHOOSE GAME:", Header);
    }

    [Fact]
    public void ThePointerWrapsAndAStartsTheChosenGame()
    {
        World.Start();
        World.Press("A");
        World.Press("Up");
        // Up from the first game wraps the pointer to the bottom, at y -22, and Down from there
        // wraps it back to -4.
        Assert.Equal(new Vector2(4, -22), World.Get<RectTransform>("GB_Menu/GameSelector/Pointer").anchoredPosition);
        World.Press("Down");
        Assert.Equal(new Vector2(4, -4), World.Get<RectTransform>("GB_Menu/GameSelector/Pointer").anchoredPosition);
        World.Press("Down");
        World.Press("B");
        World.Press("Down"); // the info screen keeps the game it shows
        World.Press("A");
        Assert.Equal(2, Host.scene);
        Assert.Null(GameObject.Find("GB_Menu"));
        Assert.NotNull(GB.manager);
    }

    [Fact]
    public void PrinterTypesTheWelcomeOutAndRestoresItOnDisable()
    {
        World.Start();
        Text welcome = World.Get<Text>("GB_Menu/WelcomeMSG");
        // Typing starts on the first frame with W. Disabling the printer shows the whole text, and
        // enabling it starts typing again. Hiding the object with B leaves the whole text in
        // place.
        Assert.Equal("W", welcome.text);
        Host.Run(0.5f);
        Assert.StartsWith("WELCOME TO", welcome.text);
        Assert.True(welcome.text.Length < 15);
        printer typing = welcome.GetComponent<printer>();
        typing.enabled = false;
        Host.Run(0.5f);
        Assert.Equal("WELCOME TO THE CONSOLE! NEW GAMES EVERY SEASON.", welcome.text);
        typing.enabled = true;
        Host.Run(0.5f);
        Assert.True(welcome.text.Length < 15);
        World.Press("B");
        Assert.False(welcome.gameObject.activeSelf);
        Assert.Equal("WELCOME TO THE CONSOLE! NEW GAMES EVERY SEASON.", welcome.text);
    }
}
