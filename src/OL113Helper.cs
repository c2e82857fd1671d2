/*
 * Keeps an OL113Helper in the scene and forwards strings delivered to OnOL113HelperCallback to the
 * callback given to Init. Init finds or creates the component, stores the callback and returns the
 * component.
 */
using UnityEngine;

public class OL113Helper : MonoBehaviour {

    bool                                m_booleanInitConstructor  = false;
    /// <summary>
    /// The field is static, so every instance shares it and the latest Init replaces any earlier
    /// callback.
    /// </summary>
    static System.Action<string> 				        m_funCBfunctor;

    public static OL113Helper Init(System.Action<string> fun)
    {
        OL113Helper singleton = null;
        if (singleton == null) 
        {
            singleton = FindObjectOfType<OL113Helper>();    
        }
        
        if (singleton == null) 
        {
            singleton = new GameObject("OL113Helper").AddComponent<OL113Helper>();
        }

        singleton.Initialize(fun);

        return singleton;
    }

    private void Initialize(System.Action<string> fun)
    {
        m_funCBfunctor = fun;

        if( m_booleanInitConstructor )
            return;

        m_booleanInitConstructor = true;
    }


    public void CallFineshWithAct( string strTransctionNumber, string strjobTypeIA ) 
    {
    }

    #region Androd method
    void OnOL113HelperCallback(string strCallback)
    {
        // Strings that arrive before Init, or after a null callback was given, are dropped.
        if (m_funCBfunctor != null) 
        {
            m_funCBfunctor( strCallback );
        }
    }
    #endregion
}
