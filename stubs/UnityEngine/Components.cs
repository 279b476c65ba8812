// Stand-in of the Unity engine (not Unity's code): the rendering and sound components, UI, events and scenes.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
    }

    public class SpriteRenderer : Component
    {
        public Color color { get; set; } = Color.white;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        // The speaker's stand-in: writes what plays to standard output.
        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("AudioSource.Play " + gameObject.name);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;

        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // As in Unity, the load happens at the start of the next frame.
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
