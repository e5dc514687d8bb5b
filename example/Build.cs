/*
 * Builds scene objects from code: GameObjects with given components under an optional parent, UI
 * texts and images, sprites over fresh textures, silent audio clips of a set length, a hidden
 * score screen, and lookup of objects by slash path. Each helper returns the new component or
 * object, so the scene builders can chain the helpers and wire fields at once. Find and Path are
 * inverse walks over the transform tree.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What Unity's editor holds for a scene: objects by name, blank placeholder art and silent clips.
/// </summary>
public static class Build
{
    public static GameObject Object(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        // With worldPositionStays false, the child keeps its zero local position under the parent
        // instead of being moved to keep a world position. A null parent leaves the object a root.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        // Object adds the component, and GetComponent<T> returns the first component of type T,
        // which is the one just made.
        return Object(name, parent, typeof(T)).GetComponent<T>();
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        // RectTransform is listed so the label gets a RectTransform instead of a plain Transform.
        Text label = Object(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>A text that starts hidden.</summary>
    public static GameObject Hidden(Transform parent, string name, string text)
    {
        GameObject go = Text(name, parent, text).gameObject;
        go.SetActive(false);
        return go;
    }

    public static Image Image(string name, Transform parent)
    {
        return Object(name, parent, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
    }

    public static Sprite Sprite(int width = 8, int height = 8)
    {
        // The sprite rect covers the whole texture, with the pivot at the bottom-left corner and
        // one pixel per unit. No pixels are ever written to the texture.
        return UnityEngine.Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), Vector2.zero, 1f);
    }

    public static Sprite[] Sprites(int count)
    {
        Sprite[] sprites = new Sprite[count];
        // Each entry gets its own sprite over its own 8 by 8 texture. A count of 0 gives an empty
        // array.
        for (int i = 0; i < count; i++) sprites[i] = Sprite();
        return sprites;
    }

    public static AudioClip[] Clips(int count, float seconds = 0.5f)
    {
        AudioClip[] clips = new AudioClip[count];
        // Each clip is mono at 44100 Hz, with its length in samples rounded from seconds times the
        // rate: 0.5 s gives 22050 samples and 0.25 s gives 11025. The clips are named clip0, clip1
        // and so on.
        for (int i = 0; i < count; i++) clips[i] = AudioClip.Create("clip" + i, Mathf.RoundToInt(seconds * 44100), 1, 44100, false);
        return clips;
    }

    /// <summary>A game's score screen, hidden, with its twelve boards named board 1 to 12.</summary>
    public static GameObject ScoreScreen(Transform parent, string board, string help)
    {
        ScoreScreen score = Object("ScoreScreen", parent, typeof(RectTransform), typeof(ScoreScreen)).GetComponent<ScoreScreen>();
        score.leaderboards = new string[12];
        // Board names are the prefix followed by 1 to 12, so the prefix "X_" gives "X_1" through
        // "X_12".
        for (int i = 0; i < 12; i++) score.leaderboards[i] = board + (i + 1);
        score.scoreText = Text("ScoreText", score.transform);
        score.boardText = Text("BoardText", score.transform);
        // The help label is not stored on the ScoreScreen; it only exists as a child text.
        Text("Help", score.transform, help);
        // The screen is deactivated last, after its texts are wired, so it starts hidden with its
        // children in place.
        score.gameObject.SetActive(false);
        return score.gameObject;
    }

    /// <summary>Finds an object by its path from an active root, inactive children too.</summary>
    public static GameObject Find(string path)
    {
        // The path is split into at most two parts. The first name is looked up through
        // GameObject.Find, which sees only active objects. The rest, which may hold more slashes,
        // goes to Transform.Find. For example, "Menu/Pause/Cursor" gives "Menu" and
        // "Pause/Cursor".
        string[] parts = path.Split(new[] { '/' }, 2);
        GameObject root = GameObject.Find(parts[0]);
        if (root == null || parts.Length == 1) return root;
        Transform found = root.transform.Find(parts[1]);
        return found == null ? null : found.gameObject;
    }

    public static string Path(Transform transform)
    {
        // Recurses up to the root and joins the names with slashes, so Text under Header under
        // GB_Menu gives "GB_Menu/Header/Text". The result works with Find when the root is active.
        return transform.parent == null ? transform.name : Path(transform.parent) + "/" + transform.name;
    }
}
