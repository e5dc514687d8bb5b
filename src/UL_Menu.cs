/*
 * Drives the front-end menu flow as a small state machine. Awake caches every UI piece by its path
 * under this object, showMenu switches the visible screen and prepares its texts and cursor, and
 * Update reads CnControls input for the screen that currentMenu names. The option lists share one
 * index and one highlight cursor, which moveCursor wraps and sizes to the widest entry stored in
 * longestOption. The main menu and ending start looping coroutines that run while
 * UL.manager.gameState stays 0: one animates the logo element and one slides the character. The
 * pause map uses station names loaded on the disclaimer step, so showMenu(1) has to run before the
 * map is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using CnControls;
using System.Collections;

public class UL_Menu : MonoBehaviour {

    // ORDER OF THE MENUS IN THE ARRAY "menus".
    private enum Menu { Language, Disclaimer, MainMenu, SelectSeq, Logo, Pause, Ending }

    /// <summary>
    /// showActors picks one of these at random on each pass. The array needs at least one sprite,
    /// since Random.Range(0, 0) yields 0.
    /// </summary>
    public Sprite[] teks; // SPRITES OF THE FACE OF TEKE

    #region COMPONENTS
    private Image tekFace; // Image component of the menu character.

    // MENU
    private int index; // TO KNOW IN WICH POSITION ARE YOU IN THE SELECTION MENU.
    /// <summary>
    /// Index 0 serves the language list. Index 1 serves the main menu, and also the sequence list,
    /// because showMenu(3) keeps whichever cursor is current.
    /// </summary>
    private RectTransform[] cursors; // ALL THE POSIBLES CURSORS AVAILABLE.
    private RectTransform cursor;   // THE LAST ONE THAT SELECTED AND THEY SHOWN IN THE MENU.
    // ONE AT THE SUBMENU TO CHANGE LANGUAGE, AND OTHER ONE AT MAIN MENU.

    // SELECT SUBMENU
    private RectTransform[] languages; // AVAILABLES LANGUAGES.
    private RectTransform[] options; // OPTIONS IN THE MAIN MENU
    private RectTransform[] sequences; // SEQUENCES TO PLAY.

    // PAUSE
    private RectTransform mapPointer;
    private Text stationName;
    private Text[] lines;
    private Text pauseButtons;
    private Text stationLabel;
    // EXTRA ELEMENTS.
    private Image background;
    private GameObject doubleA;
    private GameObject[] menus;
    private Coroutine flicker, actors;

    // TUTORIAL
    private Text tutorial;

    // ENDING
    private Text ending;
    #endregion

    /// <summary>
    /// Holds the number passed to showMenu, which is not a Menu enum value: here 4 is the tutorial
    /// and 5 the map, while the enum puts Logo at 4 and Pause at 5.
    /// </summary>
    private int currentMenu; // MENU SHOWN RIGHT NOW.
    private int longestOption; // LENGTH OF THE LONGEST OPTION OF THE MENU SHOWN.

    // MAP
    private int mapIndex; // STATION SELECTED IN THE MAP.
    /// <summary>
    /// Anchored positions for the map pointer, one per station. They line up by index with
    /// stations, so both must keep 24 entries to match the wrap at 23 in Update.
    /// </summary>
    private Vector2[] mapPoints = new Vector2[] {
        new Vector2(75f, -21f), new Vector2(89f, -21f), new Vector2(110f, -29f), new Vector2(119f, -38f),
        new Vector2(129f, -48f), new Vector2(139f, -58f), new Vector2(145f, -74f), new Vector2(145f, -88f),
        new Vector2(145f, -102f), new Vector2(145f, -116f), new Vector2(133f, -125f), new Vector2(97f, -110f),
        new Vector2(80f, -110f), new Vector2(62f, -110f), new Vector2(45f, -110f), new Vector2(29f, -103f),
        new Vector2(19f, -93f), new Vector2(13f, -79f), new Vector2(13f, -65f), new Vector2(13f, -51f),
        new Vector2(17f, -37f), new Vector2(27f, -27f), new Vector2(46f, -21f), new Vector2(60f, -21f)
    };
    /// <summary>
    /// Filled by showMenu(1) from the keys Stop_00 to Stop_23; until then every entry is null.
    /// </summary>
    private string[] stations = new string[24];

    private void Awake() {
        // Transform.Find returns null for a missing path, so any renamed child makes the following
        // GetComponent call throw inside Awake.
        tekFace = transform.Find("MenuChar").GetComponent<Image>();

        // CURSORS
        cursors = new RectTransform[] {
            transform.Find("MenuCursor").GetComponent<RectTransform>(),
            transform.Find("AltCursor/AltCursor").GetComponent<RectTransform>()
        };
        cursor = cursors[0];

        // OPTIONS OF THE MENUS
        languages = new RectTransform[] {
            transform.Find("LanguageSelector/English").GetComponent<RectTransform>(),
            transform.Find("LanguageSelector/Spanish").GetComponent<RectTransform>()
        };
        options = new RectTransform[] {
            transform.Find("MainMenu/NewGame").GetComponent<RectTransform>(),
            transform.Find("MainMenu/Continue").GetComponent<RectTransform>(),
            transform.Find("MainMenu/SelectSeq").GetComponent<RectTransform>(),
            transform.Find("MainMenu/Buy").GetComponent<RectTransform>(),
            transform.Find("MainMenu/Exit").GetComponent<RectTransform>()
        };
        sequences = new RectTransform[] {
            transform.Find("SelectSeq/Seq1").GetComponent<RectTransform>(),
            transform.Find("SelectSeq/Seq2").GetComponent<RectTransform>(),
            transform.Find("SelectSeq/Seq3").GetComponent<RectTransform>(),
            transform.Find("SelectSeq/Back").GetComponent<RectTransform>()
        };

        // EXTRA ELEMENTS
        background = GetComponent<Image>();
        doubleA = transform.Find("Logo/DoubleA").gameObject;
        // This order must follow the Menu enum, since showMenu picks screens through (int)Menu
        // values.
        menus = new GameObject[] {
            transform.Find("LanguageSelector").gameObject,
            transform.Find("Disclaimer").gameObject,
            transform.Find("MainMenu").gameObject,
            transform.Find("SelectSeq").gameObject,
            transform.Find("Logo").gameObject,
            transform.Find("Pause").gameObject,
            transform.Find("Ending").gameObject
        };
        tutorial = transform.Find("Tutorial").GetComponent<Text>();
        ending = transform.Find("Ending").GetComponent<Text>();

        // PAUSE
        mapPointer = transform.Find("Pause/Cursor").GetComponent<RectTransform>();
        stationName = transform.Find("Pause/StationName").GetComponent<Text>();
        lines = new Text[] {
            transform.Find("Pause/Legend/Circular").GetComponent<Text>(),
            transform.Find("Pause/Legend/Outer").GetComponent<Text>(),
            transform.Find("Pause/Legend/Southern").GetComponent<Text>(),
            transform.Find("Pause/Legend/Emergence").GetComponent<Text>(),
            transform.Find("Pause/Legend/Cross").GetComponent<Text>()
        };
        pauseButtons = transform.Find("Pause/PauseButtons").GetComponent<Text>();
        stationLabel = transform.Find("Pause/StationLabel").GetComponent<Text>();
    }

    /// <summary>
    /// Only the screen named by currentMenu reacts to input; any value outside 0 to 6 ignores it.
    /// </summary>
    private void Update() {
        switch (currentMenu) {
            case 0: // SELECT LANGUAGE
                if (CnInputManager.GetButtonDown("A")) {
                    UL.manager.play(AC.confirm, false);

                    // The index follows the languages array: 1 selects Spanish and anything else
                    // falls back to English. The choice is saved so that showMenu(0) can restore
                    // it later.
                    switch (index) {
                        case 1:
                            Book.language = "SPA";
                            PlayerPrefs.SetInt("Language", 1);
                            break;
                        default:
                            Book.language = "ENG";
                            PlayerPrefs.SetInt("Language", 0);
                            break;
                    }

                    showMenu(1);
                }

                // A move happens only while GB.manager.axis_V is false. Only the sign of the axis
                // is used, so one step is taken however far the stick is pushed.
                if (CnInputManager.GetAxis("Vertical") != 0f && !GB.manager.axis_V) {
                    UL.manager.play(AC.cursorMove, true);
                    moveCursor(Mathf.Sign(CnInputManager.GetAxis("Vertical")), languages);
                }
                break;

            // Both the disclaimer and the ending go to the main menu on confirm.
            case 1: // DISCLAIMER
            case 6: // ENDING
                if (CnInputManager.GetButtonDown("A")) {
                    UL.manager.play(AC.confirm, false);
                    showMenu(2);
                }
                break;

            case 2: // MAIN MENU
                if (CnInputManager.GetButtonDown("A")) {
                    UL.manager.play(AC.confirm, false);

                    switch (index) {
                        case 1: // CONTINUE
                            // Clearing these handles does not stop the running coroutines, which
                            // end only when UL.manager.gameState leaves 0. It lets a later
                            // showMenu(2) start new ones.
                            flicker = null;
                            actors = null;
                            UL.manager.requestMemory(PlayerPrefs.GetInt("UL_SeqUnlock"));
                            break;
                        case 2: // SELECT SEQUENCE
                            showMenu(3);
                            break;
                        case 3: // BUY
                            Application.OpenURL("https://store.steampowered.com/app/676820/Subsurface_Circular/");
                            break;
                        case 4: // EXIT
                            Application.Quit();
                            break;
                        default: // NEW GAME
                            flicker = null;
                            actors = null;
                            showMenu(4);
                            break;
                    }
                }

                if (CnInputManager.GetAxis("Vertical") != 0f && !GB.manager.axis_V) {
                    UL.manager.play(AC.cursorMove, true);
                    moveCursor(Mathf.Sign(CnInputManager.GetAxis("Vertical")), options);
                }
                break;

            case 3: // SELECT SEQUENCE
                if (CnInputManager.GetButtonDown("A")) {
                    UL.manager.play(AC.confirm, false);

                    switch (index) {
                        case 1:
                            // UL_SeqUnlock counts unlocked sequences. With a value of 2, index 1
                            // plays sequence 2 but index 2 does nothing, which matches the Locked
                            // label that showMenu(3) writes. Index 0 is always playable.
                            if (PlayerPrefs.GetInt("UL_SeqUnlock") > 1) {
                                flicker = null;
                                actors = null;
                                UL.manager.requestMemory(2);
                            }
                            break;
                        case 2:
                            if (PlayerPrefs.GetInt("UL_SeqUnlock") > 2) {
                                flicker = null;
                                actors = null;
                                UL.manager.requestMemory(3);
                            }
                            break;
                        case 3: // BACK
                            showMenu(2);
                            break;
                        default:
                            flicker = null;
                            actors = null;
                            UL.manager.requestMemory(1);
                            break;
                    }
                }

                if (CnInputManager.GetAxis("Vertical") != 0f && !GB.manager.axis_V) {
                    UL.manager.play(AC.cursorMove, true);
                    moveCursor(Mathf.Sign(CnInputManager.GetAxis("Vertical")), sequences);
                }
                break;

            // Confirming the tutorial text hides it and calls UL.manager.requestMemory(1), which
            // is the call New Game ends up making.
            case 4: // TEXT TUTORIAL
                if (CnInputManager.GetButtonDown("A")) {
                    UL.manager.play(AC.confirm, false);
                    UL.manager.requestMemory(1);
                    tutorial.gameObject.SetActive(false);
                }
                break;

            case 5: // MAP
                // Right adds 1 and left subtracts 1. From 23 a right press gives 24, which wraps
                // to 0, and from 0 a left press wraps to 23.
                if (CnInputManager.GetAxis("Horizontal") != 0f && !GB.manager.axis_H) {
                    UL.manager.play(AC.cursorMove, true);
                    mapIndex += Mathf.FloorToInt(Mathf.Sign(CnInputManager.GetAxis("Horizontal")));
                    if (mapIndex < 0) mapIndex = 23;
                    if (mapIndex > 23) mapIndex = 0;
                    updateMap();
                }
                break;
        }
    }

    /// <summary>
    /// Hides every screen first, then shows and fills only the one asked for. Numbers not handled
    /// below also hide the background.
    /// </summary>
    public void showMenu(int menuToShow) {
        currentMenu = menuToShow;

        foreach (GameObject menu in menus)
            menu.SetActive(false);

        switch (menuToShow) {
            case 0: // SELECT LANGUAGE
                cursor = cursors[0];

                // GET THE LONGEST OPTION TO SET THE LENGTH OF THE CURSOR.
                longestOption = 0;
                foreach (RectTransform option in languages) {
                    // Measures the label texts the language objects already show, since none are
                    // read from Book here.
                    int length = Book.count(option.GetComponent<Text>().text);
                    if (length > longestOption)
                        longestOption = length;
                }

                menus[(int)Menu.Language].SetActive(true);
                cursor.gameObject.SetActive(true);
                // A zero direction leaves index unchanged and only repaints the highlight and the
                // cursor.
                moveCursor(0f, languages);
                
                // CHECK IF THERE'S A LANGUAGE SAVED IN PLAYERPREFS
                if (PlayerPrefs.HasKey("Language")) {
                    index = PlayerPrefs.GetInt("Language");
                    // The saved value of 0 or 1 matches the languages order that Update uses when
                    // saving.
                    setCursor(index);
                }
                break;

            case 1: // DISCLAIMER
                UL.manager.requestMemory(0);

                // SHOWS THE DISCLAIMER.
                cursor.gameObject.SetActive(false);
                menus[(int)Menu.Disclaimer].SetActive(true);
                menus[(int)Menu.Disclaimer].GetComponent<Text>().text = Book.read("Disclaimer");

                // REQUESTS ALL STATIONS
                for (int i = 0; i < 24; i++)
                    stations[i] = Book.read("Stop_" + i.ToString("00"));
                // Station names are only read here, so the map text depends on this step having
                // run, and it stays in the language chosen at that point.
                updateMap();

                // SETS THE NAMES OF THE LINES IN THE MAP.
                for (int i = 0; i < 5; i++)
                    lines[i].text = Book.read("Line_" + i.ToString());

                // SHOWS HE MAP LABELS
                stationLabel.text = "← " + Book.read("StationLabel") + " →";
                pauseButtons.text = Book.read("PauseButtons");
                break;

            case 2: // MAIN MENU
                UL.manager.audioStop();

                // The main menu always opens on its first option.
                index = 0;
                cursor = cursors[1];

                // FIND THE LONGEST OPTION TO SET THE LENGTH OF THE CURSOR.
                longestOption = 0;
                // Labels are read by object name, such as NewGame, before measuring, because the
                // width has to come from the translated text.
                for (int i = 0; i < options.Length; i++)
                    options[i].GetComponent<Text>().text = Book.read(options[i].name);

                foreach (RectTransform option in options) {
                    int length = Book.count(option.GetComponent<Text>().text);
                    if (length > longestOption)
                        longestOption = length;
                }

                // LOOPS FOR THE CHARACTER AND THE BACKGROUND.
                if (flicker == null) flicker = StartCoroutine(doubleAflicker());
                // The null checks stop a second set of loops from starting when returning from the
                // sequence list or the ending.
                if (actors == null) actors = StartCoroutine(showActors());

                // WE ENABLE ALL THIS.
                menus[(int)Menu.MainMenu].SetActive(true);
                menus[(int)Menu.Logo].SetActive(true);

                cursor.gameObject.SetActive(true);
                moveCursor(0f, options);

                // SETS THE UNLOCKED SEQUENCES IN PLAYERPREFS
                if (!PlayerPrefs.HasKey("UL_SeqUnlock"))
                    PlayerPrefs.SetInt("UL_SeqUnlock", 1);

                // Puts the camera's parent back at (0, 0, 2) with no rotation each time the main
                // menu opens.
                UL.manager.boreasCam.transform.parent.transform.position = new Vector3(0f, 0f, 2f);
                UL.manager.boreasCam.transform.parent.transform.rotation = Quaternion.identity;

                break;

            case 3: // SELECT SEQUENCE
                // IT DOESN'T SHOW THE SEQUENCES BLOCKED.
                for (int i = 0; i < sequences.Length - 1; i++) {
                    // Example with UL_SeqUnlock at 2: Seq1 shows "1. " plus its name, Seq2 shows
                    // "2. " plus its name, and Seq3 shows the Locked text. The last entry, Back,
                    // is labelled separately below.
                    if (i < PlayerPrefs.GetInt("UL_SeqUnlock"))
                        sequences[i].GetComponent<Text>().text = (i + 1).ToString() + ". " + Book.read(sequences[i].name);
                    else
                        sequences[i].GetComponent<Text>().text = Book.read("Locked");
                }
                sequences[sequences.Length - 1].GetComponent<Text>().text = Book.read(sequences[sequences.Length - 1].name);

                // Opens on the first sequence and keeps the main menu cursor set by showMenu(2).
                index = 0;

                // GET THE LONGEST OPTION TO SET THE LENGTH OF THE CURSOR.
                longestOption = 0;
                foreach (RectTransform option in sequences) {
                    int length = Book.count(option.GetComponent<Text>().text);
                    if (length > longestOption)
                        longestOption = length;
                }

                menus[(int)Menu.SelectSeq].SetActive(true);
                menus[(int)Menu.Logo].SetActive(true);
                moveCursor(0f, sequences);
                break;

            case 4: // TEXT TUTORIAL
                tekFace.gameObject.SetActive(false);
                cursor.gameObject.SetActive(false);

                tutorial.text = Book.read("Tutorial");
                tutorial.gameObject.SetActive(true);
                break;

            case 5: // MAP
                // The pointer starts at UL.manager.station, which must lie in 0 to 23 to index
                // mapPoints and stations.
                mapIndex = UL.manager.station;
                updateMap();
                menus[(int)Menu.Pause].SetActive(true);
                // The blink loop ends on its own once the Pause object is hidden, which happens
                // whenever showMenu opens any other screen.
                StartCoroutine(flickMapPointer());
                break;

            case 6: // ENDING
                menus[(int)Menu.Logo].SetActive(true);
                tekFace.gameObject.SetActive(false);
                cursor.gameObject.SetActive(false);

                ending.text = Book.read("Ending");
                ending.gameObject.SetActive(true);

                // Only the logo loop runs on the ending; the character face stays hidden.
                if (flicker == null) flicker = StartCoroutine(doubleAflicker());
                break;

            default: // NO MENU
                // background is this object's own Image, so this deactivates the whole menu
                // object, which stops Update and every coroutine running on it.
                background.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Subtracts the direction because a positive vertical axis means up, which is a lower index.
    /// Example with five options at index 0: up gives -1, which wraps to 4, and down gives 1.
    /// </summary>
    private void moveCursor(float direction, RectTransform[] options) {
        // CHECKS IF GOES OUT OF THE ARRAY OR NOT
        index -= Mathf.FloorToInt(direction);
        if (index >= options.Length) index = 0;
        if (index < 0) index = options.Length - 1;

        // DESACTIVE ELEMENTS
        foreach (RectTransform option in options)
            option.GetComponent<Text>().color = Color.white;

        // ENABLE ELEMENTS
        options[index].GetComponent<Text>().color = Color.black;
        cursor.anchoredPosition = new Vector2(options[index].anchoredPosition.x, options[index].anchoredPosition.y);
        // Width is the widest measured label plus 3, and height is fixed at 7; a longest count of
        // 8 gives an 11 by 7 cursor.
        cursor.sizeDelta = new Vector2(longestOption + 3, 7f);
    }

    /// <summary>
    /// Highlights languages[index] the same way moveCursor does, without changing the index. It
    /// only ever touches the language list.
    /// </summary>
    private void setCursor(int position) {
        // DESACTIVE ELEMENTS
        foreach (RectTransform option in languages)
            option.GetComponent<Text>().color = Color.white;

        // ENABLE ELEMENTS
        languages[index].GetComponent<Text>().color = Color.black;
        cursor.anchoredPosition = new Vector2(languages[index].anchoredPosition.x, languages[index].anchoredPosition.y);
        cursor.sizeDelta = new Vector2(longestOption + 3, 7f);
    }

    /// <summary>
    /// Shows the logo element in white for a random 0.1 to 2 seconds, then dims it for 0.1 seconds,
    /// and repeats while UL.manager.gameState is 0.
    /// </summary>
    private IEnumerator doubleAflicker() {
        while (UL.manager.gameState == 0) {
            doubleA.GetComponent<Image>().color = Color.white;
            yield return new WaitForSeconds(Random.Range(0.1f, 2f));
            doubleA.GetComponent<Image>().color = new Color32(070,070,070,255);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Each pass picks a random face and slides it in from one width left of its anchor, fading
    /// from black to white over 4 seconds. It then holds for 4 seconds and slides back out over 4
    /// seconds.
    /// </summary>
    private IEnumerator showActors() {
        tekFace.gameObject.SetActive(true);
        RectTransform tekRect = tekFace.GetComponent<RectTransform>();

        while (UL.manager.gameState == 0) {
            tekFace.sprite = teks[Random.Range(0, teks.Length)];
            // SetNativeSize runs before the slide so that sizeDelta.x, used as the off-screen
            // offset, matches the new sprite.
            tekFace.SetNativeSize();
            tekFace.color = Color.black;

            float tempTime = Time.time;

            while (Time.time - tempTime < 4f) {
                tekRect.anchoredPosition = new Vector2(Mathf.Lerp(-tekRect.sizeDelta.x, 0f, Mathf.Clamp01((Time.time - tempTime)/4f)), 0f);
                tekFace.color = Color.Lerp(Color.black, Color.white, Mathf.Clamp01((Time.time - tempTime) / 4f));
                yield return null;
            }

            yield return new WaitForSeconds(4f);

            tempTime = Time.time;

            while (Time.time - tempTime < 4f) {
                tekRect.anchoredPosition = new Vector2(Mathf.Lerp(0f, -tekRect.sizeDelta.x, Mathf.Clamp01((Time.time - tempTime) / 4f)), 0f);
                // The fade divides by 3 while the slide divides by 4, so the face is fully black
                // after 3 seconds and spends the last second of the slide dark.
                tekFace.color = Color.Lerp(Color.white, Color.black, Mathf.Clamp01((Time.time - tempTime) / 3f));
                yield return null;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Both arrays are read with the same mapIndex, so the pointer and the station name always
    /// change together.
    /// </summary>
    private void updateMap() {
        mapPointer.anchoredPosition = mapPoints[mapIndex];
        stationName.text = stations[mapIndex];
    }


    private IEnumerator flickMapPointer() {
        // THE POINTER FLICKS WHILE THE MAP IS SHOWN.
        while (menus[(int)Menu.Pause].activeSelf) {
            mapPointer.GetComponent<Image>().color = new Color32(129, 255, 146, 255);
            yield return new WaitForSeconds(0.5f);
            mapPointer.GetComponent<Image>().color = new Color32(69, 137, 78, 255);
            yield return new WaitForSeconds(0.5f);
        }
    }

}
