// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and behaviours,
// with the messages sent by reflection, Destroy at the end of the frame and Instantiate as a deep
// clone. Plain C#, no rendering; frames are run by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Object
    {
        static int nextId;
        [NonSerialized] readonly int instanceId = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool dying;
        [NonSerialized] string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }
        public int GetInstanceID() => instanceId;

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => instanceId;
        public override string ToString() => name;

        internal void CheckAlive()
        {
            if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            if (t > 0f) EngineLoop.DestroyLater(obj, t);
            else EngineLoop.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, true);
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in EngineLoop.AllGameObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is T t) return t;
            return null;
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfFlag = true;
        [NonSerialized] internal bool keepOnLoad;
        [NonSerialized] Transform transformRef;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transformRef = new Transform();
            AttachComponent(transformRef);
            EngineLoop.Register(this);
        }

        public Transform transform { get { CheckAlive(); return transformRef; } }
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => !destroyed && activeSelfFlag && (transformRef.parentRef == null || transformRef.parentRef.gameObjectRef.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            CheckAlive();
            if (dying || activeSelfFlag == value) return;
            bool wasActive = activeInHierarchy;
            activeSelfFlag = value;
            bool isActive = activeInHierarchy;
            if (!wasActive && isActive) EngineLoop.Activate(this);
            else if (wasActive && !isActive) EngineLoop.Deactivate(this);
        }

        internal void AttachComponent(Component c)
        {
            c.gameObjectRef = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            CheckAlive();
            var c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            CheckAlive();
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            CheckAlive();
            var list = new List<T>();
            foreach (var c in components)
                if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }
        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectRef;

        public GameObject gameObject { get { CheckAlive(); return gameObjectRef; } }
        public Transform transform { get { CheckAlive(); return gameObjectRef.transform; } }
        public override string name { get => gameObjectRef.name; set => gameObjectRef.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();
        public bool CompareTag(string t) => gameObject.tag == t;
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && !destroyed && gameObjectRef.activeInHierarchy && !EngineLoop.loading)
                {
                    if (value) EngineLoop.EnableBehaviour(mb);
                    else EngineLoop.DisableBehaviour(mb);
                }
            }
        }
        public bool isActiveAndEnabled => !destroyed && m_Enabled && gameObjectRef.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, enableSent, started;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }
        public void StopAllCoroutines()
        {
            foreach (var c in coroutines) c.stopped = true;
            coroutines.Clear();
        }
    }

    public class YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        object waitOn;
        int yieldFrame;
        float resumeTime;
        internal bool stopped, done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            EngineLoop.coroutines.Add(this);
        }

        internal bool Finished => done || stopped || Object.IsNull(owner);

        internal void Tick()
        {
            if (Finished || yieldFrame >= Time.frameCount) return;
            switch (waitOn)
            {
                case WaitForSeconds _ when Time.time < resumeTime: return;
                case CustomYieldInstruction y when y.keepWaiting: return;
                case Coroutine c when !c.Finished: return;
            }
            Step();
        }

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext()) { Finish(); return; }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish();
                return;
            }
            waitOn = routine.Current;
            yieldFrame = Time.frameCount;
            if (waitOn is WaitForSeconds w) resumeTime = Time.time + w.seconds;
        }

        void Finish()
        {
            done = true;
            owner.coroutines.Remove(this);
        }
    }

    // Clones a game object tree for Instantiate: components, serialized fields, references into
    // the tree pointed at the clones.
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool keepLocal)
        {
            original.CheckAlive();
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = EngineLoop.loading;
            EngineLoop.loading = true;
            GameObject copy;
            try
            {
                copy = CloneTree(source, map);
                foreach (var pair in map)
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            finally { EngineLoop.loading = wasLoading; }
            copy.name = source.name + "(Clone)";
            Vector3 world = source.transform.position;
            copy.transform.SetParent(parent, false);
            if (!keepLocal) copy.transform.position = world;
            if (!EngineLoop.loading && copy.activeInHierarchy) EngineLoop.Activate(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.activeSelfFlag = source.activeSelfFlag;
            map[source] = copy;
            Transform st = source.transform, ct = copy.transform;
            map[st] = ct;
            ct.localPositionValue = st.localPositionValue;
            ct.localRotationValue = st.localRotationValue;
            ct.localScaleValue = st.localScaleValue;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AttachComponent(cc);
                EngineLoop.ComponentAdded(cc);
                map[c] = cc;
            }
            foreach (var child in st.children.ToArray())
            {
                if (child.gameObjectRef.destroyed) continue;
                var cg = CloneTree(child.gameObjectRef, map);
                cg.transform.SetParent(ct, false);
            }
            return copy;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static List<FieldInfo> SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
                }
            fieldCache[type] = list;
            return list;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
            {
                if (TryCopy(f.GetValue(from), f.FieldType, map, out object value)) f.SetValue(to, value);
            }
        }

        internal static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            if (value == null) return true;
            if (value is Object o) { result = map.TryGetValue(o, out var m) ? m : o; return true; }
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || vt.IsValueType) return true;
            if (value is Delegate) return false;
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(vt.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                    if (TryCopy(arr.GetValue(i), vt.GetElementType(), map, out var e)) copy.SetValue(e, i);
                result = copy;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)value)
                    copy.Add(TryCopy(item, vt.GetGenericArguments()[0], map, out var e) ? e : null);
                result = copy;
                return true;
            }
            if (value is UnityEventBase ev) { result = ev.CloneWith(map); return true; }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && vt.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(vt);
                CopyFields(value, copy, map);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
