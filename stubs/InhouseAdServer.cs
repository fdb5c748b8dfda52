// Stand-in for the studio's in-house ad server: serves the slot list (slots.json) and the slot
// images from the adserver folder beside the program, on this machine's loopback only. "{base}"
// in the list becomes the server's own address.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class InhouseAdServer
{
    static string url;

    /// <summary>Starts the server once and returns its address.</summary>
    public static string Start()
    {
        if (url != null) return url;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        url = "http://127.0.0.1:" + port + "/";
        new Thread(() => { while (true) Serve(listener.GetContext()); }) { IsBackground = true }.Start();
        return url;
    }

    static void Serve(HttpListenerContext context)
    {
        string file = Path.Combine(AppContext.BaseDirectory, "adserver", Path.GetFileName(context.Request.Url.AbsolutePath));
        if (File.Exists(file))
        {
            byte[] body = File.ReadAllBytes(file);
            if (file.EndsWith(".json")) body = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(body).Replace("{base}", url));
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
        else
        {
            context.Response.StatusCode = 404;
        }
        context.Response.Close();
    }
}
