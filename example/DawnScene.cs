using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 1: Dawn. The camera holds the game, the bear, the plane and the bomb; Dawn fills the ground pool with
/// copies of the Ground prefab. The ground layer lies 72 below the camera, so the bear (16 high, at -40) stands on
/// a top-level tile (48 high), 32 above the tile's centre: where the bomb's fire burns, and 10 below a POW.
/// </summary>
public static class DawnScene
{
    public static void Build()
    {
        MenuScene.Console();
        Dawn dawn = global::Build.Object("Camera", null, typeof(Camera), typeof(AudioSource), typeof(Dawn)).GetComponent<Dawn>();
        Transform camera = dawn.transform;
        dawn.gameSpeed = 60f;
        dawn.sfx = global::Build.Clips(2);
        dawn.pows = global::Build.Sprites(2);

        GameObject bearObject = Sprite("Bear", camera, 16, 16, false);
        bearObject.transform.localPosition = new Vector3(-56f, -40f, 100f);
        bearObject.AddComponent<Animator>();
        bearObject.AddComponent<Rigidbody2D>();
        bearObject.AddComponent<AudioSource>();
        dawn.bear = bearObject.AddComponent<Dawn_controller>();
        dawn.bear.dawn = dawn;
        dawn.bear.sfx = global::Build.Clips(4);
        dawn.plane = Sprite("Plane", camera, 24, 12, null);

        // The prefab stays out of play under an inactive holder; its copies are active, as in Unity.
        GameObject prefabs = global::Build.Object("Prefabs", null);
        prefabs.SetActive(false);
        dawn.ground = Sprite("Ground", prefabs.transform, 16, 48, false);
        dawn.groundLayer = global::Build.Object("GroundLayer", null);
        dawn.groundLayer.transform.position = new Vector3(0f, -72f, 0f);
        dawn.collected = global::Build.Object("Collected", null);
        dawn.gameLayer = global::Build.Object("GameLayer", null);
        dawn.fire = Sprite("Fire", dawn.gameLayer.transform, 16, 16, true);
        dawn.pow = Sprite("POW", dawn.gameLayer.transform, 8, 8, true);

        GameObject bomb = Sprite("Bomb", camera, 8, 8, null);
        bomb.AddComponent<AudioSource>();
        dawn.bomb = bomb.AddComponent<Dawn_bomb>();
        dawn.bomb.fire = dawn.fire;
        dawn.bomb.sfx = global::Build.Clips(2);
        bomb.SetActive(false);

        dawn.bkgLayer = global::Build.Object("BkgLayer", null);
        dawn.starsLayer = global::Build.Object("StarsLayer", null);
        for (int i = 0; i < 3; i++)
        {
            Sprite("Bkg" + i, dawn.bkgLayer.transform, 160, 48, null);
            Sprite("Stars" + i, dawn.starsLayer.transform, 161, 96, null);
        }
        dawn.moon = Sprite("Moon", camera, 16, 16, null);
        dawn.sky = Sprite("Sky", camera, 160, 256, null);

        Transform ui = global::Build.Object("UI", null, typeof(RectTransform)).transform;
        dawn.hud = global::Build.Text("HUD", ui);
        dawn.bear.point = new Image[4];
        for (int i = 0; i < 4; i++) dawn.bear.point[i] = global::Build.Image("Point" + i, dawn.hud.transform);
        dawn.title = global::Build.Text("Title", ui, "DAWN").gameObject;
        dawn.pressButton = global::Build.Text("PressButton", dawn.title.transform, "PRESS ANY BUTTON");
        dawn.intro = global::Build.Hidden(ui, "Intro", "A: RUN AND JUMP  START: PAUSE");
        dawn.pause = global::Build.Hidden(ui, "Pause", "PAUSE");
        dawn.gameOver = global::Build.Hidden(ui, "GameOver", "GAME OVER\nPRESS ANY BUTTON");

        dawn.scoreScreen = global::Build.ScoreScreen(ui, "DAWN ", "LEFT/RIGHT: BOARDS  A: AGAIN  B: TITLE");
    }

    /// <summary>An object with a blank sprite of that size and, unless box is null, a box collider as big (a trigger when box).</summary>
    private static GameObject Sprite(string name, Transform parent, int width, int height, bool? box)
    {
        GameObject go = global::Build.Object(name, parent, typeof(SpriteRenderer));
        go.GetComponent<SpriteRenderer>().sprite = global::Build.Sprite(width, height);
        if (box == null) return go;
        BoxCollider2D collider = go.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(width, height);
        collider.isTrigger = box.Value;
        return go;
    }
}
