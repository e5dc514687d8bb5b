using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 2: Wisp. The camera holds the game; dusk walks between three walls and shoots its chain up at the balls,
/// which the game takes from three depots of pooled copies of the ball prefabs. The screen is 160 x 144 units
/// around the camera at (0, 54); dusk stands at y 0.
/// </summary>
public static class WispScene
{
    public static void Build()
    {
        MenuScene.Console();
        GameObject cam = global::Build.Object("Main Camera", null, typeof(Camera), typeof(AudioSource), typeof(Wisp));
        cam.transform.position = new Vector3(0, 54, -10);
        Wisp wisp = cam.GetComponent<Wisp>();
        AudioSource speaker = global::Build.Add<AudioSource>("Speaker", cam.transform);
        wisp.sfx = global::Build.Clips(3);

        // The walls stand where resetScene puts them; the side walls' inner edges lie just off the screen.
        wisp.walls = new BoxCollider2D[]
        {
            Wall("Wall_L", new Vector2(-114, 64), new Vector2(64, 200)),
            Wall("Wall_R", new Vector2(114, 64), new Vector2(64, 200)),
            Wall("Wall_Up", new Vector2(0, 163), new Vector2(228, 64))
        };

        wisp.ballLayer = global::Build.Object("BallLayer", null, typeof(AudioSource));
        wisp.ballDepot = new GameObject[]
        {
            global::Build.Object("Depot_S", null), global::Build.Object("Depot_M", null), global::Build.Object("Depot_L", null)
        };
        AudioSource layerSpeaker = wisp.ballLayer.GetComponent<AudioSource>();
        wisp.ballsOrig = new GameObject[]
        {
            Ball("Ball_S", 6, speaker, layerSpeaker), Ball("Ball_M", 10, speaker, layerSpeaker), Ball("Ball_L", 16, speaker, layerSpeaker)
        };

        GameObject dusk = global::Build.Object("Dusk", null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(AudioSource), typeof(Animator), typeof(Wisp_controller));
        dusk.GetComponent<SpriteRenderer>().sprite = global::Build.Sprite(16, 16);
        BoxCollider2D duskBox = dusk.GetComponent<BoxCollider2D>();
        duskBox.size = new Vector2(12, 16);
        duskBox.isTrigger = true;
        dusk.GetComponent<AudioSource>().clip = global::Build.Clips(1)[0];
        Wisp_controller controller = dusk.GetComponent<Wisp_controller>();
        // Velocity is a step per frame: up to 1.5 units, 0.1 more each frame the D-pad is held.
        controller.topSpeed = 1.5f;
        controller.increment = 6f;
        controller.sensitivity = 0.25f;
        controller.wisp = wisp;
        controller.wall_L = wisp.walls[0];
        controller.wall_R = wisp.walls[1];
        wisp.dusk = dusk;

        // The chain's body is kinematic in Unity's inspector: Unity needs a body for its trigger to meet Wall_Up.
        GameObject chain = global::Build.Object("Chain", null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(AudioSource), typeof(Wisp_chain));
        chain.GetComponent<BoxCollider2D>().isTrigger = true;
        Wisp_chain chainScript = chain.GetComponent<Wisp_chain>();
        chainScript.speed = 150f;
        chainScript.sprites = global::Build.Sprites(2);
        chainScript.sounds = global::Build.Clips(2);
        chainScript.wisp = wisp;
        global::Build.Object("Arrowhead", chain.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = global::Build.Sprite(5, 4);
        chain.SetActive(false);
        controller.chain = chain;

        Transform canvas = global::Build.Object("Canvas", null, typeof(RectTransform)).transform;
        wisp.timerText = global::Build.Text("Timer", canvas, "00:00");
        wisp.scoreText = global::Build.Text("Score", canvas, "SCORE: 00000");
        wisp.levelText = global::Build.Text("Lives", canvas, "LIVES: 3");
        Text title = global::Build.Text("Title", canvas, "WISP");
        wisp.title = title.gameObject;
        wisp.pressButton = global::Build.Text("PressButton", title.transform, "PRESS START");
        wisp.intro = global::Build.Hidden(canvas, "Intro", "SPLIT THE WISPS BEFORE THEY REACH YOU");
        wisp.pause = global::Build.Hidden(canvas, "Pause", "PAUSE");
        wisp.gameOver = global::Build.Hidden(canvas, "GameOver", "GAME OVER");

        wisp.scoreScreen = global::Build.ScoreScreen(canvas, "WISP_", "A: AGAIN  B: TITLE  < >: BOARDS");
    }

    private static BoxCollider2D Wall(string name, Vector2 position, Vector2 size)
    {
        BoxCollider2D wall = global::Build.Object(name, null, typeof(SpriteRenderer), typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
        wall.transform.position = position;
        wall.size = size;
        return wall;
    }

    /// <summary>A ball prefab, inactive: the sprites are plain, freezer and arrower; the sounds pop, laugh or freeze, and arrow.</summary>
    private static GameObject Ball(string name, float size, AudioSource speaker, AudioSource layerSpeaker)
    {
        GameObject ball = global::Build.Object(name, null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Wisp_ball));
        ball.tag = "Wisp_Ball";
        ball.GetComponent<BoxCollider2D>().size = new Vector2(size, size);
        Wisp_ball script = ball.GetComponent<Wisp_ball>();
        script.sprites = global::Build.Sprites(3);
        ball.GetComponent<SpriteRenderer>().sprite = script.sprites[0];
        script.sounds = global::Build.Clips(3);
        script.audioManager = speaker;
        script.layerSpeaker = layerSpeaker;
        ball.SetActive(false);
        return ball;
    }
}
