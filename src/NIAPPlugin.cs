/*
 * Abstract bridge that sends a serialized request or a plain message to native code.
 */
using UnityEngine;

public abstract class NIAPPlugin : ScriptableObject
{
	public abstract void invoke(NIAPParam param);

    public abstract void showMessage(string msg);
}
