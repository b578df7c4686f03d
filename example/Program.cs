// The start: does the host's part (the scenes, the frames, the input) and plays the game from typed commands,
// printing one status line after each. README.md lists the commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Game {
    /// <summary>
    /// Set after the first Start so that a later Start does not register the three scenes again.
    /// </summary>
    static bool registered;

    // As the Unity player starts: the build's scenes are known and the first one loads.
    public static void Start() {
        if (!registered) Scenes.Register();
        registered = true;
        Application.LoadLevel(0);
        Host.Frame();
    }

    public static string Run(string command) {
        // Main skips blank lines, so when called from Main, words has at least one entry.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        MainMenu menu = Object.FindObjectOfType<MainMenu>();
        LoadMainMenu load = Object.FindObjectOfType<LoadMainMenu>();
        float seconds;
        // && binds tighter than ||, so NewGame is accepted whenever the menu exists, while
        // ResumeGame and DeleteSavedData are accepted only while their button is active.
        if (menu != null && (words[0] == "NewGame" || words[0] == "ResumeGame" && menu.resumeBtn.gameObject.activeSelf
                || words[0] == "DeleteSavedData" && menu.delDataBtn.gameObject.activeSelf)) {
            // Reflection calls the public MainMenu method named by the command, with no arguments.
            typeof(MainMenu).GetMethod(words[0]).Invoke(menu, null);
        } else if (load != null && words[0] == "Load") {
            load.Load();
        } else if (float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
            foreach (string[] axis in words.Skip(1).Select(w => w.Split('='))) {
                Host.axes[axis[0]] = float.Parse(axis[1], CultureInfo.InvariantCulture);
            }
            Host.Run(seconds);
            Host.axes.Clear();
            return Status();
        } else {
            // An unknown command or a hidden button runs no time at all.
            return "no " + words[0] + " here; " + Status();
        }
        // Button and Load commands are followed by 0.1 s of play before the status is read.
        Host.Run(0.1f);
        return Status();
    }

    public static string Status() {
        if (Application.loadedLevel == 0) {
            MainMenu menu = Object.FindObjectOfType<MainMenu>();
            // Lists the menu commands that Run accepts right now, e.g. "menu: NewGame ResumeGame"
            // when only the resume button is shown.
            return "menu: NewGame" + (menu.resumeBtn.gameObject.activeSelf ? " ResumeGame" : "")
                + (menu.delDataBtn.gameObject.activeSelf ? " DeleteSavedData" : "");
        }
        EndingManager ending = Object.FindObjectOfType<EndingManager>();
        // Nothing follows "ending: " while neither the Win UI nor the Lose UI is active.
        if (ending != null) return "ending: " + (ending.WinUI.activeSelf ? "Win" : ending.LoseUI.activeSelf ? "Lose" : "");
        PlayerStatsUI ui = Object.FindObjectOfType<PlayerStatsUI>();
        GameObject owl = GameObject.FindWithTag("Player");
        PlayerStats stats = owl.GetComponent<PlayerStats>();
        return string.Format(CultureInfo.InvariantCulture, "{0} | time {1} | caught {2} | owl ({3:F1}, {4:F1}) | hammocks {5} tubes {6} boxes {7} | ferrets left {8}",
            Application.loadedLevelName, ui == null ? "" : ui.txtCountDownParent.GetComponent<UnityEngine.UI.Text>().text,
            ui == null ? "" : ui.txtFerretCountParent.GetComponent<UnityEngine.UI.Text>().text, owl.transform.position.x, owl.transform.position.y,
            stats.nHammocks, stats.nTubes, stats.nBoxes, Object.FindObjectsOfType<FerretController>().Length);
    }

    static void Main() {
        Start();
        Console.WriteLine(Status());
        string line;
        while ((line = Console.ReadLine()) != null) {
            // Blank lines and lines starting with # are echoed unchanged and never run.
            if (line.Trim() == "" || line.StartsWith("#")) {
                Console.WriteLine(line);
                continue;
            }
            Console.WriteLine("> " + line);
            Console.WriteLine(Run(line));
        }
        PlayerPrefs.Save();
    }
}
