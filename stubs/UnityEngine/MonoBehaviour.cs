// Stand-in for the Unity engine: MonoBehaviour (life messages, coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_EnableCalled, m_Started;

        public static void print(object message) => Debug.Log(message);

        internal void Call(string message)
        {
            var m = Messages.Find(GetType(), message, 0);
            // A message written as a coroutine (IEnumerator Start) runs as one, as in the engine.
            if (m != null && Messages.Call(this, m, null) is IEnumerator routine) StartCoroutine(routine);
        }
        internal void Call(string message, object arg)
        {
            var m = Messages.Find(GetType(), message, 1);
            if (m != null) Messages.Call(this, m, new[] { arg });
        }

        // The object became active in the running scene (or this was added to an active one).
        internal void Activate()
        {
            if (m_Destroyed) return;
            if (!m_Awoken) { m_Awoken = true; Call("Awake"); }
            if (m_Enabled && !m_EnableCalled && !m_Destroyed && m_GameObject.activeInHierarchy)
            {
                m_EnableCalled = true;
                Engine.s_Behaviours.Add(this);
                Call("OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (m_EnableCalled)
            {
                m_EnableCalled = false;
                Engine.s_Behaviours.Remove(this);
                Call("OnDisable");
            }
            StopAllCoroutines();
        }

        internal void EnabledChanged()
        {
            if (m_GameObject == null || !m_GameObject.m_IsLive || !m_GameObject.activeInHierarchy) return;
            if (m_Enabled) Activate();
            else if (m_EnableCalled)
            {
                m_EnableCalled = false;
                Engine.s_Behaviours.Remove(this);
                Call("OnDisable");
            }
        }

        internal void Destroyed()
        {
            if (m_Destroyed) return;
            Deactivate();
            CancelInvoke();
            if (m_Awoken) Call("OnDestroy");
            m_Destroyed = true;
        }

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName, 1) ?? Messages.Find(GetType(), methodName, 0);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            var routine = Messages.Call(this, m, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
            return routine == null ? null : StartCoroutine(routine, methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, methodName);
            Engine.s_Coroutines.Add(co);
            co.Run();
            return co;
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in Engine.s_Coroutines.ToArray())
                if (co.m_Owner == this && co.m_Root == routine) co.Stop();
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var co in Engine.s_Coroutines.ToArray())
                if (co.m_Owner == this && co.m_MethodName == methodName) co.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (var co in Engine.s_Coroutines.ToArray())
                if (co.m_Owner == this) co.Stop();
        }

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
        public void CancelInvoke() => Engine.s_Invokes.RemoveAll(i => i.Owner == this);
        public void CancelInvoke(string methodName) => Engine.s_Invokes.RemoveAll(i => i.Owner == this && i.Method == methodName);
        public bool IsInvoking() => Engine.s_Invokes.Any(i => i.Owner == this);
        public bool IsInvoking(string methodName) => Engine.s_Invokes.Any(i => i.Owner == this && i.Method == methodName);
    }

    public class YieldInstruction { }

    // A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested, its caller resumes when it ends).
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly string m_MethodName;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        float m_ResumeAt;
        internal int m_LastFrame = -1;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner; m_Root = routine; m_MethodName = methodName;
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            m_Done = true;
            Engine.s_Coroutines.Remove(this);
        }

        // Runs the routine until it yields something to wait for, or ends.
        internal void Run()
        {
            m_LastFrame = Time.frameCount;
            m_Wait = null;
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Stop(); ResumeWaiters(); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                if (y is WaitForSeconds w) m_ResumeAt = Time.time + w.Seconds;
                m_Wait = y;
                return;
            }
        }

        // A coroutine that yielded this one goes on in the same frame, as soon as this one ends.
        void ResumeWaiters()
        {
            foreach (var co in Engine.s_Coroutines.ToArray())
                if (co.m_Wait == this && !co.m_Done) co.Run();
        }

        internal bool WaitsForEndOfFrame => m_Wait is WaitForEndOfFrame;

        internal bool Ready()
        {
            switch (m_Wait)
            {
                case Coroutine c: return c.m_Done;
                case WaitForSeconds _: return Time.time >= m_ResumeAt;
                case AsyncOperation op: return op.isDone;
                case WaitForEndOfFrame _: return false;
                default: return m_LastFrame != Time.frameCount;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        // Private, as in the engine: the game reads it by reflection.
        private readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
        internal float Seconds => m_Seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// No case in Coroutine.Ready matches this, so a coroutine that yields it resumes on the next
    /// frame, as after yield null. Unity resumes it after the next fixed physics step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal virtual bool Poll() => m_IsDone;
        public bool isDone => Poll();
        /// <summary>
        /// This is only ever 0 or 1 here, while Unity reports the fraction done as the operation
        /// runs.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public int priority { get; set; }
    }
}
