// Stands in for the Unity engine, which these machines lack: what the engine's editor saves with a
// prefab. A prefab that the start program registers by its scripts gets each script's saved fields
// as the editor would leave them filled: lists and arrays empty, strings empty, serializable classes
// made, and every reference to a GameObject or component a child object of that kind, named after
// the field (its own references filled the same way, a few levels down). A field that holds a prefab
// (named so by the game: "...Prefab", "...Prefeb", "...Pref", "...Prfab", "...Fab"; the code only
// instantiates it) points at a prefab asset outside the scene, not active, filled the same way.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class PrefabWiring
    {
        const int Depth = 3;

        internal static void Build(GameObject prefab, Type[] scripts)
        {
            foreach (Type t in scripts)
                Fill(prefab.GetComponent(t) ?? prefab.AddComponent(t), Depth);
        }

        static void Fill(Component script, int depth) { Fill(script, script, depth); }

        // a blank asset's script: its lists, arrays and strings as the editor saves them, no children
        internal static void FillSaved(Component script) { Fill(script, 0); }

        // the saved fields of target (a script, or a serializable class inside one owned by owner)
        static void Fill(object target, Component owner, int depth)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object current = f.GetValue(target);
                    if (current != null && !(current is Object o && !Object.Alive(o)))
                    {
                        if (depth > 0 && IsSerializableClass(f.FieldType)) Fill(current, owner, depth - 1);
                        continue;
                    }
                    object value = Saved(owner, f.Name, f.FieldType, depth);
                    if (value != null) f.SetValue(target, value);
                }
            }
        }

        static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !typeof(Object).IsAssignableFrom(type) && type.IsSerializable && !type.IsAbstract
                && type != typeof(string) && !type.IsArray && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null;
        }

        static object Saved(Component owner, string name, Type type, int depth)
        {
            if (type == typeof(string)) return string.Empty;
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (IsSerializableClass(type))
            {
                object made = Activator.CreateInstance(type);
                if (depth > 0) Fill(made, owner, depth - 1);
                return made;
            }
            if (depth <= 0) return null;
            bool asset = HoldsPrefab(name);
            if (type == typeof(GameObject)) return Holder(owner, name, asset).gameObject;
            if (type == typeof(Transform)) return Holder(owner, name, asset);
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters) return null;
            GameObject child = Holder(owner, name, asset).gameObject;
            Component c = child.GetComponent(type) ?? child.AddComponent(type);
            if (c != null && !(c is Transform))
            {
                // a prefab asset is saved whole, as a registered prefab is (its prefabs' prefabs
                // blank: their lists, arrays and strings only)
                if (asset) assetsMaking++;
                try { Fill(c, !asset ? depth - 1 : assetsMaking > 1 ? 0 : Depth); }
                finally { if (asset) assetsMaking--; }
            }
            return c;
        }

        static int assetsMaking;

        // the game names the fields that hold a prefab (which its code instantiates) so
        static bool HoldsPrefab(string field)
        {
            return field.IndexOf("pref", StringComparison.OrdinalIgnoreCase) >= 0 || field.IndexOf("fab", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        // the object a reference field points at: a child of the owner, or a prefab asset of its own
        static Transform Holder(Component owner, string name, bool asset)
        {
            return asset ? new GameObject(name, true).transform : Child(owner, name);
        }

        static Transform Child(Component owner, string name) { return Child(owner.transform, name); }

        // a new child of parent: part of the prefab when parent is an asset, else in the scene
        internal static Transform Child(Transform parent, string name)
        {
            var go = new GameObject(name, parent.gameObject.isAsset);
            if (parent.gameObject.isAsset) go.transform.AttachTo(parent);
            else go.transform.SetParent(parent, false);
            return go.transform;
        }
    }
}
