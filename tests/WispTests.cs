/*
 * Integration tests drive the Wisp minigame by pressing buttons and advancing simulated time, then
 * checking the Wisp component on the main camera and the active balls under BallLayer. Play and
 * Shoot make up the usual sequence: start scene 2, pass the title, wait for the opening balls,
 * then move a ball into the chain's path and fire. Specials builds on Shoot and reseeds Unity's
 * Random so the small balls' special roles are fixed. Every test calls World.Start, directly or
 * through Play, before any of the static lookups run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WispTests
{
    /// <summary>
    /// This is evaluated on every access rather than cached, so it finds the Wisp in whichever
    /// scene is currently running.
    /// </summary>
    private static Wisp Game { get { return World.Get<Wisp>("Main Camera"); } }

    private static Transform Dusk { get { return Build.Find("Dusk").transform; } }

    /// <summary>
    /// This reaches through Game.dusk, so it is only valid once a game scene is running.
    /// </summary>
    private static GameObject Chain { get { return Game.dusk.GetComponent<Wisp_controller>().chain; } }

    /// <summary>Wisp's scene, A on the title, and the two opening balls drop in.</summary>
    private static Wisp Play()
    {
        World.Start(2);
        World.Press("A");
        Host.Run(2.5f);
        return Game;
    }

    /// <summary>
    /// Only active clones count, so pooled balls parked in depots are skipped. For example, size
    /// "M" matches "Ball_M(Clone)". Tests index the result by child order.
    /// </summary>
    private static GameObject[] Balls(string size)
    {
        return Build.Find("BallLayer").transform.Cast<Transform>().Select(t => t.gameObject)
            .Where(ball => ball.activeSelf && ball.name == "Ball_" + size + "(Clone)").ToArray();
    }

    /// <summary>The ball flies into the chain's way above dusk, lower than any ball before it, and A shoots.</summary>
    private static void Shoot(GameObject ball, float height)
    {
        // The ball is placed at x = 2, and the 1.5 seconds of run time let the fired chain reach
        // it.
        ball.transform.position = new Vector3(2, height, 0);
        World.Press("A");
        Host.Run(1.5f);
    }

    /// <summary>A large and a medium ball split; the seed makes the first small a freezer and the second an arrower.</summary>
    private static Wisp_ball[] Specials(Wisp wisp)
    {
        Shoot(Balls("L")[0], 60);
        // Seeding after the large split and before the medium one fixes the random draws made when
        // the two smalls spawn.
        Random.InitState(1);
        Shoot(Balls("M")[0], 40);
        Wisp_ball[] smalls = Balls("S").Select(ball => ball.GetComponent<Wisp_ball>()).ToArray();
        // This guard makes a change in the seeded roles fail here, not in a later assertion.
        Assert.True(smalls[0].imFreezer && smalls[1].imArrower && wisp.freezerActive && wisp.arrowerActive);
        return smalls;
    }

    [Fact]
    public void TheMenuLoadsWispWhoseTitleStartsWithTwoLargeBalls()
    {
        World.Start(0);
        // This menu sequence opens Wisp from scene 0.
        World.Press("B", "A", "Down", "A");
        Wisp wisp = Game;
        Assert.True(wisp.title.activeSelf);
        Assert.Empty(Balls("L"));

        World.Press("A");
        Host.Run(1f);
        Assert.False(wisp.title.activeSelf);
        Assert.Equal(2, wisp.gameState);
        // A ball still fading in takes no part in physics: the chain passes it and stops at the ceiling.
        Balls("L")[0].transform.position = new Vector3(2, 134, 0);
        World.Press("A");
        Host.Run(1.5f);
        // The chain vanished without a hit, so the score stays 0 and the counts for L, M and S are
        // unchanged.
        Assert.False(Chain.activeSelf);
        Assert.Equal(0, wisp.score);
        Assert.Equal(new[] { 2, 0, 0 }, wisp.ballCount);
        Assert.Equal(new[] { 2f, 40f }, Balls("L").Select(ball => ball.transform.position.x));
        Assert.All(Balls("L"), ball => Assert.InRange(ball.transform.position.y, 121f, 122f));
        Assert.EndsWith("3", wisp.levelText.text);
    }

    [Fact]
    public void TheChainSplitsLargeIntoMediumIntoSmallIntoNothing()
    {
        Wisp wisp = Play();
        // The first pooled medium ball was moving when it went back to its depot.
        Build.Find("Depot_M").transform.GetChild(0).GetComponent<Rigidbody2D>().velocity = new Vector2(-20, 50);
        Shoot(Balls("L")[0], 60);
        // The score rises by 10 for a large split, by 5 for a medium one (15 − 10) and by 1 for a
        // small (16 − 15).
        Assert.Equal(10, wisp.score);
        Assert.Equal(new[] { 1, 2, 0 }, wisp.ballCount);
        // The halves land 4 either side of the hit point at x = 2, giving 6 and −2. The smalls
        // below land 3 either side, giving 5 and −1.
        Assert.Equal(new[] { 6f, -2f }, Balls("M").Select(ball => ball.transform.position.x));
        Assert.Equal(new[] { new Vector2(32, 0), new Vector2(-32, 0) }, Balls("M").Select(ball => ball.GetComponent<Rigidbody2D>().velocity));
        Assert.Single(Balls("L"));

        Shoot(Balls("M")[0], 40);
        Assert.Equal(15, wisp.score);
        Assert.Equal(new[] { 1, 1, 2 }, wisp.ballCount);
        Assert.Equal(new[] { 5f, -1f }, Balls("S").Select(ball => ball.transform.position.x));

        Shoot(Balls("S")[0], 20);
        Assert.Equal(16, wisp.score);
        Assert.Equal(new[] { 1, 1, 1 }, wisp.ballCount);
        Assert.Single(Balls("S"));
        // The score text is zero-padded, so a score of 16 shows as "00016".
        Assert.EndsWith("00016", wisp.scoreText.text);
        Assert.False(Chain.activeSelf);
    }

    [Fact]
    public void AFreezerBallThatReachesDuskFreezesTheFieldUntilItThaws()
    {
        Wisp wisp = Play();
        Wisp_ball[] smalls = Specials(wisp);
        // A single physics step on Dusk is enough for contact. Lives stay at 3 because the freezer
        // freezes the field instead of costing a life.
        smalls[0].transform.position = Dusk.position;
        Host.Step();
        Assert.Equal(3, wisp.lives);
        Assert.False(smalls[0].gameObject.activeSelf);
        Assert.True(wisp.frozen);
        Assert.All(Balls("L").Concat(Balls("M")).Concat(Balls("S")), ball => Assert.True(ball.GetComponent<Wisp_ball>().paused));
        Assert.Equal(RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation,
            smalls[1].GetComponent<Rigidbody2D>().constraints);

        // After 5.5 more seconds the field has thawed, and the constraints drop back to
        // FreezeRotation only.
        Host.Run(5.5f);
        Assert.False(wisp.frozen);
        Assert.False(smalls[1].paused);
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, smalls[1].GetComponent<Rigidbody2D>().constraints);
    }

    [Fact]
    public void AnArrowerBallMakesTheChainStickAtTheCeiling()
    {
        Wisp wisp = Play();
        Wisp_ball[] smalls = Specials(wisp);
        Shoot(smalls[1].gameObject, 20);
        Assert.True(wisp.stickyChain);
        Assert.False(wisp.arrowerActive);

        // Dusk walks left, away from the balls, and shoots at the ceiling.
        Program.Hold("Left", 0.5f);
        Host.Run(0.5f);
        Assert.InRange(Dusk.position.x, -60f, -20f);
        World.Press("A");
        Host.Run(3f);
        GameObject chain = Chain;
        Assert.True(chain.activeSelf);
        Assert.False(chain.GetComponent<Wisp_chain>().moving);
        Assert.False(chain.transform.GetChild(0).gameObject.activeSelf);
        // The stuck chain sits 4 units left of Dusk, and its sprite height spans up to the
        // ceiling.
        Assert.Equal(Dusk.position.x - 4, chain.transform.position.x);
        Assert.InRange(chain.GetComponent<SpriteRenderer>().size.y, 131f, 134f);
    }

    [Fact]
    public void TheWallsCloseInOneStepOfFive()
    {
        Wisp wisp = Play();
        Host.Run(10f);
        float[] inward =
        {
            wisp.walls[0].transform.position.x + 114, 114 - wisp.walls[1].transform.position.x, 163 - wisp.walls[2].transform.position.y
        };
        // The values are offsets from the rest positions −114, 114 and 163. Sorting means the test
        // doesn't depend on which wall moved, only that exactly one moved by 5.
        Assert.Equal(new[] { 0f, 0f, 5f }, inward.OrderBy(step => step));
    }

    [Fact]
    public void BallsThatReachDuskCostLivesAndTheLastEndsTheGameToTheScoreScreen()
    {
        World.Start(2);
        GB.manager.logIn();
        World.Press("A");
        Host.Run(2.5f);
        Wisp wisp = Game;
        Shoot(Balls("L")[0], 60);

        Balls("L")[0].transform.position = Dusk.position;
        // Within 0.75 seconds of contact a life is lost and Dusk has dropped below y = 0.
        Host.Run(0.75f);
        Assert.Equal(2, wisp.lives);
        Assert.True(Dusk.position.y < 0);
        // Dusk comes back and blinks; the ball is still there when it can be hit again.
        Host.Run(7f);
        Assert.Equal(0, wisp.lives);
        Assert.True(wisp.gameOver.activeSelf);
        Assert.EndsWith("0", wisp.levelText.text);

        Host.Run(1f);
        World.Press("A");
        // After a second on the game-over panel, A opens the score screen (state 4). The run's 10
        // points appear on the first board.
        Assert.Equal(4, wisp.gameState);
        Assert.False(wisp.gameOver.activeSelf);
        Assert.Equal("SCORE: 10", wisp.scoreScreen.GetComponent<ScoreScreen>().scoreText.text);
        Text board = wisp.scoreScreen.GetComponent<ScoreScreen>().boardText;
        Assert.Equal("WISP_1\n1. 10", board.text);
        World.Press("Right");
        Assert.Equal("WISP_2\nNO SCORES YET", board.text);

        World.Press("B");
        Assert.True(wisp.title.activeSelf);
        Assert.False(wisp.scoreScreen.activeSelf);
        // Starting again from the title resets lives, score and the opening pair of large balls.
        World.Press("A");
        Host.Run(2.5f);
        Assert.Equal(3, wisp.lives);
        Assert.Equal(0, wisp.score);
        Assert.Equal(2, Balls("L").Length);
        Assert.Empty(Balls("M"));
        GB.manager.logOut();
    }

    [Fact]
    public void StartPausesAndResumes()
    {
        Wisp wisp = Play();
        World.Press("Start");
        Assert.True(wisp.pause.activeSelf);
        // The timer text is compared before and after: while paused, A fires no chain and the
        // timer doesn't change.
        string timer = wisp.timerText.text;
        World.Press("A");
        Host.Run(2f);
        Assert.Equal(timer, wisp.timerText.text);
        Assert.False(Chain.activeSelf);

        World.Press("Start");
        Assert.False(wisp.pause.activeSelf);
        Host.Run(2f);
        Assert.NotEqual(timer, wisp.timerText.text);
    }
}
