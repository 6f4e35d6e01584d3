// Stand-in for the Unity engine's player loop and scene (plus Time, Screen, Application and
// Debug), which can't be had here. Unity would load a scene and play frames; here the host
// (example/, tests/) builds the objects in code and calls Engine.PlayFrame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        static readonly List<GameObject> scene = new List<GameObject>();
        static List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static void Register(GameObject go) => scene.Add(go);

        internal static void Added(Component component) {
            if (component is MonoBehaviour behaviour) {
                toAwake.Add(behaviour);
            }
        }

        /// <summary>
        /// One frame: Awake on the behaviours added since the last frame, then their Start, then
        /// Update on each enabled behaviour, then LateUpdate, then the pending Destroys.
        /// </summary>
        public static void PlayFrame(float deltaTime) {
            Time.deltaTime = deltaTime;
            List<MonoBehaviour> added = toAwake;
            toAwake = new List<MonoBehaviour>();
            added.ForEach(b => Send(b, "Awake"));
            foreach (MonoBehaviour b in added) {
                b.started = true;
                Send(b, "Start");
            }
            List<MonoBehaviour> running = new List<MonoBehaviour>();
            foreach (GameObject go in scene) {
                foreach (Component c in go.components) {
                    if (c is MonoBehaviour b && b.started) {
                        running.Add(b);
                    }
                }
            }
            running.ForEach(b => Send(b, "Update"));
            running.ForEach(b => Send(b, "LateUpdate"));
            toDestroy.ForEach(DestroyNow);
            toDestroy.Clear();
        }

        /// <summary>
        /// Destroys the whole scene at once and sets the screen back to its default size.
        /// </summary>
        public static void Reset() {
            foreach (GameObject go in scene.ToArray()) {
                DestroyNow(go);
            }
            toAwake.Clear();
            toDestroy.Clear();
            Screen.width = 1920;
            Screen.height = 1080;
        }

        static void Send(MonoBehaviour behaviour, string message) {
            if (!behaviour || !behaviour.enabled) {
                return;
            }
            (Type, string) key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method)) {
                method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                messages[key] = method;
            }
            method?.Invoke(behaviour, null);
        }

        internal static void DestroyLater(Object obj) => toDestroy.Add(obj);

        static void DestroyNow(Object obj) {
            if (obj is Component component) {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            GameObject go = (GameObject)obj;
            foreach (Transform child in go.transform) {
                DestroyNow(child.gameObject);
            }
            go.transform.SetParent(null, false);
            go.components.ForEach(c => c.destroyed = true);
            go.destroyed = true;
            scene.Remove(go);
        }

        internal static T Find<T>() where T : Object {
            foreach (GameObject go in scene) {
                foreach (Component c in go.components) {
                    if (c is T found && c) {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Clones a GameObject with its children and components. Fields of the cloned components
        /// that point into the original's hierarchy are pointed at the matching clones; other
        /// references stay. The clone's name gets "(Clone)".
        /// </summary>
        internal static GameObject Clone(GameObject original) {
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
            List<Component> copies = new List<Component>();
            GameObject root = CloneTree(original, clones, copies);
            root.name = original.name + "(Clone)";
            root.transform.localPosition = original.transform.position;
            root.transform.localRotation = original.transform.rotation;
            foreach (Component copy in copies) {
                for (Type t = copy.GetType(); t != typeof(Component); t = t.BaseType) {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (f.GetValue(copy) is Object o && clones.TryGetValue(o, out Object clone)) {
                            f.SetValue(copy, clone);
                        }
                    }
                }
            }
            return root;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> clones, List<Component> copies) {
            GameObject go = new GameObject(original.name);
            clones[original] = go;
            clones[original.transform] = go.transform;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components) {
                if (c is Transform) {
                    continue;
                }
                Component copy = (Component)c.ShallowCopy();
                if (copy is MonoBehaviour b) {
                    b.started = false;
                }
                clones[c] = copy;
                copies.Add(copy);
                go.Attach(copy);
            }
            foreach (Transform child in original.transform) {
                CloneTree(child.gameObject, clones, copies).transform.SetParent(go.transform, false);
            }
            return go;
        }
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// The host sets the size; landscape by default.
    /// </summary>
    public static class Screen {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
