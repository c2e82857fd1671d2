// Stands in for the store plug-in's logging helper (Utils.logObject), which writes an object,
// or each item of a list, to the log.
using System.Collections;
using System.Text;
using UnityEngine;

public static class Utils
{
    /// <summary>Logs the object; a list or dictionary is logged item by item.</summary>
    public static void logObject(object obj)
    {
        Debug.Log(Describe(obj));
    }

    private static string Describe(object obj)
    {
        if (obj == null)
            return "null";
        if (obj is string)
            return (string)obj;
        IDictionary dict = obj as IDictionary;
        if (dict != null)
        {
            StringBuilder sb = new StringBuilder("{");
            foreach (DictionaryEntry entry in dict)
                sb.Append(' ').Append(Describe(entry.Key)).Append(": ").Append(Describe(entry.Value)).Append(',');
            return sb.Append(" }").ToString();
        }
        IEnumerable list = obj as IEnumerable;
        if (list != null)
        {
            StringBuilder sb = new StringBuilder("[");
            foreach (object item in list)
                sb.Append(' ').Append(Describe(item)).Append(',');
            return sb.Append(" ]").ToString();
        }
        return obj.ToString();
    }
}
