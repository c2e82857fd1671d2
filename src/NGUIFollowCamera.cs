using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class NGUIFollowCamera : MonoBehaviour
{
	public GameObject target;


    public void SetTarget(GameObject target)
    {
        this.target = target;
    }

    void Awake()
    {
        target = GameObject.Find("Camera_map3D");
    }

    void Start()
    {
        
    }

    void Update()
    {
        if(target != null)
            this.transform.rotation = target.transform.rotation;
    }
}
