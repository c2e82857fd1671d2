/*
 * Downloads a text document chosen by the game language and shows it in contentsLabel, with a
 * close handler that removes the popup. Awake localises child labels, builds the URL and starts a
 * coroutine that waits for the download before filling the label.
 */
using UnityEngine;
using System.Collections;

public class NGUISubscriptionWithdrawal : MonoBehaviour
{
	public UILabel contentsLabel;

    private const string REMOTE_WEB_URL = "http://content.example/Subscription/";

	// Use this for initialization
	void Awake ()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

        string fileName;

        // Korean gets the _KR file; every other language falls back to _EN.
        if (DataManager.language == E_LANGUAGE.E_KOREAN) 
        {
            fileName = REMOTE_WEB_URL + "SubscriptionWithdrawal_KR.txt";
        } 
        else 
        {
            fileName = REMOTE_WEB_URL + "SubscriptionWithdrawal_EN.txt";
        }

        DownloadText(fileName);
	}

    public void DownloadText(string path)
    {
        StartCoroutine(ProcessText(path));
    }
    
    IEnumerator ProcessText(string path)
    {
        WWW textUrl = new WWW(path);
        textUrl.threadPriority = ThreadPriority.Low;
        
        // Suspends the coroutine until the WWW request finishes.
        yield return textUrl;

        contentsLabel.text = textUrl.text;
        
        // Releases the request once its text has been copied into the label.
        textUrl.Dispose();
        textUrl = null;
    }
	//____________________________________________________________________EVENT
	public void OnClickClose()
	{
		NGUITools.DestroyImmediate( gameObject );
	}
}
