using UnityEngine;

/// <summary>
/// Gives the one instance of a manager component T. The first access takes the T already in the
/// scene, or makes a GameObject carrying a new T that lives through scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_Instance = null;

	public static T Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = (T)Object.FindObjectOfType(typeof(T));
				if (s_Instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					s_Instance = go.AddComponent<T>();
					Object.DontDestroyOnLoad(go);
				}
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// Whether the instance exists already; unlike Instance, this makes none.
	/// </summary>
	public static bool IsInstance()
	{
		if (s_Instance == null)
			s_Instance = (T)Object.FindObjectOfType(typeof(T));
		return s_Instance != null;
	}

	// Other names callers use for Instance.
	public static T instance { get { return Instance; } }
	public static T GetInstance() { return Instance; }
}
