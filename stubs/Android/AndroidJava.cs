// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaClass / AndroidJavaObject): the Java classes of the
// stand-in device are the C# classes of this project named like them (com.unity3d.player.UnityPlayer,
// com.sylato.notification_library.Notifier); objects are made, called and read by name.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private Type m_Class;
        private object m_Object;

        public AndroidJavaObject(string className, params object[] args)
        {
            for (int i = 0; i < args.Length; ++i)
            {
                AndroidJavaObject javaObject = args[i] as AndroidJavaObject;
                if (javaObject != null)
                {
                    args[i] = javaObject.m_Object;
                }
            }
            m_Class = findClass(className);
            m_Object = Activator.CreateInstance(m_Class, args);
        }

        protected AndroidJavaObject(Type javaClass, object javaObject)
        {
            m_Class = javaClass;
            m_Object = javaObject;
        }

        public void Call(string methodName, params object[] args)
        {
            // Finds the method by name alone, so an overloaded name throws AmbiguousMatchException
            // here, while Unity picks the Java overload from the argument types.
            m_Class.GetMethod(methodName).Invoke(m_Object, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return (T)m_Class.GetMethod(methodName).Invoke(m_Object, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            object value = m_Class.GetField(fieldName, BindingFlags.Public | BindingFlags.Static).GetValue(null);
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                value = new AndroidJavaObject(value.GetType(), value);
            }
            return (T)value;
        }

        protected static Type findClass(string className)
        {
            return typeof(AndroidJavaObject).Assembly.GetType(className);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(findClass(className), null)
        {
        }
    }
}
