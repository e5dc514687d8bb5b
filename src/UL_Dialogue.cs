/*
 * Runs an in-game conversation box: talk() puts the game into dialogue mode and passes ids to
 * message(), which either types a text entry out letter by letter or opens a list of choices. Each
 * entry's code string from Book is scanned for bracketed tags. The tags pick the next id, save a
 * return point, set the speaker's face, camera and colours, and write values into
 * UL.manager.locker. The int state links Update and the coroutines: 1 while typing, 2 once the
 * text is typed and waiting for a press, 3 while brancher runs the choice loop, and 0 when idle.
 * The shared nextID carries the successor chosen by type() or brancher() to the next press. An
 * empty nextID ends the conversation and returns the game to exploring.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class UL_Dialogue : MonoBehaviour
{

    private Text nameplate, focusname, box;
    private Image backBox, backNameplate;

    public Image speakerFace;

    private Image endButton;

    private Image branchCursor;
    private Image[] arrows;

    private RectTransform scrollBar;

    private RectTransform underline;

    /// <summary>
    /// Set in Awake to the first instance, so other code can reach the box without a reference.
    /// </summary>
    public static UL_Dialogue manager = null;

    private GameObject branchBox, focusPlate;

    /// <summary>
    /// Update turns 1 into 2 on a button press and acts on presses in 2; state 3 is left to
    /// brancher, which sets 1 when an option is confirmed.
    /// </summary>
    private int state;

    public Camera boreasCam;

    public Sprite[] endButtons;

    public Sprite[] speakerFaces;

    /// <summary>
    /// Kept so branch() can stop a running choice loop before starting another, since two loops
    /// would both react to the same input.
    /// </summary>
    private Coroutine activeBrancher;

    private UL_NPC npc;

    /// <summary>
    /// Parallel lists: text entry i is shown as option i, and confirming it sets nextID to goto
    /// entry i. The focus pair holds the options reached by pushing right.
    /// </summary>
    private List<string> branchGoto, branchText, focusGoto, focusText;

    /// <summary>
    /// Seven slots match the seven-line limit in writeBranch. An option of several lines fills one
    /// slot, so fewer options than slots may be visible.
    /// </summary>
    private Text[] optText = new Text[7];

    /// <summary>
    /// Empty means the conversation ends at the next press; an id containing "_Branch" opens a
    /// choice list instead of text.
    /// </summary>
    private string nextID;

    /// <summary>
    /// Blue marks the player speaking or the main option list, red another speaker or the focus
    /// list, and grey the option under the cursor.
    /// </summary>
    private Dictionary<string, Color32> colors = new Dictionary<string, Color32>() {
    { "grey", new Color32(25,26,27,255) },
    { "blue", new Color32(166,215,222,255) },
    { "red", new Color32(239,135,106,255) } };

    // Name tags for dictionary
    private Dictionary<string, string> names;


    private static Dictionary<string, int> gm = null;
    private static Dictionary<string, int> gn = null;

    private void Awake()
    {
        // enforce pseudo singleton
        if (manager == null)
        {
            manager = this;
        }
        else if (manager != this)
        {
            Destroy(gameObject);
        }

        // The child paths are fixed. If a child is renamed, Find returns null and the GetComponent
        // call on it throws, so Awake fails.
        nameplate = transform.Find("DialogueBoxInt/NamePlate/NamePlateInt/CharName").GetComponent<Text>();
        focusname = transform.Find("DialogueBoxInt/FocusPlate/FocusPlateInt/FocusName").GetComponent<Text>();
        backNameplate = transform.Find("DialogueBoxInt/NamePlate").GetComponent<Image>();
        box = transform.Find("DialogueBoxInt/Text").GetComponent<Text>();
        backBox = GetComponent<Image>();
        endButton = transform.Find("DialogueBoxInt/Text/EndTextButton").GetComponent<Image>();
        branchBox = transform.Find("DialogueBoxInt/Branch").gameObject;
        focusPlate = transform.Find("DialogueBoxInt/FocusPlate").gameObject;
        branchCursor = transform.Find("DialogueBoxInt/Branch/Options/Cursor").GetComponent<Image>();
        scrollBar = transform.Find("DialogueBoxInt/Branch/ScrollBar").GetComponent<RectTransform>();
        underline = transform.Find("DialogueBoxInt/Text/Underline").GetComponent<RectTransform>();

        arrows = new Image[2] { transform.Find("DialogueBoxInt/Branch/Arrow_up").GetComponent<Image>(),
                                transform.Find("DialogueBoxInt/Branch/Arrow_down").GetComponent<Image>() };

        for (int i = 0; i < 7; i++)
        {
            optText[i] = transform.Find("DialogueBoxInt/Branch/Options/OptText_" + i).GetComponent<Text>();
        }

        // Keys are the speaker ids used in [face=], plus the player index that locker["Player"]
        // holds, as a string. O59_1 to O59_3 are picked by locker["O59_Nickname"] for the
        // [O59_Nick] placeholder. Values taken from Book are read once, here.
        names = new Dictionary<string, string>
        {
            { "0", "Detective" },
            { "1", "Theta" },
            { "2", "Claire" },
            { "3", "Beta" },
            { "4", "James" },

            { "BB", "BithellBot" },
            { "A7", Book.read("A7") },
            { "O3", Book.read("O3") },
            { "P31", Book.read("P31") },
            { "S2", Book.read("S2") },
            { "U71", Book.read("U71") },

            { "O59", Book.read("O59") },
            { "O59_1", Book.read("O59_Nick_1") },
            { "O59_2", Book.read("O59_Nick_2") },
            { "O59_3", Book.read("O59_Nick_3") },
            { "LR2", Book.read("LR2") },
            { "LR3", Book.read("LR3") }
        };
    }

    /// <summary>
    /// Each time the box is shown, it starts in text mode with the choice list hidden.
    /// </summary>
    private void OnEnable()
    {
        box.gameObject.SetActive(true);
        branchBox.SetActive(false);
    }

    private void Update()
    {
        // Text
        if (UL.manager.gameState == GameState.Dialogue)
        {
            switch (state)
            {
                case 0: // nothing
                    break;
                case 1: // type out message
                    // A press during typing sets state 2, which makes type() stop yielding after
                    // each letter and print the rest of the text in the same frame.
                    if (CnControls.CnInputManager.GetButtonDown("A") || CnControls.CnInputManager.GetButtonDown("B"))
                    {
                        state = 2;
                    }
                    break;

                case 2: // finished typing state
                    if (CnControls.CnInputManager.GetButtonDown("A") || CnControls.CnInputManager.GetButtonDown("B"))
                    {
                        endButton.gameObject.SetActive(false);
                        // For example, nextID "X_Branch" opens a choice list, "X_3" types that
                        // entry, and an empty string ends the talk.
                        if (nextID != string.Empty)
                        {
                            if (nextID.Contains("_Branch"))
                            {
                                state = 3;
                                branch(nextID);
                            }
                            else
                            {
                                message(nextID);
                            }
                        }
                        else
                        {
                            // Ends the conversation: the camera returns to its rest pose and the
                            // portrait and box are hidden. Deactivating this object also stops its
                            // running coroutines.
                            talkCam("reset");
                            speakerFace.gameObject.SetActive(false);
                            gameObject.SetActive(false);
                            state = 0;
                            UL.manager.gameState = GameState.Exploring;
                        }
                    }
                    break;

                case 3: // wait for branch option selection
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// If the NPC's save point is still its first id, the conversation starts from the beginning.
    /// Otherwise the NPC's return entry is typed with nextID preset to id; an entry tagged [return]
    /// leaves nextID alone, so the talk then resumes at id.
    /// </summary>
    public void talk(string id, UL_NPC tempNPC)
    {
        UL.manager.gameState = GameState.Dialogue;   // Start Dialogue sequence

        npc = tempNPC;

        speakerFace.gameObject.SetActive(true);

        if (npc.lastID == npc.firstID)
        {
            message(npc.firstID);
        }
        else
        {
            nextID = id;
            message(npc.returnID);
        }

    }

    /// <summary>
    /// Routes an id: ids containing "_Branch" set state 3 before the list opens, so Update stops
    /// treating presses as text advances.
    /// </summary>
    private void message(string id)
    {
        if (id.Contains("_Branch"))
        {
            state = 3;
            branch(id);
        }
        else
        {
            StartCoroutine(type(id));
        }
    }

    /// <summary>
    /// Options are looked up by stripping the last six characters, the word Branch, from id. For
    /// example, "N_Branch" gives "N_", so the options are read from "N_B0", "N_B1" and so on, and
    /// the focus options from "N_F0" and so on.
    /// </summary>
    private void branch(string id)
    {
        // Initialize
        branchGoto = new List<string>();
        branchText = new List<string>();
        focusGoto = new List<string>();
        focusText = new List<string>();

        // Setup
        string parentID = id.Substring(0, id.Length - 6);

        // Text box and choice list share the same area, so only one is shown at a time.
        box.gameObject.SetActive(false);
        branchBox.SetActive(true);

        // Gather branch options
        int branches = int.Parse(Regex.Match(Book.readCode(id), @"(?<=branch=)\d*").Value);
        int focusBranches = int.Parse(Regex.Match(Book.readCode(id), @"(?<=focus=)\d*").Value);

        // Options are numbered from 0 with no gaps. readBranchOption drops options whose checks
        // fail, so list positions can differ from the B and F numbers.
        for (int i = 0; i < branches; i++)
        {
            readBranchOption(parentID + "B" + i, false);
        }

        for (int i = 0; i < focusBranches; i++)
        {
            readBranchOption(parentID + "F" + i, true);
        }

        // The focus plate appears only when the Focus_Open counter is above zero and at least one
        // focus option passed its checks.
        if (UL.manager.locker["Focus_Open"] > 0 && focusBranches > 0 && focusText.Count > 0)
        {
            focusPlate.SetActive(true);
        }

        // Start brancher
        if (activeBrancher != null) StopCoroutine(activeBrancher);
        // The previous loop is stopped first so that only one brancher reads input.
        activeBrancher = StartCoroutine(brancher(id));
    }

    /// <summary>
    /// Resets the box, then applies the entry's code tags in order: save point, next id, face,
    /// unlocks and stop request. It then types the resolved text one letter per frame until the
    /// text is done or a press skips ahead.
    /// </summary>
    private IEnumerator type(string id)
    {
        box.text = string.Empty;

        state = 1;      // set state to typing text state
        // Hides any underline from the previous message, which also stops that message's
        // drawUnderline loop.
        underline.gameObject.SetActive(false);
        backNameplate.GetComponent<RectTransform>().anchoredPosition = new Vector2(2, -1);

        string code = Book.readCode(id);

        // Save point (point of return for character id)
        if (code.Contains("[save]"))
        {
            // The NPC's save point: a later talk() with lastID different from firstID replays
            // returnID and then continues at the talk id.
            npc.lastID = id;
        }

        // Next text ID
        if (code.Contains("[goto="))
        {
            // [goto=] takes precedence over [next]; if neither is present, [return] keeps whatever
            // nextID already holds, and any other entry ends the talk.
            nextID = Regex.Match(code, @"(?<=goto=)\w+").Value;
        }
        else if (code.Contains("[next]"))
        {
            // Only the last character is treated as a digit and raised by one, so "Intro_4"
            // becomes "Intro_5".
            nextID = id.Substring(0, id.Length - 1) + (int.Parse(id.Substring(id.Length - 1, 1)) + 1);
        }
        else if (!code.Contains("[return]"))
        {
            nextID = string.Empty;
        }

        // Nametag & Talking face
        string face = string.Empty;
        if (code.Contains("[face="))
        {
            face = Regex.Match(code, @"(?<=face=)\w+").Value;
            // getFace gives the sprite index for the speaker id, and talkCam moves the camera and
            // portrait side to match.
            speakerFace.sprite = speakerFaces[getFace(face)];
            speakerFace.SetNativeSize();
            talkCam(face);

            if (face == "player")
            {
                // The player speaks under the name chosen by the player index, so face becomes
                // that index's key in names.
                face = UL.manager.locker["Player"].ToString();
                nameplate.color = backNameplate.color = backBox.color = box.color = colors["blue"];
                nameplate.text = names[face];
                // The plate is sized to the name's Book.count plus 3, with a height of 9.
                backNameplate.GetComponent<RectTransform>().sizeDelta = new Vector2(Book.count(nameplate.text) + 3, 9);
                endButton.color = new Color32(142, 239, 255, 255);

            }
            else
            {
                nameplate.color = backNameplate.color = backBox.color = colors["red"];
                box.color = Color.white;

                nameplate.text = names[face];
                backNameplate.GetComponent<RectTransform>().sizeDelta = new Vector2(Book.count(nameplate.text) + 3, 9);
                // The NPC plate is right-aligned at 158: a plate width of 40 puts its left edge at
                // 118.
                backNameplate.GetComponent<RectTransform>().anchoredPosition = new Vector2(158 - backNameplate.GetComponent<RectTransform>().sizeDelta.x, -1);
                endButton.color = new Color32(255, 121, 84, 255);
            }
        }
        else
        {
            // Without a face tag the previous portrait and nameplate text stay, and only the text
            // colours go white.
            face = string.Empty;
            box.color = nameplate.color = Color.white;
        }

        // Unlock stuff
        if (code.Contains("[unlock="))
        {
            // Each tag looks like "unlock=Key(n" and sets locker["Key"] to n; for example
            // "unlock=Door(2" stores 2. Keys not already in the locker are skipped.
            foreach (Match unlock in Regex.Matches(code, @"(?<=unlock=)\w+\(\d*"))
            {
                string[] array = unlock.Value.Split('(');
                if (UL.manager.locker.ContainsKey(array[0]))
                {
                    UL.manager.locker[array[0]] = int.Parse(array[1]);
                }
            }
        }

        // Queue stop
        if (code.Contains("[nextStop]"))
        {
            UL.manager.requestStopAlt(true);
        }

        // Typing mechanic
        string text = Book.read(id);
        if (text.Contains("[copy="))
        {
            // [copy=] replaces the whole text with another entry's text; the placeholders below
            // are resolved in the copied text.
            text = Book.read(Regex.Match(text, @"(?<=copy=)\w+").Value);
        }

        if (text.Contains("[player]"))
        {
            text = text.Replace("[player]", names[UL.manager.locker["Player"].ToString()]);
        }
        if (text.Contains("[O59_Nick]"))
        {
            text = text.Replace("[O59_Nick]", names["O59_" + UL.manager.locker["O59_Nickname"].ToString()]);
        }

        if (text.Contains("[12station]"))
        {
            // Station numbers are offset by 11 to pick the stop name, so station 3 reads
            // "Stop_14".
            text = text.Replace("[12station]", Book.read("Stop_" + (UL.manager.station + 11)));
        }


        // One underline per message: underlineData is overwritten by each line that holds the
        // marker, and the underlining flag starts the drawing only at the first marker.
        Vector3 underlineData = Vector3.zero;
        int tempLine = 0;
        bool underlining = false;
        string textToParse = string.Empty;
        // Lines wrap at 158. The line number is kept so readUnderline can place the underline 7
        // units lower per line.
        foreach (string line in textDivider(text, 158))
        {
            if (line.Contains("¬"))
            {
                underlineData = readUnderline(tempLine, line);
            }

            textToParse += line + "\n";
            tempLine++;
        }

        // Drops the newline added after the last line so no empty line is typed.
        textToParse = textToParse.Trim('\n');

        foreach (char letter in textToParse)
        {
            // The ¬ marker is never printed; reaching it starts the underline as the typing passes
            // that point.
            if (letter != '¬')
            {
                box.text += letter;
            }
            else
            {
                if (!underlining)
                {
                    underlining = true;
                    StartCoroutine(drawUnderline(underlineData));
                }
            }

            // After a press has set state 2, the loop stops yielding and the remaining letters
            // appear at once.
            if (state == 1)
            {
                yield return null;
            }
        }

        // The sound follows the speaker: red plates (other speakers) play text_B, and the player's
        // plate plays text_A.
        if (nameplate.color == colors["red"])
        {
            UL.manager.play(AC.text_B, true);
        }
        else
        {
            UL.manager.play(AC.text_A, true);
        }


        // State 2 lets Update advance on the next press and keeps finishedTextButton blinking.
        state = 2;      // Finish 

        StartCoroutine(finishedTextButton());
    }

    /// <summary>
    /// Runs the choice list until an option is confirmed. branchRealIndex is the option's position
    /// in the current list, startPoint is the first option shown, and branchVisualIndex is its
    /// slot, so the real index equals the start point plus the visual index.
    /// </summary>
    private IEnumerator brancher(string id)
    {
        // Variables
        int startPoint = 0;
        // printedOptions is the index of the last visible slot, not a count: 5 options shown gives
        // 4.
        int printedOptions = writeBranch(false, startPoint);

        int branchVisualIndex = 0;
        int branchRealIndex = startPoint;
        int totalOptions = branchText.Count;

        updateBranchCursor(optText[branchVisualIndex], totalOptions, branchRealIndex);

        // Choice lists are spoken by the player: portrait 0, mirrored at the right, with the
        // camera on the player.
        backNameplate.GetComponent<RectTransform>().anchoredPosition = new Vector2(2, -1);
        speakerFace.sprite = speakerFaces[0];
        speakerFace.SetNativeSize();
        speakerFace.GetComponent<RectTransform>().anchoredPosition = new Vector2(161, 51);
        speakerFace.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
        talkCam("player");

        // Skips a frame so the button press that opened the list is not read as a selection.
        yield return null;

        // The loop ends when a confirmed option sets state 1.
        while (state == 3)
        {
            if (UL.manager.gameState == GameState.Dialogue)
            {
                #region Cursor Interactions
                if (CnControls.CnInputManager.GetAxis("Vertical") > 0 && !GB.manager.axis_V)
                {
                    // Moving up inside the window only moves the cursor; at the top slot it
                    // scrolls the window back by one option, keeping the cursor in slot 0.
                    if (branchVisualIndex > 0)
                    {
                        branchVisualIndex--;
                        branchRealIndex--;
                        updateBranchCursor(optText[branchVisualIndex], totalOptions, branchRealIndex);
                        optText[branchVisualIndex].color = colors["grey"];
                        UL.manager.play(AC.cursorMove, true);
                    }
                    else if (startPoint > 0)
                    {
                        startPoint--;
                        printedOptions = writeBranch(focusname.text != "→", startPoint);

                        branchVisualIndex = 0;
                        branchRealIndex--;
                        updateBranchCursor(optText[branchVisualIndex], totalOptions, branchRealIndex);
                        UL.manager.play(AC.cursorMove, true);
                    }
                    Debug.Log("Real: " + branchRealIndex + " / Visual: " + branchVisualIndex +
                        " / Start: " + startPoint + " / Total: " + totalOptions +
                        " / Selected: " + optText[branchVisualIndex].name + " / Printed: " + printedOptions);
                }
                if (CnControls.CnInputManager.GetAxis("Vertical") < 0 && !GB.manager.axis_V)
                {
                    // For example, with 10 options and slots 0 to 4 shown, pressing down at slot 4
                    // scrolls, since 0 + 4 < 9. The start point becomes 1 and the real index 5, so
                    // the cursor stays in slot 4.
                    if (branchVisualIndex < printedOptions)
                    {
                        branchVisualIndex++;
                        branchRealIndex++;
                        updateBranchCursor(optText[branchVisualIndex], totalOptions, branchRealIndex);
                        optText[branchVisualIndex].color = colors["grey"];
                        UL.manager.play(AC.cursorMove, true);
                    }
                    else if (startPoint + printedOptions < totalOptions - 1)
                    {
                        startPoint++;
                        printedOptions = writeBranch(focusname.text != "→", startPoint);
                        // A longer option may leave less room, so the window scrolls on until the
                        // next option fits in it.
                        while (branchRealIndex + 1 - startPoint > printedOptions)
                            printedOptions = writeBranch(focusname.text != "→", ++startPoint);

                        branchRealIndex++;
                        // Recomputed from the start point because the loop above may have scrolled
                        // more than one option.
                        branchVisualIndex = branchRealIndex - startPoint;
                        updateBranchCursor(optText[branchVisualIndex], totalOptions, branchRealIndex);
                        UL.manager.play(AC.cursorMove, true);
                    }
                    Debug.Log("Real: " + branchRealIndex + " / Visual: " + branchVisualIndex +
                        " / Start: " + startPoint + " / Total: " + totalOptions +
                        " / Selected: " + optText[branchVisualIndex].name + " / Printed: " + printedOptions);
                }

                if (CnControls.CnInputManager.GetButtonDown("A"))
                {
                    UL.manager.play(AC.confirm, false);
                    // "→" on the focus plate means the main list is showing, so the choice comes
                    // from branchGoto; otherwise it comes from focusGoto.
                    if (focusname.text == "→")
                    {
                        nextID = branchGoto[branchRealIndex];
                    }
                    else
                    {
                        nextID = focusGoto[branchRealIndex];
                    }
                    // Leaving state 3 ends the while loop, which then shows the text box and
                    // follows nextID.
                    state = 1;
                }
                #endregion
                #region Focus interactions
                // Right switches from the main list to the focus list, only when the focus plate
                // is shown. Left switches back while the nameplate shows "←". Both switches
                // restart at the top.
                if (CnControls.CnInputManager.GetAxis("Horizontal") > 0 && !GB.manager.axis_H && focusname.text == "→"
                    && focusPlate.activeSelf)
                {
                    UL.manager.play(AC.cursorMove, true);
                    totalOptions = focusText.Count;
                    // recalculate visible options
                    startPoint = branchRealIndex = branchVisualIndex = 0;
                    printedOptions = writeBranch(true, startPoint);

                    updateBranchCursor(optText[branchVisualIndex], totalOptions, branchRealIndex);

                    Debug.Log("Real: " + branchRealIndex + " / Visual: " + branchVisualIndex +
                        " / Start: " + startPoint + " / Total: " + totalOptions +
                        " / Selected: " + optText[branchVisualIndex].name + " / Printed: " + printedOptions);
                }
                if (CnControls.CnInputManager.GetAxis("Horizontal") < 0 && !GB.manager.axis_H && nameplate.text == "←")
                {
                    UL.manager.play(AC.cursorMove, true);
                    totalOptions = branchText.Count;
                    // recalculate visible options
                    startPoint = branchRealIndex = branchVisualIndex = 0;
                    printedOptions = writeBranch(false, startPoint);

                    updateBranchCursor(optText[branchVisualIndex], totalOptions, branchRealIndex);

                    Debug.Log("Real: " + branchRealIndex + " / Visual: " + branchVisualIndex +
                        " / Start: " + startPoint + " / Total: " + totalOptions +
                        " / Selected: " + optText[branchVisualIndex].name + " / Printed: " + printedOptions);
                }
                #endregion
            }
            yield return null;
        }

        // Restores text mode before following the chosen id; message() may open another list if
        // that id is a branch.
        box.gameObject.SetActive(true);
        branchBox.SetActive(false);
        focusPlate.SetActive(false);

        message(nextID);

        yield return null;
    }

    /// <summary>
    /// Retrieves text (and conditionals) from given id and adds text to branch lists for later. 
    /// </summary>
    /// <param name="id"></param>
    /// <param name="focus"></param>
    private void readBranchOption(string id, bool focus)
    {
        // The code string holds the goto target and the lock tags, and the text holds what is
        // shown.
        string text = Book.read(id);
        string code = Book.readCode(id);

        if (text.Contains("[copy="))
        {
            text = Book.read(Regex.Match(text, @"(?<=copy=)\w+").Value);
        }

        // Dynamic text insertion
        if (text.Contains("[player]"))
        {
            text = text.Replace("[player]", names[UL.manager.locker["Player"].ToString()]);
        }
        if (text.Contains("[O59_Nick]"))
        {
            text = text.Replace("[O59_Nick]", names["O59_" + UL.manager.locker["O59_Nickname"].ToString()]);
        }

        // Branch Conditonal checks
        bool unlocked = true;

        // LockDown
        if (code.Contains("[lockDown="))
        {

            // Each tag "lockDown=Key(n" drops the option while locker["Key"] is below n; for
            // example, a value of 1 with n = 2 drops it. Unknown keys only log an error.
            foreach (Match match in Regex.Matches(code, @"(?<=lockDown=)\w+\(\d*"))
            {
                string[] array = match.Value.Split('(');
                if (UL.manager.locker.ContainsKey(array[0]))
                {
                    if (UL.manager.locker[array[0]] < int.Parse(array[1]))
                    {
                        unlocked = false;
                    }
                }
                else
                {
                    Debug.LogError("Key not found in locker!!");
                }
            }
        }

        // LockUp
        if (code.Contains("[lockUp="))
        {
            // Each "lockUp=Key(n" tag drops the option when locker["Key"] is above n, so a value
            // of 3 with n = 2 drops it.
            foreach (Match match in Regex.Matches(code, @"(?<=lockUp=)\w+\(\d*"))
            {
                string[] array = match.Value.Split('(');
                if (UL.manager.locker.ContainsKey(array[0]))
                {
                    if (UL.manager.locker[array[0]] > int.Parse(array[1]))
                    {
                        unlocked = false;
                    }
                }
                else
                {
                    Debug.LogError("Key not found in locker!!");
                }
            }
        }

        // LockHide
        if (code.Contains("[lockHide="))
        {
            // With lockHide, the option is kept only if some listed counter is above its number,
            // and this result is assigned to unlocked.
            bool hide = false;
            foreach (Match match in Regex.Matches(code, @"(?<=lockHide=)\w+\(\d*"))
            {
                string[] array = match.Value.Split('(');
                if (UL.manager.locker.ContainsKey(array[0]))
                {
                    if (UL.manager.locker[array[0]] > int.Parse(array[1]))
                    {
                        hide = true;
                    }
                }
                else
                {
                    Debug.LogError("Key not found in locker!!");
                }
            }
            unlocked = hide;
        }

        // Close gate if all checks pass
        if (unlocked)
        {
            // Focus options go to the focus lists and the others to the main lists.
            if (focus)
            {
                // Text and goto are added together so both lists keep the same indices.
                focusText.Add(text);
                focusGoto.Add(Regex.Match(code, @"(?<=goto=)\w+").Value);
            }
            else
            {
                branchText.Add(text);
                branchGoto.Add(Regex.Match(code, @"(?<=goto=)\w+").Value);
            }
        }
    }

    /// <summary>
    /// Fills the seven slots with options from startPoint in either list mode and recolours the box
    /// for that mode. The return value is the index of the last option that fit, or -1 when none
    /// fit.
    /// </summary>
    private int writeBranch(bool focus, int startPoint)
    {
        List<string> options;

        int shownOptions = 0;

        // Main mode shows the player's name and "→" on the focus plate; focus mode shows "←" and
        // the focus label, and these texts are what brancher tests to tell the modes apart.
        if (!focus)
        {
            nameplate.color = branchCursor.color = scrollBar.GetComponent<Image>().color =
                arrows[1].color = arrows[0].color = box.color = backBox.color = backNameplate.color =
                colors["blue"];
            nameplate.text = names[UL.manager.locker["Player"].ToString()];
            focusname.text = "→";

            options = branchText;

        }
        // Bug Test 2.3.18
        else
        {
            branchCursor.color = scrollBar.GetComponent<Image>().color =
                arrows[1].color = arrows[0].color = box.color = backBox.color =
                colors["red"];
            nameplate.text = "←";
            focusname.text = Book.read("Focus");

            options = focusText;
        }

        backNameplate.GetComponent<RectTransform>().sizeDelta = new Vector2(Book.count(nameplate.text) + 3, 9);
        focusPlate.GetComponent<RectTransform>().sizeDelta = new Vector2(Book.count(focusname.text) + 3, 9);
        // Clears all slots first, so slots beyond the options that fit show nothing.
        for (int i = 0; i < 7; i++)
        {
            optText[i].text = string.Empty;
        }

        // Add options to array
        int lineCount = 0;
        // Options are wrapped at 151 and stacked until seven lines are used. Options of 2, 3 and 3
        // lines show only the first two, since the third would make 8 lines, and the method
        // returns 1.
        for (int i = 0; i < options.Count - startPoint; i++)
        {
            List<string> optionLines = textDivider(options[i + startPoint], 151);
            if (lineCount + optionLines.Count > 7)
            {
                break;
            }

            // Each line is 7 units high: a slot after 2 lines sits at y -14 with a height of 7 per
            // line of the option.
            optText[i].GetComponent<RectTransform>().sizeDelta = new Vector2(155, 7 * optionLines.Count);
            optText[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -7 * (lineCount));

            lineCount += optionLines.Count;

            for (int j = 0; j < optionLines.Count; j++)
            {
                if (j == 0)
                {
                    // The first line gets a bullet. Later lines start with a fully transparent
                    // character, so they line up under the text after the bullet.
                    optText[i].text += "·" + optionLines[j];
                }
                else
                {
                    optText[i].text += "\n<color=#00000000>t</color>" + optionLines[j];
                }
            }

            shownOptions++;
        }

        return shownOptions - 1;
    }

    /// <summary>
    /// Alternates the two sprites, 0.9 seconds and then 0.2 seconds, in real time so the blink
    /// ignores time scale, and hides the button once state leaves 2.
    /// </summary>
    private IEnumerator finishedTextButton()
    {
        endButton.gameObject.SetActive(true);
        while (state == 2)
        {
            endButton.sprite = endButtons[0];
            yield return new WaitForSecondsRealtime(.9f);
            endButton.sprite = endButtons[1];
            yield return new WaitForSecondsRealtime(.2f);
        }
        endButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fits the cursor to the selected slot and dims every slot to the box colour except the
    /// selected one, which turns grey.
    /// </summary>
    private void updateBranchCursor(Text selectedOptText, int barUnits, int branchRealIndex)
    {
        // Update cursor position
        branchCursor.GetComponent<RectTransform>().sizeDelta = selectedOptText.GetComponent<RectTransform>().sizeDelta;
        branchCursor.GetComponent<RectTransform>().anchoredPosition = selectedOptText.GetComponent<RectTransform>().anchoredPosition;

        // Reset options visibility
        for (int i = 0; i < 7; i++)
        {
            optText[i].color = backBox.color;
        }

        // Show text in cursor location
        selectedOptText.color = colors["grey"];

        // Update scrollbar position
        scrollBar.sizeDelta = new Vector2(3, Mathf.Floor(40f / barUnits));
        // The bar is floor(40 / barUnits) high and moves down by that step per option: with 10
        // options it is 4 high, and option 3 puts it at y -17.
        scrollBar.anchoredPosition = new Vector2(4, -5 - Mathf.Ceil(branchRealIndex * (40f / barUnits)));
    }

    /// <summary>
    /// Greedy word wrap: words are added to the current line while Book.count of the line plus the
    /// word stays within lineMax + 1, and a word that would go past the limit starts a new line.
    /// </summary>
    private List<string> textDivider(string givenText, int lineMax)
    {
        // The trailing space makes the last word go through the same flush as the others.
        givenText += " ";
        List<string> lines = new List<string>();

        string tempLine = string.Empty;
        string tempWord = string.Empty;

        foreach (char character in givenText)
        {
            if (character != ' ')
            {
                tempWord += character;
            }
            else
            {
                if (Book.count(tempLine + tempWord) <= lineMax + 1)
                {
                    tempLine += tempWord + " ";
                }
                else
                {
                    lines.Add(tempLine.Trim(' '));
                    tempLine = tempWord + " ";
                }
                tempWord = string.Empty;
            }
        }
        // The final partial line is always added, so even empty input returns one line.
        lines.Add(tempLine.Trim(' '));

        return lines;
    }

    private Vector3 readUnderline(int lineNumber, string text)
    {
        string[] parts = text.Split('¬');
        int start = Book.count(parts[0]);
        int end = Book.count(parts[0] + parts[1]);
        return new Vector3(start, (lineNumber * -7) - 6, end + 1);
    }

    private IEnumerator drawUnderline(Vector3 data)
    {
        UL.manager.play(AC.underline, false);
        underline.gameObject.SetActive(true);
        underline.anchoredPosition = new Vector2(data.x, data.y);
        underline.sizeDelta = Vector2.one;

        // Grows one unit per frame until it spans the marked text, and stops early if the
        // underline was hidden by the next message.
        while (underline.sizeDelta.x < data.z - data.x && underline.gameObject.activeSelf)
        {
            underline.sizeDelta = new Vector2(underline.sizeDelta.x + 1, 1);
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Indices into speakerFaces; the player and any unknown id use sprite 0.
    /// </summary>
    private int getFace(string face)
    {
        switch (face)
        {
            case "BB":
                return 1;
            case "A7":
                return 2;
            case "O3":
                return 3;
            case "O59":
                return 6;
            case "U71":
                return 7;
            case "P31":
                return 4;
            case "S2":
                return 5;
            case "LR2":
                return 8;
            case "LR3":
                return 9;

            case "player":
            default:
                return 0;
        }
    }

    public void talkCam(string face)
    {
        // The side factor is -1 when talking from the left. Each NPC pose is multiplied by it, and
        // the player pose by its opposite, so the two speakers are framed from facing sides.
        int talkCamSide = UL.manager.talkLeft ? -1 : 1;

        switch (face)
        {
            // "reset" puts the camera back at its local rest height and takes the parent's
            // rotation.
            case "reset":
                boreasCam.transform.localPosition = new Vector3(0, 1.67f, 0);
                boreasCam.transform.rotation = boreasCam.transform.parent.rotation;
                break;
            case "player":
                boreasCam.transform.position = new Vector3(1.1f * (talkCamSide * -1), 1.3f, 4.6f);
                boreasCam.transform.eulerAngles = new Vector3(21.4f, 62.3f * (talkCamSide * -1), 8.23f);
                break;

            case "A7":      // Takuru
                boreasCam.transform.position = new Vector3(1.2f * talkCamSide, 1.25f, 5.3f);
                boreasCam.transform.eulerAngles = new Vector3(9, 105 * talkCamSide, 0);
                break;
            case "O3":
                boreasCam.transform.position = new Vector3(1 * talkCamSide, 1.3f, 4.11f);
                boreasCam.transform.eulerAngles = new Vector3(19.74f, 77.8f * talkCamSide, 0);
                break;
            case "LR2":     // Lina
                boreasCam.transform.position = new Vector3(1.11f * talkCamSide, 1.34f, 4.65f);
                boreasCam.transform.eulerAngles = new Vector3(20.5f, 100.79f * talkCamSide, 0);
                break;
            case "LR3":     // Ruther
                boreasCam.transform.position = new Vector3(1.44f * talkCamSide, 1.08f, 5.26f);
                boreasCam.transform.eulerAngles = new Vector3(-17.15f, 60.98f * talkCamSide, 0);
                break;
            case "P31":     // Eric
                boreasCam.transform.position = new Vector3(1.2f * talkCamSide, 1.22f, 5.31f);
                boreasCam.transform.eulerAngles = new Vector3(0, 62.8f * talkCamSide, 2);
                break;
            case "S2":      // Honey
                boreasCam.transform.position = new Vector3(1.2f * talkCamSide, 1.31f, 6.78f);
                boreasCam.transform.eulerAngles = new Vector3(13.97f, 101.35f * talkCamSide, 0);
                break;

            case "U71":     // Tickler
                boreasCam.transform.position = new Vector3(1.18f * talkCamSide, 1.5f, 11.84f);
                boreasCam.transform.eulerAngles = new Vector3(28.05f, 34.7f * talkCamSide, 11.25f);
                break;
            case "O59":     // Nick
                boreasCam.transform.position = new Vector3(1 * talkCamSide, 1.33f, 5.31f);
                boreasCam.transform.eulerAngles = new Vector3(11.47f, 70.36f * talkCamSide, .55f);
                break;
            case "BB":      // BithellBot
                // This speaker has separate fixed poses per side instead of mirrored ones.
                if (UL.manager.talkLeft)
                {
                    boreasCam.transform.position = new Vector3(1f, 1.85f, 11.35f);
                    boreasCam.transform.eulerAngles = new Vector3(0, 113.57f, 0);
                }
                else
                {
                    boreasCam.transform.position = new Vector3(1.2f, 1.85f, 11.84f);
                    boreasCam.transform.eulerAngles = new Vector3(0, 62.23f, 0);
                }
                break;

            // Unknown speaker ids use a general low pose on the current side.
            default:
                boreasCam.transform.position = new Vector3(1.2f * talkCamSide, .9f, 4.68f);
                boreasCam.transform.eulerAngles = new Vector3(0, 62.23f * talkCamSide, 0);
                break;
        }

        // The portrait sits at the right and mirrored (161, x scale -1) or at the left (0, scale
        // 1). The player takes the opposite side from other speakers for the same talkLeft value.
        if (face == "player")
        {
            if (UL.manager.talkLeft)
            {
                speakerFace.GetComponent<RectTransform>().anchoredPosition = new Vector2(161, 51);
                speakerFace.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                speakerFace.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 51);
                speakerFace.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            }
        }
        else
        {
            if (UL.manager.talkLeft)
            {
                speakerFace.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 51);
                speakerFace.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            }
            else
            {
                speakerFace.GetComponent<RectTransform>().anchoredPosition = new Vector2(161, 51);
                speakerFace.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
            }
        }
    }
}
