/*
 * Base for popups: Awake broadcasts OnLocalize down its hierarchy with no receiver required, and
 * the close handler either runs _btnDelegate or destroys the popup.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Xml.Schema;


/// <summary>
/// Use for every popup.
/// </summary>
public class TKPopup : MonoBehaviour
{
	public delegate void ButtonDelegate();
	
	/// <summary>
	/// Use for any popup.
	/// </summary>
	public ButtonDelegate _btnDelegate = null;
	
	private void Awake()
	{
		this.BroadcastMessage( "OnLocalize", SendMessageOptions.DontRequireReceiver );
	}
	
	/// <summary>
	/// Only for popups derived from this class.
	/// </summary>
	protected virtual void Start()
	{
	}
	
	/// <summary>
	/// Close current popup.
	/// </summary>
	public virtual void OnTkPopupCloseButton()
	{
		// If a delegate is set it runs instead of Destroy, so the popup stays unless the delegate
		// removes it.
		if(_btnDelegate != null) _btnDelegate();
		else Destroy(gameObject);
	}
}
