// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass, the bridge to the Java side of an Android phone.
// This machine is not a phone and runs no Java, so there is no activity, no package info and no signature behind
// any object: every field and method answers the empty value of the type asked for (an empty object, an array
// with no elements, an empty string, zero).
using System;

namespace UnityEngine
{
    public partial class AndroidJavaObject
    {
        public T Call<T>(string methodName, params object[] args)
        {
            return Empty<T>();
        }

        public T Get<T>(string fieldName)
        {
            return Empty<T>();
        }

        public T GetStatic<T>(string fieldName)
        {
            return Empty<T>();
        }

        static T Empty<T>()
        {
            Type type = typeof(T);
            if (type == typeof(string)) return (T)(object)string.Empty;
            if (type.IsArray) return (T)(object)Array.CreateInstance(type.GetElementType(), 0);
            if (type == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject();
            return default(T);
        }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
