// Stand-in for Unity's Debug, Application, Screen, Camera, Handheld, GUI and RemoteSettings. Debug,
// OpenURL and Vibrate print a line; RemoteSettings gives a value set for a key, else the default,
// and reaches no server.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        // Each exception printed by the engine, so the host can tell that a run was clean.
        public static readonly List<Exception> exceptions = new List<Exception>();
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e)
        {
            exceptions.Add(e);
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath = ".";
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static string identifier => "com.company.game";
        public static int targetFrameRate = -1;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("Vibrate");
    }

    // Orthographic only: half-height orthographicSize, centred on its transform.
    public class Camera : Behaviour
    {
        internal static readonly List<Camera> all = new List<Camera>();
        public float orthographicSize = 960f;
        public bool orthographic = true;

        public Camera() { all.Add(this); }

        public static Camera main => all.FirstOrDefault(c => !c.destroyed && c.isActiveAndEnabled && c.gameObjectRef.tag == "MainCamera");
        public float aspect => (float)Screen.width / Screen.height;
        float HalfWidth => orthographicSize * aspect;

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x * 2 - 1) * HalfWidth, c.y + (p.y * 2 - 1) * orthographicSize, p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / HalfWidth + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z);
        }
        internal bool Sees(Vector3 p)
        {
            Vector3 c = transform.position;
            return Math.Abs(p.x - c.x) <= HalfWidth && Math.Abs(p.y - c.y) <= orthographicSize;
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        // The labels drawn in this frame's OnGUI, for the host to read.
        public static readonly List<string> labels = new List<string>();
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
        public static void Label(Rect position, string text) => labels.Add(text);
    }

    public static class RemoteSettings
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        // Stands for a value set on the remote settings server.
        public static void Set(string key, object value) { if (value == null) values.Remove(key); else values[key] = value; }
        public static void Clear() => values.Clear();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? Convert.ToInt32(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) ? Convert.ToSingle(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? Convert.ToString(v) : defaultValue;
    }
}
