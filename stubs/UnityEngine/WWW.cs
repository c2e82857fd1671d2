// Stands in for the Unity engine, which these machines lack: a web request over real HTTP
// (System.Net.Http), running in the background; file:// addresses and plain paths read the file.
// A coroutine that yields it resumes when it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task<Result> task;
        readonly string url;

        sealed class Result
        {
            public byte[] bytes = new byte[0];
            public string error;
        }

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        // a request already answered with this body or error (a reply that came by another transport)
        public static WWW Answered(string text, string error)
        {
            return new WWW(string.Empty, Task.FromResult(new Result { bytes = Encoding.UTF8.GetBytes(text ?? string.Empty), error = error }));
        }

        WWW(string url, Task<Result> answered) { this.url = url; task = answered; }

        // with data: a POST of the data with the headers given
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = Fetch(url, postData, headers, cancel.Token);
        }

        static Task<Result> Fetch(string url, byte[] postData, Dictionary<string, string> headers, CancellationToken token)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || !url.Contains("://"))
            {
                string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                var r = new Result();
                try { r.bytes = File.ReadAllBytes(path); }
                catch (Exception e) { r.error = "Couldn't open file " + path + ": " + e.Message; }
                return Task.FromResult(r);
            }
            return Task.Run(async () =>
            {
                var r = new Result();
                try
                {
                    var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
                    if (postData != null) request.Content = new ByteArrayContent(postData);
                    if (headers != null)
                        foreach (var h in headers)
                            if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                            {
                                request.Content.Headers.Remove(h.Key);
                                request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                    using (var response = await client.SendAsync(request, token))
                    {
                        r.bytes = await response.Content.ReadAsByteArrayAsync(token);
                        if (!response.IsSuccessStatusCode)
                            r.error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    r.error = e is OperationCanceledException ? "Request aborted" : e.Message;
                }
                return r;
            });
        }

        public bool isDone { get { return task.IsCompleted; } }

        // null while running and after success
        public string error { get { return task.IsCompleted ? task.Result.error : null; } }

        public byte[] bytes { get { return task.IsCompleted ? task.Result.bytes : new byte[0]; } }

        public string text { get { return new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'); } }

        // a bundle of the downloaded bytes (or of the file, for a file address)
        public AssetBundle assetBundle
        {
            get
            {
                if (!task.IsCompleted) return null;
                if (!url.Contains("://") || url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    return AssetBundle.CreateFromFile(url.Contains("://") ? new Uri(url).LocalPath : url);
                return AssetBundle.CreateFromMemory(task.Result.bytes).assetBundle;
            }
        }

        // kept for the caller; the request runs on the thread pool either way
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;

        // sizes the texture to the downloaded image (read from its PNG, JPEG or GIF header), blank;
        // this stand-in has no image decoder, so the pixels stay clear
        public void LoadImageIntoTexture(Texture2D tex)
        {
            var data = bytes;
            if (tex == null || !AssetFiles.ImageSize(data, out int w, out int h)) return;
            tex.Resize(w, h);
        }

        // there is no download cache here: the address is read as it is
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public void Dispose() { cancel.Cancel(); }
    }

    public enum ThreadPriority { Low = 0, Normal = 2 }

    // form fields, sent url-encoded
    public class WWWForm
    {
        readonly StringBuilder body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (body.Length > 0) body.Append('&');
            body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
