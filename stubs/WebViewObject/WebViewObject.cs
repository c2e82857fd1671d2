// Stands in for the web view plug-in's component (WebViewObject). No browser is at hand here: the
// component keeps what it is told (url, post data, margins, visibility, title, check boxes) and
// shows no page, so the page never calls back.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    private Action<string> callback;
    private bool visibility;
    private bool closeButtonEnabled;
    private string title = string.Empty;
    private string hideTodayMessage = string.Empty;
    private bool hideTodayCheckBoxEnabled;
    private bool hideTodayChecked;
    private int marginLeft, marginTop, marginRight, marginBottom;
    private string url;
    private string postData;

    public bool Visibility { get { return visibility; } }
    public string Url { get { return url; } }
    public string PostData { get { return postData; } }

    /// <summary>Takes the function that messages from the page are handed to.</summary>
    public void Init(Action<string> cb)
    {
        callback = cb;
    }

    /// <summary>Closes the view: it forgets its page and its callback.</summary>
    public void Term()
    {
        callback = null;
        url = null;
        postData = null;
        visibility = false;
    }

    public void SetVisibility(bool v) { visibility = v; }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        marginLeft = left;
        marginTop = top;
        marginRight = right;
        marginBottom = bottom;
    }

    public void LoadURLWithPost(string newUrl, string post)
    {
        url = newUrl;
        postData = post;
    }

    public void EnableCloseButton(bool enable) { closeButtonEnabled = enable; }
    public void SetTitle(string newTitle) { title = newTitle; }
    public void SetHideTodayMessage(string message) { hideTodayMessage = message; }
    public void EnableHideTodayCheckBox(bool enable) { hideTodayCheckBoxEnabled = enable; }
    public void CheckHideToday(bool check) { hideTodayChecked = check; }
}
