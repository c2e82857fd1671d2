// Stands in for the game's servers, which these machines lack: one HTTP listener on 127.0.0.1 that
// is both the patch CDN the title reads (GAME_SERVER_HOST: its config, patch list and state files,
// Cdn.cs) and the game server the server list table names (POST /index, GameApi.cs).
// Run: dotnet run --project stubs/GameServer [port]   (port 8080 when none is given)
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;

public static class Program
{
    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        string root = "http://127.0.0.1:" + port + "/";
        var listener = new HttpListener();
        listener.Prefixes.Add(root);
        listener.Start();
        var api = new GameApi();
        var cdn = new Cdn(root);
        new ChatRelay(api).Start(args.Length > 1 ? int.Parse(args[1]) : 8081);
        new PvpRelay(api).Start(args.Length > 2 ? int.Parse(args[2]) : 8082);
        Console.WriteLine("game server stand-in on " + root);
        while (listener.IsListening)
        {
            HttpListenerContext ctx = listener.GetContext();
            Task.Run(() => Serve(ctx, api, cdn));
        }
        return 0;
    }

    static void Serve(HttpListenerContext ctx, GameApi api, Cdn cdn)
    {
        string path = ctx.Request.Url.AbsolutePath;
        string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
        byte[] reply;
        int status = 200;
        try
        {
            if (path == "/index" && ctx.Request.HttpMethod == "POST")
            {
                var form = HttpUtility.ParseQueryString(body);
                string text = api.Handle(form);
                Console.WriteLine("POST /index " + form["protocolNo"] + " -> " + text);
                reply = Encoding.UTF8.GetBytes(text);
                ctx.Response.ContentType = "application/json";
            }
            else
            {
                reply = cdn.File(path);
                Console.WriteLine(ctx.Request.HttpMethod + " " + path + (reply == null ? " -> 404" : ""));
                if (reply == null) { status = 404; reply = new byte[0]; }
                ctx.Response.ContentType = "text/plain; charset=utf-8";
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(path + ": " + e);
            status = 500;
            reply = new byte[0];
        }
        ctx.Response.StatusCode = status;
        ctx.Response.ContentLength64 = reply.Length;
        ctx.Response.OutputStream.Write(reply, 0, reply.Length);
        ctx.Response.Close();
    }
}
