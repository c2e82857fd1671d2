/*
 * Controls the dominion name input box and the label that shows the name. The close and input
 * clicks first deselect the field, then use SendMessageUpwards to pass a close request, or the
 * typed value, to an ancestor that handles it.
 */
using UnityEngine;

public class NGUIDominionInputName : MonoBehaviour
{
    public UIInput dominionNameInput;
    public UILabel dominionNameLabel;

    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

	public void SetDominionName(string str)
	{
		dominionNameLabel.text = str;
	}

	public void OnSubmit(GameObject obj)
	{
		// Deselects only while this field holds the input focus, so a submit while another input
		// has focus leaves that focus alone.
		if (UIInput.selection == dominionNameInput)
			dominionNameInput.isSelected = false;
	}

	public void OnClickClose(GameObject obj)
	{
		dominionNameInput.isSelected = false;
		SendMessageUpwards("OnClickInputNameClose");
	}

    public void OnClickInput(GameObject obj)
    {
        dominionNameInput.isSelected = false;
        SendMessageUpwards("OnClickInputNameInput", dominionNameInput.value);
    }
}
