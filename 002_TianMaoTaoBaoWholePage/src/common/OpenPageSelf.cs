using CefSharp;

namespace TianMaoTaoBao_WholePage.common
{
    /// <summary>
    /// 弹出框：在当前浏览器中打开弹出窗口的地址，不新开窗口。
    /// Opens a pop-up's address in the same browser instead of a new window.
    /// </summary>
    public class OpenPageSelf : ILifeSpanHandler
    {
        public bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, out IWebBrowser newBrowser)
        {
            newBrowser = null;
            chromiumWebBrowser.Load(targetUrl);
            return true;
        }
    }
}
