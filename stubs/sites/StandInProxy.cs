// Part of the stubs/sites stand-in: routes a program's requests to the outside sites through it.
using System;
using System.Net;

namespace Sites
{
    /// <summary>
    /// Routes the library's requests to outside sites through the stubs/sites stand-in, with no
    /// change to the library's fixed addresses. Once <see cref="Use"/> has run, every http and
    /// https request to a host that is not loopback is sent as plain http with the stand-in as its
    /// proxy: the request line keeps the original absolute URI, so the stand-in routes by site and
    /// path and the shared CookieContainer keeps each cookie on its own site. Requests to
    /// 127.0.0.1/localhost go direct, as before.
    /// Usage: call StandInProxy.Use(stand-in base address) before the library's call. The proxy
    /// address is process-wide: callers that use the stand-in must not run in parallel.
    /// </summary>
    public static class StandInProxy
    {
        // The framework's own http creator, used for every request this class hands on.
        private static readonly IWebRequestCreate Default = (IWebRequestCreate)Activator.CreateInstance(
            typeof(HttpWebRequest).Assembly.GetType("System.Net.HttpRequestCreator"), true);

        private static readonly object Sync = new object();
        private static Uri proxy;
        private static bool registered;

        /// <summary>Sends non-loopback requests through the stand-in at baseAddress (e.g. http://127.0.0.1:port/).</summary>
        public static void Use(Uri baseAddress)
        {
            lock (Sync)
            {
                proxy = baseAddress;
                if (!registered)
                {
                    // Longer than the built-in "http:" prefix, so these win the prefix lookup.
                    WebRequest.RegisterPrefix("http://", new Creator());
                    WebRequest.RegisterPrefix("https://", new Creator());
                    registered = true;
                }
            }
        }

        private class Creator : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                Uri via = proxy;
                if (via == null || uri.IsLoopback)
                {
                    return Default.Create(uri);
                }
                // https becomes plain http: the stand-in is an http proxy without CONNECT.
                UriBuilder b = new UriBuilder(uri) { Scheme = "http", Port = uri.IsDefaultPort ? -1 : uri.Port };
                HttpWebRequest r = (HttpWebRequest)Default.Create(b.Uri);
                r.Proxy = new WebProxy(via);
                return r;
            }
        }
    }
}
