/*
 * Popup that shows a caption, a message and an image downloaded from a fixed base path joined to
 * the given file name. SetInfo must run before Start, because Start begins the download with the
 * address SetInfo built. Yes invokes the supplied callback, the link button opens the stored URL,
 * and No or close destroys the popup.
 */
using UnityEngine;
using System.Collections;

public class LinkPopup : MonoBehaviour
{
	const string _linkPath = "http://cdn.example/Event/";

	public UITexture frameTexture;
	public UITexture linkTexture;
	public UILabel captionLabel;
	public UILabel messageLabel;

	string _imgUrl = string.Empty;
	string _openUrl = string.Empty;

	public delegate void _Delegate();
	public _Delegate _callback;
	
	void Start () 
	{
		DownloadImage(_imgUrl);
	}
	
	public void SetInfo(string strCaption, string strMessage, string strImageURL, string url, _Delegate action)
	{
		_imgUrl = _linkPath + strImageURL;
		_openUrl = url;
		_callback = action;

		if (captionLabel != null)
			captionLabel.text = strCaption;

		if (messageLabel != null)
			messageLabel.text = strMessage;
	}

	public void DownloadImage( string url )
	{
		StartCoroutine( ProcessDownload(url) );
	}
	
	IEnumerator ProcessDownload(string url)
	{
		WWW w = new WWW(url);
		w.threadPriority = ThreadPriority.Low;
		yield return w;

		// The texture is first sized to the widget; LoadImageIntoTexture then replaces its size
		// and contents with the downloaded image.
		Texture2D tex = new Texture2D(linkTexture.width, linkTexture.height, TextureFormat.ARGB32, false, true);
		w.LoadImageIntoTexture( tex );
		
		if ( tex != null )
			linkTexture.mainTexture = tex;
		
		w.Dispose();
		w = null;
		tex = null;
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	public void OpenURL(GameObject go)
	{
		Application.OpenURL( _openUrl );
	}

	public void OnYesClick()
	{
		if ( _callback != null )
			_callback();
	}

	public void OnNo()
	{
		OnClose(null);
	}

	public void OnClose(GameObject go)
	{
		Destroy(gameObject);
	}
}
