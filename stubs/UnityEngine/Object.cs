// Stand-in for the Unity engine (headless, no renderer): the object model. A destroyed or missing
// object tests false and equals null; Instantiate clones a whole hierarchy (see Engine.Clone).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    /// <summary>
    /// Models the object graph in memory: each constructed game object joins Engine.objects until
    /// destroyed and owns a component list whose first entry is its Transform. Waking,
    /// OnEnable/OnDisable and coroutine pruning go through Engine, and Transform composes world
    /// pose from its parent chain.
    /// </summary>
    public class Object {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { return (!a && !b) || (a && ReferenceEquals(a, b)); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null, true); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            Object copy = Engine.Clone(original, null, true);
            Transform t = copy is GameObject g ? g.transform : ((Component)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object {
            return (T)Engine.Clone(original, parent, worldPositionStays);
        }

        /// <summary>
        /// Unity destroys at the end of the current frame, but this stub destroys at once: children
        /// first, then components, with OnDisable sent to a Behaviour that is still enabled and
        /// active. The object tests false straight after the call.
        /// </summary>
        public static void Destroy(Object o) {
            if (!o) return;
            if (o is GameObject go) {
                foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
                foreach (Component c in go.components.ToArray()) Destroy(c);
                go.transform.SetParent(null, false);
                Engine.objects.Remove(go);
                go.transform.destroyed = true;
            } else if (o is Component c && !(o is Transform)) {
                if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Engine.Send(c, "OnDisable");
                c.gameObject.components.Remove(c);
            } else return;
            o.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object o) {
            (o is GameObject g ? g : ((Component)o).gameObject).transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object {
            return Engine.objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, asset, kept;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject(string name = "GameObject", params Type[] types) {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
            foreach (Type t in types.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy {
            get {
                Transform p = transform.parent;
                return active && !destroyed && (p ? p.gameObject.activeInHierarchy : !asset);
            }
        }

        /// <summary>
        /// This only compares strings: an undefined tag just gives false here, while Unity logs an
        /// error for it.
        /// </summary>
        public bool CompareTag(string value) { return tag == value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.FillSerialized(c);
            if (Engine.building == 0 && c is MonoBehaviour m && activeInHierarchy) Engine.Wake(m);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public void SetActive(bool value) {
            if (value == active) return;
            bool was = activeInHierarchy;
            if (!value) {
                if (was) Engine.Activate(this, false);
                active = false;
                Engine.routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy && r.Stop());
            } else {
                active = true;
                if (!was && activeInHierarchy) Engine.Activate(this, true);
            }
        }

        /// <summary>
        /// This matches only the whole name of an active object; Unity also reads a name containing
        /// '/' as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) {
            return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component {
        bool isEnabled = true;

        public bool enabled {
            get { return isEnabled; }
            set {
                if (value == isEnabled) return;
                isEnabled = value;
                if (this is MonoBehaviour m && m.awoken && gameObject.activeInHierarchy)
                    Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) {
            if (!gameObject.activeInHierarchy) return null;
            Coroutine c = new Coroutine { owner = this, routine = routine };
            if (c.Advance()) Engine.routines.Add(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine) { Engine.routines.RemoveAll(r => r.routine == routine && r.Stop()); }

        public void StopAllCoroutines() { Engine.routines.RemoveAll(r => r.owner == this && r.Stop()); }

        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>World pose from the parents' positions and rotations; scale does not carry down.</summary>
    public class Transform : Component {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public Transform root { get { return parentTransform ? parentTransform.root : this; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent, bool worldPositionStays = true) {
            Vector3 p = position;
            Quaternion r = rotation;
            if (parentTransform) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent) newParent.children.Add(this);
            if (worldPositionStays) {
                position = p;
                rotation = r;
            }
        }

        public Vector3 position {
            get { return parentTransform ? parentTransform.position + parentTransform.rotation * localPosition : localPosition; }
            set { localPosition = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position) : value; }
        }

        public Quaternion rotation {
            get { return parentTransform ? parentTransform.rotation * localRotation : localRotation; }
            set { localRotation = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
    }

    /// <summary>A UI transform: its position is in screen pixels.</summary>
    public class RectTransform : Transform { }
}
