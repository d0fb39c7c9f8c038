// Stand-in for Unity's Android bridge (engine not rebuilt): the device's activity answers through messages to the SDKManager object.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            if (className != "currentActivity") { Debug.Log("AndroidJavaObject " + className + "." + methodName); return; }
            switch (methodName)
            {
                case "OpenAdvertising": EngineHost.After(1f, () => Reply("OnCloseAdvertising", "")); break;
                case "Pay": EngineHost.After(0f, () => Reply("OnPayFinish", "1")); break;
                case "QuitGame": Application.Quit(); break;
                default: Debug.Log("Android activity call: " + methodName + "(" + string.Join(", ", args ?? new object[0]) + ")"); break;
            }
        }
        static void Reply(string method, string arg)
        {
            var sdk = GameObject.Find("SDKManager");
            if (sdk != null) sdk.SendMessage(method, arg);
        }
        public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default(T); }
        public void CallStatic(string methodName, params object[] args) { Debug.Log("AndroidJavaObject " + className + "." + methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { CallStatic(methodName, args); return default(T); }
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(fieldName);
            return default(T);
        }
        public T Get<T>(string fieldName) { return default(T); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
