// Stand-in for Unity's UnityEngine.MonoBehaviour, coroutines and yield instructions (engine not rebuilt).
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;
        public bool useGUILayout { get; set; } = true;

        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.invokes.Add(new InvokeCall { mb = this, name = methodName, due = EngineHost.now + time, rate = repeatRate });
        }
        public void CancelInvoke() { EngineHost.invokes.RemoveAll(i => i.mb == (object)this); }
        public void CancelInvoke(string methodName) { EngineHost.invokes.RemoveAll(i => i.mb == (object)this && i.name == methodName); }
        public bool IsInvoking() { return EngineHost.invokes.Any(i => i.mb == (object)this); }
        public bool IsInvoking(string methodName) { return EngineHost.invokes.Any(i => i.mb == (object)this && i.name == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (destroyed || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { mb = this, e = routine };
            EngineHost.coroutines.Add(c);
            EngineHost.Resume(c);
            return c;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineHost.Find(GetType(), methodName, value == null ? 0 : 1);
            return m == null ? null : StartCoroutine((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }));
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) EngineHost.Kill(c => c == routine); }
        public void StopCoroutine(IEnumerator routine) { EngineHost.Kill(c => c.e == routine); }
        public void StopCoroutine(string methodName) { EngineHost.Kill(c => c.mb == (object)this && c.e.GetType().Name.Contains("<" + methodName + ">")); }
        public void StopAllCoroutines() { EngineHost.Kill(c => c.mb == (object)this); }
    }

    internal class InvokeCall { public MonoBehaviour mb; public string name; public double due; public float rate; }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour mb;
        internal IEnumerator e;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool late, done;
        internal Coroutine waiter;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        Func<bool> f;
        public WaitWhile(Func<bool> predicate) { f = predicate; }
        public override bool keepWaiting { get { return f(); } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        Func<bool> f;
        public WaitUntil(Func<bool> predicate) { f = predicate; }
        public override bool keepWaiting { get { return !f(); } }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double end;
        public WaitForSecondsRealtime(float time) { end = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < end; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }
}
