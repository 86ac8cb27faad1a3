/*
 * Stand-in for the engine's player loop, not the engine itself: Engine.Step runs frames of 0.02 s
 * (Start, FixedUpdate, the physics step, Update, then the frame's Destroys) and Engine.Reset empties
 * the scene. Input takes the host's keys and mouse through Input.SetKey and Input.mousePosition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void Reset(int seed = 0)
        {
            objects.Clear();
            destroyQueue.Clear();
            Input.keys.Clear();
            Input.mousePosition = new Vector3();
            Time.realtimeSinceStartup = 0;
            Random.InitState(seed);
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        static void Frame()
        {
            List<MonoBehaviour> behaviours = objects.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
            // Only Start, FixedUpdate and Update are sent, with FixedUpdate once a frame. Unity
            // also sends Awake, OnEnable and other messages, and runs FixedUpdate as many times a
            // frame as its fixed step needs.
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started && Live(b)))
            {
                b.started = true;
                Send(b, "Start");
            }
            Send(behaviours, "FixedUpdate");
            foreach (Rigidbody body in objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Rigidbody>()).ToList())
            {
                body.Step(Time.fixedDeltaTime);
            }
            Send(behaviours, "Update");
            foreach (Object o in destroyQueue.ToList())
            {
                Remove(o);
            }
            destroyQueue.Clear();
            Time.realtimeSinceStartup += Time.deltaTime;
        }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.isActiveAndEnabled; }

        static void Send(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour b in behaviours.Where(b => b.started && Live(b)))
            {
                Send(b, message);
            }
        }

        // A message is found on the component's own type first, then on its base types.
        static void Send(MonoBehaviour b, string message)
        {
            if (!messages.TryGetValue((b.GetType(), message), out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                }
                messages[(b.GetType(), message)] = m;
            }
            m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        static void Remove(Object o)
        {
            if (o is GameObject go)
            {
                go.transform.Attach(null);
                foreach (GameObject g in go.Hierarchy().ToList())
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                    objects.Remove(g);
                }
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Both steps are always 0.02 s here. In Unity, deltaTime is measured each frame and
        /// realtimeSinceStartup follows the real clock.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow, Space, D, E, F, R, S, W }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
    }

    public static class Random
    {
        static System.Random random = new System.Random(0);

        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        /// <summary>
        /// This never returns max, unlike Unity's float Range, which can.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }
}
