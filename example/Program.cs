// The example that starts the game: it does the engine's part. It loads the first scene (or the one
// named as its argument), runs frames at 60 a second only while a command asks for time, and turns
// typed lines into input. The commands are listed in the README.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        // The first argument, when given, names the scene to start in; without one, Start falls
        // back to the name for index 0, which Scenes.Register gives to Intro.
        Host.Start(args.Length > 0 ? args[0] : null);
        string line;
        // Reads lines until input ends or Command returns false, which only "quit" does; the loop
        // body is empty because Command does all the work.
        while ((line = Console.ReadLine()) != null && Host.Command(line))
        {
        }
    }
}

public static class Host
{
    /// <summary>
    /// Name of the last scene printed; it starts null, so the first Report prints the loaded scene,
    /// and later ones print only on a change.
    /// </summary>
    static string sScene;

    public static void Start(string scene)
    {
        // Registers every scene before LoadScene or SceneName(0) looks one up by name or index.
        Scenes.Register();
        Engine.LoadScene(scene ?? Engine.SceneName(0));
        Report();
    }

    static void Report()
    {
        // Command calls this after every command, so a scene change caused by a click, key or wait
        // prints one "[scene Name]" line.
        string s = SceneManager.GetActiveScene().name;
        if (s != sScene)
            Console.WriteLine("[scene " + (sScene = s) + "]");
    }

