// Stand-in for the Unity engine (not a rebuilt engine): there is no Java side on this machine.
// An object asked for stands for the Java one; calls on it go to `javaSide`, the stand-in's own
// hook for whatever plays the device's Java code (a plug-in stand-in such as a sign-in SDK),
// and do nothing when it is not set. Other values are their defaults.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Stand-in's own: receives each void call made on a Java object (method, arguments).</summary>
        public static Action<string, object[]> javaSide;

        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void Call(string methodName, params object[] args)
        {
            if (javaSide != null)
                javaSide(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Default<T>();
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Default<T>();
        }

        public T GetStatic<T>(string fieldName)
        {
            return Default<T>();
        }

        static T Default<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject("java.lang.Object");
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
