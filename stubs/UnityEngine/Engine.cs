// Stand-in for Unity's engine (UnityEngine): the runtime behind the object model — the scene
// registry, the script life cycle (Awake, OnEnable, Start, Update, ... found by reflection), coroutines
// and their yield instructions, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal int yieldFrame;
        internal double waitLeft = -1;          // seconds of scaled time still to wait (WaitForSeconds)
        internal Coroutine waitFor, waiter;     // a coroutine this one waits for / the one waiting for this
        internal Coroutine child;               // the nested IEnumerator it runs (stopped with it)
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<string> errors = new List<string>();

        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Drops every object, behaviour and coroutine without calling anything on them.</summary>
        internal static void Clear()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            foreach (var c in routines) c.done = true;
            objects.Clear(); behaviours.Clear(); routines.Clear(); errors.Clear();
        }

        static bool InScene(GameObject go) => !go.transform.root.gameObject.asset;
        internal static bool IsLive(GameObject go) => (object)go != null && !go.destroyed && go.activeInHierarchy && InScene(go);
        static bool IsLive(MonoBehaviour mb) => !mb.destroyed && IsLive(mb.go);

        internal static List<Object> LiveComponents(Type type)
        {
            var list = new List<Object>();
            foreach (var go in objects)
                if (IsLive(go))
                    foreach (var c in go.components) if (type.IsInstanceOfType(c)) list.Add(c);
            return list;
        }

        internal static void LogException(Exception e)
        {
            errors.Add(e.ToString());
            Console.Error.WriteLine("[exception] " + e);
        }

        // ---- messages ----

        /// <summary>The most derived method of that name and parameter count, any access level, declared below MonoBehaviour.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(Declared))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount) { found = m; break; }
            return methods[key] = found;
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); return null; }
        }

        internal static void Message(MonoBehaviour mb, string name, params object[] args)
        {
            var m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null) return;
            var result = Call(mb, m, args.Length == 0 ? null : args);
            if (result is IEnumerator e && !mb.destroyed) StartCoroutine(mb, e, null);
        }

        // ---- life cycle ----

        /// <summary>Brings a behaviour in line with its object: Awake and OnEnable when live, OnDisable and no coroutines when not.</summary>
        static void Sync(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (IsLive(mb.go))
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Message(mb, "Awake");
                    if (!IsLive(mb)) return;
                }
                if (mb.enabledField) SendEnabled(mb, true);
            }
            else
            {
                SendEnabled(mb, false);
                StopCoroutines(mb, c => true);
            }
        }

        /// <summary>OnEnable / OnDisable, each only once per change.</summary>
        static void SendEnabled(MonoBehaviour mb, bool on)
        {
            if (mb.enabledSent == on) return;
            mb.enabledSent = on;
            Message(mb, on ? "OnEnable" : "OnDisable");
        }

        /// <summary>Called after anything that may change whether the object and its children are live.</summary>
        internal static void Refresh(GameObject go)
        {
            if ((object)go == null || go.destroyed) return;
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) Sync(mb);
                if (go.destroyed) return;
            }
            var t = go.transform;
            foreach (var child in t.children.ToArray())
                if (ReferenceEquals(child.parentT, t)) Refresh(child.gameObject);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.awoken && IsLive(mb)) SendEnabled(mb, mb.enabledField);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.destroyed) throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            if (type == typeof(Transform)) return go.transform;
            if (type == typeof(RectTransform))
            {
                if (go.transform is RectTransform rt) return rt;
                var old = go.transform;
                var t = new RectTransform { go = go };
                t.TakeOver(old);
                old.destroyed = true;
                go.components[0] = t;
                return t;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(req.requiredType) == null) AddComponent(go, req.requiredType);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                Sync(mb);
            }
            return c;
        }

        internal static void Destroy(Object obj)
        {
            // Destruction happens at once here. Unity defers Destroy until after the current
            // frame's update loop, so there the object stays usable until then.
            if ((object)obj == null || obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyObject(go);
                    var t = go.transform;
                    t.parentT?.children.Remove(t);
                    t.parentT = null;
                    break;
                case Transform _:
                    Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb) Dispose(mb);
                    c.go.components.Remove(c);
                    c.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void Dispose(MonoBehaviour mb)
        {
            SendEnabled(mb, false);
            if (mb.awoken) Message(mb, "OnDestroy");
            StopCoroutines(mb, c => true);
            behaviours.Remove(mb);
        }

        static void DestroyObject(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) { Dispose(mb); mb.destroyed = true; }
            foreach (var child in go.transform.children.ToArray()) DestroyObject(child.gameObject);
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            objects.Remove(go);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: the routine is null"); return null; }
            if (!IsLive(owner))
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            routines.Add(c);
            Advance(c);
            return c;
        }

        /// <summary>Runs the coroutine up to its next yield and notes what it waits for.</summary>
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { LogException(e); more = false; }
                if (c.done) return;
                if (!more) { Finish(c); return; }
                object y = c.routine.Current;
                c.yieldFrame = Time.frameCount;
                c.waitFor = c.child = null;
                c.waitLeft = -1;
                if (y is WaitForSeconds w) c.waitLeft = w.seconds;
                else if (y is IEnumerator nested)
                {
                    var child = StartCoroutine(c.owner, nested, null);
                    if (child == null || child.done) continue;
                    c.waitFor = c.child = child;
                    child.waiter = c;
                }
                else if (y is Coroutine other)
                {
                    if (other.done) continue;
                    c.waitFor = other;
                    other.waiter = c;
                }
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            routines.Remove(c);
            var w = c.waiter;
            if (w != null && !w.done && ReferenceEquals(w.waitFor, c) && IsLive(w.owner))
            {
                w.waitFor = null;
                Advance(w);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (var c in routines.ToArray())
                if (!c.done && ReferenceEquals(c.owner, owner) && which(c)) Stop(c);
        }

        static void Stop(Coroutine c)
        {
            c.done = true;
            routines.Remove(c);
            if (c.child != null && !c.child.done) Stop(c.child);
        }

        /// <summary>The coroutine step of a frame: null yields after one frame, WaitForSeconds in scaled time, nested ones when done.</summary>
        internal static void ResumeCoroutines()
        {
            foreach (var c in routines.ToArray())
            {
                if (c.done || !IsLive(c.owner)) continue;
                if (c.waitFor != null)
                {
                    if (c.waitFor.done) { c.waitFor = null; Advance(c); }
                    continue;
                }
                if (Time.frameCount <= c.yieldFrame) continue;
                if (c.waitLeft >= 0)
                {
                    c.waitLeft -= Time.deltaTime;
                    if (c.waitLeft > 1e-5) continue;
                }
                Advance(c);
            }
        }

        // ---- frame passes ----

        internal static void StartPass()
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.started && mb.enabledField && mb.awoken && IsLive(mb)) { mb.started = true; Message(mb, "Start"); }
        }

        static readonly string[] frameNames = { "Update", "LateUpdate", "OnGUI" };

        /// <summary>Update (0), LateUpdate (1) or OnGUI (2) to every started, enabled, live behaviour that has it.</summary>
        internal static void UpdatePass(MonoBehaviour[] all, int which)
        {
            foreach (var mb in all)
            {
                if (!mb.started || !mb.enabledField) continue;
                if (mb.hooks == null)
                {
                    var type = mb.GetType();
                    mb.hooks = Array.ConvertAll(frameNames, n => FindMethod(type, n, 0) != null);
                }
                if (mb.hooks[which] && IsLive(mb)) Message(mb, frameNames[which]);
            }
        }

        internal static void SendAll(string name, params object[] args)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.awoken && IsLive(mb)) Message(mb, name, args);
        }

        // ---- Instantiate ----

        static bool IsStandIn(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        internal static Object Instantiate(Object original)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                // Objects that are neither GameObjects nor components get a shallow member-wise
                // copy here, so any array or object they reference is shared with the original,
                // unlike Unity's Instantiate, which copies the object's data.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.objName = original.objName + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var clone = CloneTree(src, null, map, pairs);
            clone.objName = src.objName + "(Clone)";
            clone.transform.localPosition = src.transform.position;
            clone.transform.localRotation = src.transform.rotation;
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            Refresh(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            Transform st = src.transform;
            Transform t;
            if (st is RectTransform srt) t = new RectTransform { sizeDelta = srt.sizeDelta };
            else t = new Transform();
            var go = new GameObject(src.objName, t) { activeSelfField = src.activeSelfField };
            t.CopyLocal(st);
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            map[src] = go;
            map[st] = t;
            for (int i = 1; i < src.components.Count; i++)
            {
                var from = src.components[i];
                var to = (Component)Activator.CreateInstance(from.GetType(), true);
                to.go = go;
                go.components.Add(to);
                if (to is MonoBehaviour mb) behaviours.Add(mb);
                map[from] = to;
                pairs.Add((from, to));
            }
            foreach (var child in st.children) CloneTree(child.gameObject, t, map, pairs);
            return go;
        }

        /// <summary>The game's scripts: public fields of serializable types; the stand-in's own components: all fields.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool standIn = IsStandIn(t);
                foreach (var f in t.GetFields(Declared))
                {
                    // For the game's own scripts, only public, non-readonly fields are copied.
                    // Unlike Unity, private fields marked SerializeField are skipped and public
                    // fields marked NonSerialized are still copied.
                    if (!standIn && (f.IsInitOnly || !f.IsPublic || !Serialized(f.FieldType)))
                        continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                }
            }
            if (from is Behaviour b) ((Behaviour)to).enabledField = b.enabledField;
        }

        static bool Serialized(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return Serialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
            // The game's own classes and structs, which Unity serializes when they are marked
            // Serializable, give false here. Fields of those types keep whatever the clone's
            // constructor set.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsStandIn(t);
        }

        /// <summary>Objects inside the cloned hierarchy map to their clones; arrays, lists and the stand-in's data classes
        /// (AnimationCurve, ...) are copied.</summary>
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Delegate _: return v;
                case YieldInstruction _: return null;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                    return arr;
            }
            Type t = v.GetType();
            if (t.IsValueType || depth > 8) return v;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) list.Add(CopyValue(e, map, depth + 1));
                return list;
            }
            if (!IsStandIn(t)) return v;
            object copy = RuntimeHelpers.GetUninitializedObject(t);
            for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (var f in bt.GetFields(Declared)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
            return copy;
        }
    }
}
