/*
 * Sends a form-encoded POST without blocking by chaining HttpWebRequest's Begin/End calls.
 * PostAsync encodes the form to UTF-8 and packs it, with the request, the handler and the caller's
 * state, into one HttpWebRequestAsyncState. That object then travels as AsyncState through
 * OnGetRequestStream, which writes the body and starts the response, and then through
 * OnGetResponse, which hands the response stream on. Errors inside either callback reach the
 * handler as an exception instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

/// <summary>
/// Asynchronous HTTP POST for DataManager.RequestPOST. The form is url-encoded into the request
/// body; the reply (or the exception) reaches the callback as an HttpWebRequestCallbackState that
/// carries the caller's tag. The callback runs on the request's worker thread.
/// </summary>
public static class HttpSocket
{
    /// <summary>
    /// Errors from WebRequest.Create, the header loop or BeginGetRequestStream are thrown to the
    /// caller here; only errors after the request has started reach responseCallback.
    /// </summary>
    public static void PostAsync(string url, Dictionary<string, string> postData, Action<HttpWebRequestCallbackState> responseCallback, object state, Dictionary<string, string> headers, string contentType)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
        request.Method = "POST";
        request.ContentType = contentType;
        // Sends the body without waiting for an interim 100 Continue reply; the ServicePoint is
        // shared by requests to the same host, so they get this setting too.
        request.ServicePoint.Expect100Continue = false;

        if (headers != null)
        {
            // Assigning through the indexer replaces any value already set under that name.
            foreach (KeyValuePair<string, string> header in headers)
                request.Headers[header.Key] = header.Value;
        }

        HttpWebRequestAsyncState asyncState = new HttpWebRequestAsyncState();
        // The body is encoded here, so the stream callback only writes bytes; for example, key "a
        // b" with value "x&y" becomes a%20b=x%26y.
        asyncState.PostData = Encoding.UTF8.GetBytes(EncodeForm(postData));
        asyncState.WebRequest = request;
        asyncState.ResponseHandler = responseCallback;
        asyncState.State = state;

        request.BeginGetRequestStream(OnGetRequestStream, asyncState);
    }

    /// <summary>
    /// key=value pairs joined by '&amp;', both sides url-encoded.
    /// </summary>
    private static string EncodeForm(Dictionary<string, string> postData)
    {
        StringBuilder sb = new StringBuilder();
        // A null form gives an empty body, the same as an empty dictionary; a null value is sent
        // as "key=".
        if (postData == null)
            return string.Empty;

        foreach (KeyValuePair<string, string> pair in postData)
        {
            if (sb.Length > 0)
                sb.Append('&');
            sb.Append(Uri.EscapeDataString(pair.Key));
            sb.Append('=');
            sb.Append(Uri.EscapeDataString(pair.Value ?? string.Empty));
        }
        return sb.ToString();
    }

    private static void OnGetRequestStream(IAsyncResult result)
    {
        HttpWebRequestAsyncState asyncState = (HttpWebRequestAsyncState)result.AsyncState;
        try
        {
            // Disposing the stream completes the body, which has to happen before BeginGetResponse
            // is called.
            using (Stream requestStream = asyncState.WebRequest.EndGetRequestStream(result))
            {
                requestStream.Write(asyncState.PostData, 0, asyncState.PostData.Length);
            }
            asyncState.WebRequest.BeginGetResponse(OnGetResponse, asyncState);
        }
        catch (Exception ex)
        {
            asyncState.ResponseHandler(new HttpWebRequestCallbackState(ex, asyncState.State));
        }
    }

    private static void OnGetResponse(IAsyncResult result)
    {
        HttpWebRequestAsyncState asyncState = (HttpWebRequestAsyncState)result.AsyncState;
        try
        {
            // EndGetResponse throws a WebException for error HTTP statuses, so those reach the
            // handler as exceptions rather than as a stream.
            WebResponse response = asyncState.WebRequest.EndGetResponse(result);
            asyncState.ResponseHandler(new HttpWebRequestCallbackState(response.GetResponseStream(), asyncState.State));
        }
        catch (Exception ex)
        {
            // A handler that throws while handling a successful response is called a second time
            // here, with its own exception.
            asyncState.ResponseHandler(new HttpWebRequestCallbackState(ex, asyncState.State));
        }
    }
}
