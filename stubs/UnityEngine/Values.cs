// Stand-in of the Unity engine (not Unity's code): values, time, input, the application and the log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) => (this.x, this.y) = (x, y);

        public static Vector2 zero => new Vector2(0, 0);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public Vector3(float x, float y) : this(x, y, 0) { }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

        public static Color white => new Color(1, 1, 1, 1);
        public static Color clear => new Color(0, 0, 0, 0);
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct RaycastHit2D { }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3 }

    public enum KeyCode { UpArrow, LeftArrow, RightArrow, Mouse0 }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>
        /// NextDouble stays below 1, so the maximum itself never comes back, unlike Unity's float
        /// Range, which can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
    }

    // A fixed step a frame: one over the target frame rate, 1/60 while it is unset.
    public static class Time
    {
        /// <summary>
        /// This is a fixed step whatever the real time, unlike Unity, where deltaTime is the
        /// measured length of the last frame.
        /// </summary>
        public static float deltaTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    // Input as the host sets it: keys held and released between frames, and the tilt.
    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> heldSince = new Dictionary<KeyCode, int>();

        public static Vector3 acceleration { get; set; }

        public static Touch[] touches = new Touch[0];

        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index) => touches[index];

        public static bool GetKey(KeyCode key) => heldSince.ContainsKey(key);

        public static bool GetKeyDown(KeyCode key) => heldSince.TryGetValue(key, out int frame) && frame == Time.frameCount;

        // For the host: held from the next frame on, until released.
        public static void Hold(KeyCode key) => heldSince[key] = Time.frameCount + 1;

        public static void Release(KeyCode key) => heldSince.Remove(key);
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        public static event Action quitting;

        /// <summary>
        /// This raises quitting at once and keeps running, unlike Unity, where Quit ends the
        /// player.
        /// </summary>
        public static void Quit() => quitting?.Invoke();

        // The browser's stand-in: writes the address to standard output.
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }
}
