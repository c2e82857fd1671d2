// Stands in for the Unity engine, which these machines lack: a data object that is not in the scene.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        // a new one of the type (Resources makes its placeholders so)
        internal static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            o.name = "";
            return o;
        }
    }
}
