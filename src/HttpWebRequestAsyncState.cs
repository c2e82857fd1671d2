/*
 * Holds the data for one asynchronous HTTP request and the result passed to its handler. The first
 * type carries the post bytes, the request, the handler to call and a caller state object. The
 * second type is what that handler receives: a response stream or an exception, plus the same
 * state.
 */
using System;
using System.Net;


using System.IO;

internal class HttpWebRequestAsyncState
{
    private byte[] _postData;
    private HttpWebRequest _webRequest;
    private Action<HttpWebRequestCallbackState> _responseHandler;
    private object _state;


    public HttpWebRequestAsyncState()
    {

    }

    #region Properties

    public byte[] PostData
    {
        get { return _postData; }
        set { _postData = value; }
    }

    public HttpWebRequest WebRequest
    {
        get { return _webRequest; }
        set { _webRequest = value; }
    }

    public Action<HttpWebRequestCallbackState> ResponseHandler
    {
        get { return _responseHandler; }
        set { _responseHandler = value; }
    }

    public object State
    {
        get { return _state; }
        set { _state = value; }
    }

    #endregion
}

public class HttpWebRequestCallbackState
{
    private Stream _responseStream;
    private Exception _exception;
    private object _state;

    /// <summary>
    /// Success case: the stream is set and Exception stays null.
    /// </summary>
    public HttpWebRequestCallbackState(Stream responseStream, object state)
    {
        ResponseStream = responseStream;
        Exception = null;
        UserState = state;
    }

    /// <summary>
    /// Failure case: ResponseStream is null, so a handler should check Exception before reading the
    /// stream.
    /// </summary>
    public HttpWebRequestCallbackState(Exception exception, object state)
    {
        ResponseStream = null;
        Exception = exception;
        UserState = state;
    }

    #region Properties

    public Stream ResponseStream
    {
        get { return _responseStream; }
        private set { _responseStream = value; }
    }
    /// <summary>
    /// Read-only second name that returns the same stream as ResponseStream.
    /// </summary>
    public Stream respnoseStream { get { return _responseStream; } }

    public Exception Exception
    {
        get { return _exception; }
        private set { _exception = value; }
    }

    public object UserState
    {
        get { return _state; }
        set { _state = value; }
    }

    #endregion
}
