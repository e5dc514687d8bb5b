/*
 * Plays Dawn through World presses and Host time, reading Dawn's public fields to check the title,
 * intro, run, pause, game over and score screen. gameState is 0 on the title, 1 at the intro and 2
 * during the run. It is -1 while the press prompt blinks and after the run ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Dawn through its scene as the program builds it. Physics moves no bodies: a test puts a fire or a POW ahead of
/// the bear, as the bomb or a tile would, and the camera carries the bear into it; a landing stops the bear.
/// </summary>
public class DawnTests
{
    /// <summary>
    /// Ends every HUD text: a transparent dot after the time.
    /// </summary>
    private const string Dot = "   <color=#00000000>.</color>";

    /// <summary>Builds the scene, presses on the title, waits out the blink and starts the run with A.</summary>
    private static Dawn Run()
    {
        World.Start(1);
        World.Press("A");
        // One second covers the prompt's blink and the reset to the intro, which the title test
        // times as 0.2 s plus 0.8 s.
        Host.Run(1f);
        World.Press("A");
        return World.Get<Dawn>("Camera");
    }

    /// <summary>Puts the thing 20 ahead of the bear at its height (its z, which marks a health POW, kept); runs 0.2 s.</summary>
    private static void Ahead(Dawn dawn, GameObject thing)
    {
        Vector3 bear = dawn.bear.transform.position;
        thing.transform.position = new Vector3(bear.x + 20f, bear.y, thing.transform.position.z);
        Host.Run(0.2f);
    }

    /// <summary>The bear drops below -100, as a fall into a gap would.</summary>
    private static void Fall(Dawn dawn)
    {
        // -101 is just under the -100 limit, and one step lets the run notice it.
        dawn.bear.transform.localPosition = new Vector3(-56f, -101f, 100f);
        Host.Step();
    }

    [Fact]
    public void PressOnTheTitleBlinksThenResetsToTheIntro()
    {
        World.Start(0);
        World.Press("B");
        World.Press("A");
        World.Press("A");
        Dawn dawn = World.Get<Dawn>("Camera");
        Assert.True(dawn.title.activeSelf);

        World.Press("Start");
        // Start on the title begins the blink: the prompt turns grey, then black 0.2 s later.
        Assert.Equal(-1, dawn.gameState);
        Assert.Equal(new Color32(192, 192, 192, 255), (Color32)dawn.pressButton.color);
        Host.Run(0.2f);
        Assert.Equal(Color.black, dawn.pressButton.color);
        World.Press("A");
        Host.Run(0.8f);
        Assert.Equal(1, dawn.gameState);
        Assert.False(dawn.title.activeSelf);
        Assert.True(dawn.intro.activeSelf);
        Assert.Equal("0.00 KM\n0:00" + Dot, dawn.hud.text);
    }

    [Fact]
    public void AStartsTheRunAndTheHudShowsDistanceAndTime()
    {
        World.Start(1);
        World.Press("A");
        Host.Run(2f);
        Dawn dawn = World.Get<Dawn>("Camera");
        Assert.Equal(0f, dawn.transform.position.x);

        World.Press("A");
        Assert.Equal(2, dawn.gameState);
        Assert.False(dawn.intro.activeSelf);
        // After 121.5 s of run the clock shows 2:01, so the half second is dropped, beside 1.04
        // km.
        Host.Run(121.5f);
        Assert.Equal("1.04 KM\n2:01" + Dot, dawn.hud.text);
    }

    [Fact]
    public void GroundIsLaidWithGapsFromAPoolThatIsReused()
    {
        World.Start(1);
        World.Press("A");
        Host.Run(1f);
        Dawn dawn = World.Get<Dawn>("Camera");
        Transform layer = dawn.groundLayer.transform, first = layer.GetChild(0);
        // The intro lays 13 tiles 16 apart in x, since -56 + 8 × 16 = 72. Tile 7 is an inactive
        // gap, and tile 8 is 24 lower, at y -96 instead of -72.
        Assert.Equal(13, layer.childCount);
        Assert.Equal(12, dawn.collected.transform.childCount);
        Assert.Equal(new Vector3(-56f, -72f, 0f), first.position);
        Assert.False(layer.GetChild(7).gameObject.activeSelf);
        Assert.Equal(new Vector3(72f, -96f, 0f), layer.GetChild(8).position);

        World.Press("A");
        Host.Run(3f);
        // 13 + 12 and 24 + 1 both make 25, so tiles only move between pool and layer. The first
        // tile is still in the layer but has been moved ahead of the camera to be used again.
        Assert.Equal(24, layer.childCount);
        Assert.Equal(1, dawn.collected.transform.childCount);
        Assert.Same(layer, first.parent);
        Assert.True(first.position.x > dawn.transform.position.x + 88f);
        Assert.Contains(layer.Cast<Transform>(), tile => !tile.gameObject.activeSelf);
    }

    [Fact]
    public void ThePlaneDropsTheBombThatLeavesFireOnTheTargetTile()
    {
        Dawn dawn = Run();
        World.Until(() => dawn.bomb.target != null, 30f);
        Transform target = dawn.bomb.target;
        Assert.True(dawn.plane.activeSelf);

        // The bomb appears at the plane's x and height 36. Once it lands, the fire sits 32 above
        // the target tile and the bomb's sprite hides. The bomb object itself goes inactive
        // between 0.5 s and 1.1 s later.
        World.Until(() => dawn.bomb.gameObject.activeSelf, 5f);
        Assert.Equal(new Vector3(dawn.plane.transform.localPosition.x, 36f, 100f), dawn.bomb.transform.localPosition);
        World.Until(() => dawn.bomb.target == null, 5f);
        Assert.Equal(new Vector3(target.position.x, target.position.y + 32f, 100f), dawn.fire.transform.position);
        Assert.False(dawn.bomb.GetComponent<SpriteRenderer>().enabled);
        Host.Run(0.5f);
        Assert.True(dawn.bomb.gameObject.activeSelf);
        Host.Run(0.6f);
        Assert.False(dawn.bomb.gameObject.activeSelf);
    }

    [Fact]
    public void FireCostsHealthAndBlinksAndAtNoHealthTheRunEnds()
    {
        Dawn dawn = Run();
        Dawn_controller bear = dawn.bear;
        Host.Run(1f); // the first 2 s of play time are safe (the last burn counts as at 0)
        Ahead(dawn, dawn.fire);
        // The first burn lowers health to 2, hides point[3] and starts a blink, during which a
        // second burn costs nothing.
        Assert.Equal(2, bear.health);
        Assert.False(bear.point[3].enabled);
        Assert.True(bear.GetComponent<SpriteRenderer>().color.a < 1f);
        Ahead(dawn, dawn.fire);
        Assert.Equal(2, bear.health);

        // Once the blink ends the colour is white and burns count again. At 0 health point[1]
        // hides, the collider turns off, game over shows and gameState is -1.
        Host.Run(2f);
        Assert.Equal(Color.white, bear.GetComponent<SpriteRenderer>().color);
        Ahead(dawn, dawn.fire);
        Assert.Equal(1, bear.health);
        Host.Run(2f);
        Ahead(dawn, dawn.fire);
        Assert.Equal(0, bear.health);
        Assert.False(bear.point[1].enabled);
        Assert.False(bear.GetComponent<BoxCollider2D>().enabled);
        Assert.True(dawn.gameOver.activeSelf);
        Assert.Equal(-1, dawn.gameState);
    }

    [Fact]
    public void PowGivesTheDoubleJumpAndHealthWhileTheDoubleJumpIsHeld()
    {
        Dawn dawn = Run();
        Transform pow = dawn.pow.transform;
        World.Until(() => pow.position.y < 0f, 10f); // a new tile takes the POW once it is parked ahead
        Assert.Same(dawn.pows[0], pow.GetComponent<SpriteRenderer>().sprite);
        Vector3 placed = pow.position;
        Host.Run(1f); // and it stays there while newer tiles are laid
        Assert.Equal(placed, pow.position);
        Ahead(dawn, dawn.pow);
        Assert.True(dawn.bear.doubleJump);
        Assert.True(dawn.bear.point[0].enabled);

        Ahead(dawn, dawn.fire); // health 2
        // The health POW is recognised by z above 100 and sprite pows[1]. Taking it brings health
        // back to 3 and leaves the double jump in place.
        World.Until(() => pow.position.z > 100f, 10f);
        Assert.Same(dawn.pows[1], pow.GetComponent<SpriteRenderer>().sprite);
        Ahead(dawn, dawn.pow);
        Assert.Equal(3, dawn.bear.health);
        Assert.True(dawn.bear.point[3].enabled);
        Assert.True(dawn.bear.doubleJump);
    }

    [Fact]
    public void JumpFromTheGroundAndDoubleJumpInTheAir()
    {
        Dawn dawn = Run();
        Rigidbody2D body = dawn.bear.GetComponent<Rigidbody2D>();
        body.velocity = Vector2.zero; // landed (the press that started the run also jumped)
        Host.Step();
        World.Press("A");
        // From the ground A sets a vertical speed of 10, and a second A leaves it at 10.
        Assert.Equal(10f, body.velocity.y, 3);
        World.Press("A");
        Assert.Equal(10f, body.velocity.y, 3);

        Ahead(dawn, dawn.pow);
        // With the POW's double jump, B in the air jumps again and the speed reads 9.9. The double
        // jump and its point[0] are then used up.
        World.Press("B");
        Assert.Equal(9.9f, body.velocity.y, 3);
        Assert.False(dawn.bear.doubleJump);
        Assert.False(dawn.bear.point[0].enabled);
    }

    [Fact]
    public void StartPausesAndResumesTheRun()
    {
        Dawn dawn = Run();
        Host.Run(1f);
        World.Press("Start");
        Assert.True(dawn.pause.activeSelf);
        string hud = dawn.hud.text;
        float x = dawn.transform.position.x;
        // While paused, neither the HUD nor the camera moves in 2 s; after Start again, 1 s
        // carries the camera more than 50 ahead.
        Host.Run(2f);
        Assert.Equal(hud, dawn.hud.text);
        Assert.Equal(x, dawn.transform.position.x);

        World.Press("Start");
        Assert.False(dawn.pause.activeSelf);
        Host.Run(1f);
        Assert.True(dawn.transform.position.x > x + 50f);
    }

    [Fact]
    public void GameOverLeadsToTheScoreScreenWhereBoardsTurnAndAOrBLeave()
    {
        Dawn dawn = Run();
        Host.Run(2f);
        Fall(dawn);
        Assert.True(dawn.gameOver.activeSelf);
        Assert.Equal("SCORE: 2033", World.Get<ScoreScreen>("UI/ScoreScreen").scoreText.text);
        // An A half a second after game over does not open the score screen. One a second after
        // does, hiding the bear and returning all 25 tiles to the pool.
        Host.Run(0.5f);
        World.Press("A");
        Assert.False(dawn.scoreScreen.activeSelf);
        Host.Run(0.5f);

        World.Press("A");
        Assert.True(dawn.scoreScreen.activeSelf);
        Assert.False(dawn.gameOver.activeSelf);
        Assert.False(dawn.bear.gameObject.activeSelf);
        Assert.Equal(25, dawn.collected.transform.childCount);
        string boards = Board(dawn);
        // Left from board 1 wraps to board 12, and Right steps forward again, to 1 and then 2.
        foreach (string turn in new[] { "Left", "Right", "Right" })
        {
            World.Press(turn);
            boards += " " + Board(dawn);
        }
        Assert.Equal("DAWN 1 DAWN 12 DAWN 1 DAWN 2", boards);

        // A leaves the score screen for the intro with 13 tiles laid again. After a second fall, B
        // and B go back to the title at gameState 0.
        World.Press("A");
        Assert.False(dawn.scoreScreen.activeSelf);
        Assert.True(dawn.intro.activeSelf);
        Assert.Equal(13, dawn.groundLayer.transform.childCount);
        World.Press("A");
        Fall(dawn);
        Host.Run(1.1f);
        World.Press("B");
        World.Press("B");
        Assert.True(dawn.title.activeSelf);
        Assert.False(dawn.scoreScreen.activeSelf);
        Assert.Equal(0, dawn.gameState);
    }

    private static string Board(Dawn dawn)
    {
        return World.Get<ScoreScreen>("UI/ScoreScreen").boardText.text.Split('\n')[0];
    }
}
