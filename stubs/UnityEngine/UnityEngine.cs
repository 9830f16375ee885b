// Stand-in for the Unity engine, the game's host: only the members that the scripts in src/ call,
// plain enough to let them run. Engine.cs runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // As in the engine, a missing object reads as false.
        public static implicit operator bool(Object exists) => exists is not null;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Moves only by velocity here; Unity also pulls a body down by gravity by default.
        /// </summary>
        public Vector3 velocity;
    }

    public class Collider : Component
    {
        public bool isTrigger;

        // Every collider here is a box of size 1 centred on its object.
        public Bounds bounds => new Bounds
        {
            min = transform.position - new Vector3(0.5f, 0.5f, 0.5f),
            max = transform.position + new Vector3(0.5f, 0.5f, 0.5f)
        };
    }

    public class BoxCollider : Collider { }

    public class Collision
    {
        public Collider collider;
    }

    public struct Bounds
    {
        public Vector3 min, max;
    }

    public class Material : Object { }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class SpriteRenderer : Component
    {
        public Material material;
    }

    public struct Vector3
    {
        public float x, y, z;
        public static readonly Vector3 zero = new Vector3(0, 0, 0);

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        /// <summary>
        /// Only a zero length gives zero here; Unity also gives zero for lengths below 1e-5.
        /// </summary>
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        /// <summary>
        /// Compares exactly, unlike Unity, whose == counts two vectors as equal when their
        /// difference is very small.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
    }

    public struct Vector2
    {
        public float x, y;
        public static readonly Vector2 zero = new Vector2();

        public static implicit operator Vector2(Vector3 v) => new Vector2 { x = v.x, y = v.y };
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;

        /// <summary>
        /// Keeps the angles as given, so eulerAngles reads them back unchanged; Unity turns them
        /// into a rotation and reads them back between 0 and 360.
        /// </summary>
        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public static class Mathf
    {
        public static float Round(float f) => MathF.Round(f);
        public static float Abs(float f) => MathF.Abs(f);
    }

    public enum KeyCode { Return, R, M, LeftArrow, RightArrow, UpArrow, DownArrow }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.heldKeys.ContainsKey(key);
        public static bool GetKeyDown(KeyCode key) => Engine.heldKeys.TryGetValue(key, out int since) && since == Engine.frameCount;
    }

    public static class Time
    {
        public static float deltaTime, time;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static string active = "", pending;

        // Takes effect at the end of the frame.
        public static void LoadScene(string name) => pending = name;
        public static Scene GetActiveScene() => new Scene { name = active };
    }
}
