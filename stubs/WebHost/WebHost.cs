// Stand-in for xsp4, the web server that hosts the site. Debian's mono-xsp4 4.2 does not start
// under Mono 6.8: its classes need Mono.Security.Protocol.Tls, which that Mono no longer has.
// This serves one ASP.NET site on 127.0.0.1 through Mono's own System.Web hosting: an
// HttpListener inside the site's application domain hands each request to ASP.NET.
// Use: mono bin/WebHost.exe <site folder> <port>   (the exe must lie in the site's bin/)
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

public class WebHost : MarshalByRefObject
{
    static void Main(string[] args)
    {
        string root = Path.GetFullPath(args[0]);
        int port = int.Parse(args[1]);
        WebHost host = (WebHost)ApplicationHost.CreateApplicationHost(typeof(WebHost), "/", root);
        host.Listen(port);
    }

    public override object InitializeLifetimeService()
    {
        return null;
    }

    public void Listen(int port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Serving " + HttpRuntime.AppDomainAppPath + " on http://127.0.0.1:" + port + "/");
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            ThreadPool.QueueUserWorkItem(state => HttpRuntime.ProcessRequest(new ListenerWorkerRequest(context)));
        }
    }
}

// One request of the listener, handed to ASP.NET.
class ListenerWorkerRequest : SimpleWorkerRequest
{
    private readonly HttpListenerContext context;
    private readonly string path;

    public ListenerWorkerRequest(HttpListenerContext context)
        : base(context.Request.Url.LocalPath.TrimStart('/'), context.Request.Url.Query.TrimStart('?'), null)
    {
        this.context = context;
        path = context.Request.Url.LocalPath;
    }

    public override string GetUriPath() { return path; }
    public override string GetFilePath() { return path; }
    /// <summary>
    /// No path info is split off: a URL such as /a.aspx/x is taken whole as the file path.
    /// </summary>
    public override string GetPathInfo() { return ""; }
    public override string GetFilePathTranslated() { return Path.Combine(HttpRuntime.AppDomainAppPath, path.TrimStart('/')); }
    public override string GetRawUrl() { return context.Request.RawUrl; }
    public override string GetHttpVerbName() { return context.Request.HttpMethod; }
    public override string GetHttpVersion() { return "HTTP/" + context.Request.ProtocolVersion; }
    public override string GetRemoteAddress() { return context.Request.RemoteEndPoint.Address.ToString(); }
    public override int GetRemotePort() { return context.Request.RemoteEndPoint.Port; }
    public override string GetLocalAddress() { return context.Request.LocalEndPoint.Address.ToString(); }
    public override int GetLocalPort() { return context.Request.LocalEndPoint.Port; }

    public override string GetKnownRequestHeader(int index)
    {
        return context.Request.Headers[GetKnownRequestHeaderName(index)];
    }

    public override string GetUnknownRequestHeader(string name)
    {
        return context.Request.Headers[name];
    }

    public override string[][] GetUnknownRequestHeaders()
    {
        string[][] headers = new string[context.Request.Headers.Count][];
        for (int i = 0; i < headers.Length; i++)
            headers[i] = new[] { context.Request.Headers.GetKey(i), context.Request.Headers.Get(i) };
        return headers;
    }

    public override bool IsEntireEntityBodyIsPreloaded() { return false; }
    public override byte[] GetPreloadedEntityBody() { return null; }

    public override int ReadEntityBody(byte[] buffer, int size)
    {
        return context.Request.HasEntityBody ? context.Request.InputStream.Read(buffer, 0, size) : 0;
    }

    public override void SendStatus(int statusCode, string statusDescription)
    {
        context.Response.StatusCode = statusCode;
        context.Response.StatusDescription = statusDescription;
    }

    public override void SendKnownResponseHeader(int index, string value)
    {
        SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
    }

    public override void SendUnknownResponseHeader(string name, string value)
    {
        // Transfer-Encoding and Connection are left to HttpListener, which handles chunking and
        // keep-alive itself; Content-Length and Content-Type go to the response's own properties.
        if (name == "Content-Length") context.Response.ContentLength64 = long.Parse(value);
        else if (name == "Content-Type") context.Response.ContentType = value;
        else if (name != "Transfer-Encoding" && name != "Connection") context.Response.AddHeader(name, value);
    }

    public override void SendResponseFromMemory(byte[] data, int length)
    {
        context.Response.OutputStream.Write(data, 0, length);
    }

    public override void SendResponseFromFile(string filename, long offset, long length)
    {
        using (FileStream file = File.OpenRead(filename))
        {
            file.Seek(offset, SeekOrigin.Begin);
            byte[] data = new byte[length];
            SendResponseFromMemory(data, file.Read(data, 0, data.Length));
        }
    }

    public override void SendResponseFromFile(IntPtr handle, long offset, long length)
    {
        throw new NotSupportedException();
    }

    public override void FlushResponse(bool finalFlush)
    {
        context.Response.OutputStream.Flush();
    }

    public override void EndOfRequest()
    {
        context.Response.Close();
    }
}
