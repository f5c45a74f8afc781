// Stands in for UnityEngine's Android Java bridge: as on any host that is not Android, every use throws.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw NotAndroid(); }

        protected AndroidJavaObject() { }

        internal static Exception NotAndroid() { return new PlatformNotSupportedException("AndroidJavaObject is only available on Android."); }

        public void Call(string methodName, params object[] args) { throw NotAndroid(); }
        public T Call<T>(string methodName, params object[] args) { throw NotAndroid(); }
        public T GetStatic<T>(string fieldName) { throw NotAndroid(); }
        public T CallStatic<T>(string methodName, params object[] args) { throw NotAndroid(); }
        public void CallStatic(string methodName, params object[] args) { throw NotAndroid(); }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw NotAndroid(); }
    }
}
