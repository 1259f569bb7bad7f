/*
 * A form hosting an embedded Chromium browser goes through every order row in the local SQLite
 * database that has a purchase order number, loads that order's logistics trace page, reads the
 * carrier name and tracking number out of the page source, and writes them back to the row. Load
 * starts CEF with a cookie-persisting cache directory and opens the delivery address page. The
 * button handler drives the per-order loop, and FrameLoadEnd releases it through the two shared
 * flags, which the handler resets before each load and then polls. Exceptions in either handler
 * are written to WuLiuErrorRecordLog.txt in the working directory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;
using TianMaoTaoBao_WholePage.common;


namespace TianMaoTaoBao_WholePage
{
    public partial class GetWuLiu : Form
    {
        /// <summary>
        /// Created in GetWuLiu_Load; if that fails it stays null, and the first call on it in
        /// button1_Click throws into that handler's catch and is logged.
        /// </summary>
        public ChromiumWebBrowser webBrowser1;

        /// <summary>
        /// Built from the process working directory, not the executable's folder, so launching from
        /// elsewhere points at a different database file.
        /// </summary>
        private string Order_Db = Directory.GetCurrentDirectory() + "\\Order.sqlite";

        /// <summary>
        /// Set by FrameLoadEnd once the main frame finishes a trace page or a 1688 order page;
        /// button1_Click resets it before each order.
        /// </summary>
        public bool wuliuflag = false;

        // Set when the main frame finished a page that is neither of the two (a sign-in or error page).
        public bool otherpageflag = false;

        public GetWuLiu()
        {
            InitializeComponent();
        }

        private void GetWuLiu_Load(object sender, EventArgs e)
        {
            try
            {
                // Determine the cache top-level directory.
                string cacheTopDir = "";
                // CachePath below points here, so the folder is created before Cef.Initialize
                // reads the settings.
                cacheTopDir = Directory.GetCurrentDirectory() + "\\Cache\\Mall\\TaoBao";
                if (!Directory.Exists(cacheTopDir))
                {
                    Directory.CreateDirectory(cacheTopDir);
                }

                CefSettings settings = new CefSettings();
                settings.PersistSessionCookies = true;
                settings.Locale = "zh-CN";
                settings.CachePath = cacheTopDir;
                settings.AcceptLanguageList = "zh-CN,zh;q=0.8";//浏览器语言设置
                settings.PersistSessionCookies = true;
                settings.UserAgent = "Mozilla/5.0(Windows NT 6.1; WOW64) AppleWebKit/537.36(KHTML, like Gecko) Chrome/70.0.3538.102 Safari/537.36";
                // Has to run before any ChromiumWebBrowser is constructed, which is why the
                // browser is created only after it.
                Cef.Initialize(settings);
                Cef.EnableHighDPISupport();
                string url = "https://member1.taobao.com/member/fresh/deliver_address.htm";
                webBrowser1 = new ChromiumWebBrowser(url);
                this.panel1.Controls.Add(webBrowser1);

                BrowserSettings webSetting = new BrowserSettings();
                webSetting.FileAccessFromFileUrls = CefState.Enabled;
                webSetting.UniversalAccessFromFileUrls = CefState.Enabled;
                webSetting.WebSecurity = CefState.Enabled;
                //弹出框
                webBrowser1.LifeSpanHandler = new common.OpenPageSelf();
                webBrowser1.Dock = DockStyle.Fill;
                webBrowser1.AddressChanged += this.WebBrowser1_AddressChanged;
                webBrowser1.FrameLoadEnd += this.WebBrowser1_FrameLoadEnd;
            }
            catch (Exception ee)
            {
                label1.Text = "浏览器初始化失败";
                Helper.Write_txt(Directory.GetCurrentDirectory() + "\\WuLiuErrorRecordLog.txt", ee.Message + "\r\n" + "---------------------------------" + "\r\n" + ee.StackTrace + "\r\n" + "---------------------------------" + "\r\n", 1);
            }
        }
   

        //浏览器地址发生改变
        private void WebBrowser1_AddressChanged(object sender, AddressChangedEventArgs e)
        {
        }

        
        private void WebBrowser1_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            // FrameLoadEnd fires for every frame; only the main frame's end counts. These two URL
            // fragments release the wait in button1_Click with the page read; any other page too,
            // without it.
            if (!e.Frame.IsMain)
            {
                return;
            }
            if (e.Browser.MainFrame.Url.Contains("detail.i56.taobao.com/trace/trace_detail.htm?tId="))
            {
                wuliuflag = true;
                
            }
            if (e.Browser.MainFrame.Url.Contains("trade.1688.com/order/new_step_order_detail.htm?"))
            {
                wuliuflag = true;
            }
            // Once wuliuflag is true it stays true until the next reset, so this clears
            // otherpageflag; e.g. a sign-in page finishing leaves wuliuflag false and sets
            // otherpageflag true.
            otherpageflag = !wuliuflag;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                string html = "";
                string Start = "";
                string End = "";
                string kd_number = "";
                string state_kd = "";
                List<string> Listone = null;
                // In SQLite, NULL != '' yields NULL, so rows whose BuyOrderNo is NULL are skipped
                // as well as empty ones.
                DataTable dt_one_users = common.SQLiteHelper.QueryData("select * from Order_Info where BuyOrderNo!=''  ", Order_Db);
                if (dt_one_users.Rows.Count > 0)
                {
                    for (int tt = 0; tt < dt_one_users.Rows.Count; tt++)
                    {
                        // Reset before every Load so that a flag left over from the previous order
                        // cannot release the wait early.
                        wuliuflag = false;
                        otherpageflag = false;
                        kd_number = "";
                        state_kd = "";
                        string BuyOrderNo = dt_one_users.Rows[tt]["BuyOrderNo"].ToString();
                        string shang_dianId = dt_one_users.Rows[tt]["Yuliu1"].ToString();
                        string OrderNo = dt_one_users.Rows[tt]["OrderNo"].ToString();
                        // E.g. BuyOrderNo 123 and Yuliu1 456 give
                        // ...trace_detail.htm?tId=123&userId=456.
                        string url = "https://detail.i56.taobao.com/trace/trace_detail.htm?tId=" + BuyOrderNo + "&userId=" + shang_dianId;
                        webBrowser1.Load(url);

                        // Waits until FrameLoadEnd sets wuliuflag for one of the two recognised
                        // URLs, or otherpageflag for any other page the main frame finished.
                        while (wuliuflag == false && otherpageflag == false)
                        {
                            // The loop has no upper bound; it ends only when FrameLoadEnd sets one
                            // of the flags.
                            BaseTools.wait(1);
                        }
                        if(wuliuflag==true)
                        {
                            // .Result blocks until the source text of the finished main frame is
                            // returned.
                            html = webBrowser1.GetMainFrame().GetSourceAsync().Result;
                            // A page showing this network-retry text leaves the row unchanged and
                            // moves to the next order.
                            if (html.Contains("请检查网络再试试哦"))
                            {
                                label1.Text = "获取单号异常";
                            }
                            else
                            {
                                html = webBrowser1.GetMainFrame().GetSourceAsync().Result;
                                // The tracking number is the first match between mailNo = " and
                                // the next quote in the source; End is reused for cpName below.
                                Start = "mailNo = \"";
                                End = "\"";
                                Listone = BaseTools.str_FindStr(html, Start, End, 1, false, false, false, "", "", "", "");
                                if (Listone != null && Listone.Count > 0)
                                {
                                    kd_number = Listone[0];
                                }
                                Start = "cpName = \"";
                                Listone = BaseTools.str_FindStr(html, Start, End, 1, false, false, false, "", "", "", "");
                                if (Listone != null && Listone.Count > 0)
                                {
                                    state_kd = Listone[0];
                                }
                                // Only when both values are blank is the row skipped; if just one
                                // was found, the update still runs and stores the other as an
                                // empty string.
                                if (String.IsNullOrWhiteSpace(kd_number) && String.IsNullOrWhiteSpace(state_kd))
                                {
                                    label1.Text = "未检测到物流信息";
                                }
                                else
                                {
                                    // Single quotes are doubled for the SQL literals, e.g. O'Neil
                                    // becomes O''Neil; the row is matched by OrderNo, not
                                    // BuyOrderNo.
                                    string update_order_Info = " update Order_Info set Shipping_name='" + (state_kd ?? "").Replace("'", "''") + "',Tracking_number='" + (kd_number ?? "").Replace("'", "''") + "'  where OrderNo='" + OrderNo.Replace("'", "''") + "'   ";
                                    common.SQLiteHelper.CUDData(update_order_Info, Order_Db);
                                    label1.Text = "获取物流信息成功";
                                }
                            }
                        }
                        else
                        {
                            // Reached when the main frame finished some other page, such as a
                            // sign-in page, so nothing is written for this order.
                            label1.Text = "未检测到物流信息";
                        }

                    }
                    // Overwrites the last per-order message, so those are visible only while the
                    // loop runs.
                    label1.Text = "物流信息全部获取完成";
                    string dizhi = "https://member1.taobao.com/member/fresh/deliver_address.htm";
                    webBrowser1.Load(dizhi);
                    BaseTools.wait(1);
                    // Written only when at least one row was processed and no exception escaped
                    // the loop.
                    INIhelp.SetValue("wuliushuaxin", "1");
                }
            }
            catch (Exception ee)
            {
                // An exception here stops the remaining orders, and the flags keep whatever values
                // they had.
                Helper.Write_txt(Directory.GetCurrentDirectory() + "\\WuLiuErrorRecordLog.txt", ee.Message + "\r\n" + "---------------------------------" + "\r\n" + ee.StackTrace + "\r\n" + "---------------------------------" + "\r\n", 1);
            }
        }
    }
}
