// Stand-in for the Unity engine, with a stepped clock and a silent AudioSource.
using System.Collections;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    /// <summary>
    /// Unlike Unity, which destroys at the end of the frame, this only sends OnDestroy at once.
    /// </summary>
    public static void Destroy(Object obj) => obj.SendMessage("OnDestroy");

    public void SendMessage(string methodName) => GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
}

public class GameObject : Object
{
    private readonly List<Component> components = [];

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        component.SendMessage("Awake");
        // Unity runs Start before the first Update, not inside AddComponent as here.
        component.SendMessage("Start");
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject;
}

public class MonoBehaviour : Component
{
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        Coroutine coroutine = new Coroutine(routine);
        Coroutine.running.Add(coroutine);
        coroutine.Step();
        return coroutine;
    }

    public void StopCoroutine(Coroutine routine) => Coroutine.running.Remove(routine);
}

public class Coroutine(IEnumerator routine)
{
    internal static readonly List<Coroutine> running = [];

    internal void Step()
    {
        bool waiting = routine.Current is WaitForSecondsRealtime wait && wait.until > Time.realtimeSinceStartup;
        if (!waiting && !routine.MoveNext()) running.Remove(this);
    }

    public static void RunFrame(float seconds)
    {
        Time.realtimeSinceStartup += seconds;
        foreach (Coroutine coroutine in running.ToArray()) coroutine.Step();
    }
}

public static class Time
{
    public static float realtimeSinceStartup;
}

public class WaitForSecondsRealtime(float seconds)
{
    internal readonly float until = Time.realtimeSinceStartup + seconds;
}

public static class Mathf
{
    public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
}

public enum AudioType { WAV }

public class AudioClip : Object;

public class AudioSource : Component
{
    public float spatialBlend, volume;
    public bool playOnAwake, loop, isPlaying;
    public AudioClip clip;

    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}
