// The host program: does Unity's part for the game. It creates the object carrying MainMono, runs the
// stand-in's frame loop and hands typed input to the game, one command a line (see README.md).
using System;
using System.IO;
using GameLogic;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    /// <summary>
    /// The last scene name printed; a frame whose active scene name differs from it prints "scene:
    /// NAME" once and stores the new name.
    /// </summary>
    static string Scene = "";

    static int Main(string[] args)
    {
        // The default data folder is .travelmosaics in the user's home folder, and "--data DIR"
        // replaces it.
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".travelmosaics");
        for (int i = 0; i < args.Length; i++)
        {
            // "--data" consumes the following argument as the folder, so the loop skips past it.
            if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--android") PlatformHelper.Android = true;
            else { Console.Error.WriteLine("usage: player [--data DIR] [--android]"); return 2; }
        }
        // Reset clears every object and sets the data path, so it must run before the MainMono
        // object is created.
        Host.Reset(Path.GetFullPath(data));
        new GameObject("MainMono").AddComponent<MainMono>().StartGame = true;
        // The first frame sends Start and then Update to MainMono, so the game is running before
        // any input is read.
        Frames(1);
        string line;
        // Reading stops at end of input or once the game has quit.
        while (Host.IsRunning && (line = Console.ReadLine()) != null)
        {
            // Splits into at most three parts: for "type Canvas/Name Ann Lee", words[1] is
            // "Canvas/Name" and words[2] is "Ann Lee".
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try
            {
                // A false result from Command, on "quit" or when the game stopped, ends the loop.
                if (!Command(words[0], words.Length > 1 ? words[1] : null, words.Length > 2 ? words[1] + " " + words[2] : words.Length > 1 ? words[1] : null, words.Length > 2 ? words[2] : "")) break;
            }
            catch (Exception e)
            {
                // A bad number, an unknown enum name or a missing object prints an error, and
                // reading goes on.
                Console.WriteLine("error: " + e.Message);
            }
        }
        // This runs OnApplicationQuit and the teardown when input ended or "quit" came while the
        // game still ran.
        if (Host.IsRunning) Host.Quit();
        Console.WriteLine("quit");
        return 0;
    }

    // word: the first argument; rest: all arguments; tail: the arguments after the first.
    static bool Command(string command, string word, string rest, string tail)
    {
        switch (command)
        {
            case "quit": return false;
            case "frames": Frames(int.Parse(word)); break;
            // Each input command is followed by one frame so that the game reacts before the next
            // line is read.
            case "click": if (!Host.Click(rest)) Console.WriteLine("not interactable: " + rest); Frames(1); break;
            case "gui": if (!GUI.PressButton(GuiCaption(rest))) Console.WriteLine("no gui button: " + rest); Frames(1); break;
            case "type": Host.EndEdit(word, tail); Frames(1); break;
            case "guitext": GUI.SetTextField(int.Parse(word), tail); Frames(1); break;
            case "mouse": Host.SetMousePosition(float.Parse(word), float.Parse(tail)); Frames(1); break;
            case "down": Host.SetMouseButton(int.Parse(word), true); Frames(1); break;
            case "up": Host.SetMouseButton(int.Parse(word), false); Frames(1); break;
            // Holds and releases the button on separate frames, so the game sees a button-down
            // frame and then a button-up frame.
            case "tap":
                Vector3 point = Host.ScreenPointOf(rest);
                Host.SetMousePosition(point.x, point.y);
                Host.SetMouseButton(0, true); Frames(1);
                Host.SetMouseButton(0, false); Frames(1);
                break;
            case "trigger": Host.Trigger(word, Enum.Parse<UnityEngine.EventSystems.EventTriggerType>(tail, true)); Frames(1); break;
            case "key":
                // Every key named is held during the same frame, so "key LeftControl Z" acts as a
                // chord.
                KeyCode[] keys = Array.ConvertAll(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries), name => Enum.Parse<KeyCode>(name, true));
                foreach (KeyCode key in keys) Host.SetKey(key, true);
                Frames(1);
                foreach (KeyCode key in keys) Host.SetKey(key, false);
                Frames(1);
                break;
            case "dump":
                Console.Write(Host.Dump());
                foreach (var control in GUI.Controls) Console.WriteLine("gui " + control.Kind + " \"" + control.Text + "\"");
                break;
            default: Console.WriteLine("unknown command: " + command); break;
        }
        // A command that made the game quit returns false here and ends the input loop.
        return Host.IsRunning;
    }

    // The drawn IMGUI button whose caption, its spaces collapsed as typing does, is the typed one (a "#n" suffix kept).
    static string GuiCaption(string typed)
    {
        int hash = typed.LastIndexOf('#');
        // Only a number after the last '#' counts as a suffix: "Play#2" gives "#2", while "A#B"
        // gives none.
        string suffix = hash >= 0 && int.TryParse(typed.Substring(hash + 1), out _) ? typed.Substring(hash) : "";
        string caption = typed.Substring(0, typed.Length - suffix.Length);
        string drawn = GUI.Controls.Find(c => c.Kind == "Button" && string.Join(" ", c.Text.Split(' ', StringSplitOptions.RemoveEmptyEntries)) == caption).Text;
        // For a drawn "New   Game" typed as "New Game#1", this returns "New   Game#1"; a null
        // drawn text falls back to the typed text.
        return drawn != null ? drawn + suffix : typed;
    }

    static void Frames(int count)
    {
        // The loop stops early if a frame made the game quit.
        for (int i = 0; i < count && Host.IsRunning; i++)
        {
            Host.Step();
            string scene = SceneManager.GetActiveScene().name;
            if (scene != Scene) Console.WriteLine("scene: " + (Scene = scene));
        }
    }
}
