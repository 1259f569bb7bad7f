// A stand-in for the CefSharp browser engine (Chromium does not run here). Only the members that
// GetWuLiu and common.OpenPageSelf use. ChromiumWebBrowser fetches each address over HTTP, shows the
// page's text and raises FrameLoadEnd on the browser's own (UI) thread; a redirect moves the
// address on, as a browser does. The environment variable
// CEFSHARP_BASE_URL (e.g. http://127.0.0.1:8088), when set, replaces each address's scheme and host.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CefSharp
{
    public enum CefState { Default, Enabled, Disabled }

    public class CefSettings
    {
        public bool PersistSessionCookies { get; set; }
        public string Locale { get; set; }
        public string CachePath { get; set; }
        public string AcceptLanguageList { get; set; }
        public string UserAgent { get; set; }
    }

    public class BrowserSettings
    {
        public CefState FileAccessFromFileUrls { get; set; }
        public CefState UniversalAccessFromFileUrls { get; set; }
        public CefState WebSecurity { get; set; }
    }

    public static class Cef
    {
        internal static CefSettings Settings = new CefSettings();

        /// <summary>Keeps the settings; the user agent and languages go with every request.</summary>
        public static bool Initialize(CefSettings settings)
        {
            Settings = settings ?? new CefSettings();
            return true;
        }

        public static void EnableHighDPISupport()
        {
        }
    }

    public interface IFrame
    {
        bool IsMain { get; }
        string Url { get; }
        Task<string> GetSourceAsync();
    }

    public interface IBrowser
    {
        IFrame MainFrame { get; }
    }

    public interface IWebBrowser
    {
        void Load(string url);
        IBrowser GetBrowser();
    }

    /// <summary>Asked before a page opens a new window; returning true cancels the new window.</summary>
    public interface ILifeSpanHandler
    {
        bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, out IWebBrowser newBrowser);
    }

    public class AddressChangedEventArgs : EventArgs
    {
        public AddressChangedEventArgs(string address) { Address = address; }
        public string Address { get; private set; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IBrowser browser) { Browser = browser; Frame = browser.MainFrame; }
        public IBrowser Browser { get; private set; }
        public IFrame Frame { get; private set; }
    }

    public static class WebBrowserExtensions
    {
        public static IFrame GetMainFrame(this IWebBrowser browser)
        {
            return browser.GetBrowser().MainFrame;
        }
    }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser, IBrowser, IFrame
    {
        private readonly TextBox view = new TextBox();
        private string url = "";
        private string source = "";
        private int loadNumber = 0;

        public ChromiumWebBrowser(string address)
        {
            view.Multiline = true;
            view.ReadOnly = true;
            view.ScrollBars = ScrollBars.Vertical;
            view.Dock = DockStyle.Fill;
            Controls.Add(view);
            Load(address);
        }

        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public event EventHandler<AddressChangedEventArgs> AddressChanged;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public string Address { get { return url; } }

        /// <summary>
        /// Fetches the address on a worker thread. The result is handed back to the browser's own (UI)
        /// thread as a message, so a message loop or DoEvents there shows the text and raises FrameLoadEnd,
        /// with the address reached as the frame's URL (the requested one, also when the fetch failed, or
        /// where its redirects led). A newer Load supersedes an unfinished one.
        /// </summary>
        public void Load(string address)
        {
            int number = Interlocked.Increment(ref loadNumber);
            url = address ?? "";
            AddressChanged?.Invoke(this, new AddressChangedEventArgs(url));
            if (!IsHandleCreated)
            {
                // The window belongs to the thread that loads, which then gets the result.
                CreateHandle();
            }
            string requested = url;
            Task.Run(() =>
            {
                string reached = requested;
                string html = Fetch(ref reached);
                BeginInvoke((Action)(() => Loaded(number, reached, html)));
            });
        }

        /// <summary>A page asks for a new window: the handler may take it, otherwise it opens here.</summary>
        public void OpenPopup(string targetUrl)
        {
            IWebBrowser newBrowser;
            if (LifeSpanHandler == null || !LifeSpanHandler.OnBeforePopup(this, this, this, targetUrl, out newBrowser))
            {
                Load(targetUrl);
            }
        }

        private void Loaded(int number, string reached, string html)
        {
            if (number != loadNumber)
            {
                return;
            }
            if (reached != url)
            {
                url = reached;
                AddressChanged?.Invoke(this, new AddressChangedEventArgs(url));
            }
            source = html;
            view.Text = PageText(html);
            FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(this));
        }

        /// <summary>The page at address; a redirect's target replaces address and is fetched in turn.</summary>
        private static string Fetch(ref string address)
        {
            try
            {
                Uri uri = new Uri(address);
                string baseUrl = Environment.GetEnvironmentVariable("CEFSHARP_BASE_URL");
                if (!string.IsNullOrEmpty(baseUrl))
                {
                    uri = new Uri(baseUrl.TrimEnd('/') + uri.PathAndQuery);
                }
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                request.AllowAutoRedirect = false;
                request.UserAgent = Cef.Settings.UserAgent;
                if (!string.IsNullOrEmpty(Cef.Settings.AcceptLanguageList))
                {
                    request.Headers[HttpRequestHeader.AcceptLanguage] = Cef.Settings.AcceptLanguageList;
                }
                try
                {
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        string location = response.Headers[HttpResponseHeader.Location];
                        if ((int)response.StatusCode / 100 == 3 && !string.IsNullOrEmpty(location))
                        {
                            address = new Uri(new Uri(address), location).ToString();
                            return Fetch(ref address);
                        }
                        return Read(response);
                    }
                }
                catch (WebException ex) when (ex.Response != null)
                {
                    // An error status still has a page to show.
                    using (WebResponse response = ex.Response)
                    {
                        return Read(response);
                    }
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        private static string Read(WebResponse response)
        {
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private static string PageText(string html)
        {
            string text = Regex.Replace(html, "<(script|style|title)[^>]*>.*?</\\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]+>", " ");
            text = Regex.Replace(text, "[ \\t]*(\\r?\\n[ \\t]*)+", "\r\n");
            return WebUtility.HtmlDecode(text).Trim();
        }

        IBrowser IWebBrowser.GetBrowser() { return this; }
        IFrame IBrowser.MainFrame { get { return this; } }
        bool IFrame.IsMain { get { return true; } }
        string IFrame.Url { get { return url; } }
        Task<string> IFrame.GetSourceAsync() { return Task.FromResult(source); }
    }
}
