/*
 * Drives the console as a text-controlled player. Main registers the four scene builders, loads
 * scene 0, steps one frame, and then passes each input line to Command until input ends or the
 * player quits. Command turns button words into held input and raw keys into a press and release.
 * Its other words become direct calls on the console manager, object moves, waits, or a dump of
 * visible texts. Hold and the key command both release their input and step one more frame, so a
 * later press of the same input is seen as new.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host: registers the scenes by build index, builds scene 0, then reads one command a line and runs frames of 1/60 s.
/// </summary>
public static class Program
{
    public static void Register()
    {
        Host.RegisterScene(0, MenuScene.Build);
        Host.RegisterScene(1, DawnScene.Build);
        Host.RegisterScene(2, WispScene.Build);
        Host.RegisterScene(3, UnderlineScene.Build);
    }

    public static void Main()
    {
        Register();
        Host.LoadScene(0);
        // One frame after the load runs every script's Start before the first command is read.
        Host.Step();
        string line;
        // ReadLine gives null at the end of input, which ends the loop just as Host.quit does.
        while (!Host.quit && (line = System.Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so runs of spaces make no empty words, and a blank line
            // gives no words and is skipped.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0) Command(words);
        }
    }

    public static void Command(string[] words)
    {
        // A missing second word becomes an empty string. hold needs a third word, and move needs a
        // third and a fourth.
        string argument = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "A":
            case "B":
            case "Start":
            case "Select":
            case "Up":
            case "Down":
            case "Left":
            case "Right":
                // A bare button word is held for one frame of 1/60 s and then released.
                Hold(words[0], 1f / 60f);
                break;
            case "hold":
                // For example, "hold A 0.5" holds A for 30 frames.
                Hold(argument, Number(words[2]));
                break;
            case "key":
                // The argument must be a KeyCode member name, since Enum.Parse throws on anything
                // else. The key is down for one frame and up for the next.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), argument);
                Input.SetKey(key, true);
                Host.Step();
                Input.SetKey(key, false);
                Host.Step();
                break;
            case "move":
                Transform moved = Build.Find(argument).transform;
                // "move PATH X Y" sets the world x and y and keeps z. Because the path goes
                // through Build.Find, its first name must be an active object.
                moved.position = new Vector3(Number(words[2]), Number(words[3]), moved.position.z);
                break;
            case "wait":
                // "wait SECONDS" runs seconds times 60 frames, rounded, so "wait 1" runs 60
                // frames.
                Host.Run(Number(argument));
                break;
            case "color":
                GB.manager.changeCaseColor(Number(argument));
                break;
            case "zoom":
                GB.manager.changeZoom(Number(argument));
                break;
            case "contrast":
                GB.manager.changeContrast(Number(argument));
                break;
            case "vibration":
                GB.manager.changeVibration(Number(argument));
                break;
            case "mode":
                // The toggle is set to match before changeMode runs, so the toggle and the mode
                // agree. Any argument other than "on" means off.
                GB.manager.transform.Find("GB_Case/GB_Controls/GB_Settings/GB_Mode").GetComponent<Toggle>().isOn = argument == "on";
                GB.manager.changeMode(argument == "on");
                break;
            case "settings":
                GB.manager.settingsWindow(argument == "on");
                break;
            case "login":
                GB.manager.logIn();
                break;
            case "logout":
                GB.manager.logOut();
                break;
            case "leaderboard":
                GB.manager.showLeaderBoard();
                break;
            case "quit":
                GB.manager.quitApp();
                break;
            case "show":
                // Prints each active object with an enabled Text as its full path and text, with
                // line breaks shown as " | ".
                foreach (GameObject go in Host.Objects())
                {
                    Text text = go.GetComponent<Text>();
                    if (text != null && text.enabled) System.Console.WriteLine(Build.Path(go.transform) + ": " + text.text.Replace("\n", " | "));
                }
                break;
            default:
                System.Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>Holds a button or a D-pad direction for that many seconds, then lets go for a frame.</summary>
    public static void Hold(string name, float seconds)
    {
        // Up and Down drive the Vertical axis and Left and Right the Horizontal axis, at +1 for Up
        // or Right and -1 for the others. Any other name is a button.
        string axis = name == "Up" || name == "Down" ? "Vertical" : name == "Left" || name == "Right" ? "Horizontal" : null;
        if (axis == null) Input.SetButton(name, true);
        else Input.SetAxis(axis, name == "Up" || name == "Right" ? 1f : -1f);
        Host.Run(seconds);
        if (axis == null) Input.SetButton(name, false);
        else Input.SetAxis(axis, 0f);
        // The extra frame after release lets scripts see the input back at rest.
        Host.Step();
    }

    private static float Number(string word)
    {
        // InvariantCulture makes the decimal separator always a period, whatever the machine's
        // culture.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}
