extern alias wuliu;
using System;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using WuLiu = wuliu::TianMaoTaoBao_WholePage;

namespace Tests
{
    /// <summary>
    /// Part 002 (GetWuLiu.exe): the logistics run through the browser stand-in and the stubs/sites
    /// stand-in, and the window that Program opens for each type argument. Each test works in its own
    /// current directory (Order.sqlite, MarinConfig.ini), as the program does.
    /// </summary>
    [Collection(StandInProxyCollection.Name)]
    public class WuLiuTests
    {
        [Fact]
        public void GetWuLiu_WritesTheTraceOfAKnownPurchaseOrderOnly()
        {
            InTempDirectory(db =>
            {
                // C has no buyer id: its trace page sends the browser to sign in, and the run goes on.
                Exec(db, "insert into Order_Info (OrderNo, Mallid, BuyOrderNo, Yuliu1, Shipping_name, Tracking_number) values "
                    + "('A', '1001', '3100000001', '2200000001', '', ''), ('B', '1001', '3100000099', '2200000001', '', ''), ('C', '1001', '3100000002', '', '', '')");
                string label = null;
                using (SitesServer sites = new SitesServer("{ 'purchaseOrders': [ { 'tId': '3100000001', 'userId': '2200000001', 'mailNo': 'YT0000000001', 'cpName': '圆通速递' } ] }"))
                {
                    // Tells the browser which server to use; cleared in finally so later tests
                    // don't inherit it.
                    Environment.SetEnvironmentVariable("CEFSHARP_BASE_URL", sites.BaseAddress.ToString());
                    try
                    {
                        OnUiThread(() =>
                        {
                            using (WuLiu.GetWuLiu form = new WuLiu.GetWuLiu())
                            {
                                form.Show();
                                ((Button)form.Controls["button1"]).PerformClick();
                                label = form.Controls["label1"].Text;
                            }
                        });
                    }
                    finally
                    {
                        Environment.SetEnvironmentVariable("CEFSHARP_BASE_URL", null);
                    }
                }

                DataTable rows = WuLiu.common.SQLiteHelper.QueryData("select Shipping_name, Tracking_number from Order_Info order by OrderNo", db);
                Assert.Equal("圆通速递", rows.Rows[0]["Shipping_name"]);
                Assert.Equal("YT0000000001", rows.Rows[0]["Tracking_number"]);
                Assert.Equal("", rows.Rows[1]["Shipping_name"]);
                Assert.Equal("", rows.Rows[1]["Tracking_number"]);
                Assert.Equal("", rows.Rows[2]["Tracking_number"]);
                Assert.Equal("物流信息全部获取完成", label);
                Assert.Equal("1", WuLiu.common.INIhelp.GetValue("wuliushuaxin", WuLiu.common.INIhelp.IniFile));
            });
        }

        [Theory]
        [InlineData("0", "CaigouXiangqing", "采购详情", 7)]
        [InlineData("9", "DetailsForm", "订单详情", 32)]
        public void Program_OpensThePurchaseWindowForTypes0To2AndTheDetailsWindowOtherwise(string type, string form, string title, int columns)
        {
            InTempDirectory(db =>
            {
                // Two of the three rows have Mallid 1001, the first argument to Main, so both
                // windows list 2 rows.
                Exec(db, "insert into Order_Info (OrderNo, Mallid) values ('A', '1001'), ('B', '2002'), ('C', '1001')");
                string opened = null;
                int rows = -1, shownColumns = -1;
                OnUiThread(() =>
                {
                    // Closes the program's window once it shows, noting what it was and what it listed.
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
                    timer.Tick += (s, e) =>
                    {
                        foreach (Form f in Application.OpenForms)
                        {
                            DataGridView grid = f.Controls["dataGridView1"] as DataGridView;
                            // Skips forms from other assemblies and forms without the grid.
                            if (f.GetType().Assembly == typeof(WuLiu.GetWuLiu).Assembly && grid != null)
                            {
                                opened = f.GetType().Name + " " + f.Text;
                                rows = grid.Rows.Count;
                                shownColumns = grid.Columns.Count;
                                // The handler returns right after Close, so OpenForms is never
                                // enumerated after it changes.
                                f.Close();
                                return;
                            }
                        }
                    };
                    timer.Start();
                    // Main is static and non-public, so it is called by reflection. Main does not
                    // return while the window stays open; the timer closes it.
                    typeof(WuLiu.GetWuLiu).Assembly.GetType("TianMaoTaoBao_WholePage.Program")
                        .GetMethod("Main", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(null, new object[] { new[] { "1001", "shopA", type } });
                    timer.Dispose();
                });
                Assert.Equal(form + " " + title, opened);
                Assert.Equal(2, rows);
                Assert.Equal(columns, shownColumns);
            });
        }

        /// <summary>Runs body in a new current directory holding an empty Order.sqlite (path given).</summary>
        private static void InTempDirectory(Action<string> body)
        {
            string dir = Path.Combine(Path.GetTempPath(), "wuliu-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string old = Directory.GetCurrentDirectory();
            // The current directory is process-wide, so it is restored in finally even when body
            // throws.
            Directory.SetCurrentDirectory(dir);
            try
            {
                string db = Path.Combine(dir, "Order.sqlite");
                // The table must exist before body inserts rows.
                Exec(db, WuLiu.common.Helper.OrderInfoTableSql);
                body(db);
            }
            finally
            {
                Directory.SetCurrentDirectory(old);
            }
        }

        private static void Exec(string db, string sql)
        {
            WuLiu.common.SQLiteHelper.CUDData(sql, db);
        }

        /// <summary>Runs body on a new UI thread with its message queue, as the program's Main thread.</summary>
        internal static void OnUiThread(Action body)
        {
            Exception error = null;
            Thread t = new Thread(() =>
            {
                try
                {
                    body();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            // Windows Forms windows need a single-threaded apartment.
            t.SetApartmentState(ApartmentState.STA);
            // A background thread keeps a hung window from holding the test process open after the
            // timeout.
            t.IsBackground = true;
            t.Start();
            if (!t.Join(TimeSpan.FromMinutes(1)))
            {
                throw new TimeoutException("the window did not finish");
            }
            if (error != null)
            {
                // Rethrows on the test thread, with the UI thread's exception kept as the inner
                // exception.
                throw new Exception("on the UI thread", error);
            }
        }
    }
}
