// A stand-in for the outside sites the programs call (the marketplaces' servers, the open-platform
// API, the sellers' back offices): they can't be had here. It is a plain HTTP server, started as
//   mono bin/sites/sites.exe <data.json> [port]
// that answers from the user's data file (read again on every request, so edits apply at once).
// It accepts plain paths and proxy-form requests (an absolute URI in the request line), and routes
// by path: each handler is a static method marked [Route("/path")] (or [Route("host/path")] for a
// path that one site alone answers) in any file of this folder, so a new route is a new file.
// [Route("*")] takes what no other route does (addresses whose path holds an id).
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Web;

namespace Sites
{
    /// <summary>Marks a handler: <c>static string Name(Request r)</c>, returning the reply body.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class RouteAttribute : Attribute
    {
        public string Path { get; }
        public RouteAttribute(string path) { Path = path; }
    }

    /// <summary>One request, with the data file as it is now.</summary>
    public class Request
    {
        public string Method, Host, Path, Body;
        /// <summary>The body as sent (an upload's binary parts); Body is its UTF-8 text.</summary>
        public byte[] Bytes;
        public NameValueCollection Query;
        public HttpListenerRequest Raw;
        /// <summary>Status, headers and cookies of the reply may be set here.</summary>
        public HttpListenerResponse Response;
        public JObject Data;

        public string Cookie { get { return Raw.Headers["Cookie"] ?? ""; } }

        /// <summary>Fields of a form body (application/x-www-form-urlencoded).</summary>
        public NameValueCollection Form { get { return HttpUtility.ParseQueryString(Body ?? ""); } }

        /// <summary>A JSON body as an object (empty when the body is not JSON).</summary>
        public JObject Json
        {
            get
            {
                try { return JObject.Parse(Body); }
                catch (Exception) { return new JObject(); }
            }
        }

        /// <summary>Writes a reply in bytes of its own (a charset other than UTF-8, a picture); the handler returns what this returns.</summary>
        public string Send(byte[] body, string type)
        {
            Response.ContentType = type;
            Response.ContentLength64 = body.Length;
            Response.OutputStream.Write(body, 0, body.Length);
            Response.Close();
            return null;
        }

        /// <summary>The records of one list in the data file (empty when it is absent).</summary>
        public IEnumerable<JObject> List(string name)
        {
            return (Data[name] as JArray ?? new JArray()).OfType<JObject>();
        }

        /// <summary>The shop whose field (token, cookie) equals value; null when none does.</summary>
        public JObject Shop(string field, string value)
        {
            return string.IsNullOrEmpty(value) ? null : List("shops").FirstOrDefault(s => (string)s[field] == value);
        }
    }

    public static class Program
    {
        private static readonly Dictionary<string, MethodInfo> Routes = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: sites.exe <data.json> [port]");
                return 2;
            }
            string dataFile = Path.GetFullPath(args[0]);
            int port = args.Length > 1 ? int.Parse(args[1]) : 8090;
            foreach (MethodInfo m in typeof(Program).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                foreach (RouteAttribute a in m.GetCustomAttributes<RouteAttribute>())
                {
                    Routes[a.Path] = m;
                }
            }
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            Console.WriteLine("stand-in sites listening on http://127.0.0.1:" + port + "/ with " + dataFile);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                Serve(ctx, dataFile);
            }
        }

        private static void Serve(HttpListenerContext ctx, string dataFile)
        {
            HttpListenerRequest raw = ctx.Request;
            // A proxy-form request line carries the whole address; a plain one only the path.
            Uri url = raw.RawUrl.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? new Uri(raw.RawUrl) : raw.Url;
            Request r = new Request { Method = raw.HttpMethod, Host = url.Host, Path = url.AbsolutePath, Raw = raw, Response = ctx.Response };
            r.Query = HttpUtility.ParseQueryString(url.Query);
            string reply;
            int status = 200;
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    raw.InputStream.CopyTo(ms);
                    r.Bytes = ms.ToArray();
                }
                r.Body = Encoding.UTF8.GetString(r.Bytes);
                r.Data = JObject.Parse(File.ReadAllText(dataFile, Encoding.UTF8));
                MethodInfo handler;
                if (Routes.TryGetValue(r.Host + r.Path, out handler) || Routes.TryGetValue(r.Path, out handler) || Routes.TryGetValue("*", out handler))
                {
                    reply = (string)handler.Invoke(null, new object[] { r });
                }
                else
                {
                    status = 404;
                    reply = "stand-in: no route for " + r.Path;
                }
            }
            catch (Exception ex)
            {
                status = 500;
                reply = "stand-in: " + (ex.InnerException ?? ex).Message;
            }
            // A handler may have set the status itself (not found): that is the one sent.
            if (ctx.Response.StatusCode != 200)
            {
                status = ctx.Response.StatusCode;
            }
            Console.WriteLine(r.Method + " " + r.Host + r.Path + " -> " + status);
            try
            {
                if (ctx.Response.StatusCode == 200)
                {
                    ctx.Response.StatusCode = status;
                }
                if (ctx.Response.ContentType == null)
                {
                    string t = reply.TrimStart();
                    ctx.Response.ContentType = (t.StartsWith("{") || t.StartsWith("[") ? "application/json" : "text/html") + "; charset=utf-8";
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "");
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>Times in the data file and in replies.</summary>
    public static class Times
    {
        // The marketplace counts seconds from 1970-01-01 08:00 on the local wall clock (UTC+8 read
        // as local), as the programs' own GetTimeStamp does.
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 8, 0, 0);

        /// <summary>
        /// A time of the data file as seconds: "yyyy-MM-dd HH:mm:ss", a number of seconds, or
        /// "now", "now-3600", "now+86400" (seconds from the moment of the request).
        /// </summary>
        public static long Seconds(JToken t)
        {
            if (t == null || t.Type == JTokenType.Null)
            {
                return 0;
            }
            if (t.Type == JTokenType.Integer || t.Type == JTokenType.Float)
            {
                return (long)t;
            }
            string s = ((string)t).Trim();
            if (s.StartsWith("now"))
            {
                long now = (long)(DateTime.Now - Epoch).TotalSeconds;
                return s.Length == 3 ? now : now + long.Parse(s.Substring(3));
            }
            long n;
            return long.TryParse(s, out n) ? n : (long)(DateTime.Parse(s) - Epoch).TotalSeconds;
        }

        public static string Date(long seconds)
        {
            return Epoch.AddSeconds(seconds).ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>A copy of a record with its time fields written as seconds (or as dates).</summary>
        public static JObject Out(JObject record, bool asDate, params string[] timeFields)
        {
            JObject o = (JObject)record.DeepClone();
            foreach (string f in timeFields)
            {
                if (o[f] != null)
                {
                    long s = Seconds(o[f]);
                    o[f] = asDate ? (JToken)Date(s) : s;
                }
            }
            return o;
        }
    }
}
