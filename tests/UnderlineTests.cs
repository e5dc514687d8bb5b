/*
 * Plays Underline press by press, reading the dialogue box, options, menus and info panel under
 * UL.manager, along with PlayerPrefs and which NPCs are shown. gameState is 0 at the main menu, 10
 * while walking, 20 in dialogue and 30 on the pause map. Most steps wait on it or on the spoken
 * line. MainMenu, ChapterOne and Continue bring a test to the main menu, to chapter 1's first
 * line, or to a saved chapter after its opening stop.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Underline (scene 3) played through its shipped texts, press by press.
/// </summary>
public class UnderlineTests
{
    private static Transform Box { get { return UL.manager.UL_Dialogue.transform.Find("DialogueBoxInt"); } }
    private static string Said { get { return Box.Find("Text").GetComponent<Text>().text.Replace("\n", " "); } }
    private static string Speaker { get { return Box.Find("NamePlate/NamePlateInt/CharName").GetComponent<Text>().text; } }
    private static bool Branching { get { return UL.manager.UL_Dialogue.activeSelf && Box.Find("Branch").gameObject.activeSelf; } }
    private static string Menu(string path) { return UL.manager.menu.transform.Find(path).GetComponent<Text>().text; }
    private static string Info { get { return UL.manager.infoScreen.transform.Find("Info").GetComponent<Text>().text; } }
    private static UL_NPC[] Npcs { get { return UL.manager.GetComponent<UL_LockerMemory>().npcs; } }
    /// <summary>
    /// Boreas is the parent of the manager's object; its position and turn show where the player
    /// stands and faces.
    /// </summary>
    private static Transform Boreas { get { return UL.manager.transform.parent; } }

    /// <summary>The options on screen, without their bullet.</summary>
    private static string[] Options()
    {
        Transform options = Box.Find("Branch/Options");
        // Seven slots are read and empty ones skipped, so the length is the number of options
        // shown; Substring(1) drops the one-character bullet.
        return Enumerable.Range(0, 7).Select(i => options.Find("OptText_" + i).GetComponent<Text>().text)
            .Where(text => text != "").Select(text => text.Substring(1)).ToArray();
    }

    /// <summary>Presses A (a press while a line types only completes it) until the condition holds.</summary>
    private static void AUntil(Func<bool> done)
    {
        // At most 30 presses, after which the assert fails the test instead of pressing forever.
        for (int i = 0; i < 30 && !done(); i++) World.Press("A");
        Assert.True(done());
    }

    /// <summary>Up walks a seat, Down turns round: each takes half a second.</summary>
    private static void Walk(params string[] names)
    {
        foreach (string name in names)
        {
            World.Press(name);
            Host.Run(0.6f);
        }
    }

    /// <summary>English, the disclaimer, then the main menu.</summary>
    private static void MainMenu(int unlocked = 0)
    {
        World.Start();
        // A count of 0 stores nothing, leaving the unlock that reaching the main menu writes, 1 in
        // the language test.
        if (unlocked > 0) PlayerPrefs.SetInt("UL_SeqUnlock", unlocked);
        World.Start(3, keepPrefs: true);
        World.Press("A", "A");
    }

    /// <summary>New Game, the tutorial, chapter 1's opening: A7 starts talking.</summary>
    private static void ChapterOne()
    {
        MainMenu();
        World.Press("A", "A");
        World.Until(() => UL.manager.gameState == 20, 10f);
    }

    /// <summary>A saved game: Continue loads the highest unlocked chapter; its opening stop ends.</summary>
    private static void Continue(int unlocked)
    {
        MainMenu(unlocked);
        // Down then A chooses Continue; 6 s covers the chapter title and the opening stop.
        World.Press("Down", "A");
        Host.Run(6f);
    }

    [Fact]
    public void FromTheConsoleTheLanguageIsSavedAndNewGameShowsTheTutorialThenChapterOne()
    {
        World.Start();
        World.Press("A", "Up", "A");
        Assert.Equal(3, Host.scene);
        Assert.True(UL.manager.menu.transform.Find("LanguageSelector").gameObject.activeSelf);
        World.Press("A");
        Assert.Equal(0, PlayerPrefs.GetInt("Language"));
        Assert.StartsWith("A work of fiction.", Menu("Disclaimer"));
        World.Press("A");
        Assert.Equal(new[] { "New game", "Continue", "Chapters", "Buy", "Exit" },
            Enumerable.Range(0, 5).Select(i => UL.manager.menu.transform.Find("MainMenu").GetChild(i).GetComponent<Text>().text));
        // Reaching the main menu already stores chapter unlock 1. New game shows the tutorial at
        // sequence 0, and A past it starts sequence 1.
        Assert.Equal(1, PlayerPrefs.GetInt("UL_SeqUnlock"));
        World.Press("A");
        Assert.StartsWith("Up: walk.", Menu("Tutorial"));
        Assert.Equal(0, UL.manager.sequence);
        World.Press("A");
        Assert.Equal(1, UL.manager.sequence);
        Assert.False(UL.manager.menu.transform.Find("Tutorial").gameObject.activeSelf);
    }

    [Fact]
    public void ContinueLoadsTheHighestUnlockedChapterWithItsPassengers()
    {
        MainMenu(3);
        World.Press("Down", "A");
        Assert.Equal(3, UL.manager.sequence);
        Assert.Equal("New Driver", World.Get<Text>("SequenceTitle/Title").text);
        Assert.Equal("3", World.Get<Text>("SequenceTitle/Title/Badge/Number").text);
        // Each chapter shows its own passengers out of the nine NPCs: 5, 7 and 8 here, 2, 3 and 4
        // in chapter 2, and only 0 in chapter 1.
        Assert.Equal(new[] { 5, 7, 8 }, Enumerable.Range(0, 9).Where(i => Npcs[i].gameObject.activeSelf));
    }

    [Fact]
    public void SelectChapterRefusesALockedChapterAndLoadsAnUnlockedOne()
    {
        MainMenu(2);
        World.Press("Down", "Down", "A");
        Assert.Equal(new[] { "1. Night Shift", "2. Witnesses", "Locked", "Back" },
            Enumerable.Range(0, 4).Select(i => UL.manager.menu.transform.Find("SelectSeq").GetChild(i).GetComponent<Text>().text));
        // With two chapters unlocked the third reads Locked. Choosing it leaves sequence 0 and the
        // chapter menu open, while Up and A on Witnesses loads chapter 2.
        World.Press("Down", "Down", "A");
        Assert.Equal(0, UL.manager.sequence);
        Assert.True(UL.manager.menu.transform.Find("SelectSeq").gameObject.activeSelf);
        World.Press("Up", "A");
        Assert.Equal(2, UL.manager.sequence);
        Assert.Equal("Witnesses", World.Get<Text>("SequenceTitle/Title").text);
        Assert.Equal(new[] { 2, 3, 4 }, Enumerable.Range(0, 9).Where(i => Npcs[i].gameObject.activeSelf));
    }

    [Fact]
    public void ChapterOneShowsItsTitleThenA7TypesALineThatAFinishesAndMovesOn()
    {
        MainMenu();
        World.Press("A", "A");
        Assert.Equal("Night Shift", World.Get<Text>("SequenceTitle/Title").text);
        Assert.Equal("1", World.Get<Text>("SequenceTitle/Title/Badge/Number").text);
        Assert.Equal(new[] { 0 }, Enumerable.Range(0, 9).Where(i => Npcs[i].gameObject.activeSelf));
        World.Until(() => UL.manager.gameState == 20, 10f);
        Host.Run(0.1f);
        Assert.Equal("A7", Speaker);
        // 0.1 s into a line only its first 1 to 20 characters show. A completes it, the next A
        // starts the following line, and a second of waiting types more of it.
        Assert.InRange(Said.Length, 1, 20);
        World.Press("A");
        Assert.Equal("Good evening! I am A7, service unit of this car. You must be the new inspector.", Said);
        World.Press("A");
        Assert.Equal("In", Said);
        Host.Run(1f);
        Assert.StartsWith("Inspectors sign", Said);
    }

    [Fact]
    public void BranchesOfferOptionsAndFocusLocksHideSomeAndTheChapterEndSavesAndLoadsChapterTwo()
    {
        ChapterOne();
        AUntil(() => Branching);
        Assert.Equal(new[] { "Detective.", "Theta.", "Claire.", "Beta.", "James." }, Options());
        World.Press("Down", "A");
        AUntil(() => Said == "Noted: Theta.");
        AUntil(() => Branching);
        Assert.Equal(new[] { "Who are you, really?", "Where do I start?", "Give me a moment." }, Options());
        // Right turns to the second page of options, which so far holds one topic; Left returns
        // and A asks the first question.
        World.Press("Right");
        Assert.Equal(new[] { "The missing conductor" }, Options());
        World.Press("Left", "A");
        AUntil(() => Said.StartsWith("A humble unit."));
        AUntil(() => Said == "Forget what?");
        Assert.Equal("Theta", Speaker);
        AUntil(() => Branching);
        // Once the first two questions are asked, only Give me a moment. remains on the first
        // page, and Your memory gap has joined the second.
        Assert.Equal(new[] { "Give me a moment." }, Options());
        World.Press("Right");
        Assert.Equal(new[] { "The missing conductor", "Your memory gap" }, Options());
        World.Press("Down", "A");
        AUntil(() => Said.StartsWith("Find out who, Theta."));
        World.Press("A");
        Host.Run(3f);
        // Theta was option 1, so UL_Player and locker["Player"] hold 1. The unlock rises to 2 and
        // chapter 2 loads, with no exception logged on the way.
        Assert.Equal(1, PlayerPrefs.GetInt("UL_Player"));
        Assert.Equal(2, PlayerPrefs.GetInt("UL_SeqUnlock"));
        Assert.Equal(2, UL.manager.sequence);
        Assert.Equal(1, UL.manager.locker["Player"]);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void ScrollingDownToAnOptionThatTakesMoreLinesKeepsItInView()
    {
        ChapterOne();
        // Options of 1, 2, 2, 2 and 3 lines: the first four fill the seven-line window.
        int[] words = { 1, 9, 9, 9, 17 };
        // The five name options become runs of one repeated four-letter word, a to e, of 1, 9, 9,
        // 9 and 17 words, so each takes a known number of lines.
        for (int i = 0; i < 5; i++)
            Book.book["A7_Name_B" + i] = string.Join(" ", Enumerable.Repeat(new string((char)('a' + i), 4), words[i]));
        AUntil(() => Branching);
        Assert.Equal(4, Options().Length);
        World.Press("Down", "Down", "Down", "Down");
        // After four Downs the tallest, fifth option has been scrolled into view at the bottom.
        Assert.StartsWith("eeee", Options().Last());
        World.Press("Down", "A");
        AUntil(() => Said == "Noted: James.");
    }

    [Fact]
    public void BoreasWalksTurnsRoundAndTalksToTheSeatOnEitherSide()
    {
        Continue(2);
        Assert.Equal(10, UL.manager.gameState);
        Walk("Up");
        // One Up moves Boreas to z 6; after turning round, one Up brings it to z 2, so seats are 4
        // apart along z.
        Assert.Equal(new Vector3(0, 0, 6), Boreas.position);
        World.Press("Left");
        // Left talks to the seat on the player's left, which changes with the facing: LR2 forward,
        // O3 after the turn.
        Assert.Equal("LR2", Speaker);
        AUntil(() => Branching);
        World.Press("Down", "A");
        AUntil(() => UL.manager.gameState == 10);
        Walk("Down");
        Assert.Equal(180f, Boreas.eulerAngles.y, 1);
        World.Press("Left");
        Assert.Equal("O3", Speaker);
        AUntil(() => Branching);
        World.Press("Down", "A");
        AUntil(() => UL.manager.gameState == 10);
        Walk("Up");
        Assert.Equal(new Vector3(0, 0, 2), Boreas.position);
    }

    [Fact]
    public void TalkingAgainPlaysTheReturnLineAndResumesAtTheSavePoint()
    {
        ChapterOne();
        AUntil(() => Branching);
        World.Press("A");
        AUntil(() => Branching);
        // The first A picks the first name; then the third option, Give me a moment., ends the
        // talk and returns to walking.
        World.Press("Down", "Down", "A");
        AUntil(() => UL.manager.gameState == 10);
        Assert.False(UL.manager.UL_Dialogue.activeSelf);
        World.Press("Left");
        // Talking to A7 again plays the return line, then resumes at the saved point.
        AUntil(() => Said == "Back already? I'm still here, polishing rails.");
        World.Press("A");
        AUntil(() => Said == "Our conductor unit has gone missing. Ask me anything.");
        AUntil(() => Branching);
        Assert.Equal(new[] { "Who are you, really?", "Where do I start?", "Give me a moment." }, Options());
    }

    [Fact]
    public void ChapterThreeStopsLetS2OffAndO59OnAndItsEndLeadsToTheEndingAndTheMenu()
    {
        Continue(3);
        // Each stop's info runs through Next, Arriving and Now at, and about 7 s later shows the
        // next station; NPC 5 leaves at North Quay.
        Assert.Equal("Next: North Quay", Info);
        World.Press("Left");
        AUntil(() => Branching);
        World.Press("Right", "A");
        AUntil(() => Said.StartsWith("Oh, this is my stop!"));
        Assert.Equal("Arriving at North Quay", Info);
        AUntil(() => !UL.manager.UL_Dialogue.activeSelf);
        Host.Run(2.1f);
        Assert.Equal("Now at North Quay", Info);
        Assert.False(Npcs[5].gameObject.activeSelf);
        Host.Run(5f);
        Assert.Equal("Next: Hollow Park", Info);

        Walk("Up");
        World.Press("Left");
        AUntil(() => Branching);
        Assert.Equal(new[] { "Call the night driver.", "Maybe later." }, Options());
        World.Press("A");
        AUntil(() => Said.StartsWith("It answered."));
        AUntil(() => !UL.manager.UL_Dialogue.activeSelf);
        // Calling the night driver brings NPC 6 on only when the train stops, 2.1 s after the talk
        // ends.
        Assert.False(Npcs[6].gameObject.activeSelf);
        Host.Run(2.1f);
        Assert.True(Npcs[6].gameObject.activeSelf);
        Host.Run(5f);
        Assert.Equal("Next: Bell Street", Info);

        Walk("Up");
        World.Press("Right");
        AUntil(() => Branching);
        World.Press("Right", "A");
        AUntil(() => UL.manager.gameState == 10);

        Walk("Down", "Up", "Up");
        World.Press("Left");
        Assert.Equal("O59", Speaker);
        AUntil(() => Branching);
        World.Press("A");
        AUntil(() => Branching);
        // After the first answer, O59's second page offers The override code, which ends the
        // chapter. 8 s later the ending shows, and A goes to the main menu.
        World.Press("Right");
        Assert.Equal(new[] { "The override code" }, Options());
        World.Press("A");
        AUntil(() => UL.manager.gameState != 20);
        Host.Run(8f);
        Assert.StartsWith("The train got its night off", Menu("Ending"));
        World.Press("A");
        Assert.Equal("New game", Menu("MainMenu/NewGame"));
        Assert.Equal(0, UL.manager.gameState);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void StartOpensThePauseMapWhoseStationsWrapAndAResumesOrBGoesToTheMenu()
    {
        Continue(2);
        Walk("Up");
        World.Press("Start");
        // Start opens the pause map at the current station. Three Lefts reach Lantern Row, a
        // fourth reaches Depot with the cursor at (60, -21), and Right comes back.
        Assert.Equal(30, UL.manager.gameState);
        Assert.Equal("Ash Square", Menu("Pause/StationName"));
        World.Press("Left", "Left", "Left");
        Assert.Equal("Lantern Row", Menu("Pause/StationName"));
        World.Press("Left");
        Assert.Equal("Depot", Menu("Pause/StationName"));
        Assert.Equal(new Vector2(60, -21), UL.manager.menu.transform.Find("Pause/Cursor").GetComponent<RectTransform>().anchoredPosition);
        World.Press("Right");
        Assert.Equal("Lantern Row", Menu("Pause/StationName"));
        World.Press("A");
        Assert.Equal(10, UL.manager.gameState);
        Assert.False(UL.manager.menu.gameObject.activeSelf);
        // Start then B goes to the main menu, which hides chapter 2's NPC 3 and puts Boreas back
        // at z 2.
        World.Press("Start", "B");
        Assert.Equal(0, UL.manager.gameState);
        Assert.True(UL.manager.menu.transform.Find("MainMenu").gameObject.activeSelf);
        Assert.False(Npcs[3].gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 0, 2), Boreas.position);
    }

    [Fact]
    public void SpanishIsSavedAndLoadsTheSpaTexts()
    {
        // Book.language is static, so the finally puts it back to ENG for later tests.
        try
        {
            World.Start(3);
            // Down and A choose Spanish, stored as Language 1. After the restart, the disclaimer,
            // menu, chapter title and A7's first line all come from the SPA texts.
            World.Press("Down", "A");
            Assert.Equal(1, PlayerPrefs.GetInt("Language"));
            World.Start(3, keepPrefs: true);
            World.Press("A");
            Assert.StartsWith("Obra de ficción.", Menu("Disclaimer"));
            World.Press("A");
            Assert.Equal("Nueva partida", Menu("MainMenu/NewGame"));
            World.Press("A", "A");
            Assert.Equal("Turno de noche", World.Get<Text>("SequenceTitle/Title").text);
            World.Until(() => UL.manager.gameState == 20, 10f);
            World.Press("A");
            Assert.StartsWith("¡Buenas noches! Soy A7", Said);
        }
        finally { Book.language = "ENG"; }
    }
}
