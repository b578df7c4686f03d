// Stand-in for the Unity engine (not Unity's code): objects, components, the transform hierarchy and scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        string _name;
        public virtual string name { get { return _name; } set { _name = value; } }

        internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : (object)a == (object)b; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Only a GameObject can be cloned here, because a component original fails this cast.
        /// Unity instead clones that component's whole object and returns the matching component of
        /// the copy.
        /// </summary>
        public static Object Instantiate(Object original) {
            GameObject src = (GameObject)original;
            return Instantiate(original, src.transform.position, src.transform.rotation);
        }

        // Copies the whole hierarchy, its components and their fields; references into it point into the copy.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            Host.hold++;
            GameObject copy = Copy((GameObject)original, null, map);
            foreach (KeyValuePair<Object, Object> pair in map) {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            Host.hold--;
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Host.Awake(copy);
            return copy;
        }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map) {
            GameObject go = new GameObject(src.name, src.transform.GetType());
            go.tag = src.tag;
            go.layer = src.layer;
            go.active = src.active;
            Transform s = src.transform, t = go.transform;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            if (s is RectTransform) {
                ((RectTransform)t).anchoredPosition = ((RectTransform)s).anchoredPosition;
                ((RectTransform)t).sizeDelta = ((RectTransform)s).sizeDelta;
            }
            if (parent != null) t.SetParent(parent, false);
            map[src] = go;
            map[s] = t;
            foreach (Component c in src.components.Where(c => !(c is Transform))) {
                map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            }
            foreach (Transform child in s.children.ToList()) Copy(child.gameObject, t, map);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map) {
            for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType) {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    // Fields of script types are copied only when public, so a private
                    // [SerializeField] field keeps its default in the clone. Unity copies it.
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || !(engine || f.IsPublic)) continue;
                    object v = f.GetValue(src);
                    if (v is Object && map.ContainsKey((Object)v)) {
                        v = map[(Object)v];
                    } else if (v is Object[]) {
                        Array a = (Array)((Array)v).Clone();
                        for (int i = 0; i < a.Length; i++) {
                            Object o = (Object)a.GetValue(i);
                            if ((object)o != null && map.ContainsKey(o)) a.SetValue(map[o], i);
                        }
                        v = a;
                    }
                    // Values other than engine objects and engine-object arrays are assigned as
                    // they are. A List or other reference-type field is therefore shared by the
                    // source and the clone, where Unity gives the clone its own copy.
                    f.SetValue(dst, v);
                }
            }
        }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) {
            if (!IsNull(obj)) Host.destroys.Add((obj, Time.time + t));
        }
        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target is Component ? ((Component)target).gameObject : (GameObject)target;
            // Unity honours this only for root objects and warns otherwise. This stub marks the
            // root of the target's hierarchy at any depth.
            go.transform.root.gameObject.kept = true;
        }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object {
            return Host.Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object {
        internal List<Component> components = new List<Component>();
        internal bool active = true, inScene = true, kept;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject(string name, params Type[] types) {
            this.name = name;
            Attach(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Host.all.Add(this);
            foreach (Type t in types.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        internal Component Attach(Component c) {
            c.go = this;
            components.Add(c);
            return c;
        }
        Component AddComponent(Type t) {
            Component c = Attach((Component)Activator.CreateInstance(t, true));
            Host.Awake(this);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        /// <summary>
        /// Inactive objects, this one included, are searched here too. Unity's
        /// GetComponentInChildren with no argument skips them.
        /// </summary>
        public T GetComponentInChildren<T>() {
            T c = GetComponent<T>();
            foreach (Transform child in transform.children) {
                if (c != null) break;
                c = child.gameObject.GetComponentInChildren<T>();
            }
            return c;
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public void SetActive(bool value) {
            active = value;
            if (value) Host.Awake(this);
        }

        /// <summary>
        /// The name is matched whole, with none of the slash-separated path lookup that Unity does.
        /// </summary>
        public static GameObject Find(string name) {
            return Host.Scene().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
        /// <summary>
        /// A tag that is not defined just gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) {
            return Host.Scene().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }
    }

    public class Component : Object {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component {
        /// <summary>
        /// A plain field, so setting it calls no OnEnable or OnDisable, as Unity's property does.
        /// </summary>
        public bool enabled = true;
    }

    public enum Space { World, Self }

    public class Transform : Component {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform _parent;
        internal List<Transform> children = new List<Transform>();

        internal Vector3 TransformPoint(Vector3 p) {
            Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return _parent == null ? v : _parent.TransformPoint(v);
        }
        Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 v = Quaternion.Inverse(localRotation) * ((_parent == null ? p : _parent.InverseTransformPoint(p)) - localPosition);
            return new Vector3(Divide(v.x, localScale.x), Divide(v.y, localScale.y), Divide(v.z, localScale.z));
        }
        static float Divide(float a, float b) { return b == 0 ? 0 : a / b; }

        public Vector3 position {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p, bool worldPositionStays) {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) {
                position = pos;
                rotation = rot;
                localScale = p == null ? scale : new Vector3(Divide(scale.x, p.lossyScale.x), Divide(scale.y, p.lossyScale.y), Divide(scale.z, p.lossyScale.z));
            }
        }
        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Only direct children are matched, by whole name. Unity also accepts a slash-separated
        /// path.
        /// </summary>
        public Transform Find(string name) { return children.FirstOrDefault(c => c.name == name); }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo) {
            position = position + (relativeTo == Space.Self ? rotation * translation : translation);
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
    }

    public class RectTransform : Transform {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Rect rect { get { return new Rect { width = sizeDelta.x, height = sizeDelta.y }; } }
    }

    public class MonoBehaviour : Behaviour {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            c.Step();
            return c;
        }
        public void StopCoroutine(IEnumerator routine) { Host.coroutines.RemoveAll(c => c.routine == routine); }
        public void Invoke(string methodName, float time) {
            Host.invokes.Add((this, methodName, Time.time + time));
        }
        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // A running coroutine: what it waits on decides the part of the frame that resumes it.
    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float until;

        internal void Step() {
            Host.coroutines.Remove(this);
            if (!routine.MoveNext()) return;
            wait = routine.Current;
            if (wait is WaitForSeconds) until = Time.time + ((WaitForSeconds)wait).seconds;
            Host.coroutines.Add(this);
        }
    }
}