    /// <summary>
    /// The invariant culture makes "1.5" read the same in every locale; a word that is not a number
    /// throws FormatException.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Runs one command; false ends the program.</summary>
    public static bool Command(string line)
    {
        // Splitting on spaces with empty pieces dropped means "tap  3   4" still gives three
        // words.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Everything after the command word, inner spaces kept: "type hello world" gives "hello
        // world". Substring works because the trimmed line starts with w[0].
        string rest = w.Length > 1 ? line.Trim().Substring(w[0].Length).Trim() : "";
        switch (w.Length > 0 ? w[0] : "")
        {
            // A blank line has no words, so it returns at once and skips Report.
            case "":
                return true;
            case "tap":
                // Needs two numbers after "tap"; with fewer, indexing w throws, and extra words
                // are ignored.
                Tap(F(w[1]), F(w[2]));
                break;
            case "drag":
                Drag(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4])));
                break;
            case "key":
                // Enum.TryParse matches the KeyCode name case-sensitively, so "key Escape" works;
                // a numeric string also parses.
                if (!Enum.TryParse(rest, out KeyCode k))
                {
                    Console.WriteLine("no key " + rest);
                    break;
                }
                Engine.PressKey(k);
                // One frame runs so the game reads the pressed key.
                Engine.Frame();
                break;
            case "click":
                if (!Click(rest))
                    Console.WriteLine("no button " + rest);
                break;
            case "type":
                Engine.TypeGUI(rest);
                Engine.Frame();
                break;
            case "wait":
                Engine.Run(F(w[1]));
                break;
            case "show":
                Show().ForEach(Console.WriteLine);
                break;
            case "quit":
                // Returns before Report, so quitting prints no scene line.
                return false;
            default:
                Console.WriteLine("unknown command " + w[0]);
                break;
        }
        // Runs even after a failed key or click and after an unknown command.
        Report();
        return true;
    }

    static void Touch(TouchPhase phase, Vector2 p)
    {
        // A single finger with tapCount 1, then exactly one frame, so each phase is seen by one
        // frame.
        Engine.SetTouches(new Touch { phase = phase, position = p, tapCount = 1 });
        Engine.Frame();
    }

    /// <summary>A one-finger tap: it begins, and ends with tapCount 1 on the next frame.</summary>
    public static void Tap(float x, float y)
    {
        Touch(TouchPhase.Began, new Vector2(x, y));
        Touch(TouchPhase.Ended, new Vector2(x, y));
        // No arguments clears the touches, so later frames see no finger.
        Engine.SetTouches();
    }

    /// <summary>A one-finger drag, at most 10 pixels a frame, then lifted.</summary>
    public static void Drag(Vector2 a, Vector2 b)
    {
        // One Moved step per 10 pixels, rounded up, with at least one. From (0,0) to (25,0): 2.5
        // becomes 3 steps, at x 8.33, 16.67 and 25. A zero-length drag gives one Moved at a.
        int steps = Math.Max(1, (int)Math.Ceiling((b - a).magnitude / 10));
        Touch(TouchPhase.Began, a);
        for (int i = 1; i <= steps; i++)
            Touch(TouchPhase.Moved, a + (b - a) * ((float)i / steps));
        Touch(TouchPhase.Ended, b);
        Engine.SetTouches();
    }

    /// <summary>Presses and releases a button on screen, as the UI does, and runs one frame.</summary>
    public static bool Click(string name)
    {
        // Only active buttons count, so when several pages each have a "menu" button, the one on
        // the page shown is pressed.
        MenuButtonControl button = Engine.FindAll<MenuButtonControl>().FirstOrDefault(b => b.sAction == name && b.isActiveAndEnabled);
        // Null outside the Menu scene, so the branches below that use it are skipped there.
        MobileMenuControl menu = Engine.FindAll<MobileMenuControl>().FirstOrDefault();
        int n = -1;
        if (button != null)
        {
            // The press, release and click calls follow the order of a real press.
            button.OnPressed();
            button.OnPressedUp();
            button.OnClick();
        }
        else if (menu != null && name == "tapToStart" && menu.objStart.activeInHierarchy)
            menu.StartInput();
        else if (menu != null && name.StartsWith("sfx") && int.TryParse(name.Substring(3), out n) && n <= 10 && menu.arrImagesSFX[0].isActiveAndEnabled)
            menu.SetSFX(n);
        else if (menu != null && name.StartsWith("music") && int.TryParse(name.Substring(5), out n) && n <= 10 && menu.arrImagesMUSIC[0].isActiveAndEnabled)
            menu.SetMUSIC(n);
        else if (Engine.listButtons.Contains(name))
            Engine.ClickGUI(name);
        else
            return false;
        // Only a click that hits something runs a frame; a miss returns false before it.
        Engine.Frame();
        return true;
    }

    /// <summary>Each text on screen, what OnGUI drew in the last frame, and the board's face in view.</summary>
    public static List<string> Show()
    {
        List<string> lines = new List<string>();
        // One object can have both a Text and a DynamicText and then gives two lines; disabled
        // components give none.
        foreach (GameObject g in Engine.SceneObjects.Where(o => o.activeInHierarchy))
        {
            Text text = g.GetComponent<Text>();
            DynamicText dyn = g.GetComponent<DynamicText>();
            if (text != null && text.enabled)
                lines.Add(text.text);
            if (dyn != null && dyn.enabled)
                lines.Add(dyn.text);
        }
        lines.AddRange(Engine.listGUI);

        // Only the Game scene has a GameControl, so only there is a board drawn.
        GameControl game = Engine.FindAll<GameControl>().FirstOrDefault();
        if (game != null)
        {
            // 18 rows by 10 columns; cells left as '\0' print as '.'.
            char[,] board = new char[18, 10];
            foreach (Transform cell in game.transBlockDump)
                Mark(board, game.GetRotateInfo(), cell, '#');
            // Falling pieces are marked after the dumped cells, so '@' overwrites '#' where both
            // land on one square.
            foreach (BlockControl block in Engine.FindAll<BlockControl>())
            {
                foreach (Transform cell in block.arrBlocks)
                    Mark(board, game.GetRotateInfo(), cell, '@');
            }
            // Row 17 prints first, so y = 0 is the bottom line.
            for (int r = 17; r >= 0; r--)
                lines.Add("|" + new string(Enumerable.Range(0, 10).Select(c => board[r, c] == 0 ? '.' : board[r, c]).ToArray()) + "|");
        }
        return lines;
    }

    static void Mark(char[,] board, int state, Transform cell, char c)
    {
        // Unity's bool test on an Object is also false for a destroyed cell, so those are skipped
        // too.
        if (!cell)
            return;
        int r = Mathf.RoundToInt(cell.position.y), x = Mathf.RoundToInt(cell.position.x), z = Mathf.RoundToInt(cell.position.z);
        // The state picks which coordinate gives the column and whether it is mirrored. A cell at
        // x = 2, z = 7 lands in column 2 for state 0, 7 for 1, 7 for 2, and 2 for any other state.
        int col = state == 0 ? x : state == 1 ? z : state == 2 ? 9 - x : 9 - z;
        // Cells outside the 18 by 10 grid are dropped instead of throwing.
        if (r >= 0 && r < 18 && col >= 0 && col < 10)
            board[r, col] = c;
    }
}
