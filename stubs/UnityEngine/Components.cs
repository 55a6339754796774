// Stand-in for the Unity engine (not Unity): animator, particles, camera and UI components that keep
// the values they are given, and the Android activity that hosts the game (it prints each call).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, object> values = new Dictionary<string, object>();
        internal override Component Clone()
        {
            Animator a = (Animator)base.Clone();
            a.values = new Dictionary<string, object>(values);
            return a;
        }
        public void SetBool(string name, bool value) => values[name] = value;
        public bool GetBool(string name) => values.TryGetValue(name, out object v) && v is bool b && b;
        public void SetTrigger(string name) => values[name] = true;
        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public void Rebind() => values.Clear();
        public void Play(int stateNameHash) { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
    }

    public class Sprite : Object { }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    // The Android activity: a call prints `Android: NAME` and is kept; it sends nothing back.
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> calls = new List<string>();
        public void Call(string methodName)
        {
            Console.WriteLine("Android: " + methodName);
            calls.Add(methodName);
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new() => new T();
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public float fillAmount;
        public Sprite sprite;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}
