// Stand-in for the Unity engine (a host, not rebuilt): the player loop. The host registers scenes, sets the
// input and steps frames: Start, 2D contacts, Update, coroutines, LateUpdate, then destroys and scene loads.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool building;
        private static readonly List<Object> doomed = new List<Object>();
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static int pendingScene = -1;

        /// <summary>Build index of the scene that is loaded.</summary>
        public static int scene { get; private set; } = -1;

        /// <summary>Set by Application.Quit: the player has ended.</summary>
        public static bool quit { get; internal set; }

        /// <summary>Exceptions thrown by the scripts; the player logs them and goes on, as Unity does.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        public static void RegisterScene(int buildIndex, Action build) { scenes[buildIndex] = build; }

        /// <summary>Loads a scene at once: every root object not kept by DontDestroyOnLoad goes, then the scene is built and woken.</summary>
        public static void LoadScene(int buildIndex)
        {
            pendingScene = -1;
            foreach (GameObject root in roots.ToArray())
                if (!root.persistent) DestroyNow(root);
            scene = buildIndex;
            building = true;
            try { scenes[buildIndex](); }
            finally { building = false; }
            foreach (GameObject root in roots.ToArray())
                if (root.activeInHierarchy) Wake(root, true);
            FlushDestroyed();
        }

        /// <summary>Ends every object, kept ones too, and sets time and input back, for a new start.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray()) DestroyNow(root);
            doomed.Clear();
            touching.Clear();
            exceptions.Clear();
            pendingScene = -1;
            scene = -1;
            quit = false;
            Time.Reset();
            Input.Reset();
        }

        /// <summary>Runs frames of 1/60 s for this many seconds of real time.</summary>
        public static void Run(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds * 60); i > 0 && !quit; i--) Step();
        }

        /// <summary>Runs one frame.</summary>
        public static void Step(float seconds = 1f / 60f)
        {
            Time.Advance(seconds);
            Input.NextFrame();
            // No FixedUpdate is ever sent, and contacts are checked once per frame here, while
            // Unity steps physics and FixedUpdate on a fixed timestep of their own.
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour script in Scripts())
                    if (script.awoken && !script.started && script.isActiveAndEnabled)
                    {
                        script.started = any = true;
                        script.Send("Start");
                    }
                if (!any) break;
            }
            Contacts();
            foreach (MonoBehaviour script in Scripts())
                if (script.started && script.isActiveAndEnabled && !script.isGone) script.Send("Update");
            foreach (MonoBehaviour script in Scripts())
                if (script.owner.activeInHierarchy && !script.isGone) script.RunCoroutines();
            foreach (MonoBehaviour script in Scripts())
                if (script.started && script.isActiveAndEnabled && !script.isGone) script.Send("LateUpdate");
            FlushDestroyed();
            if (pendingScene >= 0) LoadScene(pendingScene);
        }

        internal static void Report(Exception e)
        {
            exceptions.Add(e);
            Console.WriteLine("Exception: " + e);
        }

        /// <summary>Every object under root, depth first; only active ones when activeOnly.</summary>
        public static IEnumerable<GameObject> Tree(GameObject root, bool activeOnly)
        {
            if (activeOnly && !root.activeSelf) yield break;
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
                foreach (GameObject go in Tree(child.gameObject, activeOnly)) yield return go;
        }

        /// <summary>Every active object of the world, in hierarchy order.</summary>
        public static IEnumerable<GameObject> Objects()
        {
            foreach (GameObject root in roots.ToArray())
                foreach (GameObject go in Tree(root, true)) yield return go;
        }

        private static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject go in Objects())
                foreach (Component component in go.components)
                    if (component is MonoBehaviour) scripts.Add((MonoBehaviour)component);
            return scripts;
        }

        // Awake once, then OnEnable, on every active object under go (only scripts not yet awoken when onlyNew).
        internal static void Wake(GameObject go, bool onlyNew)
        {
            foreach (GameObject each in Tree(go, true))
                foreach (Component component in each.components.ToArray())
                {
                    MonoBehaviour script = component as MonoBehaviour;
                    if (script == null || (onlyNew && script.awoken) || !each.activeInHierarchy) continue;
                    if (!script.awoken)
                    {
                        script.awoken = true;
                        script.Send("Awake");
                    }
                    if (script.enabled && each.activeInHierarchy && !script.isGone) script.Send("OnEnable");
                }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now || building) return;
            if (now)
            {
                Wake(go, false);
                return;
            }
            // Deactivation stops the coroutines of the object and its children.
            foreach (GameObject each in Tree(go, false))
            {
                if (each != go && !each.activeSelf) continue;
                foreach (Component component in each.components.ToArray())
                {
                    MonoBehaviour script = component as MonoBehaviour;
                    if (script == null) continue;
                    script.StopAllCoroutines();
                    if (script.awoken && script.enabled) script.Send("OnDisable");
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!(obj is null)) doomed.Add(obj);
        }

        private static void FlushDestroyed()
        {
            while (doomed.Count > 0)
            {
                Object obj = doomed[0];
                doomed.RemoveAt(0);
                if (obj.isGone) continue;
                if (obj is GameObject) DestroyNow((GameObject)obj);
                else if (!(obj is Component)) obj.destroyed = true;
                else
                {
                    Component component = (Component)obj;
                    component.owner.components.Remove(component);
                    component.destroyed = true;
                }
            }
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.activeSelf) go.SetActive(false);
            if (go.transform.parent is null) roots.Remove(go);
            else go.transform.parent.children.Remove(go.transform);
            foreach (GameObject each in Tree(go, false))
            {
                // No OnDestroy is sent here, while Unity calls it on each script of a destroyed
                // object.
                each.destroyed = true;
                foreach (Component component in each.components) component.destroyed = true;
            }
        }

        // The 2D contacts: boxes that start to overlap this frame, one of them with a simulated Rigidbody2D. As in Unity, a
        // box whose body is not simulated takes no part.
        private static void Contacts()
        {
            List<BoxCollider2D> boxes = new List<BoxCollider2D>();
            foreach (GameObject go in Objects())
                foreach (Component component in go.components)
                {
                    BoxCollider2D box = component as BoxCollider2D;
                    if (box != null && box.enabled && (box.body == null || box.body.simulated)) boxes.Add(box);
                }
            // Only enter messages are sent here; Unity also sends Stay and Exit trigger and
            // collision messages. Colliders other than BoxCollider2D take no part here.
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    if (a.owner == b.owner || !a.Overlaps(b) || (a.body == null && b.body == null)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Message(a.owner, "OnTriggerEnter2D", b);
                        Message(b.owner, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        Message(a.owner, "OnCollisionEnter2D", new Collision2D(b));
                        Message(b.owner, "OnCollisionEnter2D", new Collision2D(a));
                    }
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void Message(GameObject go, string message, object argument)
        {
            foreach (Component component in go.components.ToArray())
                if (component is MonoBehaviour && go.activeInHierarchy && !component.isGone)
                    ((MonoBehaviour)component).Send(message, argument);
        }

        // Instantiate: copies the object, its components with their field values and its children; references
        // inside the copied tree point at the copies, as in Unity.
        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Clone(source, copies);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in copies)
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, copies);
            if (parent is null)
            {
                roots.Add(copy);
                copy.transform.localPos = source.transform.position;
                copy.transform.localRot = source.transform.rotation;
            }
            else
            {
                parent.children.Add(copy.transform);
                copy.transform.SetParentInternal(parent);
            }
            if (!building && copy.activeInHierarchy) Wake(copy, false);
            return (T)copies[original];
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform, false);
            copy.tag = source.tag;
            copy.layer = source.layer;
            if (!source.activeSelf) copy.SetActive(false);
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            copy.transform.localPos = source.transform.localPos;
            copy.transform.localRot = source.transform.localRot;
            copy.transform.localScl = source.transform.localScl;
            foreach (Component component in source.components)
            {
                if (component is Transform) continue;
                Component clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.owner = copy;
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = Clone(child.gameObject, copies);
                copy.transform.children.Add(childCopy.transform);
                childCopy.transform.SetParentInternal(copy.transform);
            }
            return copy;
        }

        // Engine types copy their whole state; scripts copy their public (serialized) fields, as Unity's inspector
        // values. Collections other than arrays are not serialized and stay as the new instance made them.
        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> copies)
        {
            Assembly engine = typeof(Object).Assembly;
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                if (type == typeof(MonoBehaviour) || type == typeof(Transform)) continue;
                bool whole = type.Assembly == engine;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Unlike Unity, this stub does not copy scripts' private SerializeField
                    // fields, List<T> fields, or fields of Serializable classes, and it does copy
                    // public NonSerialized fields.
                    if (!whole && !field.IsPublic) continue;
                    object value = field.GetValue(source);
                    if (value is Object) value = Map((Object)value, copies);
                    else if (value is Array)
                    {
                        Array array = (Array)((Array)value).Clone();
                        for (int i = 0; i < array.Length; i++)
                            if (array.GetValue(i) is Object) array.SetValue(Map((Object)array.GetValue(i), copies), i);
                        value = array;
                    }
                    else if (value != null && !field.FieldType.IsValueType && !(value is string)) continue;
                    field.SetValue(copy, value);
                }
            }
        }

        private static Object Map(Object value, Dictionary<Object, Object> copies)
        {
            Object copy;
            return copies.TryGetValue(value, out copy) ? copy : value;
        }
    }
}
