// Stand-in web server on 127.0.0.1 (not the real hosts): it serves the ad config file kept beside it and answers as
// the game server's API. Usage: dotnet run --project stubs/Server -- PORT
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

StandInServer.Start(args.Length > 0 ? int.Parse(args[0]) : 8090);
Thread.Sleep(Timeout.Infinite);

public static class StandInServer
{
    // The keys of WebRequest's ck signature, as the game server's administrator set them.
    const string KeyForHashHead = "YOUR_HASH_KEY_HEAD", KeyForHashTail = "YOUR_HASH_KEY_TAIL";
    static int lastUserID = 1000;

    public static HttpListener Start(int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Stand-in server on http://127.0.0.1:" + port);
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                try { Answer(listener.GetContext()); }
                catch (HttpListenerException) { }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static void Answer(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string path = request.Url.AbsolutePath, body;
        int status = 200;
        if (request.HttpMethod == "GET" && path == "/adorder/5091A.txt")
            body = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "5091A.txt"));
        else if (request.HttpMethod == "POST" && path.StartsWith("/ari/api/"))
            body = Api(Path.GetFileName(path), new StreamReader(request.InputStream).ReadToEnd(), ref status);
        else
        {
            status = 404;
            body = "not found";
        }
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = status;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    static string Api(string name, string form, ref int status)
    {
        var fields = form.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(f => f.Split('=')).Select(p => (key: WebUtility.UrlDecode(p[0]), value: WebUtility.UrlDecode(p.ElementAtOrDefault(1) ?? ""))).ToList();
        string signed = KeyForHashHead + string.Concat(fields.Where(f => f.key != "ck").Select(f => f.value)) + KeyForHashTail;
        string ck = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(signed))).ToLowerInvariant();
        if (!fields.Contains(("ck", ck)))
        {
            status = 403;
            return "bad ck";
        }
        switch (name)
        {
            case "newuid.php": return Interlocked.Increment(ref lastUserID).ToString();
            case "checkalive.php": return "alive";
            case "iosverify.php":
            case "androidverify.php": return "unpaid";
            default: return "ok";
        }
    }
}
