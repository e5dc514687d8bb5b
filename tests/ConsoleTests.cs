/*
 * Drives the console settings through World.Start, the manager's change methods and
 * Program.Command, then checks the labels, sliders, camera colour, scale, overlays and logos that
 * follow. Each test starts from a fresh World.Start, except that a restart with keepPrefs shows
 * which settings persist.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

public class ConsoleTests
{
    /// <summary>
    /// Path prefix shared by the settings controls: a control's label sits on its own object and
    /// its slider below it.
    /// </summary>
    private const string Settings = "GB/GB_Case/GB_Controls/GB_Settings/";

    [Fact]
    public void CaseColourFollowsTheSliderAndTheXKeyWraps()
    {
        World.Start();
        Assert.Equal(1, World.Get<Slider>(Settings + "GB_Color/Slider").value);
        GB.manager.changeCaseColor(8);
        Assert.Equal("COLOR: 8 / 8", World.Get<Text>(Settings + "GB_Color").text);
        Assert.Equal((Color)new Color32(126, 89, 173, 255), World.Get<Camera>("GB/GB_Camera").backgroundColor);
        // X steps the colour past the last of 8, so it wraps to 1 and the camera colour changes
        // back with it.
        Program.Command(new[] { "key", "X" });
        Assert.Equal("COLOR: 1 / 8", World.Get<Text>(Settings + "GB_Color").text);
        Assert.Equal((Color)new Color32(191, 191, 191, 255), World.Get<Camera>("GB/GB_Camera").backgroundColor);
    }

    [Fact]
    public void ZoomIsClampedAndSizesTheGrid()
    {
        World.Start();
        Assert.Equal("ZOOM: 5x", World.Get<Text>(Settings + "GB_Zoom").text);
        // Two UpArrow presses from the starting 5 reach only 6, so 6 is the upper limit.
        Program.Command(new[] { "key", "UpArrow" });
        Program.Command(new[] { "key", "UpArrow" });
        Assert.Equal("ZOOM: 6x", World.Get<Text>(Settings + "GB_Zoom").text);
        // A zoom of 0 is raised to 1, and zoom 1 gives the case a scale factor of 1.
        GB.manager.changeZoom(0);
        Assert.Equal("ZOOM: 1x", World.Get<Text>(Settings + "GB_Zoom").text);
        Assert.Equal(1f, World.Get<CanvasScaler>("GB/GB_Case").scaleFactor);
        // Keys update the slider as well as the label, and at zoom 2 the grid is 320 by 288.
        Program.Command(new[] { "key", "UpArrow" });
        Assert.Equal(new Vector2(320, 288), World.Get<RectTransform>("GB/GB_Grid/Grid").sizeDelta);
        Assert.Equal(2, World.Get<Slider>(Settings + "GB_Zoom/Slider").value);
    }

    [Fact]
    public void ModeLocksContrastAndContrastFadesTheOverlays()
    {
        World.Start();
        RawImage screen = World.Get<RawImage>("GB/GB_Case/GB_Screen");
        Material filter = screen.material;
        Slider contrast = World.Get<Slider>(Settings + "GB_Contrast/GB_Contrast_Slider");
        // The overlays work against each other: contrast 0 shows the light one fully, while 100
        // hides it and leaves the dark one almost opaque.
        GB.manager.changeContrast(0);
        Assert.Equal(1f, World.Get<Image>("GB/GB_Case/GB_Screen/GB_ContrastLight").color.a);
        GB.manager.changeContrast(100);
        Assert.Equal(0f, World.Get<Image>("GB/GB_Case/GB_Screen/GB_ContrastLight").color.a);
        Assert.Equal(0.9992f, World.Get<Image>("GB/GB_Case/GB_Screen/GB_ContrastDark").color.a, 3);

        // Mode off drops the screen material, pins contrast at 50 behind a disabled slider, clears
        // the dark overlay and shows the plain logo; C restores the same material object and the
        // filter logo.
        Program.Command(new[] { "mode", "off" });
        Assert.Null(screen.material);
        Assert.False(contrast.IsInteractable());
        Assert.Equal(50, contrast.value);
        Assert.Equal("CONTRAST: 50", World.Get<Text>(Settings + "GB_Contrast").text);
        Assert.Equal(0f, World.Get<Image>("GB/GB_Case/GB_Screen/GB_ContrastDark").color.a);
        Assert.True(Build.Find("GB/GB_Case/GB_ScreenBorder/Logo_Plain").activeSelf);

        Program.Command(new[] { "key", "C" });
        Assert.Same(filter, screen.material);
        Assert.True(contrast.IsInteractable());
        Assert.True(Build.Find("GB/GB_Case/GB_ScreenBorder/Logo_Filter").activeSelf);
        Assert.False(Build.Find("GB/GB_Case/GB_ScreenBorder/Logo_Colour").activeSelf);
    }

    [Fact]
    public void VibrationStrengthIsUsedOnEachPressAndTheSettingsWindowOpens()
    {
        World.Start();
        // Setting 5 is shown and used as 50 ms, and every press, here Select and Left, vibrates
        // for that length.
        GB.manager.changeVibration(5);
        Assert.Equal("VIBRATION: 50ms", World.Get<Text>(Settings + "GB_Vibration").text);
        Assert.Contains("Vibrate: 50 ms", World.Output(() => World.Press("Select")));
        Assert.Contains("Vibrate: 50 ms", World.Output(() => World.Press("Left")));
        Assert.False(Build.Find("GB/GB_Case/GB_Controls/GB_Settings").activeSelf);
        Program.Command(new[] { "settings", "on" });
        Assert.True(Build.Find("GB/GB_Case/GB_Controls/GB_Settings").activeSelf);
    }

    [Fact]
    public void SignedInScoresReachTheBoardAndSigningOutStopsThem()
    {
        World.Start();
        GB.manager.logOut();
        Assert.Contains("Login Sucess", World.Output(GB.manager.showLeaderBoard));
        Assert.True(Social.localUser.authenticated);
        GB.manager.addScore(1234, "console_test");
        Assert.Contains("console_test: 1234", World.Output(GB.manager.showLeaderBoard));

        GB.manager.logOut();
        Assert.False(Social.localUser.authenticated);
        // A score sent while signed out never arrives: the board still holds only the earlier
        // 1234.
        GB.manager.addScore(9999, "console_test");
        IScore[] scores = null;
        Social.LoadScores("console_test", s => scores = s);
        Assert.Equal(1234, Assert.Single(scores).value);
    }

    [Fact]
    public void SettingsAreRestoredAtTheNextStart()
    {
        World.Start();
        GB.manager.changeCaseColor(4);
        GB.manager.changeZoom(2);
        GB.manager.changeVibration(7);
        Program.Command(new[] { "mode", "off" });

        // The restart keeps stored preferences, so each value below is read back from storage.
        World.Start(0, keepPrefs: true);
        Assert.Equal(4, World.Get<Slider>(Settings + "GB_Color/Slider").value);
        Assert.Equal("ZOOM: 2x", World.Get<Text>(Settings + "GB_Zoom").text);
        Assert.Equal("VIBRATION: 70ms", World.Get<Text>(Settings + "GB_Vibration").text);
        Assert.False(World.Get<Toggle>(Settings + "GB_Mode").isOn);
        Assert.Null(World.Get<RawImage>("GB/GB_Case/GB_Screen").material);
    }

    [Fact]
    public void QuitEndsThePlayer()
    {
        World.Start();
        GB.manager.quitApp();
        Assert.True(Host.quit);
    }
}
