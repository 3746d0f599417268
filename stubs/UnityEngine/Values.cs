// Stands in for the Unity engine, which cannot run here: its value types and small utilities.
using System.Globalization;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);

        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a);
    }

    public record struct Rect(float x, float y, float width, float height);

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        static readonly System.Random generator = new();

        /// <summary>
        /// Never returns the maximum here, since NextDouble stays below 1, whereas Unity's float
        /// Range can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);

        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
    }

    // The player's log.
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public static class Time
    {
        public static float timeScale = 1;

        public static float deltaTime => PlayerLoop.frameTime * timeScale;

        // Scaled time since the player started, for WaitForSeconds.
        internal static float time;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public enum KeyCode { None, Escape }

    // The player sets the pointer, button and key from its typed commands; a press lasts one frame.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld, mousePressed;
        public static KeyCode keyPressed;

        /// <summary>
        /// Only button 0 is ever down here; Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mousePressed;

        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;

        public static bool GetKeyDown(KeyCode key) => key == keyPressed;
    }

    public static class Application
    {
        public static bool hasQuit { get; internal set; }

        public static void Quit() => hasQuit = true;
    }
}
