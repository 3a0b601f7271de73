// Stand-in for UnityEngine's MonoBehaviour (Unity 4.x API surface used by this project): messages by name, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, live, started;
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

        // Finds the message methods of that name with at most one parameter, private and inherited ones too.
        static MethodInfo[] Methods(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo[] found;
            if (methods.TryGetValue(key, out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && list.Count == 0; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
            list.Sort((a, b) => a.GetParameters().Length - b.GetParameters().Length);
            return methods[key] = list.ToArray();
        }

        internal bool Handles(string name) { return Methods(GetType(), name).Length > 0; }

        // Calls a message like Unity: an IEnumerator result runs as a coroutine, an exception is logged.
        internal bool Call(string name, object value = null, bool withValue = false)
        {
            MethodInfo[] found = Methods(GetType(), name);
            if (found.Length == 0) return false;
            MethodInfo m = found[withValue && value != null ? found.Length - 1 : 0];
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                IEnumerator routine = m.Invoke(this, args) as IEnumerator;
                if (routine != null) PlayerLoop.Start(this, routine, null);
            }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
            catch (ArgumentException e) { Debug.LogError(e.ToString()); }
            return true;
        }

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
                if (destroyed || !go.activeInHierarchy) return;
            }
            if (enabled && !live)
            {
                live = true;
                Call("OnEnable");
            }
        }
        internal void Disable()
        {
            if (!live) return;
            live = false;
            Call("OnDisable");
        }
        internal void Deactivate()
        {
            Disable();
            StopAllCoroutines();
        }
        internal void Teardown()
        {
            Disable();
            if (awoken) Call("OnDestroy");
            StopAllCoroutines();
            CancelInvoke();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (go.activeInHierarchy) return PlayerLoop.Start(this, routine, null);
            Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            return null;
        }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo[] found = Methods(GetType(), methodName);
            if (found.Length == 0) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            if (!go.activeInHierarchy) return StartCoroutine((IEnumerator)null);
            MethodInfo m = found[value != null ? found.Length - 1 : 0];
            IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return PlayerLoop.Start(this, routine, methodName);
        }
        public void StopCoroutine(string methodName) { PlayerLoop.routines.ForEach(c => { if (c.owner == this && c.method == methodName) c.done = true; }); }
        public void StopCoroutine(IEnumerator routine) { PlayerLoop.routines.ForEach(c => { if (c.owner == this && c.routine == routine) c.done = true; }); }
        public void StopAllCoroutines() { PlayerLoop.routines.ForEach(c => { if (c.owner == this) c.done = true; }); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // When the call comes due, a name with no matching method is dropped without a
            // message, since Call just returns false, whereas Unity logs that the invoked method
            // couldn't be called.
            PlayerLoop.invokes.Add(new PlayerLoop.Call { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        }
        public void CancelInvoke() { PlayerLoop.invokes.RemoveAll(c => c.owner == this); }
        public void CancelInvoke(string methodName) { PlayerLoop.invokes.RemoveAll(c => c.owner == this && c.method == methodName); }
        public bool IsInvoking(string methodName) { return PlayerLoop.invokes.Exists(c => c.owner == this && c.method == methodName); }

    }
}
