// Stand-in for the Unity engine (a host, not rebuilt): game objects and the transform tree.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private readonly Transform t;
        private bool active = true;
        internal bool persistent;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws for a tag not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, true)
        {
            foreach (Type type in components)
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }

        internal GameObject(string name, bool rect, bool root)
        {
            this.name = name;
            t = rect ? new RectTransform() : new Transform();
            t.owner = this;
            components.Add(t);
            if (root) Host.roots.Add(this);
        }

        public Transform transform { get { return t; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy { get { return active && (t.parent is null || t.parent.gameObject.activeInHierarchy); } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            if (component is MonoBehaviour && activeInHierarchy && !Host.building) Host.Wake(this, false);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T) return (T)(object)component;
            return default(T);
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            Host.ActiveChanged(this, was);
        }

        /// <summary>Finds an active object by name.</summary>
        public static GameObject Find(string name)
        {
            // Here a name with slashes is matched as one whole name, while Unity's GameObject.Find
            // treats it as a path.
            foreach (GameObject go in Host.Objects())
                if (go.name == name) return go;
            return null;
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool was = owner.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (parentT is null) Host.roots.Remove(owner);
            else parentT.children.Remove(this);
            parentT = newParent;
            if (newParent is null) Host.roots.Add(owner);
            else newParent.children.Add(this);
            // Only position and rotation are kept here, while Unity also adjusts the local scale
            // to keep the world scale.
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            Host.ActiveChanged(owner, was);
        }

        internal void SetParentInternal(Transform newParent) { parentT = newParent; }

        public Transform root { get { return parentT is null ? this : parentT.root; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>Finds a child by name, or a descendant by a path of names ("a/b").</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                    if (child.name == part) { next = child; break; }
                if (next is null) return null;
                current = next;
            }
            return current;
        }

        // As Unity's: walks the children by index, so moving one out during the loop does not throw.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }

        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 lossyScale { get { return parentT is null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); } }

        public Vector3 position
        {
            get { return parentT is null ? localPos : parentT.position + parentT.rotation * Vector3.Scale(parentT.lossyScale, localPos); }
            set
            {
                if (parentT is null) { localPos = value; return; }
                Vector3 scale = parentT.lossyScale;
                Vector3 local = Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
                localPos = new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
            }
        }

        private static float Divide(float a, float b) { return b == 0 ? 0 : a / b; }

        public Quaternion rotation
        {
            get { return parentT is null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Here these are plain values not tied to localPosition, unlike Unity, where changing
        /// anchoredPosition moves the transform.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }

        public Vector2 sizeDelta { get; set; }
    }
}
