// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and RectTransform. Plain re-implementations of the members the game's scripts call, with
// Unity's rules for destroyed objects, activation, messages and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity-style objects here compare equal to null once their destroyed flag is set. Each
    /// GameObject owns a component list whose first entry is its Transform, and transforms form a
    /// parent-child tree. World position, rotation and scale are composed by walking up the parent
    /// chain. Activation, destruction, Invoke and coroutines are passed to World, which sends
    /// Awake, OnEnable, OnDisable and OnDestroy to the scripts.
    /// </summary>
    public class Object
    {
        [NonSerialized] private string objectName = string.Empty;
        [NonSerialized] internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Instantiate(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.Instantiate(original, parent, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Instantiate(original, null, position, rotation);
        }

        /// <summary>
        /// Takes effect at the end of the frame, or after t seconds of scaled time.
        /// </summary>
        public static void Destroy(Object obj)
        {
            World.Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            World.Destroy(obj, t);
        }

        /// <summary>
        /// The body is empty here, so the call changes nothing; in Unity it keeps the object alive
        /// when a new scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>
        /// The components of type T on active objects, in creation order.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            // Only components are searched here, so asking for GameObject gives an empty array,
            // while Unity returns the active GameObjects as well.
            foreach (var c in World.LiveComponents())
            {
                if (c is T t && c.gameObject.activeInHierarchy)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfField = true;
        // The activity last announced to the components (Awake, OnEnable, OnDisable).
        [NonSerialized] internal bool activeAnnounced;
        [NonSerialized] private Transform transformField;

        /// <summary>
        /// Any string is accepted here; Unity throws when a tag that is not defined in the project
        /// is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            World.Register(this);
            transformField = new Transform();
            Attach(transformField);
            activeAnnounced = true;
        }

        // Used by Instantiate: the copy is announced only once it is complete.
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            World.Register(this);
            transformField = rect ? new RectTransform() : new Transform();
            Attach(transformField);
        }

        void Attach(Component c)
        {
            c.gameObjectField = this;
            components.Add(c);
        }

        public Transform transform { get { return transformField; } }

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                // A destroyed object gives false here, while reading this property on a destroyed
                // GameObject in Unity throws a MissingReferenceException.
                return !destroyed && activeSelfField && (transformField.parent == null || transformField.parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value)
            {
                return;
            }
            activeSelfField = value;
            World.RefreshActive(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            AddCreated(c);
            if (activeAnnounced)
            {
                World.Activate(c);
            }
            return c;
        }

        internal void AddCreated(Component c)
        {
            Attach(c);
            World.RegisterComponent(c);
            c.OnAttached();
        }

        // A UI element needs a RectTransform, which takes the place of the plain one.
        internal void UseRectTransform()
        {
            if (transformField is RectTransform)
            {
                return;
            }
            Transform old = transformField;
            var rect = new RectTransform
            {
                localPositionField = old.localPositionField,
                localRotationField = old.localRotationField,
                localScaleField = old.localScaleField,
                parentField = old.parentField
            };
            rect.children.AddRange(old.children);
            foreach (var child in rect.children)
            {
                child.parentField = rect;
            }
            if (old.parentField != null)
            {
                old.parentField.children[old.parentField.children.IndexOf(old)] = rect;
            }
            rect.gameObjectField = this;
            components[0] = rect;
            transformField = rect;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (!c.destroyed && c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
            {
                if (!c.destroyed && c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Looks at this object first, then up its parents.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transformField; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(transformField, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
            {
                return;
            }
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (var child in t.children.ToArray())
            {
                Collect(child, includeInactive, list);
            }
        }

        /// <summary>
        /// Calls the method of that name on every script of this object that has one.
        /// </summary>
        public void SendMessage(string methodName)
        {
            // If no script has the method, nothing happens here, while Unity's SendMessage by
            // default requires a receiver and logs an error when none is found.
            foreach (var c in components.ToArray())
            {
                if (!c.destroyed && c is MonoBehaviour mb)
                {
                    World.CallMessage(mb, methodName);
                }
            }
        }

        /// <summary>
        /// Active objects only.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that was never defined just finds nothing here, while Unity throws for an
            // undefined tag.
            foreach (var go in World.LiveObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectField;
        [NonSerialized] internal bool awoken;
        // True between the OnEnable and the OnDisable that the engine sent.
        [NonSerialized] internal bool enabledAnnounced;

        public GameObject gameObject { get { return gameObjectField; } }

        public Transform transform { get { return gameObjectField.transform; } }

        public string tag { get { return gameObjectField.tag; } set { gameObjectField.tag = value; } }

        public override string name { get { return gameObjectField.name; } set { gameObjectField.name = value; } }

        public T GetComponent<T>()
        {
            return gameObjectField.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObjectField.GetComponents<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObjectField.GetComponentInParent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObjectField.GetComponentsInChildren<T>(includeInactive);
        }

        public bool CompareTag(string tag)
        {
            return gameObjectField.tag == tag;
        }

        // Engine hooks: added to an object, and the start and end of its active and enabled time.
        internal virtual void OnAttached()
        {
        }

        internal virtual void OnEngineEnable()
        {
        }

        internal virtual void OnEngineDisable()
        {
        }
    }

    public class Behaviour : Component
    {
        private bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value)
                {
                    return;
                }
                enabledField = value;
                if (gameObjectField != null && gameObjectField.activeAnnounced && !destroyed)
                {
                    if (value)
                    {
                        World.Activate(this);
                    }
                    else
                    {
                        World.Deactivate(this, false);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        public void Invoke(string methodName, float time)
        {
            World.AddInvoke(this, methodName, time);
        }

        public void CancelInvoke()
        {
            World.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            World.CancelInvoke(this, methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return World.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            World.StopCoroutine(routine);
        }

        public void StopAllCoroutines()
        {
            World.StopCoroutines(this);
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Vector3 localPositionField;
        [NonSerialized] internal Quaternion localRotationField = Quaternion.identity;
        [NonSerialized] internal Vector3 localScaleField = Vector3.one;
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// The property is write-only here, with no getter, unlike Unity's localPosition, which can
        /// also be read.
        /// </summary>
        public Vector3 localPosition { set { localPositionField = value; } }

        public Quaternion localRotation { get { return localRotationField; } set { localRotationField = value; } }

        public Vector3 localScale { get { return localScaleField; } set { localScaleField = value; } }

        public Transform parent { get { return parentField; } set { SetParent(value, true); } }

        public Vector3 position
        {
            get { return parentField == null ? localPositionField : parentField.TransformPoint(localPositionField); }
            set { localPositionField = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
            set { localRotationField = parentField == null ? value : Inverse(parentField.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField); }
        }

        // Setting right or up turns the object about Z so that the axis points along the value; a
        // zero vector leaves it unturned.
        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            // Unity sets rotation to the FromToRotation from the right axis to the value, which
            // can tilt the object out of the XY plane; here the value's z is ignored.
            set { rotation = value == Vector3.zero ? Quaternion.identity : Quaternion.Euler(0, 0, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg); }
        }

        public Vector3 up
        {
            // The property has no getter here, unlike Unity's up. Unity's setter turns Vector3.up
            // onto the value with FromToRotation in 3D; here only the x and y of the value count.
            set { rotation = value == Vector3.zero ? Quaternion.identity : Quaternion.Euler(0, 0, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg - 90f); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPositionField + localRotationField * Vector3.Scale(localScaleField, point);
            return parentField == null ? local : parentField.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parentField == null ? point : parentField.InverseTransformPoint(point);
            Vector3 d = Inverse(localRotationField) * (inParent - localPositionField);
            return new Vector3(Divide(d.x, localScaleField.x), Divide(d.y, localScaleField.y), Divide(d.z, localScaleField.z));
        }

        /// <summary>
        /// Moves along the object's own axes.
        /// </summary>
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotationField = localRotationField * Quaternion.Euler(eulers);
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// With worldPositionStays the object keeps its world position, rotation and scale.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            // A destroyed parent counts as none.
            if (parent == null)
            {
                parent = null;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (parentField != null)
            {
                parentField.children.Remove(this);
            }
            parentField = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                localScaleField = parent == null ? worldScale : new Vector3(Divide(worldScale.x, parent.lossyScale.x), Divide(worldScale.y, parent.lossyScale.y), Divide(worldScale.z, parent.lossyScale.z));
            }
            World.RefreshActive(gameObject);
        }

        static float Divide(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        internal static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }
    }

    /// <summary>
    /// The class adds nothing to Transform here, while Unity's RectTransform has anchors, a pivot,
    /// sizeDelta and anchoredPosition.
    /// </summary>
    public class RectTransform : Transform
    {
    }
}
