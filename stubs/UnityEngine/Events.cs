// Stand-in for UnityEngine.Events: UnityAction and UnityEvent. Listeners added in code, and
// persistent ones (a target and a method name, as a scene file holds them), which Instantiate
// points at the copied hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal List<(Object target, string method, object argument)> persistent = new List<(Object, string, object)>();
        internal List<Delegate> listeners = new List<Delegate>();

        /// <summary>A listener as the scene file holds it: the method of that name on the target, with the
        /// static argument given, else with the event's argument if it takes one.</summary>
        public void AddPersistentListener(Object target, string method, object argument = null) => persistent.Add((target, method, argument));
        public void RemoveAllListeners() => listeners.Clear();

        protected void Raise(params object[] args)
        {
            foreach (var (target, method, argument) in persistent.ToList())
            {
                object[] call = argument != null ? new[] { argument } : args;
                if (target is MonoBehaviour m && target) UnityPlayer.Send(m, method, call);
                else if (target is GameObject go && target && method == "SetActive") go.SetActive((bool)call[0]);
            }
            foreach (Delegate d in listeners.ToList())
            {
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); UnityPlayer.Exceptions.Add(e.InnerException); }
            }
        }

        internal UnityEventBase CloneMapped(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.persistent = persistent.Select(p => ((Object)UnityPlayer.MapValue(p.target, map), p.method, p.argument)).ToList();
            copy.listeners = new List<Delegate>(listeners);
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => Raise();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) => Raise(arg0);
    }
}
