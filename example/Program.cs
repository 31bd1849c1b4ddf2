// The start: loads the game's scene and plays it on commands typed one a line (see README.md).
// Time passes only on "wait", so a session is repeatable.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // The default data folder is ".ninja-colours" in the user's home folder.
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ninja-colours");
        int at = Array.IndexOf(args, "--data");
        // Used only when a value follows: "--data /tmp/x" gives "/tmp/x", while a trailing
        // "--data" keeps the default.
        if (at >= 0 && at + 1 < args.Length) data = args[at + 1];
        GameScene.Load(data);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string answer = Command(line);
            // Empty answers print nothing, so silent commands produce no output line.
            if (answer != "") Console.WriteLine(answer);
        }
    }

    /// <summary>Runs one command and returns what it has to say.</summary>
    public static string Command(string line)
    {
        // A null separator splits on any whitespace, and empty entries are dropped, so "  wait   1
        // " gives "wait" and "1".
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string[] rest = words.Skip(1).ToArray();
        try
        {
            switch (words[0])
            {
                // Invariant culture, so "0.5" reads the same under every locale.
                case "wait": Engine.Run(float.Parse(rest[0], CultureInfo.InvariantCulture)); return "";
                // Key names ignore case, so "space" and "SPACE" both give KeyCode.Space; an
                // unknown name throws ArgumentException, caught below.
                case "press": Input.Press(rest.Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray()); return "";
                case "tap": Input.Tap(float.Parse(rest[0], CultureInfo.InvariantCulture), float.Parse(rest[1], CultureInfo.InvariantCulture)); return "";
                case "click": return Click(rest.Length > 0 ? rest[0] : "");
                case "screen": return Screen();
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            // A missing argument (IndexOutOfRangeException), a bad number (FormatException) or a
            // bad key name (ArgumentException) all end here, including any of these three thrown
            // from inside the commands.
            return "cannot read: " + line;
        }
        // Any unknown first word falls out of the switch to this usage text.
        return "commands: wait SECONDS | press KEY... | tap X Y | click NAME | screen";
    }

    /// <summary>Clicks the named button if it is active and interactable.</summary>
    public static string Click(string name)
    {
        // The first object that both has a Button and has the name decides the answer, so later
        // objects with the same name are never reached.
        foreach (GameObject g in Engine.Objects)
        {
            Button b = g.GetComponent<Button>();
            if (b == null || g.name != name) continue;
            if (!g.activeInHierarchy) return "the " + name + " button is not showing";
            if (!b.interactable) return "the " + name + " button can't be pressed";
            b.onClick.Invoke();
            return "";
        }
        return "there is no " + name + " button";
    }

    static bool OnScreen(UIObject ui)
    {
        var rect = (RectTransform)ui.transform;
        // A panel counts as on screen when it is nearer its visible end than its hidden one, ties
        // included: at (0, -500) with ends (0, 0) and (0, -1200), 250000 ≤ 490000, so it is on
        // screen.
        return (rect.anchoredPosition - ui.positionVisible).Sqr() <= (rect.anchoredPosition - ui.positionHidden).Sqr();
    }

    /// <summary>
    /// Squared length; comparing squares keeps the order of the real distances without taking a
    /// root.
    /// </summary>
    static float Sqr(this Vector2 v) { return v.x * v.x + v.y * v.y; }

    static void Visible(Transform t, List<string> items)
    {
        // An inactive object prunes its whole subtree.
        if (!t.gameObject.activeInHierarchy) return;
        UIObject ui = t.GetComponent<UIObject>();
        // The slide test applies only to UIObjects whose two ends differ.
        if (ui != null && (ui.positionVisible - ui.positionHidden).Sqr() > 0 && !OnScreen(ui)) return;
        if (t.localScale.x == 0) return;
        if (t.GetComponent<Button>() != null) items.Add("[" + t.name + "]");
        Text text = t.GetComponent<Text>();
        if (text != null && text.text != "") items.Add("\"" + text.text.Replace("\n", " ") + "\"");
        // Images are listed by name only when they are neither Buttons nor control buttons.
        if (t.GetComponent<Image>() != null && t.GetComponent<Button>() == null && t.GetComponent<ControlsButton>() == null) items.Add("(" + t.name + ")");
        foreach (Transform c in t) Visible(c, items);
    }

    /// <summary>What a player would see.</summary>
    public static string Screen()
    {
        var s = new StringBuilder();
        GameManager gm = GameManager.Instance;
        s.AppendLine("state: " + gm.gameState + "  score: " + UIManager.Instance.scoreText.text + "  best text: " + UIManager.Instance.highScoreText.text);
        GameObject canvas = Engine.Objects.First(g => g.name == "Canvas");
        foreach (Transform panel in canvas.transform)
        {
            var items = new List<string>();
            Visible(panel, items);
            if (items.Count > 0) s.AppendLine("  " + panel.name + ": " + string.Join(" ", items));
        }
        // Fetched once so each listed enemy can be compared against it.
        Enemy next = SpawnManager.Instance.GetNextEnemy();
        // Active enemies that are not Dead, sorted by z, lowest first.
        var ahead = Engine.Objects.Select(g => g.GetComponent<Enemy>())
            .Where(e => e != null && e.gameObject.activeInHierarchy && e.state != Enemy.EnemyState.Dead)
            .OrderBy(e => e.transform.position.z);
        foreach (Enemy e in ahead)
            s.AppendLine(string.Format(CultureInfo.InvariantCulture, "  enemy {0} x={1:0.0} z={2:0.0}{3}{4}", e.attackColor == AttackColor.Both ? "Gate" : e.attackColor.ToString(),
                e.transform.position.x, e.transform.position.z, e == next ? " (next)" : "", e.isHighScoreEnemy ? " (high-score marker)" : ""));
        s.Append(string.Format(CultureInfo.InvariantCulture, "  player z={0:0.0}  time scale {1}  frame rate {2}", gm.player.trans.position.z, Time.timeScale, Application.targetFrameRate));
        return s.ToString();
    }
}
