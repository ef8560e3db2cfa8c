// A stand-in for Unity's built-in components and services, not Unity itself: only the members that the game's
// scripts and the example host call. Nothing is drawn; the host hands collisions and triggers on with SendMessage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    // The frame loop moves a body that is not kinematic under gravity.
    public class Rigidbody : Component
    {
        private bool _isKinematic;
        public Vector3 velocity;
        public float mass = 1;
        public float angularDrag;
        public Vector3 angularVelocity;

        // A body made kinematic stops.
        public bool isKinematic
        {
            get => _isKinematic;
            set
            {
                _isKinematic = value;
                if (value) velocity = Vector3.zero;
            }
        }

        // ForceMode.Force: the force acts for one fixed step.
        public void AddForce(Vector3 force) => velocity += force / mass * Time.fixedDeltaTime;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class MeshCollider : Collider { }

    public class BoxCollider2D : Component
    {
        public Vector2 size;
    }

    public class Collision
    {
        public Vector3 relativeVelocity { get; set; }
        public Rigidbody rigidbody { get; set; }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        private Material _material;
        public bool enabled = true;
        public Material material => _material ??= new Material();
    }

    // Keeps whether it emits and its start colour; no particles are simulated.
    public class ParticleSystem : Component
    {
        [SerializeField] private bool _emitting;
        [SerializeField] private Color _startColor = Color.white;

        public EmissionModule emission => new EmissionModule(this);
        public MainModule main => new MainModule(this);

        public void Clear() { }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;
            internal EmissionModule(ParticleSystem system) { _system = system; }
            public bool enabled { get => _system._emitting; set => _system._emitting = value; }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;
            internal MainModule(ParticleSystem system) { _system = system; }
            public Color startColor { get => _system._startColor; set => _system._startColor = value; }
        }
    }

    public class Light : Behaviour
    {
        public float intensity;
    }

    public class Animator : Behaviour { }

    // Draws to the whole screen.
    public class Camera : Behaviour
    {
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
    }

    public class RectTransform : Component
    {
        public Rect rect;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; internal set; }
    }

    // Mouse button 0 as the host sets it for one frame.
    public static class Input
    {
        public static bool ButtonDown, ButtonHeld, ButtonUp;
        public static Vector3 mousePosition;

        public static bool GetMouseButtonDown(int button) => button == 0 && ButtonDown;
        public static bool GetMouseButton(int button) => button == 0 && ButtonHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && ButtonUp;

        internal static void Clear() => ButtonDown = ButtonHeld = ButtonUp = false;
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }

    // Kept in a file, a "key<TAB>value" line each: the setting PLAYERPREFS_FILE, else PlayerPrefs.txt in the user's
    // local application data folder, under BallFall.
    public static class PlayerPrefs
    {
        public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BallFall", "PlayerPrefs.txt");

        public static int GetInt(string key) => Read().TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> values = Read();
            values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, values.Select(pair => pair.Key + "\t" + pair.Value));
        }

        private static Dictionary<string, int> Read()
        {
            if (!File.Exists(FilePath)) return new Dictionary<string, int>();
            return File.ReadAllLines(FilePath).Select(line => line.Split('\t')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]));
        }
    }
}
