// Stand-in for Unity's Android bridge (engine not rebuilt): the device's activity answers through messages to the SDKManager object.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        /// <summary>
        /// Unity's Call runs the named Java method; this stub only logs it, except on
        /// currentActivity, where it fakes replies to SDKManager.
        /// </summary>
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
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(fieldName);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
