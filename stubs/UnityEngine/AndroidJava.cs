// Stands in for the Unity engine, which these machines lack: calls into the Android Java runtime.
// This machine runs no Java: a Java class is played by a C# stand-in marked [JavaClass("its.java.Name")]
// (the plug-ins' stand-ins are in stubs/AndroidPlugins/). AndroidJavaClass calls the stand-in's static
// members, an AndroidJavaObject the members of the stand-in object it holds. A class no stand-in plays
// answers every call with the default value of its type. The Java side answers the game through
// com.unity3d.player.UnityPlayer.UnitySendMessage, which the engine delivers in a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // marks a C# class as the stand-in for the Java class of that name
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public readonly string name;
        public JavaClassAttribute(string name) { this.name = name; }
    }

    public class AndroidJavaObject : IDisposable
    {
        // the Java classes that have stand-ins, by name
        static Dictionary<string, Type> javaClasses;

        // the stand-in object (null for a class) and its class (null when no stand-in plays it)
        readonly object target;
        readonly Type javaClass;

        internal AndroidJavaObject() { }

        internal AndroidJavaObject(object target) { this.target = target; javaClass = target.GetType(); }

        internal AndroidJavaObject(string className)
        {
            if (javaClasses == null)
                javaClasses = typeof(AndroidJavaObject).Assembly.GetTypes()
                    .Where(t => t.GetCustomAttribute<JavaClassAttribute>() != null)
                    .ToDictionary(t => t.GetCustomAttribute<JavaClassAttribute>().name);
            javaClasses.TryGetValue(className, out javaClass);
        }

        public void Call(string methodName, params object[] args) { Invoke(target, methodName, args); }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return As<ReturnType>(Invoke(target, methodName, args)); }

        public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args); }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return As<ReturnType>(Invoke(null, methodName, args)); }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (javaClass == null) return default(FieldType);
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
            FieldInfo field = javaClass.GetField(fieldName, flags);
            if (field != null) return As<FieldType>(field.GetValue(null));
            PropertyInfo property = javaClass.GetProperty(fieldName, flags);
            if (property != null) return As<FieldType>(property.GetValue(null));
            Debug.LogError("java.lang.NoSuchFieldError: " + javaClass.Name + "." + fieldName);
            return default(FieldType);
        }

        public void Dispose() { }

        // calls the stand-in's method of that name that takes these arguments (static when on is null)
        object Invoke(object on, string methodName, object[] args)
        {
            if (javaClass == null) return null;
            var flags = BindingFlags.Public | (on == null ? BindingFlags.Static : BindingFlags.Instance);
            foreach (MethodInfo m in javaClass.GetMethods(flags))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name != methodName || ps.Length != args.Length) continue;
                bool fits = true;
                for (int i = 0; i < ps.Length; i++)
                    if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) fits = false;
                if (fits) return m.Invoke(on, args);
            }
            Debug.LogError("java.lang.NoSuchMethodError: " + javaClass.Name + "." + methodName);
            return null;
        }

        // a Java object comes back held in an AndroidJavaObject, a value as itself
        static T As<T>(object value)
        {
            if (value == null) return default(T);
            if (typeof(T) == typeof(AndroidJavaObject) && !(value is AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value);
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    // delivers the messages the Java side sends, once a frame (the player's main thread)
    sealed class UnitySendMessagePump : MonoBehaviour
    {
        static UnitySendMessagePump pump;
        static List<string[]> queue = new List<string[]>();

        internal static void Queue(string gameObjectName, string methodName, string message)
        {
            if (pump == null)
            {
                var go = new GameObject("UnitySendMessage");
                pump = go.AddComponent<UnitySendMessagePump>();
                DontDestroyOnLoad(go);
            }
            queue.Add(new[] { gameObjectName, methodName, message });
        }

        void Update()
        {
            // messages sent while these are delivered wait for the next frame
            List<string[]> due = queue;
            queue = new List<string[]>();
            foreach (string[] m in due)
            {
                GameObject go = GameObject.Find(m[0]);
                if (go == null) Debug.LogWarning("UnitySendMessage: object " + m[0] + " not found!");
                else go.SendMessage(m[1], m[2]);
            }
        }
    }
}

namespace com.unity3d.player
{
    // the player's Java class, as the plug-ins call it
    public static class UnityPlayer
    {
        // calls methodName(message) on the scripts of the active GameObject of that name, in a later frame
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            UnityEngine.UnitySendMessagePump.Queue(gameObjectName, methodName, message);
        }
    }
}
