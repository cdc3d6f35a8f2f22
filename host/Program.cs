// The host: the engine's part of the game. It creates the boot object as Unity loads the first
// scene, then reads typed commands (from standard input, or a file named on the command line),
// runs frames for them and prints what the game logged and the screen.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the game from typed commands, one at a time, and prints the game's logs and a screen after
/// each.
/// </summary>
static class Program
{
    const string Help = "commands: wait SECONDS | press | release | hold SECONDS | click NAME[#N] | key escape | drag NAME DX DY | ad finished|skipped|failed | background | show | quit";

    /// <summary>
    /// One second of frames runs before the first screen, so the boot object's Awake and the "jump"
    /// load it starts have happened by then.
    /// </summary>
    static int Main(string[] args)
    {
        // A file path given as the first argument replaces standard input, so a saved list of
        // commands can be replayed.
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        // Game log lines are indented behind a bar, which sets them apart from the echoed "> "
        // commands and the screen.
        Engine.LogSink = line => Console.WriteLine("  | " + line);
        new GameObject("ApplicationSetup").AddComponent<ApplicationSetup>();
        Engine.Run(1f);
        Show();
        Console.WriteLine(Help);

        string line;
        // QuitRequested is tested before each read, so a quit raised by the game ends the loop
        // without waiting for another line.
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped, so command files can carry notes.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A missing argument (w[1] out of range) or a number that cannot be parsed prints the
            // help and the loop goes on; other exceptions are not caught.
            try
            {
                if (!Run(w)) break;
            }
            catch (FormatException) { Console.WriteLine(Help); }
            catch (IndexOutOfRangeException) { Console.WriteLine(Help); }
        }
        return 0;
    }

    /// <summary>
    /// Invariant culture keeps the decimal point a dot whatever the machine's locale, so "0.5"
    /// means half a second everywhere.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>Runs one command; false ends the host.</summary>
    static bool Run(string[] w)
    {
        switch (w[0].ToLowerInvariant())
        {
            case "wait": Engine.Run(Number(w[1])); break;
            case "press": Engine.Press(); break;
            case "release": Engine.Release(); break;
            case "hold": Engine.Hold(Number(w[1])); break;
            case "click":
                // The name is rebuilt from every word after click, so a button name with spaces
                // arrives whole.
                if (!Engine.Click(string.Join(" ", w, 1, w.Length - 1))) Console.WriteLine("no shown button named " + string.Join(" ", w, 1, w.Length - 1));
                break;
            case "key":
                // Only escape is known; any other key returns before Show, so no screen follows.
                if (w[1].ToLowerInvariant() != "escape") { Console.WriteLine(Help); return true; }
                Engine.Key(KeyCode.Escape);
                break;
            case "drag":
                if (!Engine.Drag(w[1], Number(w[2]), Number(w[3]))) Console.WriteLine("no shown object named " + w[1]);
                break;
            case "ad":
                switch (w[1].ToLowerInvariant())
                {
                    // An ad command only sets the result that the next shown ad reports; no frames
                    // run and no screen is printed.
                    case "finished": Advertisement.NextResult = ShowResult.Finished; break;
                    case "skipped": Advertisement.NextResult = ShowResult.Skipped; break;
                    case "failed": Advertisement.NextResult = ShowResult.Failed; break;
                    default: Console.WriteLine(Help); return true;
                }
                Console.WriteLine("the next ad ends " + Advertisement.NextResult);
                return true;
            case "background": Engine.ApplicationPause(true); Engine.ApplicationPause(false); break;
            case "show": break;
            case "quit": return false;
            default: Console.WriteLine(Help); return true;
        }
        Show();
        return true;
    }

    /// <summary>The screen: the scenes, the UI and game states, then every shown text and button in hierarchy order.</summary>
    static void Show()
    {
        string scenes = "";
        // Scenes loaded on top of each other are joined, so two loaded scenes A and B print as "A
        // + B".
        for (int i = 0; i < SceneManager.sceneCount; i++) scenes += (i > 0 ? " + " : "") + SceneManager.GetSceneAt(i).name;
        // A manager may not exist yet, for example before boot finishes; a missing one prints "-".
        string ui = UI_Manager.Instance ? UI_Manager.Instance.GetState().ToString() : "-";
        string state = GameManager.Instance ? GameManager.Instance.gameState.ToString() : "-";
        string coins = DataManager.Instance ? DataManager.Instance.Coin.ToString() : "-";
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "== scene {0} | UI {1} | {2} | coins {3} | time {4:0.00}s ==", scenes, ui, state, coins, Time.time));
        foreach (GameObject go in Engine.AllLiveObjects())
        {
            Text text = go.GetComponent<Text>();
            // Only enabled texts that hold words are shown; an enabled button is shown in brackets
            // and marked (off) while it cannot be pressed.
            if (text != null && text.enabled && text.text.Length > 0) Console.WriteLine("   " + go.name + ": \"" + text.text + "\"");
            Button button = go.GetComponent<Button>();
            if (button != null && button.enabled) Console.WriteLine("   [" + go.name + "]" + (button.interactable ? "" : " (off)"));
        }
    }
}
