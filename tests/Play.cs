using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads a scene of example/ as the program does, then feeds input and runs frames.</summary>
static class Play
{
    public static StringWriter Log;

    public static void Load(int scene, int seed = 1)
    {
        UnityEngine.Random.InitState(seed);
        Time.timeScale = 1;
        Host.quit = false;
        foreach (var key in Enum.GetValues<KeyCode>())
            Host.Release(key);
        Host.Mouse(0, 0);
        Console.SetOut(Log = new StringWriter());
        Scenes.Register();
        Host.Load(scene);
    }

    public static void Run(int frames)
    {
        for (var i = 0; i < frames; i++)
            Host.Frame();
    }

    public static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

    /// <summary>A serialized field of a script, as the scene sets it.</summary>
    public static T Field<T>(object script, string name) =>
        (T)script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(script);
}
