// Stand-in for the game's servers (the clock and the store server the scripts name). One small
// HTTP server on loopback; the HTTP proxy setting points the fixed hosts at it.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Web;

public static class GameServer
{
    static HttpListener listener;
    static int port;

    public static void Start()
    {
        if (listener != null) return;
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
        }
        listener = new HttpListener();
        listener.Prefixes.Add("http://*:" + port + "/");
        listener.Start();
        HttpListener l = listener;
        System.Threading.Tasks.Task.Run(() => serve(l));
    }

    public static void Stop()
    {
        listener?.Close();
        listener = null;
    }

    static async System.Threading.Tasks.Task serve(HttpListener l)
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = await l.GetContextAsync(); }
            catch (Exception) { return; }
            var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
            string body;
            switch (context.Request.Url.AbsolutePath)
            {
                case "/time":
                    body = "{\"time\":\"" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + "\"}";
                    break;
                case "/google_validation":
                    body = result(!string.IsNullOrEmpty(form["ReceiptJson"]) && !string.IsNullOrEmpty(form["Signature"]));
                    break;
                case "/apple_validation":
                    body = result(!string.IsNullOrEmpty(form["ReceiptData"]));
                    break;
                case "/google_payout":
                case "/apple_payout":
                    body = result(true);
                    break;
                default:
                    context.Response.StatusCode = 404;
                    body = "";
                    break;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }
    }

    static string result(bool ok) => "{\"returnvalue\":" + (ok ? 0 : 1) + "}";
}
