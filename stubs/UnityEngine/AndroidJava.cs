// Stand-in of the Unity engine (not the engine): AndroidJavaObject and AndroidJavaClass; there is no Java here, calls answer default values
// (a Java object is another such object), and the reachability plug-in's status is the device's network.
namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName); }
        public void CallStatic(string methodName, params object[] args) { }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName); }

        /// <summary>getCurReachabilityStatus: 1 (Wi-Fi) while Application.internetReachability has a network, else 0.</summary>
        static ReturnType Answer<ReturnType>(string methodName)
        {
            if (typeof(ReturnType) == typeof(AndroidJavaObject)) return (ReturnType)(object)new AndroidJavaObject(null);
            if (methodName == "getCurReachabilityStatus") return (ReturnType)(object)(Application.internetReachability == NetworkReachability.NotReachable ? 0 : 1);
            return default(ReturnType);
        }

        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
