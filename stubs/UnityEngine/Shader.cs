// Stands in for the Unity engine, which these machines lack: shaders, found by name. The stand-in draws
// nothing, so a shader is its name: Find gives the one shader of that name, made the first time.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();

        Shader() { }

        Shader(string name) { this.name = name; }

        public static Shader Find(string name)
        {
            if (name == null)
                return null;
            lock (byName)
            {
                Shader s;
                if (!byName.TryGetValue(name, out s))
                {
                    s = new Shader(name);
                    byName[name] = s;
                }
                return s;
            }
        }

        // Shaders are made ready before first use so that no frame stalls on it; the stand-in's
        // shaders hold nothing to prepare.
        public static void WarmupAllShaders()
        {
        }
    }
}
