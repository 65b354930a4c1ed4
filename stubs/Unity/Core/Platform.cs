// Stand-in of the Unity engine's platform pieces the app names: the Android Java bridge
// (AndroidJavaObject, AndroidJavaClass) and the editor's Editor class. This is a desktop player, so as
// on a desktop Unity player every use of the Java bridge throws: Android is not available.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected AndroidJavaObject() { }
        public AndroidJavaObject(string className, params object[] args) { throw NotAvailable(className); }
        public void Call(string methodName, params object[] args) { throw NotAvailable(methodName); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { throw NotAvailable(methodName); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { throw NotAvailable(methodName); }
        public FieldType GetStatic<FieldType>(string fieldName) { throw NotAvailable(fieldName); }
        public void Dispose() { }

        internal static Exception NotAvailable(string what) => new Exception("Android is not available on this platform (Java call: " + what + ")");
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw NotAvailable(className); }
    }
}

namespace UnityEditor
{
    public class Editor : UnityEngine.Object { }
}
