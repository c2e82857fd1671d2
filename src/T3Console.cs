/*
 * Shows a one-line text field at the top of the screen once a GUI event carries the open key, and
 * on the send key broadcasts the typed text as OnConsoleMessage to every active GameObject, then
 * empties the field and stops drawing it.
 */
using UnityEngine;

public class T3Console : MonoBehaviour 
{
	protected int consoleStatus =0;  // 0: close 1: open

	protected string inputString = string.Empty;

	protected float oldTimeScale = 0.5f;
	protected float newTimeScale = 0;
	public KeyCode openConsoleKey;
	public KeyCode sendKey;	
	
	protected int heroSelected = 0;
	protected float heroSelectedTime = 0;
	private bool isChangeHero = false;

	private void Start()
	{
		if(gameObject.GetComponent<GUILayer>() == null)
			gameObject.AddComponent<GUILayer>();

		if(gameObject.GetComponent<GUIText>() == null)
			gameObject.AddComponent<GUIText>();		
		newTimeScale = oldTimeScale;
		gameObject.GetComponent<GUIText>().enabled = false;
	}


	private void Update()
	{		
	}

	private void OnGUI()
	{
		if(Event.current.keyCode == openConsoleKey || isChangeHero)
		{
			if(consoleStatus == 0)
			{	
				consoleStatus = 1;
				Screen.showCursor = true;
			}
		}
		
		// The field is drawn only while open; GUI.TextField returns the edited string, so
		// assigning it back keeps typed text between OnGUI calls.
		if(consoleStatus != 0)  
		{						
			inputString = GUI.TextField (new Rect(5,5,Screen.width-10, 20), inputString);
		}
	
		if(Event.current.keyCode == sendKey && consoleStatus == 1)
			Execute();
	}
	
	private void Execute()
	{
		GameObject[] objects = FindObjectsOfType<GameObject>();
		foreach(GameObject gameObject in objects)
		{
			// DontRequireReceiver lets objects without an OnConsoleMessage method be passed over
			// without an error.
			if (gameObject.activeInHierarchy)
				gameObject.SendMessage("OnConsoleMessage", inputString, SendMessageOptions.DontRequireReceiver);			
		}
		
		CloseConsole();
	}
	
	private void CloseConsole()
	{
		inputString = string.Empty;
		consoleStatus = 0;
	}
}
