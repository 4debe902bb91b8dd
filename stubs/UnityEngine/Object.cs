// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform): a plain scene graph with Unity's null semantics and life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    // Marks stand-in component fields that Instantiate must not copy.
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class NotClonedAttribute : Attribute
    {
    }

    public class Object
    {
        static int nextId;

        internal int id = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static Object Instantiate(Object original) => Cloner.Instantiate(original);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original);

        public static void Destroy(Object obj) => Engine.ScheduleDestroy(obj);

        /// <summary>
        /// The body is empty. In Unity this moves the object into a scene that is kept when other
        /// scenes load; here the object is left where it is.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static Object FindObjectOfType(Type type)
        {
            List<Component> found = SceneComponents(type, true);
            return found.Count > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(SceneComponents(typeof(T), false).ToArray(), c => (T)(Object)c);

        // Components of that type on active scene objects, in creation order.
        internal static List<Component> SceneComponents(Type type, bool firstOnly)
        {
            List<Component> found = new List<Component>();
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                        if (firstOnly)
                        {
                            return found;
                        }
                    }
                }
            }
            return found;
        }

        // Made for Instantiate of a non-scene object (material, texture...).
        internal virtual Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.id = ++nextId;
            copy.destroyed = false;
            copy.name = name + "(Clone)";
            return copy;
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode() => id;

        public override string ToString() => name + " (" + GetType().FullName + ")";
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformField;
        internal bool inScene;
        internal bool active = true;

        public GameObject()
            : this("New Game Object", true, false)
        {
        }

        public GameObject(string name)
            : this(name, true, false)
        {
        }

        public GameObject(string name, params Type[] components)
            : this(name, true, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform) && t != typeof(Transform))
                {
                    AddComponent(t);
                }
            }
        }

        internal GameObject(string name, bool inScene, bool rectTransform)
        {
            this.name = name;
            transformField = rectTransform ? new RectTransform() : new Transform();
            transformField.go = this;
            components.Add(transformField);
            if (inScene)
            {
                this.inScene = true;
                Engine.objects.Add(this);
            }
        }

        public Transform transform => transformField;
        public GameObject gameObject => this;

        /// <summary>
        /// Any string is accepted here, whereas Unity throws when code assigns a tag that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transformField.parentField;
                return active && (p == null || p.go.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool before = inScene && activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, before);
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                // The transform comes with the object (a RectTransform when made with one).
                return componentType.IsInstanceOfType(transformField) ? transformField : null;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T[] GetComponents<T>()
        {
            List<Component> found = components.FindAll(c => !c.destroyed && c is T);
            return Array.ConvertAll(found.ToArray(), c => (T)(object)c);
        }

        public Component GetComponentInChildren(Type type)
        {
            List<Component> found = new List<Component>();
            Collect(found, type, false, true);
            return found.Count > 0 ? found[0] : null;
        }

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            Collect(found, typeof(T), includeInactive, false);
            return Array.ConvertAll(found.ToArray(), c => (T)(object)c);
        }

        // Depth first, this object first; inactive objects (and their children) are skipped unless asked for.
        bool Collect(List<Component> found, Type type, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    found.Add(c);
                    if (firstOnly)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in transformField.children)
            {
                if (child.go.Collect(found, type, includeInactive, firstOnly))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only whole names match here. Unity's GameObject.Find treats a name containing '/' as a
        /// path down the hierarchy, but in this stub such a name only matches an object literally
        /// named that way.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
            {
                if (!go.destroyed && go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        // Calls the method of that name (public or not) on every MonoBehaviour of this object.
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour))
                {
                    continue;
                }
                MethodInfo method = FindMessageMethod(c.GetType(), methodName);
                if (method == null)
                {
                    continue;
                }
                received = true;
                object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
                try
                {
                    method.Invoke(c, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
                catch (ArgumentException e)
                {
                    Debug.LogException(e);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        static MethodInfo FindMessageMethod(Type type, string methodName)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == methodName && m.GetParameters().Length <= 1)
                    {
                        return m;
                    }
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transformField;

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    Engine.EnabledChanged(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        // Finds the method by name, private included; StopCoroutine(name) stops what this starts.
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = null;
            for (Type t = GetType(); t != null && method == null; t = t.BaseType)
            {
                // Only parameterless methods are found here. Unity also has StartCoroutine(string,
                // object), which passes one argument to the method; this stub has no such
                // overload.
                method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!Engine.CanStartCoroutine(this))
            {
                return null;
            }
            IEnumerator routine;
            try
            {
                routine = (IEnumerator)method.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.method == methodName)
                {
                    Engine.StopCoroutine(c);
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                Engine.StopCoroutine(c);
            }
        }
    }

    public class Transform : Component
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        internal void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localRotation = other.localRotation;
            localScale = other.localScale;
        }

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentField)
            {
                return;
            }
            for (Transform t = p; t != null; t = t.parentField)
            {
                if (t == this)
                {
                    Debug.LogError("Can't make " + name + " a child of its own child.");
                    return;
                }
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool before = go.inScene && go.activeInHierarchy;
            if (parentField != null)
            {
                parentField.children.Remove(this);
            }
            parentField = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                localScale = p == null ? worldScale : Vector3.Unscale(worldScale, p.lossyScale);
            }
            Engine.ActiveChanged(go, before);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        // Direct child by name; "a/b" walks down.
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentField == null ? localPosition : parentField.TransformPoint(localPosition); }
            set { localPosition = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? localRotation : parentField.rotation * localRotation; }
            set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale); }
        }

        public void Translate(Vector3 translation) => position += rotation * translation;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentField == null ? p : parentField.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentField == null ? point : parentField.InverseTransformPoint(point);
            return Vector3.Unscale(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        /// <summary>
        /// Only a stored value here, copied by Instantiate. Unity's RectTransform also has anchors,
        /// pivot and anchoredPosition, and it derives its rect from them together with sizeDelta;
        /// none of these exist in this stub.
        /// </summary>
        public Vector2 sizeDelta { get; set; }
    }

    // Instantiate: clones a hierarchy (or an asset), then runs Awake/OnEnable on the finished clone.
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Component originalComponent = original as Component;
            GameObject source = originalComponent != null ? originalComponent.go : original as GameObject;
            if (source == null)
            {
                return original.CloneAsset();
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component[]> pairs = new List<Component[]>();
            GameObject clone = CloneTree(source, map, pairs);
            clone.name = source.name + "(Clone)";
            clone.transformField.localPosition = source.transformField.position;
            clone.transformField.localRotation = source.transformField.rotation;
            foreach (Component[] pair in pairs)
            {
                CopyFields(pair[0], pair[1], map);
            }
            Register(clone);
            if (clone.activeInHierarchy)
            {
                Engine.Activate(clone);
            }
            return originalComponent != null ? map[originalComponent] : clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<Component[]> pairs)
        {
            GameObject copy = new GameObject(source.name, false, source.transformField is RectTransform);
            copy.active = source.active;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.transformField.CopyFrom(source.transformField);
            RectTransform rt = source.transformField as RectTransform;
            if (rt != null)
            {
                ((RectTransform)copy.transformField).sizeDelta = rt.sizeDelta;
            }
            map[source] = copy;
            map[source.transformField] = copy.transformField;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.go = copy;
                copy.components.Add(d);
                map[c] = d;
                pairs.Add(new Component[] { c, d });
            }
            foreach (Transform child in source.transformField.children)
            {
                GameObject childCopy = CloneTree(child.go, map, pairs);
                childCopy.transformField.parentField = copy.transformField;
                copy.transformField.children.Add(childCopy.transformField);
            }
            return copy;
        }

        static void Register(GameObject go)
        {
            go.inScene = true;
            Engine.objects.Add(go);
            foreach (Component c in go.components)
            {
                Engine.Track(c);
            }
            foreach (Transform child in go.transformField.children)
            {
                Register(child.go);
            }
        }

        // Stand-in components copy their whole state; game behaviours copy what Unity serializes.
        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            Behaviour b = source as Behaviour;
            if (b != null)
            {
                ((Behaviour)target).isEnabled = b.isEnabled;
            }
            bool standIn = source.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (standIn ? f.IsDefined(typeof(NotClonedAttribute), false) : !IsSerialized(f))
                    {
                        continue;
                    }
                    f.SetValue(target, CopyValue(f.GetValue(source), map, standIn));
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
            {
                return false;
            }
            Type t = f.FieldType;
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            return IsSerializableType(t);
        }

        /// <summary>
        /// Unity also serializes custom classes and structs marked [Serializable], along with
        /// further engine types. Here a field of any type not listed is skipped, so after
        /// Instantiate that field keeps whatever the clone's constructor gave it.
        /// </summary>
        static bool IsSerializableType(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string)
                || t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4)
                || t == typeof(Color) || t == typeof(Rect) || t == typeof(Quaternion)
                || typeof(Object).IsAssignableFrom(t);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, bool shallow)
        {
            Object o = value as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (shallow || value == null)
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, false), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, false));
                }
                return copy;
            }
            return value;
        }
    }
}
