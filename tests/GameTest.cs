using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a new world and save folder, with the console captured as the log.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter _console = Console.Out;
    readonly StringWriter _log = new StringWriter();

    protected GameTest()
    {
        Host.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.systemLanguage = SystemLanguage.English;
        Console.SetOut(_log);
        GameServer.Start();
    }

    public void Dispose()
    {
        Console.SetOut(_console);
    }

    protected string Log => _log.ToString();

    protected int Count(string text) => Regex.Matches(Log, Regex.Escape(text)).Count;

    protected static T Find<T>() where T : Component =>
        Host.objects.SelectMany(go => go.GetComponents<T>()).First();

    protected static GameObject Named(string name) => Host.objects.First(go => go.name == name);

    protected static string Label(string name) => Named(name).GetComponent<UILabel>().text;

    protected static UserSaveData Save => Find<GameManager>().userSaveData;

    protected static void Restart()
    {
        Host.Reset();
        Program.Boot();
    }
}
