/*
 * Holds one key and object pair; Get casts the object only when the key matches, otherwise returns
 * default.
 */
using UnityEngine;

public class ExtraData : MonoBehaviour
{
	object o;
	string keyString;
	
	public void Set(string key, object _o)
    {
		keyString = key;
		o = _o;
    }
	
	public T Get<T>(string key)
    {
        if (keyString == key)
        {
            return (T)o;
        }
        return default(T);
    }
}
