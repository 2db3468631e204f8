// Starts the game as the program does, fresh for each test, and acts as a player does through the device.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
    public readonly Device device;

    /// <summary>Every static field of the game, the engine and the ads as the run starts.</summary>
    static readonly (FieldInfo field, object value)[] start = new[] { typeof(Game), typeof(GameObject), typeof(AdmobAd) }
        .SelectMany(t => t.Assembly.GetTypes()).Append(typeof(Singleton<Game>))
        .Where(t => !t.IsGenericTypeDefinition)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => (f, f.GetValue(null))).ToArray();

    public Play(Action beforeFirstFrame = null)
    {
        foreach ((FieldInfo field, object value) in start)
        {
            field.SetValue(null, value);
            if (value is Array array) Array.Clear(array);
            else value?.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(value, null);
        }
        Scenes.Register();
        Engine.LoadScene("Boot");
        if (beforeFirstFrame != null) beforeFirstFrame();
        device = new Device();
        Do("wait 0.5");
    }

    /// <summary>Carries out each command; one that can't be carried out fails the test.</summary>
    public Play Do(params string[] commands)
    {
        foreach (string command in commands) Assert.Null(device.Run(command));
        return this;
    }

    public static bool Shown(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<GameObject>().Any(g => g.name == name);
    }

    public static T Find<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
    }

    /// <summary>From the title through the menus into a level, until the HUD is on.</summary>
    public Play StartLevel(int number)
    {
        Game.unlockedLevel = Math.Max(Game.unlockedLevel, number - 1);
        return Do("tap Start", "tap Play", "tap Level" + number, "wait 2");
    }
}
