// Stand-in for NGUI's EventDelegate (NGUI 3.x API surface used by this project): a callback or a named method on a MonoBehaviour, called by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    public class Parameter
    {
        public UnityEngine.Object obj;
        // The member of obj whose value is passed, read when the delegate runs (e.g. an input's "value").
        public string field;
        object mValue;
        public object value
        {
            get
            {
                // A field name that matches neither a property nor a field of obj makes this
                // getter throw, because GetField gives null; NGUI instead falls back to returning
                // obj itself.
                if (mValue != null || obj == null || @field == null) return mValue ?? obj;
                PropertyInfo p = obj.GetType().GetProperty(@field);
                return p != null ? p.GetValue(obj) : obj.GetType().GetField(@field).GetValue(obj);
            }
            set { mValue = value; }
        }
    }

    MonoBehaviour mTarget;
    string mMethodName;
    Callback mCallback;
    public Parameter[] parameters;
    public bool oneShot;

    public EventDelegate(Callback call) { mCallback = call; }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    public MonoBehaviour target { get { return mTarget; } }
    public string methodName { get { return mMethodName; } }

    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        int count = parameters == null ? 0 : parameters.Length;
        MethodInfo method = null;
        for (Type t = mTarget.GetType(); t != null && method == null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name == mMethodName && m.GetParameters().Length == count)
                {
                    method = m;
                    break;
                }
            }
        }
        if (method == null)
        {
            Debug.LogError("Could not find method '" + mMethodName + "' with " + count + " parameter(s) on " + mTarget.GetType());
            return false;
        }
        object[] args = new object[count];
        for (int i = 0; i < count; i++) args[i] = parameters[i].value;
        method.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, args, null);
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null) del.Execute();
            if (i < list.Count && list[i] == del && del != null && del.oneShot) list.RemoveAt(i);
            else i++;
        }
    }

    public override string ToString()
    {
        return mCallback != null ? mCallback.Method.Name : (mTarget != null ? mTarget.GetType().Name + "/" + mMethodName : "[delegate]");
    }
}
