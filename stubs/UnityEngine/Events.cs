// Stand-in for the game engine (Unity): UnityEvent with runtime listeners and persistent calls
// (a target object and a method name, as a scene's listeners are stored and copied by Instantiate).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    /// <summary>
    /// Unity's persistent call also stores an argument mode, fixed arguments and a call state; here
    /// there is only a target and a method name, so the event's own arguments are passed.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_Calls = new List<PersistentCall>();
        protected List<Delegate> listeners = new List<Delegate>();

        /// <summary>Binds a method by name, as a scene's persistent listener; it takes the event's argument if it has a parameter.</summary>
        public void AddPersistentListener(Object target, string method) =>
            m_Calls.Add(new PersistentCall { target = target, method = method });

        public void RemoveAllListeners() => listeners.Clear();

        protected void Raise(params object[] args)
        {
            foreach (var call in m_Calls.ToList())
            {
                if (!call.target) continue;
                var m = Engine.Method(call.target.GetType(), call.method);
                try { m.Invoke(call.target, m.GetParameters().Length == 0 ? null : args.Take(m.GetParameters().Length).ToArray()); }
                catch (System.Reflection.TargetInvocationException e) { Engine.Log(e.InnerException); }
            }
            foreach (var l in listeners.ToList())
            {
                try { l.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { Engine.Log(e.InnerException); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() => Raise();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) => Raise(arg0);
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => listeners.Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => Raise(arg0, arg1, arg2);
    }
}
