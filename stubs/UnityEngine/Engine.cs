// Stand-in for the Unity engine's player loop: scenes, assets, Awake/Start/Update, coroutines and Instantiate.
// The part the example uses in Unity's place: AddScene, AddAsset, BuildAssets, LoadScene, Frame, Reset, starting, Logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject> ();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>> ();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object> ();
        static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>> ();
        internal static bool building_assets;
        static bool loading;
        static int next_level = -1;
        internal static int level = -1;
        public static bool quit;

        public static string LevelName (int index) { return index < 0 ? string.Empty : scenes [index].Key; }
        internal static int LevelIndex (string name) { return scenes.FindIndex (s => s.Key == name); }

        public static void AddScene (string name, Action build) { scenes.Add (new KeyValuePair<string, Action> (name, build)); }
        public static void AddAsset (string path, Object asset) { assets [path] = asset; }
        internal static Object Asset (string path) { Object asset; return assets.TryGetValue (path, out asset) ? asset : null; }

        // What is made inside build is an asset: outside the scene, it never runs.
        public static void BuildAssets (Action build)
        {
            building_assets = true;
            try { build (); } finally { building_assets = false; }
        }

        internal static void RequestLoad (int index)
        {
            Console.WriteLine ("scene: loading " + LevelName (index));
            next_level = index;
        }

        // Destroys the scene's objects but those kept on load, builds the scene, then wakes it.
        public static void LoadScene (string name)
        {
            int index = LevelIndex (name);
            foreach (GameObject go in Roots ().Where (go => !go.keep_on_load))
                Destroy (go);
            level = index;
            loading = true;
            try { scenes [index].Value (); } finally { loading = false; }
            foreach (GameObject go in Roots ())
                AwakeTree (go);
        }

        // Forgets the scene, kept objects included; the assets and scenes stay.
        public static void Reset ()
        {
            foreach (GameObject go in Roots ())
                Destroy (go);
            coroutines.Clear ();
            next_level = level = -1;
            quit = false;
            Application.targetFrameRate = -1;
        }

        // One frame: Start, FixedUpdate, Update, the coroutines, LateUpdate, then a requested scene load.
        public static void Frame ()
        {
            List<Component> live = Live ().SelectMany (go => go.components).ToList ();
            foreach (Component c in live)
                if (Unstarted (c)) {
                    c.started = true;
                    Call (c, "Start");
                }
            // FixedUpdate runs exactly once per frame, before Update, unlike Unity, where a fixed
            // timestep runs it zero or more times per frame.
            foreach (string method in new [] { "FixedUpdate", "Update" })
                foreach (Component c in live)
                    if (Runs (c, true))
                        Call (c, method);
            // Each coroutine resumes once per frame whatever it yielded, unlike Unity, where a
            // WaitForSeconds or a pending request holds it until done.
            foreach (KeyValuePair<MonoBehaviour, IEnumerator> co in coroutines.ToList ()) {
                bool more = false;
                if (co.Key && co.Key.gameObject.activeInHierarchy)
                    Logged (() => more = co.Value.MoveNext ());
                if (!more)
                    coroutines.Remove (co);
            }
            foreach (Component c in live)
                if (Runs (c, true))
                    Call (c, "LateUpdate");
            if (next_level >= 0) {
                int index = next_level;
                next_level = -1;
                LoadScene (LevelName (index));
            }
        }

        static bool Runs (Component c, bool started)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            return mb && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy && (mb.started || !started);
        }

        static bool Unstarted (Component c) { return Runs (c, false) && !c.started; }

        // Whether a live script has woken and not started yet, as a loaded scene's and what its Start instantiates.
        public static bool starting { get { return Live ().SelectMany (go => go.components).Any (Unstarted); } }

        static List<GameObject> Roots () { return scene.Where (go => go.transform.parent == null).ToList (); }

        internal static IEnumerable<GameObject> Live () { return scene.Where (go => go.activeInHierarchy).ToList (); }

        internal static IEnumerable<GameObject> Tree (GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList ())
                foreach (GameObject go in Tree (child.gameObject))
                    yield return go;
        }

        // Calls the named parameterless method, private or public, as Unity does for messages.
        internal static void Call (Component c, string method)
        {
            for (Type t = c.GetType (); t != null && t != typeof (MonoBehaviour); t = t.BaseType) {
                MethodInfo m = t.GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) {
                    if (!c.destroyed)
                        Logged (() => m.Invoke (c, null));
                    return;
                }
            }
        }

        // Awake for the components of an active scene object that have not woken yet.
        internal static void AwakeTree (GameObject root)
        {
            if (loading || root.is_asset)
                return;
            foreach (GameObject go in Tree (root).ToList ())
                foreach (Component c in go.components.ToList ())
                    if (!c.awoken && !c.destroyed && go.activeInHierarchy) {
                        c.awoken = true;
                        Call (c, "Awake");
                    }
        }

        // As in Unity, a script's exception is logged and the frame goes on.
        public static void Logged (Action call)
        {
            try {
                call ();
            } catch (Exception e) {
                Exception cause = e is TargetInvocationException ? e.InnerException : e;
                Console.WriteLine ("error: " + cause.GetType ().Name + ": " + cause.Message + "\n" + cause.StackTrace);
            }
        }

        internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext ())
                coroutines.Add (new KeyValuePair<MonoBehaviour, IEnumerator> (owner, routine));
            return new Coroutine ();
        }

        /// <summary>
        /// Objects go at once, unlike Unity's Object.Destroy, which removes them at the end of the
        /// current frame.
        /// </summary>
        internal static void Destroy (Object obj)
        {
            GameObject target = obj as GameObject;
            if (target == null) {
                Component c = (Component)obj;
                c.destroyed = true;
                c.gameObject.components.Remove (c);
                return;
            }
            foreach (GameObject go in Tree (target).ToList ()) {
                go.destroyed = true;
                go.components.ForEach (c => c.destroyed = true);
                scene.Remove (go);
            }
            target.transform.SetParent (null, false);
        }

        // Instantiate: an independent scene copy, children included; references into the original point into the copy.
        internal static Object Copy (Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
            GameObject copy = CloneTree (source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            // Only public fields are copied to the clone, unlike Unity, which also copies private
            // fields marked [SerializeField].
            foreach (KeyValuePair<Object, Object> pair in map.Where (p => p.Key is Component && !(p.Key is Transform)).ToList ())
                foreach (FieldInfo field in pair.Key.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance))
                    if (Serialized (field.FieldType))
                        field.SetValue (pair.Value, Remap (field.GetValue (pair.Key), map));
            AwakeTree (copy);
            return map [original];
        }

        static GameObject CloneTree (GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject (source.name);
            copy.tag = source.tag;
            copy.active_self = source.active_self;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            map [source] = copy;
            map [source.transform] = copy.transform;
            foreach (Component c in source.components.Where (c => !(c is Transform)))
                map [c] = copy.AddInternal (c.GetType ());
            foreach (Transform child in source.transform.children) {
                GameObject child_copy = CloneTree (child.gameObject, map);
                child_copy.transform.SetParent (copy.transform, false);
            }
            return copy;
        }

        // What Unity's serializer copies: plain values, structs, strings, objects, arrays and lists.
        static bool Serialized (Type t)
        {
            return t.IsValueType || t == typeof (string) || typeof (Object).IsAssignableFrom (t) || t.IsArray
                || (t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>));
        }

        static object Remap (object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            if (!ReferenceEquals (obj, null))
                return map.ContainsKey (obj) ? map [obj] : obj;
            Array array = value as Array;
            if (array != null) {
                Array copy = (Array)array.Clone ();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue (Remap (copy.GetValue (i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null) {
                IList copy = (IList)Activator.CreateInstance (value.GetType ());
                foreach (object item in list)
                    copy.Add (Remap (item, map));
                return copy;
            }
            return value;
        }
    }
}
