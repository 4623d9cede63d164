// Stand-in for the Unity engine (UnityEngine): objects, GameObjects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string object_name = "";
        internal bool destroyed;

        public virtual string name { get { return object_name; } set { object_name = value; } }

        // As in Unity, a destroyed object is false and equals null.
        public static implicit operator bool (Object o) { return !ReferenceEquals (o, null) && !o.destroyed; }
        public static bool operator == (Object a, Object b) { return (!a || !b) ? (!a && !b) : ReferenceEquals (a, b); }
        public static bool operator != (Object a, Object b) { return !(a == b); }
        public override bool Equals (object o) { return ReferenceEquals (this, o); }
        public override int GetHashCode () { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode (this); }

        public static Object Instantiate (Object original) { return Engine.Copy (original); }
        public static T Instantiate<T> (T original) where T : Object { return (T)Engine.Copy (original); }
        public static void DestroyImmediate (Object obj) { Engine.Destroy (obj); }
        public static void DontDestroyOnLoad (Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // Any object here marks the root of its hierarchy to be kept, while Unity's
            // DontDestroyOnLoad works only for root GameObjects or components on them.
            go.transform.root.gameObject.keep_on_load = true;
        }
        public static T[] FindObjectsOfType<T> () where T : Object
        {
            return Engine.Live ().SelectMany (go => go.components).OfType<T> ().ToArray ();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component> ();
        internal bool active_self = true, is_asset, keep_on_load;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject (string name)
        {
            this.name = name;
            is_asset = Engine.building_assets;
            transform = (Transform)AddInternal (typeof (Transform));
            if (!is_asset)
                Engine.scene.Add (this);
        }

        public bool activeSelf { get { return active_self; } }
        public bool activeInHierarchy { get { return active_self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive (bool value)
        {
            if (active_self == value)
                return;
            active_self = value;
            // Deactivating calls no component here, while Unity sends OnDisable to the object's
            // behaviours.
            if (value)
                Engine.AwakeTree (this);
        }

        public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }
        public Component GetComponent (Type type) { return components.FirstOrDefault (type.IsInstanceOfType); }

        public T[] GetComponentsInChildren<T> ()
        {
            return Engine.Tree (this).Where (go => go.activeInHierarchy).SelectMany (go => go.components).OfType<T> ().ToArray ();
        }

        public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }

        public Component AddComponent (Type type)
        {
            Component component = AddInternal (type);
            if (component is ParticleSystem && GetComponent<Renderer> () == null)
                AddInternal (typeof (Renderer)); // a particle system brings its renderer
            Engine.AwakeTree (this);
            return component;
        }

        // Creates the component as Unity's serializer does: public strings "" and public lists empty, never null.
        internal Component AddInternal (Type type)
        {
            Component component = (Component)Activator.CreateInstance (type, true);
            component.gameObject = this;
            foreach (FieldInfo field in type.GetFields (BindingFlags.Public | BindingFlags.Instance)) {
                if (field.GetValue (component) != null)
                    continue;
                if (field.FieldType == typeof (string))
                    field.SetValue (component, string.Empty);
                else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition () == typeof (List<>))
                    field.SetValue (component, Activator.CreateInstance (field.FieldType));
            }
            components.Add (component);
            return component;
        }

        public void SendMessage (string methodName)
        {
            foreach (Component component in components.ToArray ())
                Engine.Call (component, methodName);
        }

        /// <summary>
        /// A tag that no object carries gives null here, while Unity throws when the tag is not
        /// defined in its tag list.
        /// </summary>
        public static GameObject FindWithTag (string tag) { return Engine.Live ().FirstOrDefault (go => go.tag == tag); }
        public static GameObject[] FindGameObjectsWithTag (string tag) { return Engine.Live ().Where (go => go.tag == tag).ToArray (); }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
        public T[] GetComponentsInChildren<T> () { return gameObject.GetComponentsInChildren<T> (); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine { }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine (IEnumerator routine) { return Engine.StartCoroutine (this, routine); }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        Transform parent_transform;
        internal readonly List<Transform> children = new List<Transform> ();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return parent_transform; } set { SetParent (value, true); } }
        public Transform root { get { return parent_transform == null ? this : parent_transform.root; } }

        public void SetParent (Transform new_parent, bool worldPositionStays)
        {
            Vector3 world_position = position;
            Quaternion world_rotation = rotation;
            if (parent_transform != null)
                parent_transform.children.Remove (this);
            parent_transform = new_parent;
            if (new_parent != null)
                new_parent.children.Add (this);
            if (worldPositionStays) {
                position = world_position;
                rotation = world_rotation;
            }
        }

        public Vector3 position {
            get { return parent_transform == null ? localPosition : parent_transform.position + parent_transform.rotation * localPosition; }
            set { localPosition = parent_transform == null ? value : Quaternion.Inverse (parent_transform.rotation) * (value - parent_transform.position); }
        }

        public Quaternion rotation {
            get { return parent_transform == null ? localRotation : parent_transform.rotation * localRotation; }
            set { localRotation = parent_transform == null ? value : Quaternion.Inverse (parent_transform.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void Rotate (Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis (angle, axis); }

        public void Translate (float x, float y, float z, Space relativeTo)
        {
            Vector3 move = new Vector3 (x, y, z);
            position += relativeTo == Space.Self ? rotation * move : move;
        }

        public void LookAt (Transform target)
        {
            Vector3 direction = target.position - position;
            if (direction.magnitude > 0f)
                rotation = Quaternion.LookRotation (direction);
        }
    }

    [AttributeUsage (AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
