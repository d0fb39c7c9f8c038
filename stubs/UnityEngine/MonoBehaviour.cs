// Stand-in for Unity's UnityEngine.MonoBehaviour, coroutines and yield instructions (engine not rebuilt).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add(new InvokeCall { mb = this, name = methodName, due = EngineHost.now + time });
        }
        public void CancelInvoke(string methodName) { EngineHost.invokes.RemoveAll(i => i.mb == (object)this && i.name == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // A null routine gives null here with no message, whereas Unity throws a
            // NullReferenceException.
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
        public void StopAllCoroutines() { EngineHost.Kill(c => c.mb == (object)this); }
    }

    internal class InvokeCall { public MonoBehaviour mb; public string name; public double due; }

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

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
