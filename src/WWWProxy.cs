using UnityEngine;

/// <summary>
/// Wraps a WWW request; each getter copies the live value of the request when one exists, else it
/// returns the last stored or set value.
/// </summary>
public class WWWProxy
{
    private WWW _www;
    private bool _isDone;
    private string _error;
    private string _text = string.Empty;

    public WWW www
    {
        get
        {
            // A reply that came without a request (the asynchronous and SSL transports) reads as an answered request.
            return _www ?? WWW.Answered( _text, _error );
        }
        set
        {
            _www = value;
        }
    }

    public bool isDone
    {
        get
        {
            if( _www != null )
                this._isDone = _www.isDone;
            // Without a request, this returns only what was set, false by default.
            return this._isDone;
        }
        set
        {
            this._isDone = value;
        }
    }

    public string error
    {
        get
        {
            if( _www != null )
                this._error = _www.error;
            return this._error;
        }
        set
        {
            this._error = value;
        }
    }

    public string text
    {
        get
        {
            if( _www != null )
                this._text = _www.text;
            return this._text;
        }
        set
        {
            this._text = value;
        }
    }

    // The response body as bytes: the request's own bytes, else the stored text in UTF-8.
    public byte[] DataBytes
    {
        get
        {
            if( www != null )
                return www.bytes;
            return System.Text.Encoding.UTF8.GetBytes( this.text ?? string.Empty );
        }
    }

    // True when the request failed: the error is set.
    public bool has_error
    {
        get
        {
            return this.error != null;
        }
    }

    public WWWProxy( WWW www )
    {
        this._www = www;
    }
}
