// A plain stand-in for the Unity engine, with only the members the scripts and the player use:
// a scene of objects and resources from a folder. It draws nothing and plays no sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// Copies only GameObjects, keeps the original name and sends no Awake, unlike Unity, which
    /// also clones components, appends "(Clone)" to the name and wakes the copy's scripts.
    /// </summary>
    public static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        return (T)(Object)(original as GameObject).Copy(parent);
    }

    /// <summary>
    /// Detaches and removes the object and its children at once, unlike Unity, which destroys them
    /// only after the current frame's updates.
    /// </summary>
    public static void Destroy(Object obj)
    {
        GameObject gameObject = (GameObject)obj;
        gameObject.transform.SetParent(null);
        foreach (Transform child in gameObject.transform)
        {
            Destroy(child.gameObject);
        }
        GameObject.scene.Remove(gameObject);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform { get { return gameObject.transform; } }

    public T GetComponent<T>() where T : Component
    {
        return gameObject.GetComponent<T>();
    }

    internal Component Copy(GameObject to)
    {
        Component copy = (Component)MemberwiseClone();
        copy.gameObject = to;
        return copy;
    }
}

public class MonoBehaviour : Component
{
}

public class GameObject : Object
{
    // The loaded scene; the player empties it to load another.
    public static readonly List<GameObject> scene = new List<GameObject>();
    private readonly List<Component> components = new List<Component>();

    public Transform transform { get; private set; }
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        scene.Add(this);
    }

    public static GameObject Find(string name)
    {
        return scene.Find(o => o.activeSelf && o.name == name);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T();
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() where T : Component
    {
        return components.OfType<T>().FirstOrDefault();
    }

    public void SetActive(bool value)
    {
        activeSelf = value;
    }

    // Calls it on each script that has it, with the argument as a button set in the editor passes it.
    public void SendMessage(string methodName, object value = null)
    {
        // A name that no component has is skipped silently, unlike Unity's default, which logs an
        // error when nothing receives the message.
        foreach (Component component in components)
        {
            MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                ParameterInfo[] parameters = method.GetParameters();
                method.Invoke(component, parameters.Length == 0 ? null : new[] { Convert.ChangeType(value, parameters[0].ParameterType) });
            }
        }
    }

    internal GameObject Copy(Transform parent)
    {
        GameObject copy = new GameObject(name);
        copy.activeSelf = activeSelf;
        copy.components.AddRange(components.Where(c => !(c is Transform)).Select(c => c.Copy(copy)));
        copy.transform.SetParent(parent);
        foreach (Transform child in transform)
        {
            child.gameObject.Copy(copy.transform);
        }
        return copy;
    }
}

public class Transform : Component, IEnumerable
{
    private readonly List<Transform> children = new List<Transform>();
    private Transform parent;

    public Vector2 localPosition;

    public void SetParent(Transform value)
    {
        parent?.children.Remove(this);
        parent = value;
        value?.children.Add(this);
    }

    /// <summary>
    /// Matches only a direct child's name, unlike Unity, which also accepts a path separated by
    /// slashes.
    /// </summary>
    public Transform Find(string name)
    {
        return children.Find(c => c.gameObject.name == name);
    }

    // A copy, so that children can be destroyed while they are enumerated.
    public IEnumerator GetEnumerator()
    {
        return children.ToArray().GetEnumerator();
    }
}

public struct Vector2
{
    public float x, y;

    public static Vector2 operator -(Vector2 a, Vector2 b)
    {
        return new Vector2 { x = a.x - b.x, y = a.y - b.y };
    }

    public static float Distance(Vector2 a, Vector2 b)
    {
        Vector2 d = a - b;
        return (float)Math.Sqrt(d.x * d.x + d.y * d.y);
    }
}

public class TextAsset : Object
{
    public string text;

    public override string ToString()
    {
        return text;
    }
}

public class AudioClip : Object
{
    public float length;
}

public class Texture : Object
{
}

public static class Resources
{
    // Stands for the project's Resources folder.
    public static string root;

    public static Object Load(string path)
    {
        string folder = Path.Combine(root, Path.GetDirectoryName(path));
        string name = Path.GetFileName(path);
        string file = Directory.Exists(folder) ? Directory.GetFiles(folder, name + ".*").FirstOrDefault() : null;
        switch (Path.GetExtension(file))
        {
            case ".txt":
                // Text and audio assets get no name here, unlike Unity, where a loaded asset is
                // named after its file.
                return new TextAsset { text = File.ReadAllText(file) };
            case ".wav":
                return new AudioClip { length = WavLength(File.ReadAllBytes(file)) };
            case ".png":
            case ".jpg":
                return new Texture { name = name };
        }
        return null;
    }

    private static float WavLength(byte[] wav)
    {
        int byteRate = 0;
        for (int at = 12; at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32(wav, at + 4))
        {
            string chunk = Encoding.ASCII.GetString(wav, at, 4);
            if (chunk == "fmt ")
            {
                byteRate = BitConverter.ToInt32(wav, at + 16);
            }
            else if (chunk == "data")
            {
                return (float)BitConverter.ToInt32(wav, at + 4) / byteRate;
            }
        }
        return 0;
    }
}

public class AudioSource : Component
{
    private readonly Stopwatch clock = new Stopwatch();
    private float offset;

    public AudioClip clip;

    public float time
    {
        get { return Math.Min(offset + (float)clock.Elapsed.TotalSeconds, clip.length); }
        set { offset = value - (float)clock.Elapsed.TotalSeconds; }
    }

    public bool isPlaying { get { return clip != null && clock.IsRunning && time < clip.length; } }

    public void Play()
    {
        offset = 0;
        clock.Restart();
    }

    public void Pause()
    {
        clock.Stop();
    }

    public void UnPause()
    {
        clock.Start();
    }

    public void Stop()
    {
        offset = 0;
        clock.Reset();
    }
}

public class Animator : Component
{
    private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

    public void SetBool(string name, bool value)
    {
        bools[name] = value;
    }

    public bool GetBool(string name)
    {
        return bools.TryGetValue(name, out bool value) && value;
    }
}

public static class Screen
{
    public static int sleepTimeout;
}

public static class SleepTimeout
{
    public const int NeverSleep = -1;
}

public enum RuntimePlatform
{
    Android
}

// Reports Android, the player the back key's code was written for.
public static class Application
{
    public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

    public static event Action quitting;

    public static void Quit()
    {
        quitting?.Invoke();
    }
}

public enum KeyCode
{
    Escape
}

// Holds the input of one frame, as the player sets it.
public static class Input
{
    public static Vector2 mousePosition;
    public static KeyCode? keyDown;
    public static int mouseButtonDown = -1;
    public static int mouseButtonUp = -1;

    public static bool GetKeyDown(KeyCode key)
    {
        return key == keyDown;
    }

    public static bool GetMouseButtonDown(int button)
    {
        return button == mouseButtonDown;
    }

    public static bool GetMouseButtonUp(int button)
    {
        return button == mouseButtonUp;
    }
}
