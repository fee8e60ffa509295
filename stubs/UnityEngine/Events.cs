// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners and the persistent calls the
// inspector makes (a target, a public method name and an optional int, bool, string or object
// argument); Instantiate copies the persistent calls and points their objects at the clones.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> persistentCalls = new List<PersistentCall>();

        // What the inspector does when a handler is picked for the event.
        public void AddPersistentListener(Object target, string methodName, object argument = null) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });

        protected void InvokePersistent()
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (call.target == null) continue;
                int args = call.argument == null ? 0 : 1;
                var method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(m => m.Name == call.methodName && m.GetParameters().Length == args);
                if (method == null) throw new MissingMethodException(call.target.GetType().Name, call.methodName);
                try { method.Invoke(call.target, args == 0 ? null : new[] { call.argument }); }
                catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            }
        }

        internal UnityEventBase CloneWith(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var call in persistentCalls)
            {
                object arg = call.argument is Object o && map.TryGetValue(o, out var mo) ? mo : call.argument;
                Object target = call.target != null && map.TryGetValue(call.target, out var mt) ? mt : call.target;
                copy.persistentCalls.Add(new PersistentCall { target = target, methodName = call.methodName, argument = arg });
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            InvokePersistent();
            foreach (var l in listeners.ToArray()) l();
        }
    }
}
