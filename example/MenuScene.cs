/*
 * Builds the menu scene from code. It first makes the shared console, then the GB_Menu object with
 * its header, button texts, welcome text, game list, pointer and manual, each wired into the
 * menu's fields, and finally the three-game list. Console makes the GB object with its camera,
 * case, screen, contrast overlays, logos, hidden settings panel and grid. SliderUnder hangs each
 * settings slider beneath its label text. Every scene builder calls Console first, so each scene
 * load makes a new console object.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 0: the console and the game menu. Every scene holds the console; GB keeps the first one.
/// </summary>
public static class MenuScene
{
    public static void Build()
    {
        // Built first, so GB is the first root, and the loader wakes its scripts before the menu's
        // because it wakes roots in order.
        Console();
        // A null parent makes GB_Menu a root of its own.
        GB_Menu menu = global::Build.Add<GB_Menu>("GB_Menu", null);
        Transform root = menu.transform;
        menu.header = global::Build.Text("Header", root);
        menu.A_Function = global::Build.Text("A_Function", root);
        menu.B_Function = global::Build.Text("B_Function", root);
        Text welcome = global::Build.Text("WelcomeMSG", root, "WELCOME TO THE CONSOLE! NEW GAMES EVERY SEASON.");
        welcome.gameObject.AddComponent<printer>();
        menu.welcomeMSG = welcome.gameObject;
        // GameSelector holds GameList, whose only child is the single GameItem text, and the
        // Pointer image, which is stored as its RectTransform.
        menu.gameSelector = global::Build.Object("GameSelector", root, typeof(RectTransform));
        Transform list = global::Build.Object("GameList", menu.gameSelector.transform, typeof(RectTransform)).transform;
        menu.gameItem = global::Build.Text("GameItem", list);
        menu.pointerImg = global::Build.Image("Pointer", menu.gameSelector.transform).GetComponent<RectTransform>();
        menu.manual = global::Build.Text("Manual", root, "D-PAD: MOVE  A: CONFIRM  B: BACK  START: PAUSE").gameObject;
        menu.info = global::Build.Text("Info", root).gameObject;
        // The entries are in the order Dawn, Wisp, Underline, the same order as scenes 1 to 3 in
        // Program.Register.
        menu.games = new Games[]
        {
            new Games { name = "Dawn", description = "Run through the night, jump the gaps and dodge the fire." },
            new Games { name = "Wisp", description = "Shoot your chain up and split the wisps before they land." },
            new Games { name = "Underline", description = "Talk to the passengers of a train and find the truth." }
        };
    }

    /// <summary>The console with the children GB's Awake finds.</summary>
    public static GB Console()
    {
        GB gb = global::Build.Add<GB>("GB", null);
        Transform root = gb.transform;
        // The font's material carries a 1 by 1 texture, so code that reads the font's material
        // texture finds one. This font is the only entry in fonts.
        Font font = new Font { material = new Material { mainTexture = new Texture2D(1, 1) } };
        gb.fonts = new Font[] { font };
        global::Build.Add<Camera>("GB_Camera", root);
        // GB_Case carries a CanvasScaler and parents GB_Controls, GB_Screen and GB_ScreenBorder.
        // The settings panel sits under GB_Controls.
        Transform gbCase = global::Build.Object("GB_Case", root, typeof(RectTransform), typeof(CanvasScaler)).transform;
        Transform controls = global::Build.Object("GB_Controls", gbCase, typeof(RectTransform)).transform;
        RawImage screen = global::Build.Object("GB_Screen", gbCase, typeof(RectTransform), typeof(RawImage)).GetComponent<RawImage>();
        // The screen's material is an empty Material named GB_Filter.
        screen.material = new Material { name = "GB_Filter" };
        // Both contrast overlays start fully transparent.
        global::Build.Image("GB_ContrastLight", screen.transform).color = Color.clear;
        global::Build.Image("GB_ContrastDark", screen.transform).color = Color.clear;
        Transform border = global::Build.Object("GB_ScreenBorder", gbCase, typeof(RectTransform)).transform;
        // Of the three logos, only Logo_Filter starts active.
        global::Build.Image("Logo_Plain", border).gameObject.SetActive(false);
        global::Build.Image("Logo_Filter", border);
        global::Build.Image("Logo_Colour", border).gameObject.SetActive(false);
        GameObject settings = global::Build.Object("GB_Settings", controls, typeof(RectTransform));
        // The panel is hidden before its children are added, so the sliders and toggle start
        // inside a hidden panel. Program's mode command reaches GB_Mode by the path
        // GB_Case/GB_Controls/GB_Settings/GB_Mode.
        settings.SetActive(false);
        // Contrast gets a maximum of 100 and starts at 50, matching its label "CONTRAST: 50". The
        // other sliders get only a maximum: 8 for color, 1 for zoom and 10 for vibration.
        Slider contrast = SliderUnder(global::Build.Text("GB_Contrast", settings.transform, "CONTRAST: 50"), "GB_Contrast_Slider", 100);
        contrast.value = 50;
        global::Build.Object("GB_Mode", settings.transform, typeof(RectTransform), typeof(Toggle)).GetComponent<Toggle>().isOn = true;
        // The color, zoom and vibration sliders are all named Slider and are told apart only by
        // their label parent.
        SliderUnder(global::Build.Text("GB_Color", settings.transform), "Slider", 8);
        SliderUnder(global::Build.Text("GB_Zoom", settings.transform), "Slider", 1);
        SliderUnder(global::Build.Text("GB_Vibration", settings.transform), "Slider", 10);
        // GB_Grid is a child of GB itself, not of the case.
        Transform grid = global::Build.Object("GB_Grid", root, typeof(RectTransform)).transform;
        global::Build.Image("Grid", grid);
        return gb;
    }

    private static Slider SliderUnder(Text label, string name, float maxValue)
    {
        // The slider becomes a child of the label, so its path is the label's name, then a slash,
        // then the slider's name.
        Slider slider = global::Build.Object(name, label.transform, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
        slider.maxValue = maxValue;
        return slider;
    }
}
