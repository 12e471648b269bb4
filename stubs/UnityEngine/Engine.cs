// Stand-in of the Unity engine for this project (not the engine): the object registry, messages,
// copying of objects, destroying, activation, the frame loop and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<string> Logs = new List<string>();
        internal static readonly List<string> Sounds = new List<string>();
        internal static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
        internal static readonly List<string> BuildScenes = new List<string>();
        internal static Scene ActiveScene;
        internal static string PendingScene;
        internal static bool QuitRequested;
        internal static bool Echo = true;
        internal static bool Loading;
        private static readonly List<(Object target, float at)> destroyQueue = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Register(GameObject go) => Objects.Add(go);

        internal static List<GameObject> SceneObjects() => Objects.Where(o => !o.destroyed && o.InScene).ToList();

        internal static void Log(string level, object message)
        {
            string line = level == "Log" ? message?.ToString() : level + ": " + message;
            Logs.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        // ---- messages ----

        private static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            return methods[(type, name)] = found;
        }

        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Only Start is run as a coroutine here; Unity also runs collision and trigger
                // messages that return IEnumerator as coroutines.
                if (result is IEnumerator routine && name == "Start") mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Log("Error", e.InnerException);
            }
        }

        internal static void SendMessage(GameObject go, string name, object arg)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.destroyed) Call(mb, name, arg);
            }
        }

        // ---- lifecycle ----

        private static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.EnabledField && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ComponentAdded(Component c)
        {
            if (Loading || !c.gameObject.InScene || !c.gameObject.activeInHierarchy) return;
            if (c is MonoBehaviour mb) Awaken(mb);
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (Loading || !(b is MonoBehaviour mb) || !b.gameObject.InScene || !b.gameObject.activeInHierarchy) return;
            if (!mb.awoken) Awaken(mb);
            else Call(mb, enabled ? "OnEnable" : "OnDisable");
        }

        private static void Walk(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.active) Walk(child.gameObject, into);
            }
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (Loading || !go.InScene) return;
            var affected = new List<GameObject>();
            Walk(go, affected);
            foreach (GameObject o in affected)
            {
                foreach (MonoBehaviour mb in o.components.OfType<MonoBehaviour>().ToList())
                {
                    if (nowActive)
                    {
                        Awaken(mb);
                    }
                    else
                    {
                        if (mb.awoken && mb.EnabledField) Call(mb, "OnDisable");
                        mb.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void QueueDestroy(Object target, float delay)
        {
            if (target != null) destroyQueue.Add((target, Time.time + delay));
        }

        private static void DestroyNow(Object target)
        {
            if (target == null) return;
            if (target is GameObject go)
            {
                var all = new List<GameObject>();
                Collect(go, all);
                foreach (GameObject o in all)
                {
                    foreach (Component c in o.components.ToList()) RemoveComponent(c, o.activeInHierarchy);
                }
                go.transform.parentTransform?.children.Remove(go.transform);
                foreach (GameObject o in all)
                {
                    o.destroyed = true;
                    Objects.Remove(o);
                }
            }
            else if (target is Component c && !(c is Transform))
            {
                RemoveComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else
            {
                // A Transform ends up here and is only marked destroyed; Unity refuses to destroy
                // a Transform and logs an error.
                target.destroyed = true;
            }
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, into);
        }

        private static void RemoveComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb && mb.gameObject.InScene && mb.awoken)
            {
                if (active && mb.EnabledField) Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
                mb.StopAllCoroutines();
            }
            c.destroyed = true;
        }

        // ---- copying ----

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from) CopyFields(from, pair.Value, from.GetType(), map);
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            if (parent == null || position != null)
            {
                copy.transform.position = position ?? source.transform.position;
                copy.transform.rotation = rotation ?? source.transform.rotation;
            }
            if (copy.activeInHierarchy) ActivationChanged(copy, true);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPos = source.transform.localPos;
            copy.transform.localRot = source.transform.localRot;
            copy.transform.localScl = source.transform.localScl;
            foreach (Component c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        private static bool IsEngineType(Type t) => t.Assembly == typeof(Engine).Assembly;

        private static bool Serialized(FieldInfo f, bool engineOwned)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (!engineOwned && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) return false;
            Type t = f.FieldType;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return true;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engineOwned = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Serialized(f, engineOwned)) f.SetValue(to, CloneValue(f.GetValue(from), map));
                }
            }
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CloneValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CloneValue(item, map));
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || (type.IsValueType && IsEngineType(type))) return value;
            object copy = type.IsValueType ? value : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, copy, type, map);
            return copy;
        }

        // ---- frames ----

        private static List<MonoBehaviour> Live(bool started) =>
            SceneObjects().Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(mb => mb.awoken && mb.EnabledField && mb.started == started).ToList();

        private static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.EnabledField && mb.gameObject.activeInHierarchy;

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in Live(false))
            {
                if (!Runs(mb) || mb.started) continue;
                mb.started = true;
                Call(mb, "Start");
            }
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Live(true)) if (Runs(mb)) Call(mb, message);
        }

        internal static void Frame(float frameTime)
        {
            Time.frames++;
            Time.delta = frameTime * Time.timeScale;
            Time.now += Time.delta;
            RunStarts();
            float frameNow = Time.now, frameDelta = Time.delta;
            // There is no cap on fixed steps or on deltaTime per frame, unlike Unity's maximum
            // allowed timestep.
            while (Time.fixedNow + Time.fixedDeltaTime <= frameNow + 1e-5f)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                Time.now = Time.fixedNow;
                Time.delta = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                PhysicsWorld.Step(Time.fixedDeltaTime);
            }
            Time.now = frameNow;
            Time.delta = frameDelta;
            RunStarts();
            Broadcast("Update");
            foreach (MonoBehaviour mb in SceneObjects().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
            {
                foreach (Coroutine co in mb.coroutines.ToList()) if (co.Ready) co.Step();
            }
            Broadcast("LateUpdate");
            List<(Object target, float at)> due;
            while ((due = destroyQueue.Where(e => e.at <= Time.now + 1e-5f).ToList()).Count > 0)
            {
                foreach (var entry in due)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.target);
                }
            }
            if (PendingScene != null) LoadScene(PendingScene);
            Input.EndFrame();
        }

        internal static void LoadScene(string sceneName)
        {
            PendingScene = null;
            foreach (GameObject go in SceneObjects().Where(o => o.transform.parent == null && !o.keepOnLoad)) DestroyNow(go);
            int index = BuildScenes.FindIndex(p => System.IO.Path.GetFileNameWithoutExtension(p) == sceneName);
            ActiveScene = new Scene { name = sceneName, buildIndex = index };
            // An unknown name throws here, after the old scene is already gone; Unity logs an
            // error and loads nothing.
            if (!SceneBuilders.TryGetValue(sceneName, out Action build)) throw new ArgumentException("No scene named " + sceneName);
            Build(build);
        }

        // Runs a builder as a scene load does: its objects get Awake and OnEnable once all exist.
        internal static void Build(Action build)
        {
            Loading = true;
            try { build(); }
            finally { Loading = false; }
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!mb.awoken && !mb.destroyed && go.activeInHierarchy) Awaken(mb);
                }
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in Objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(go);
            Objects.Clear();
            destroyQueue.Clear();
            Logs.Clear();
            Sounds.Clear();
            Resources.Clear();
            PendingScene = null;
            QuitRequested = false;
            Time.now = Time.fixedNow = Time.delta = 0f;
            Time.timeScale = 1f;
            Input.Reset();
            InputSystem.Gamepad.RemoveAll();
            PhysicsWorld.Reset();
        }
    }
}
