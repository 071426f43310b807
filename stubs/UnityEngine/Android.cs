// Stand-in for the Unity engine's Java bridge. No Java VM runs here: a call hands back the device's answer for its
// class and member (UnityEngine.StandIn.Device.JavaAnswers, set by the host; an answer that is a
// Func<object[], object> is run with the call's arguments, as the host's stand-in for that Java method); one with no
// answer does nothing, hands back the type's default value and is reported once per class and member.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static readonly HashSet<string> s_Reported = new HashSet<string>();
        internal readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

        T Answer<T>(string member, params object[] args)
        {
            if (Device.JavaAnswers.TryGetValue(m_ClassName + "." + member, out var answer))
                return (T)(answer is Func<object[], object> method ? method(args) : answer);
            lock (s_Reported)
                if (s_Reported.Add(m_ClassName + "." + member))
                    Debug.LogWarning($"No Java VM: {m_ClassName}.{member} is not run");
            return default(T);
        }

        public void Call(string methodName, params object[] args) => Answer<object>(methodName, args);
        public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
        public void CallStatic(string methodName, params object[] args) => Answer<object>(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
        public T Get<T>(string fieldName) => Answer<T>(fieldName);
        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
