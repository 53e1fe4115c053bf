// Stand-in for the game's server, on 127.0.0.1: the init data of <data>/initdata.json, the ad
// callbacks, the avatar upload and the files of <data>/files. Prints each request.
// Usage: GameServer [port=5080] [data folder=./data]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public static class GameServer
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        string data = args.Length > 1 ? args[1] : "data";
        Start(port, data);
        Console.WriteLine("[server] listening on http://127.0.0.1:" + port + "/ with " + Path.GetFullPath(data));
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port, string data)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (Exception) { return; }
                try { Answer(context, data); } catch (Exception e) { Console.Error.WriteLine("[server] " + e.Message); }
                finally { context.Response.Close(); }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static void Answer(HttpListenerContext context, string data)
    {
        HttpListenerRequest request = context.Request;
        string path = request.Url.AbsolutePath;
        byte[] body = new byte[0];
        if (request.HasEntityBody)
        {
            using var ms = new MemoryStream();
            request.InputStream.CopyTo(ms);
            body = ms.ToArray();
        }
        Console.WriteLine("[server] " + request.HttpMethod + " " + request.Url.PathAndQuery);
        string files = Path.Combine(data, "files"), file = Path.Combine(files, Path.GetFileName(path));
        if (path.EndsWith("/tsuser/getGameInitData"))
            Send(context, 200, File.ReadAllBytes(Path.Combine(data, "initdata.json")));
        else if (request.HttpMethod == "POST" && (path.EndsWith("/callback/advCallback") || path.EndsWith("/callback/playAdvCallback")))
        {
            Console.WriteLine("[server] form " + Encoding.UTF8.GetString(body));
            Send(context, 200, Encoding.UTF8.GetBytes("ok"));
        }
        else if (request.HttpMethod == "POST" && path.EndsWith("/tsuser/postIcon"))
        {
            byte[] image = Part(body, request.ContentType, "imgStr");
            if (image == null) { Send(context, 400, Encoding.UTF8.GetBytes("no imgStr")); return; }
            string name = "icon_" + DateTime.UtcNow.Ticks + ".png";
            File.WriteAllBytes(Path.Combine(files, name), image);
            Console.WriteLine("[server] stored " + image.Length + " bytes as " + name);
            Send(context, 200, Encoding.UTF8.GetBytes(name));
        }
        else if (request.HttpMethod == "GET" && File.Exists(file))
            Send(context, 200, File.ReadAllBytes(file));
        else
            Send(context, 404, Encoding.UTF8.GetBytes("not found"));
    }

    static void Send(HttpListenerContext context, int status, byte[] bytes)
    {
        context.Response.StatusCode = status;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
    }

    /// <summary>The bytes of the multipart/form-data part of that name, or null.</summary>
    static byte[] Part(byte[] body, string contentType, string name)
    {
        string boundary = contentType?.Split(';').Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("boundary="))?.Substring(9).Trim('"');
        if (boundary == null) return null;
        string text = Encoding.Latin1.GetString(body);
        foreach (string part in text.Split("--" + boundary))
        {
            int headerEnd = part.IndexOf("\r\n\r\n");
            if (headerEnd < 0 || !part.Substring(0, headerEnd).Contains("name=" + name) && !part.Substring(0, headerEnd).Contains("name=\"" + name + "\"")) continue;
            string content = part.Substring(headerEnd + 4);
            return Encoding.Latin1.GetBytes(content.EndsWith("\r\n") ? content.Substring(0, content.Length - 2) : content);
        }
        return null;
    }
}
