// Stand-in for the Unity engine's player loop: builds a scene's objects through the builder handed
// to it, holds keys and runs frames. No gravity, no blocking, no pushing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Creates the objects of the scene of the given name.</summary>
        public static Action<string> sceneBuilder;
        public static readonly List<GameObject> objects = new();
        internal static int frameCount;
        // Each held key with the frame on which it went down.
        internal static readonly Dictionary<KeyCode, int> heldKeys = new();
        static HashSet<(Collider, Collider)> contacts = new();
        const float depth = 1e-4f;

        public static void Hold(KeyCode key) => heldKeys.TryAdd(key, frameCount);
        public static void ReleaseKeys() => heldKeys.Clear();

        public static void Load(string name)
        {
            objects.Clear();
            contacts.Clear();
            SceneManager.pending = null;
            SceneManager.active = name;
            sceneBuilder(name);
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (var script in Scripts(objects))
            {
                if (!script.started)
                {
                    script.started = true;
                    Send(script, "Start");
                }
            }
            foreach (var gameObject in objects)
            {
                var body = gameObject.GetComponent<Rigidbody>();
                if (body) gameObject.transform.position += body.velocity * deltaTime;
            }
            Touch();
            foreach (var script in Scripts(objects)) Send(script, "Update");
            Time.time += deltaTime;
            frameCount++;
            if (SceneManager.pending != null) Load(SceneManager.pending);
        }

        // Sends Enter, Stay and Exit to both objects of each pair of colliders, one of them with a
        // Rigidbody: trigger messages where either is a trigger and they overlap with some depth,
        // collision messages where two solid ones touch or overlap.
        static void Touch()
        {
            var colliders = objects.Select(o => o.GetComponent<Collider>()).Where(c => c != null).ToList();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Bounds p = a.bounds, q = b.bounds;
                    float overlap = Math.Min(Overlap(p.min.x, p.max.x, q.min.x, q.max.x),
                        Math.Min(Overlap(p.min.y, p.max.y, q.min.y, q.max.y), Overlap(p.min.z, p.max.z, q.min.z, q.max.z)));
                    if ((a.GetComponent<Rigidbody>() || b.GetComponent<Rigidbody>())
                        && (a.isTrigger || b.isTrigger ? overlap > depth : overlap >= -depth))
                    {
                        touching.Add((a, b));
                    }
                }
            }
            foreach (var pair in touching) Notify(pair, contacts.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in contacts.Except(touching)) Notify(pair, "Exit");
            contacts = touching;
        }

        static float Overlap(float minA, float maxA, float minB, float maxB) => Math.Min(maxA, maxB) - Math.Max(minA, minB);

        static void Notify((Collider a, Collider b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
            {
                foreach (var script in Scripts(new[] { self.gameObject }))
                    Send(script, message, trigger ? other : new Collision { collider = other });
            }
        }

        static List<MonoBehaviour> Scripts(IEnumerable<GameObject> owners) =>
            owners.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        // The scripts' lifecycle and message methods are private, so they are called by name.
        static void Send(MonoBehaviour script, string method, params object[] arguments) =>
            script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(script, arguments);
    }
}
