/*
 * Passes NGUI drag start and drag end to the object's UIEventListener handlers, so dragging a card
 * reveals it through the same handlers as clicking.
 */
using UnityEngine;

public class NGUIGotcha10DragDropItem : UIDragDropItem
{
	protected override void StartDragging()
	{
		base.StartDragging ();
		
		UIEventListener listener = this.GetComponent<UIEventListener>();
		if( listener != null )
		{
			listener.onDragStart( this.gameObject );
		}
	}

	protected override void OnDragDropStart()
	{
		base.OnDragDropStart ();
	}
	
	protected override void OnDragDropRelease(GameObject surface)
	{
		base.OnDragDropRelease (surface);
	}
	
	/// <summary>
	/// Skips the base end handling and only reports the drag end to the listener.
	/// </summary>
	protected override void OnDragDropEnd()
	{
		UIEventListener listener = this.GetComponent<UIEventListener>();
		if( listener != null )
		{
			listener.onDragEnd( this.gameObject );
		}
	}
}
