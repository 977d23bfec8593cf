// Stand-in for the VirusTotal service, which can't be reached here: see README.md.
// It does the public API v2's work in memory on 127.0.0.1, with one engine that flags the
// EICAR test string in files and "eicar" in URLs.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace VirusTotalServer
{
    public class Server
    {
        /// <summary>
        /// The real service runs many antivirus engines and finds more than this one test string,
        /// while this stub's only engine flags just EICAR in files and "eicar" in URLs, so every
        /// report here has a total of 1.
        /// </summary>
        const string EICAR = @"X5O!P%@AP[4\PZX54(P^)7CC)7}$EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*";

        /// <summary>
        /// A file or URL that was sent for scanning.
        /// </summary>
        class Item
        {
            public string Permalink;
            public bool Queued;
            public bool Infected;
            public List<string> Comments = new List<string>();
        }

        private HttpListener listener = new HttpListener();
        private int perMinute;
        private Dictionary<string, Item> files = new Dictionary<string, Item>();
        private Dictionary<string, Item> urls = new Dictionary<string, Item>();
        private Dictionary<string, Queue<DateTime>> requests = new Dictionary<string, Queue<DateTime>>();

        public int Port { get; private set; }

        /// <summary>
        /// The API's base address, as VT_API_URL takes it.
        /// </summary>
        public string Url { get { return "http://127.0.0.1:" + Port + "/vtapi/v2/"; } }

        /// <summary>
        /// Port 0 takes a free one.
        /// </summary>
        public Server(int port, int perMinute)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            this.perMinute = perMinute;
        }

        public static void Main(string[] args)
        {
            Server server = new Server(args.Length > 0 ? int.Parse(args[0]) : 8080,
                args.Length > 1 ? int.Parse(args[1]) : 4);
            server.Start();
            Console.WriteLine("VirusTotal stand-in: VT_API_URL=" + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            Thread thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(ctx); }
                catch (Exception ex) { Send(ctx, 500, ex.Message); }
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            NameValueCollection form = new NameValueCollection();
            byte[] file = null;
            HttpContent body = new StreamContent(ctx.Request.InputStream);
            body.Headers.TryAddWithoutValidation("Content-Type", ctx.Request.ContentType ?? "");
            if (body.IsMimeMultipartContent())
            {
                foreach (HttpContent part in body.ReadAsMultipartAsync().Result.Contents)
                {
                    if (part.Headers.ContentDisposition.FileName != null)
                        file = part.ReadAsByteArrayAsync().Result;
                    else
                        form[part.Headers.ContentDisposition.Name.Trim('"')] = part.ReadAsStringAsync().Result;
                }
            }
            else if (body.IsFormData())
                form = body.ReadAsFormDataAsync().Result;

            string key = form["apikey"];
            if (String.IsNullOrEmpty(key))
            {
                Send(ctx, 403, "");
                return;
            }
            if (!Allow(key))
            {
                Send(ctx, 204, null);
                return;
            }

            string resource = form["resource"];
            switch (ctx.Request.Url.AbsolutePath.Replace("/vtapi/v2/", ""))
            {
                case "file/report": Send(ctx, Report(Find(files, resource), resource)); break;
                case "url/report": Send(ctx, Report(Find(urls, resource), resource)); break;
                case "file/scan":
                    if (file == null) { Send(ctx, 400, "No file sent."); return; }
                    string sha256 = Sha256(file);
                    Item sent = Queue(files, sha256, "file/" + sha256,
                        Encoding.ASCII.GetString(file).Contains(EICAR));
                    Send(ctx, new { response_code = 1, resource = sha256, sha256 = sha256, permalink = sent.Permalink,
                        verbose_msg = "Scan request successfully queued, come back later for the report" });
                    break;
                case "url/scan":
                    string url = form["url"] ?? "";
                    Item queued = Queue(urls, url, "url/" + Sha256(Encoding.UTF8.GetBytes(url)),
                        url.IndexOf("eicar", StringComparison.OrdinalIgnoreCase) >= 0);
                    Send(ctx, new { response_code = 1, url = url, permalink = queued.Permalink,
                        verbose_msg = "Scan request successfully queued, come back later for the report" });
                    break;
                case "comments/put":
                    Item item = Find(files, resource) ?? Find(urls, resource);
                    if (item == null)
                    {
                        Send(ctx, new { response_code = 0, verbose_msg = "Could not find resource" });
                        return;
                    }
                    item.Comments.Add(form["comment"]);
                    Send(ctx, new { response_code = 1, verbose_msg = "Your comment was successfully posted" });
                    break;
                default: Send(ctx, 404, "Unknown API method."); break;
            }
        }

        /// <summary>
        /// A key may send perMinute requests in any 60 seconds.
        /// </summary>
        bool Allow(string key)
        {
            Queue<DateTime> sent;
            if (!requests.TryGetValue(key, out sent))
                requests[key] = sent = new Queue<DateTime>();
            while (sent.Count > 0 && (DateTime.Now - sent.Peek()).TotalSeconds >= 60)
                sent.Dequeue();
            if (sent.Count >= perMinute)
                return false;
            sent.Enqueue(DateTime.Now);
            return true;
        }

        static Item Find(Dictionary<string, Item> items, string resource)
        {
            Item item;
            items.TryGetValue(resource ?? "", out item);
            return item;
        }

        Item Queue(Dictionary<string, Item> items, string resource, string link, bool infected)
        {
            Item item = Find(items, resource);
            if (item == null)
                items[resource] = item = new Item();
            // Permalinks point back at this local listener, where no analysis page is served,
            // unlike the real service, whose permalinks open its analysis pages.
            item.Permalink = "http://127.0.0.1:" + Port + "/" + link + "/analysis/";
            item.Infected = infected;
            item.Queued = true;
            return item;
        }

        /// <summary>
        /// A queued item answers -2 once, and its analysis is finished then: the one engine's
        /// verdict is reported from the next request on.
        /// </summary>
        static object Report(Item item, string resource)
        {
            if (item == null)
                return new { response_code = 0, resource = resource,
                    verbose_msg = "The requested resource is not among the finished, queued or pending scans" };
            // Unlike the real service, where analysis takes as long as it takes, an item here is
            // finished as soon as one report has seen it queued. The finished report gives only
            // positives and total, without the real v2 report's per-engine scan results.
            if (item.Queued)
            {
                item.Queued = false;
                return new { response_code = -2, resource = resource, verbose_msg = "Your resource is queued for analysis" };
            }
            return new { response_code = 1, resource = resource, positives = item.Infected ? 1 : 0, total = 1,
                permalink = item.Permalink, verbose_msg = "Scan finished, information embedded" };
        }

        static string Sha256(byte[] data)
        {
            using (SHA256 sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
        }

        static void Send(HttpListenerContext ctx, object answer)
        {
            Send(ctx, 200, JsonConvert.SerializeObject(answer));
        }

        static void Send(HttpListenerContext ctx, int status, string text)
        {
            ctx.Response.StatusCode = status;
            if (text != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(data, 0, data.Length);
            }
            ctx.Response.Close();
        }
    }
}
