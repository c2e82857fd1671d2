// What the tests share: one engine at a time (the engine stand-in keeps its objects in statics),
// folders of their own for prefs and resources, the game's first objects as the start program
// builds them, and a local HTTP server that answers the game's requests as a test tells it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestSetup
{
    [ModuleInitializer]
    public static void Init()
    {
        string root = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
        // an earlier run with the same process id leaves its prefs and tables there: none is read
        if (Directory.Exists(root)) Directory.Delete(root, true);
        EngineLoop.DataFolder = Path.Combine(root, "data");
        EngineLoop.ResourcesFolder = Path.Combine(root, "resources");
        Directory.CreateDirectory(EngineLoop.DataFolder);
        Directory.CreateDirectory(EngineLoop.ResourcesFolder);
    }
}

// The game's first scene as the start program builds it (StartScene), without the title, so that
// each test opens the screens it needs. Start() loads it, clearing what earlier tests left.
public static class GameHost
{
    public static DataManager Start()
    {
        StartScene.Register(withTitle: false);
        foreach (MainController old in UnityEngine.Object.FindObjectsOfType<MainController>())
            UnityEngine.Object.DestroyImmediate(old.gameObject);
        // the tutorial manager lives through scene loads: an earlier test's tutorial ends with it
        foreach (TutorialUIManager old in UnityEngine.Object.FindObjectsOfType<TutorialUIManager>())
            UnityEngine.Object.DestroyImmediate(old.gameObject);
        // and so does a level load a screen began: its end would take a later test's RootObject as its level
        foreach (LoadingUI old in UnityEngine.Object.FindObjectsOfType<LoadingUI>())
            UnityEngine.Object.DestroyImmediate(old.gameObject);
        foreach (string kept in new[] { "UIRoot", "CameraUI" })
            for (GameObject old; (old = GameObject.Find(kept)) != null;)
                UnityEngine.Object.DestroyImmediate(old);
        EngineLoop.LoadScene(StartScene.Name);
        EngineLoop.RunFrames(1, 1f / 60f);
        return MainController.dataMgr;
    }

    // the shipped string table read by the game's own reader, in place of the one an earlier test loaded
    public static void ReadShippedStringTable(DataManager dataMgr, [CallerFilePath] string here = "")
    {
        ReadShippedTable("Table/StringTable.txt", () => dataMgr.ReadStringTable(false), here);
    }

    // a table the start ships (its path under example/resources), where the game reads it while read runs
    public static void ReadShippedTable(string table, Action read, [CallerFilePath] string here = "")
    {
        string copy = Path.Combine(EngineLoop.ResourcesFolder, table);
        Directory.CreateDirectory(Path.GetDirectoryName(copy));
        File.Copy(Path.Combine(Path.GetDirectoryName(here), "../../example/resources", table), copy, true);
        Resources.UnloadUnusedAssets();
        try { read(); }
        finally { File.Delete(copy); }
    }

    // runs frames until the condition holds (replies come in on other threads)
    public static bool RunUntil(Func<bool> done, int timeoutMs = 30000)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done())
        {
            if (clock.ElapsedMilliseconds > timeoutMs) return false;
            EngineLoop.RunFrames(1, 1f / 60f);
            Thread.Sleep(1);
        }
        return true;
    }
}

// An HTTP server on this machine that plays the game server for one test: each POST's form goes
// to Reply, keyed by its protocolNo; what Reply returns is the body sent back.
public sealed class TestServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    public readonly string Url;
    readonly List<Dictionary<string, string>> received = new List<Dictionary<string, string>>();
    // the forms received so far (a copy: the server's thread goes on adding to them)
    public List<Dictionary<string, string>> Requests { get { lock (received) return new List<Dictionary<string, string>>(received); } }
    public Func<Dictionary<string, string>, string> Reply = form => "{}";

    public TestServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(Url);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = listener.GetContext(); } catch { return; }
            try { Answer(ctx); }
            catch
            {
                // a reply the test did not write for this request, or a closed server: a failed answer
                try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch { }
            }
        }
    }

    void Answer(HttpListenerContext ctx)
    {
        string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
        var form = new Dictionary<string, string>();
        foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            form[Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
        }
        form["path"] = ctx.Request.Url.AbsolutePath;
        string reply;
        lock (received) { received.Add(form); reply = Reply(form); }
        byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "");
        ctx.Response.ContentType = "application/json";
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.Close();
    }

    // forgets the forms received and answers from now on with reply
    public void Reset(Func<Dictionary<string, string>, string> reply)
    {
        lock (received) { received.Clear(); Reply = reply; }
    }

    // the game's requests go here, through the asynchronous path the client config turns on
    public void Attach(DataManager dataMgr)
    {
        dataMgr.strServerURL = Url;
        TKClientConfig.bHTTPAsync = true;
    }

    public void Dispose() { listener.Close(); }
}
