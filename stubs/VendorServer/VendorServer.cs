// Stand-in for the vendor's web server: serves files from a folder and answers the JSON servlet
// (json.html) by tradeId, keeping what the client stores in memory. Listens on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

public partial class VendorServer
{
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, Func<Dictionary<string, string>, JsonData>> trades = new Dictionary<string, Func<Dictionary<string, string>, JsonData>>();
    public readonly string root;
    public readonly string url;

    public VendorServer(string root)
    {
        this.root = Path.GetFullPath(root);
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        url = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(url + "/");
        RegisterAccountTrades();
        RegisterRoomTrades();
        RegisterCatalogueTrades();
        RegisterRenderTrades();
        RegisterShopTrades();
    }

    public VendorServer Start()
    {
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                // A request that can't be answered (the client gone, Stop while it is served, a failing trade) is aborted,
                // so the client sees a network error.
                ThreadPool.QueueUserWorkItem(_ => { try { Serve(ctx); } catch { try { ctx.Response.Abort(); } catch { } } });
            }
        }) { IsBackground = true }.Start();
        return this;
    }

    public void Stop()
    {
        listener.Close();
    }

    // Each group of trades registers its handlers in a file of its own.
    partial void RegisterAccountTrades();
    partial void RegisterRoomTrades();
    partial void RegisterCatalogueTrades();
    partial void RegisterRenderTrades();
    partial void RegisterShopTrades();

    void Serve(HttpListenerContext ctx)
    {
        byte[] body;
        string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
        if (path.EndsWith("json.html"))
        {
            Dictionary<string, string> form = ReadForm(ctx.Request);
            string tradeId;
            form.TryGetValue("tradeId", out tradeId);
            JsonData reply;
            lock (trades)
            {
                Func<Dictionary<string, string>, JsonData> trade;
                reply = tradeId != null && trades.TryGetValue(tradeId, out trade) ? trade(form) : Fail("9999", "unknown tradeId " + tradeId);
            }
            body = Encoding.UTF8.GetBytes(reply.ToJson());
            ctx.Response.ContentType = "application/json; charset=utf-8";
        }
        else
        {
            string file = Path.GetFullPath(Path.Combine(root, path.TrimStart('/')));
            if (!file.StartsWith(root) || !File.Exists(file))
            {
                ctx.Response.StatusCode = 404;
                ctx.Response.Close();
                return;
            }
            body = File.ReadAllBytes(file);
            // A served file names the server as {server} (a group's model list).
            string text = Encoding.UTF8.GetString(body);
            if (text.Contains("{server}")) body = Encoding.UTF8.GetBytes(text.Replace("{server}", url));
        }
        ctx.Response.ContentLength64 = body.Length;
        ctx.Response.OutputStream.Write(body, 0, body.Length);
        ctx.Response.Close();
    }

    static Dictionary<string, string> ReadForm(HttpListenerRequest request)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
        foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            string value = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            // A repeated field (the shopping list's modelId, productId) gives its values joined by commas.
            form[key] = form.ContainsKey(key) ? form[key] + "," + value : value;
        }
        return form;
    }

    static JsonData Ok()
    {
        JsonData reply = new JsonData();
        reply["retCode"] = "0000";
        reply["retMsg"] = "ok";
        return reply;
    }

    static JsonData Fail(string code, string message)
    {
        JsonData reply = new JsonData();
        reply["retCode"] = code;
        reply["retMsg"] = message;
        return reply;
    }
}
