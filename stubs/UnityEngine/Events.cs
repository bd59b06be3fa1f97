// Stand-in for the Unity engine (UnityEngine.Events): events with runtime listeners and the
// persistent listeners that a placeholder holds, as a prefab does in Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A listener held in a placeholder: a method of an object in the same file, with an optional argument.</summary>
    public class PersistentCall
    {
        internal Object target;
        internal string method;
        internal string argument;

        public PersistentCall(Object target, string method, string argument)
        {
            this.target = target;
            this.method = method;
            this.argument = argument;
        }

        internal void Invoke(object[] dynamicArgs)
        {
            if (target == null) return;
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(x => x.Name == method).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault()
                ?? throw new MissingMethodException(target.GetType().Name, method);
            ParameterInfo[] ps = m.GetParameters();
            // An argument is text converted to the first parameter's type, so an Object argument
            // throws here, though Unity's persistent calls accept one.
            object[] args = ps.Length == 0 ? null
                : argument != null ? new[] { Convert.ChangeType(argument, ps[0].ParameterType, CultureInfo.InvariantCulture) }
                : dynamicArgs;
            m.Invoke(target, args);
        }
    }

    public abstract class UnityEventBase
    {
        internal List<PersistentCall> persistent = new List<PersistentCall>();

        internal void AddPersistent(PersistentCall call) { persistent.Add(call); }

        /// <summary>A copy for Instantiate: the persistent listeners with their targets mapped, no runtime ones.</summary>
        internal UnityEventBase CopyPersistent(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall c in persistent)
                copy.persistent.Add(new PersistentCall(map.TryGetValue(c.target, out Object t) ? t : c.target, c.method, c.argument));
            return copy;
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (PersistentCall c in persistent.ToArray()) c.Invoke(args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { _listeners.Add(call); }
        public void RemoveAllListeners() { _listeners.Clear(); }

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction a in _listeners.ToArray()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }
        public void RemoveAllListeners() { _listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> a in _listeners.ToArray()) a(arg0);
        }
    }
}
