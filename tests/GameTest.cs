/*
 * Gives every game test a fresh world: the constructor points PlayerPrefs at a new temp file,
 * resets Host and starts the game, and Dispose deletes that file. Run and PlayUntil pass command
 * strings to Game.Run and return the status of the last one, and the other helpers look up the
 * owl, its stats, scene objects and stored prefs. PlayerPrefs.path and the world are static, so
 * parallel tests would clash; the assembly attribute turns parallelization off.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test begins from a clean world and empty PlayerPrefs, started as the example starts.
public abstract class GameTest : IDisposable {
    protected GameTest() {
        // A new Guid per test keeps one test's saved data out of the next. The path is set before
        // Host.Reset and Game.Start so that whatever they read or write through PlayerPrefs uses
        // this file.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "owl-prefs-" + Guid.NewGuid() + ".txt");
        Host.Reset();
        Game.Start();
    }

    public void Dispose() { File.Delete(PlayerPrefs.path); }

    /// <summary>
    /// Returns null when given no commands; the statuses of earlier commands are dropped.
    /// </summary>
    protected static string Run(params string[] commands) {
        string status = null;
        foreach (string command in commands) status = Game.Run(command);
        return status;
    }

    // Plays example/play.txt from its start, or from the note that begins with the words from, up to the note given.
    protected static string PlayUntil(string note, string from = null) {
        string status = null;
        // With from null the SkipWhile predicate is false, so play starts at the first line;
        // otherwise it starts at the "# from" note itself. TakeWhile stops before the "# note"
        // line, and if that note is absent the whole rest of the file is played.
        foreach (string line in File.ReadLines("play.txt").SkipWhile(l => from != null && !l.StartsWith("# " + from)).TakeWhile(l => !l.StartsWith("# " + note))) {
            if (line.Trim() != "" && !line.StartsWith("#")) status = Game.Run(line);
        }
        return status;
    }

    protected static GameObject Owl { get { return GameObject.FindWithTag("Player"); } }
    protected static PlayerStats Stats { get { return Owl.GetComponent<PlayerStats>(); } }
    protected static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
    protected static FerretController Ferret(string name) { return GameObject.Find(name).GetComponent<FerretController>(); }
    protected static int Pref(Constants.PlayerStats stat) { return PlayerPrefs.GetInt(Constants.GetString(stat)); }
    protected static int Pref(Constants.WorldStats stat) { return PlayerPrefs.GetInt(Constants.GetString(stat, 1)); }
    protected static string Text(GameObject g) { return g.GetComponent<UnityEngine.UI.Text>().text; }
}
