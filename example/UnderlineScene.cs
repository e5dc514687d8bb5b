/*
 * Builds the Underline scene from code. It makes the console, the player Boreas with its camera
 * and two probes, and the UL object carrying the game script, its locker memory and an audio
 * source. It then wires the lights, picture, station model, info screen, menu and dialogue into
 * UL. Menu and Dialogue each build a UI tree and return its component. UL_LockerMemory then
 * receives the dialogue, the sequence titles, the minis and one NPC per row of the passengers
 * table. The station model, menu, dialogue, sequence titles, speaker face and every passenger
 * start hidden.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 3: Underline. The player Boreas holds the camera (with its two talk probes) and UL; the menu, the dialogue
/// box and the screens are UI objects; the nine passengers sit at the sides of the four seats.
/// </summary>
public static class UnderlineScene
{
    // One passenger a UL_LockerMemory.npcs index: name, first line, and where it sits (x side, seat z).
    private static readonly (string name, string firstID, float x, float z)[] passengers =
    {
        ("A7", "A7_C1_001", -1.2f, 2f), ("BB", "BB_001", 1.2f, 14f), ("LR2", "LR2_C2_001", -1.2f, 6f),
        ("O3", "O3_C2_001", 1.2f, 6f), ("P31", "P31_C2_001", -1.2f, 10f), ("S2", "S2_C3_001", -1.2f, 2f),
        ("O59", "O59_C3_001", 1.2f, 2f), ("LR3", "LR3_C3_001", -1.2f, 6f), ("U71", "U71_C3_001", 1.2f, 10f)
    };

    /// <summary>
    /// Steps run in dependency order: the dialogue exists before UL and the memory take it. npcs is
    /// sized from the passengers table, so npcs[i] always matches row i.
    /// </summary>
    public static void Build()
    {
        // The console comes first, as in every scene.
        MenuScene.Console();
        Transform boreas = global::Build.Add<UL_Boreas>("Boreas", null).transform;
        Camera camera = global::Build.Add<Camera>("Camera", boreas);
        // The camera sits 1.67 above the player, the same y the passengers are given, so with the
        // player at y 0 they are level with it.
        camera.transform.localPosition = new Vector3(0, 1.67f, 0);
        // With the player at the origin and not turned, the probes are at world x -1.2 and 1.2,
        // the two passenger sides in the table.
        global::Build.Object("ProbeLeft", camera.transform).transform.localPosition = new Vector3(-1.2f, 0, 0);
        global::Build.Object("ProbeRight", camera.transform).transform.localPosition = new Vector3(1.2f, 0, 0);
        GameObject game = global::Build.Object("UL", boreas, typeof(UL), typeof(UL_LockerMemory), typeof(AudioSource));
        UL ul = game.GetComponent<UL>();
        // Thirteen silent clips of 0.25 s, 11025 samples each. The audio source starts on the
        // first.
        ul.wave = global::Build.Clips(13, 0.25f);
        game.GetComponent<AudioSource>().clip = ul.wave[0];
        ul.boreasCam = camera.gameObject;
        // These objects are roots, not children of the player, so moving the player does not move
        // them.
        ul.lights = global::Build.Object("Lights", null);
        ul.pic = global::Build.Image("Pic", null).GetComponent<RectTransform>();
        ul.stationModel = global::Build.Object("StationModel", null);
        ul.stationModel.SetActive(false);
        ul.infoScreen = global::Build.Object("InfoScreen", null, typeof(RectTransform));
        global::Build.Image("Bar", ul.infoScreen.transform);
        global::Build.Text("Info", ul.infoScreen.transform);
        // Menu and Dialogue both return hidden objects. UL keeps the menu component and the
        // dialogue's GameObject.
        ul.menu = Menu();
        UL_Dialogue dialogue = Dialogue(camera);
        ul.UL_Dialogue = dialogue.gameObject;

        UL_LockerMemory memory = game.GetComponent<UL_LockerMemory>();
        memory.dialogue = dialogue;
        memory.sequenceTitle = global::Build.Object("SequenceTitle", null, typeof(RectTransform));
        Text title = global::Build.Text("Title", memory.sequenceTitle.transform);
        // The Number text sits inside a Badge image under Title, giving the tree
        // SequenceTitle/Title/Badge/Number.
        global::Build.Text("Number", global::Build.Image("Badge", title.transform).transform);
        memory.sequenceTitle.SetActive(false);
        memory.seqTitle = global::Build.Text("SeqTitle", null);
        memory.seqTitle.gameObject.SetActive(false);
        memory.miniGO = global::Build.Object("MiniGO", null, typeof(RectTransform));
        // Five mini images, Mini_0 to Mini_4, alongside nine mini sprites, as many as there are
        // passengers.
        for (int i = 0; i < 5; i++) global::Build.Image("Mini_" + i, memory.miniGO.transform);
        memory.mini_npcs = global::Build.Sprites(9);
        memory.npcs = new UL_NPC[passengers.Length];
        for (int i = 0; i < passengers.Length; i++)
        {
            // Each passenger is a root named NPC_ plus its table name, carrying a Collider and its
            // UL_NPC script.
            GameObject npc = global::Build.Object("NPC_" + passengers[i].name, null, typeof(Collider), typeof(UL_NPC));
            npc.tag = "NPC";
            npc.layer = 10;
            // Position comes from the table: x is the side, y is 1.67 and z is the seat. Some rows
            // share a spot; A7 and S2 both land at (-1.2, 1.67, 2).
            npc.transform.position = new Vector3(passengers[i].x, 1.67f, passengers[i].z);
            memory.npcs[i] = npc.GetComponent<UL_NPC>();
            memory.npcs[i].firstID = passengers[i].firstID;
            npc.SetActive(false);
        }
    }

    private static UL_Menu Menu()
    {
        // The menu root carries an Image and the UL_Menu script. Its three teks sprites are blank.
        UL_Menu menu = global::Build.Object("UL_Menu", null, typeof(RectTransform), typeof(Image), typeof(UL_Menu)).GetComponent<UL_Menu>();
        Transform root = menu.transform;
        menu.teks = global::Build.Sprites(3);
        global::Build.Image("MenuChar", root);
        global::Build.Image("MenuCursor", root);
        global::Build.Image("AltCursor", global::Build.Object("AltCursor", root, typeof(RectTransform)).transform);
        // The two language texts are made first, then found by path to set their display strings.
        Options(root, "LanguageSelector", "English", "Spanish");
        root.Find("LanguageSelector/English").GetComponent<Text>().text = "ENGLISH";
        root.Find("LanguageSelector/Spanish").GetComponent<Text>().text = "ESPAÑOL";
        global::Build.Text("Disclaimer", root);
        // SelectSeq names both a group under the root and an entry in MainMenu.
        // root.Find("SelectSeq") gives the group, while "MainMenu/SelectSeq" gives the entry.
        Options(root, "MainMenu", "NewGame", "Continue", "SelectSeq", "Buy", "Exit");
        Options(root, "SelectSeq", "Seq1", "Seq2", "Seq3", "Back");
        global::Build.Image("DoubleA", global::Build.Object("Logo", root, typeof(RectTransform)).transform);
        GameObject pause = global::Build.Object("Pause", root, typeof(RectTransform));
        global::Build.Image("Cursor", pause.transform);
        global::Build.Text("StationName", pause.transform);
        // Legend holds five line-name texts under Pause.
        Options(pause.transform, "Legend", "Circular", "Outer", "Southern", "Emergence", "Cross");
        global::Build.Text("PauseButtons", pause.transform);
        global::Build.Text("StationLabel", pause.transform);
        global::Build.Text("Ending", root);
        // Inside the menu only Tutorial starts hidden; the whole menu is hidden just after.
        global::Build.Text("Tutorial", root).gameObject.SetActive(false);
        menu.gameObject.SetActive(false);
        return menu;
    }

    // A group of texts, one under the other.
    private static void Options(Transform parent, string group, params string[] names)
    {
        // Each text sits 8 units lower than the one before at x 8: index 0 at (8, 0), index 2 at
        // (8, -16).
        Transform options = global::Build.Object(group, parent, typeof(RectTransform)).transform;
        for (int i = 0; i < names.Length; i++)
            global::Build.Text(names[i], options).GetComponent<RectTransform>().anchoredPosition = new Vector2(8, -8 * i);
    }

    private static UL_Dialogue Dialogue(Camera camera)
    {
        // The dialogue root carries an Image and the UL_Dialogue script, with DialogueBoxInt as
        // its box.
        UL_Dialogue dialogue = global::Build.Object("UL_Dialogue", null, typeof(RectTransform), typeof(Image), typeof(UL_Dialogue)).GetComponent<UL_Dialogue>();
        Transform box = global::Build.Object("DialogueBoxInt", dialogue.transform, typeof(RectTransform)).transform;
        // CharName sits three levels deep: the NamePlate image, then NamePlateInt, then the text.
        global::Build.Text("CharName", global::Build.Object("NamePlateInt", global::Build.Image("NamePlate", box).transform, typeof(RectTransform)).transform);
        Image focusPlate = global::Build.Image("FocusPlate", box);
        global::Build.Text("FocusName", global::Build.Object("FocusPlateInt", focusPlate.transform, typeof(RectTransform)).transform);
        // The focus plate starts hidden while the name plate shows.
        focusPlate.gameObject.SetActive(false);
        Text text = global::Build.Text("Text", box);
        // The end-text button and the underline image hang under the Text label and start hidden.
        global::Build.Image("EndTextButton", text.transform).gameObject.SetActive(false);
        global::Build.Image("Underline", text.transform).gameObject.SetActive(false);
        Transform branch = global::Build.Object("Branch", box, typeof(RectTransform)).transform;
        Transform options = global::Build.Object("Options", branch, typeof(RectTransform)).transform;
        global::Build.Image("Cursor", options);
        // The cursor is made first, so under Options it is child 0 and OptText_i is child i+1, for
        // OptText_0 to OptText_6.
        for (int i = 0; i < 7; i++) global::Build.Text("OptText_" + i, options);
        global::Build.Image("ScrollBar", branch);
        global::Build.Image("Arrow_up", branch);
        global::Build.Image("Arrow_down", branch);
        // SpeakerFace is a root outside the dialogue tree and starts hidden.
        dialogue.speakerFace = global::Build.Image("SpeakerFace", null);
        dialogue.speakerFace.gameObject.SetActive(false);
        // The dialogue holds the Camera component, while UL holds the camera's GameObject.
        dialogue.boreasCam = camera;
        dialogue.endButtons = global::Build.Sprites(2);
        // Two end-button sprites and ten speaker faces, all blank.
        dialogue.speakerFaces = global::Build.Sprites(10);
        dialogue.gameObject.SetActive(false);
        return dialogue;
    }
}
