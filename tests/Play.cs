using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests, the host's part: each test is a new play of the game, as a play in the editor starts anew.
/// Its body runs in a fresh load of the game and the engine, so no static state carries over from another test,
/// and it builds its scene in code, then plays it by frames, keys and the host's calls.
/// </summary>
public abstract class Play
{
    private static bool isolated;

    /// <summary>What the game logged, "Warning: text" and so on.</summary>
    protected static readonly List<string> Logs = new List<string>();

    /// <summary>
    /// First call of each test. Outside, it runs the test in a fresh load and returns true (a failure is
    /// rethrown); inside, it clears PlayerPrefs, starts taking the logs and returns false, so the body runs.
    /// </summary>
    protected bool Fresh([CallerMemberName] string test = null)
    {
        if (isolated)
        {
            PlayerPrefs.DeleteAll();
            Application.logMessageReceived += (text, stack, type) => Logs.Add(type + ": " + text);
            return false;
        }
        var context = new FreshLoad();
        try
        {
            var copy = context.LoadFromAssemblyPath(typeof(Play).Assembly.Location);
            copy.GetType(typeof(Play).FullName).GetField(nameof(isolated), BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            var type = copy.GetType(GetType().FullName);
            type.GetMethod(test).Invoke(Activator.CreateInstance(type), null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            context.Unload();
        }
        return true;
    }

    private sealed class FreshLoad : AssemblyLoadContext
    {
        public FreshLoad() : base(true)
        {
        }

        protected override Assembly Load(AssemblyName name)
        {
            return name.Name == "Game" || name.Name == "Stubs"
                ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"))
                : null;
        }
    }

    /// <summary>A new object, inactive until On, as a scene's objects are set up before they wake.</summary>
    protected static GameObject Obj(string name, float x = 0, float y = 0, string tag = null, GameObject parent = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (tag != null) go.tag = tag;
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    protected static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        var component = go.AddComponent<T>();
        set?.Invoke(component);
        return component;
    }

    protected static GameObject On(GameObject go)
    {
        go.SetActive(true);
        return go;
    }

    /// <summary>Private fields set as the scene's serialized values would be.</summary>
    protected static T Set<T>(T component, string field, object value)
    {
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
        return component;
    }

    protected static void Tap(KeyCode key)
    {
        Host.Press(key);
        Host.Frame();
        Host.Release(key);
        Host.Frame();
    }

    /// <summary>A clip of that length put into Resources at the path.</summary>
    protected static AudioClip Clip(string path, float seconds)
    {
        var clip = AudioClip.Create(path.Substring(path.LastIndexOf('/') + 1), (int)(seconds * 1000), 1, 1000, false);
        Host.PutResource(path, clip);
        return clip;
    }

    /// <summary>Voice lines of a second each.</summary>
    protected static void Voices(params string[] names)
    {
        foreach (var name in names) Clip("Audio/Voice/" + name, 1f);
    }

    /// <summary>The voice lines asked for so far whose clips are not in Resources, in order.</summary>
    protected static List<string> Unvoiced()
    {
        return Logs.FindAll(l => l.StartsWith("Warning: Voice-over not found")).ConvertAll(l => l.Substring(l.LastIndexOf('/') + 1));
    }

    /// <summary>Notes each voice line as it starts playing on the voice source (the first AudioSource of R.Audio).</summary>
    protected sealed class Heard : MonoBehaviour
    {
        public readonly List<string> lines = new List<string>();
        private AudioClip _last;

        private void Update()
        {
            var voice = R.Audio.GetComponent<AudioSource>();
            if (voice.isPlaying && voice.clip != _last) lines.Add(voice.clip.name);
            _last = voice.isPlaying ? voice.clip : null;
        }
    }

    protected static Heard Listen()
    {
        return Add<Heard>(On(new GameObject("Heard")));
    }

    /// <summary>The story's room: the player (tagged Player, with PlayerAction) and the main camera that follows it.</summary>
    protected static GameObject StoryRoom(float playerX = 0)
    {
        var player = Obj("Player", playerX, 0, "Player");
        Add<BoxCollider2D>(player);
        Add<Rigidbody2D>(player);
        Add<PlayerAction>(player);
        var camera = Obj("Main Camera", 0, 0, "MainCamera");
        Add<Camera>(camera);
        Add<CameraController>(camera);
        On(camera);
        return On(player);
    }

    /// <summary>A trigger box the player can walk into.</summary>
    protected static T Trigger<T>(float x = 0, float y = 0, Action<T> set = null) where T : Component
    {
        var go = Obj(typeof(T).Name, x, y);
        Add<BoxCollider2D>(go, b => b.isTrigger = true);
        var component = Add(go, set);
        On(go);
        return component;
    }
}
