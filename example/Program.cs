using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part: builds the Loading scene, runs the frame loop until the Game scene is up,
/// then turns each argument "Type.Method [arg ...]" into the click that calls that method; an
/// argument that is a number runs that many seconds of frames.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Application.persistentDataPath = Path.GetFullPath("save");
        Boot();
        foreach (string command in args.TakeWhile(_ => !Host.quit))
        {
            if (float.TryParse(command, out float seconds)) Host.Run(seconds);
            else Click(command);
        }
    }

    /// <summary>Starts the servers' stand-in and the Loading scene, and runs until the Game scene is up.</summary>
    public static void Boot()
    {
        GameServer.Start();
        Scenes.Register();
        Host.Load("Loading");
        for (int i = 0; i < 1500 && !Host.quit && UnityEngine.Object.FindObjectOfType<GameManager>() == null; i++) Host.Frame();
        Host.Run(1f);
    }

    /// <summary>Calls Type.Method with its arguments on the scene's object, activating it first.</summary>
    public static void Click(string command)
    {
        string[] parts = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string typeName = parts[0].Substring(0, parts[0].LastIndexOf('.'));
        string methodName = parts[0].Substring(typeName.Length + 1);
        MonoBehaviour target = Host.objects.OrderBy(go => !go.activeSelf)
            .SelectMany(go => go.GetComponents<MonoBehaviour>()).First(mb => mb.GetType().Name == typeName);
        Debug.Log("> " + command);
        if (!target.gameObject.activeSelf)
        {
            target.gameObject.SetActive(true);
            Host.Run(0.1f);
        }
        MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(parts[i + 1], p.ParameterType)).ToArray();
        method.Invoke(target, values);
        Host.Run(1f);
    }
}
