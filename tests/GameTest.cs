/*
 * Base class for the xunit tests, which share the static engine loop, scene manager and input
 * state, so the assembly attribute runs them one at a time. The constructor resets the loop and
 * points the application at the game's assets and a fresh temporary folder. Dispose fails the test
 * if scripts logged errors. The helpers build objects the way a scene holds them, set private
 * fields by reflection, query the words database in the data folder and capture console output.
 */
using System;
using System.IO;
using System.Reflection;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world and its own data folder, builds the objects its scene holds,
/// and fails when a script threw.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// xunit creates a new instance for each test, so each test gets its own folder, and with it
    /// its own words database.
    /// </summary>
    protected readonly string Data = Directory.CreateTempSubdirectory("game-").FullName;

    protected GameTest()
    {
        EngineLoop.Reset();
        Application.platform = RuntimePlatform.LinuxPlayer;
        Application.dataPath = SplashScene.FindAssets();
        Application.persistentDataPath = Data;
    }

    public void Dispose()
    {
        // The errors are read before the reset and the folder deletion, and the assertion comes
        // last, so cleanup still runs when a test fails this check.
        string errors = string.Join("\n", EngineLoop.Errors);
        EngineLoop.Reset();
        Directory.Delete(Data, true);
        Assert.Equal("", errors);
    }

    /// <summary>The start as the example runs it, up to the main menu.</summary>
    protected SplashScene Boot()
    {
        SplashScene scene = SplashScene.Build(Data);
        // The second argument is only the failure message, built up front whether or not Run
        // succeeds.
        Assert.True(scene.Run(100), scene.NotReady());
        return scene;
    }

    protected static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

    protected static void Frames(int count = 1) { EngineLoop.RunFrames(count); }

    /// <summary>
    /// With active false the object stays inactive, so AddComponent, which activates a
    /// MonoBehaviour only on a live object that is active in the hierarchy, leaves the new
    /// component waiting.
    /// </summary>
    protected static T Make<T>(string name, GameObject parent = null, bool active = true) where T : Component
    {
        GameObject go = Hidden(name, parent);
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    protected static GameObject Hidden(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        go.SetActive(false);
        return go;
    }

    protected static LocalizeText Localized(string key, GameObject parent = null)
    {
        // textKey is assigned only after AddComponent, so the tests call this inside
        // EngineLoop.Build: outside a build an active object would activate its LocalizeText
        // before it has a key.
        LocalizeText text = Make<Text>(key, parent).gameObject.AddComponent<LocalizeText>();
        text.textKey = key;
        return text;
    }

    protected static string Shown(Component c) { return c.GetComponent<Text>().text; }

    /// <summary>Sets a private serialized field, as the scene does.</summary>
    protected static void Wire(object target, string field, object value)
    {
        // GetField with these flags does not find private fields declared on a base class; a wrong
        // name gives null and a NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    protected string Sql(string query)
    {
        // A new connection for each query, to the database file in this test's data folder.
        using (SqliteConnection connection = new SqliteConnection("URI=file:" + Path.Combine(Data, "guessto_words.db")))
        {
            connection.Open();
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = query;
            // UPDATE statements give a null scalar, which Convert.ToString turns into an empty
            // string; COUNT gives a number, returned as text such as "0".
            return Convert.ToString(command.ExecuteScalar());
        }
    }

    protected static string Logged(Action action)
    {
        // The console is restored in the finally block, so a throwing action cannot leave later
        // output captured.
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try { action(); } finally { Console.SetOut(console); }
        return log.ToString();
    }

    /// <summary>The game object that the mode selection creates, with its mode and teams.</summary>
    protected static GuesstoGame NewGame(GuesstoGameSettings.GameMode mode, int teams = 0)
    {
        GuesstoGame game = null;
        // Built inside Build so that settings and teams are filled in before the loop activates
        // the game; each team gets distinct sprites named Team0, Win0 and so on, which lets tests
        // tell teams apart with Assert.Same.
        EngineLoop.Build(() => game = Make<GuesstoGame>("GuesstoGameObject"));
        game.Settings.Mode = mode;
        for (int i = 0; i < teams; i++)
        {
            game.Statistics.Teams.Add(new GuesstoTeam(new Sprite { name = "Team" + i }, new Sprite { name = "Win" + i }));
        }
        return game;
    }
}
