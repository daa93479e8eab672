// Stand-in for the rim shop's web service: serves webservice/App.svc from data.json and the image
// files beside it, on 127.0.0.1. Paging and search are computed on each request.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace RimStoreService
{
    public class RimStoreServer : IDisposable
    {
        const string ServicePath = "/webservice/App.svc/";
        readonly HttpListener _listener = new HttpListener();
        readonly JObject _data;
        readonly string _folder;

        public string BaseAddress { get; }

        public RimStoreServer(int port = 0, string folder = null)
        {
            _folder = folder ?? AppContext.BaseDirectory;
            _data = JObject.Parse(File.ReadAllText(Path.Combine(_folder, "data.json")));
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseAddress = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(BaseAddress);
            _listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                try { Answer(ctx); }
                catch (Exception) { Reply(ctx.Response, 500, "text/plain", Encoding.UTF8.GetBytes("error")); }
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            var path = ctx.Request.Url.AbsolutePath;
            if (path.StartsWith("/images/"))
            {
                var file = Path.Combine(_folder, "images", Path.GetFileName(path));
                if (File.Exists(file))
                    Reply(ctx.Response, 200, "image/png", File.ReadAllBytes(file));
                else
                    Reply(ctx.Response, 404, "text/plain", Array.Empty<byte>());
                return;
            }
            JToken reply = null;
            var call = path.StartsWith(ServicePath) ? path.Substring(ServicePath.Length).Split('/') : new string[0];
            var query = ctx.Request.QueryString;
            switch (call.FirstOrDefault())
            {
                case "GetCars":
                    reply = new JObject { ["Cars"] = Page("Cars", query) };
                    break;
                case "GetWheels":
                    reply = new JObject { ["Wheels"] = Page("Wheels", query) };
                    break;
                case "GetProducts":
                    var products = new JArray(Page("Products", query).Select(p => new JObject { ["IdProduct"] = p["IdProduct"], ["Name"] = p["Name"], ["Image"] = p["Image"] }));
                    reply = new JObject { ["Products"] = products };
                    break;
                case "GetProduct" when call.Length == 2:
                    var product = _data["Products"].FirstOrDefault(p => (string)p["IdProduct"] == call[1]);
                    reply = product == null ? null : new JObject { ["Product"] = product.DeepClone() };
                    break;
                case "GetImages" when call.Length == 2:
                    var images = _data["Images"][call[1]];
                    reply = images == null ? null : new JObject { ["Images"] = images.DeepClone() };
                    break;
            }
            if (reply == null)
            {
                Reply(ctx.Response, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                return;
            }
            // Image URLs in the data file are relative to the service.
            foreach (var url in reply.SelectTokens("$..Url").ToList())
            {
                url.Replace(BaseAddress + (string)url);
            }
            Reply(ctx.Response, 200, "application/json", Encoding.UTF8.GetBytes(reply.ToString()));
        }

        /// <summary>pageIndex counts from 1; an empty search gives every item.</summary>
        JArray Page(string list, System.Collections.Specialized.NameValueCollection query)
        {
            int.TryParse(query["pageIndex"], out var pageIndex);
            int.TryParse(query["pageSize"], out var pageSize);
            var search = query["search"] ?? "";
            var items = _data[list].Where(i => ((string)i["Name"]).Contains(search, StringComparison.OrdinalIgnoreCase));
            return new JArray(items.Skip(Math.Max(pageIndex - 1, 0) * pageSize).Take(pageSize).Select(i => i.DeepClone()));
        }

        static void Reply(HttpListenerResponse response, int status, string type, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }

    public static class Program
    {
        /// <summary>Usage: RimStoreService [port]; prints the address it serves, then runs until stdin closes or a kill.</summary>
        public static void Main(string[] args)
        {
            using var server = new RimStoreServer(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine(server.BaseAddress);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
