using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TianMaoTaoBao_WholePage.common;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 003 (TianMaoTaoBao_WholePage.exe): the start (settings, databases, main window) and the
    /// order sync through the stubs/sites stand-in. Each test works in its own current directory.
    /// </summary>
    [Collection(StandInProxyCollection.Name)]
    public class MainProgramTests : IClassFixture<SitesServer>
    {
        private readonly SitesServer sites;

        public MainProgramTests(SitesServer sites)
        {
            this.sites = sites;
        }

        [Fact]
        public void Start_WritesDefaultsOnlyWhereBlank_CreatesTheDatabasesAndOpensTheMainWindow()
        {
            InTempDirectory(dir =>
            {
                // After start, SendUrl=1 reads back 0, so start forces it. IsWeiDuTiShi and
                // DefaultMessage keep their values, and the absent IsDiaoXianTiShi becomes 1.
                File.WriteAllText("MarinConfig.ini", "[Config]\nSendUrl=1\nIsWeiDuTiShi=0\nDefaultMessage=稍等\n");
                // Blank Order_Db and AutoFaHuo must be filled by start, while UpdateOrderTime 7
                // must be kept.
                Helper.SaveValue("Order_Db", "");
                Helper.SaveValue("UpdateOrderTime", "7");
                Helper.SaveValue("AutoFaHuo", "");
                string opened = null;
                WuLiuTests.OnUiThread(() =>
                {
                    // Main blocks until its window closes. A timer on the same UI thread finds
                    // MainForm1 and closes it, which lets Invoke return.
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
                    timer.Tick += (s, e) =>
                    {
                        Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "MainForm1");
                        if (f != null)
                        {
                            opened = f.Controls["button1"].Text + " " + ((DataGridView)f.Controls["dataGridView1"]).Columns.Count;
                            f.Close();
                        }
                    };
                    timer.Start();
                    typeof(SQLiteHelper).Assembly.GetType("TianMaoTaoBao_WholePage.Program")
                        .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic)
                        .Invoke(null, new object[] { new[] { "1893456000|1765000000|code|12345|2027-12-31|1.0|http://127.0.0.1|tok|sid|0|0" } });
                    timer.Dispose();
                });
                // 32 equals the number of OrderModel properties.
                Assert.Equal("更新订单 32", opened);
                string ini = INIhelp.IniFile;
                Assert.Equal("0", INIhelp.GetValue("SendUrl", ini));
                Assert.Equal("0", INIhelp.GetValue("IsWeiDuTiShi", ini));
                Assert.Equal("1", INIhelp.GetValue("IsDiaoXianTiShi", ini));
                Assert.Equal("稍等", INIhelp.GetValue("DefaultMessage", ini));
                Assert.Equal("7", Helper.GetValue("UpdateOrderTime"));
                Assert.Equal("1", Helper.GetValue("AutoFaHuo"));
                Assert.Equal(0, SQLiteHelper.QueryData("select * from Dp_Info", Path.Combine(dir, "Dpshop.sqlite")).Rows.Count);
                // The saved path uses '\', so it is normalised before comparing.
                Assert.Equal(Path.Combine(dir, "Order.sqlite"), Helper.GetValue("Order_Db").Replace('\\', Path.DirectorySeparatorChar));
            }, false);
        }

        [Fact]
        public void GetOrder_StoresTheKnownShopsOrdersOnly_AndASecondRunUpdatesAndKeepsThePurchaseAndAfterSaleNumber()
        {
            InTempDirectory(dir =>
            {
                AddShops("('店铺B','1002','token-b','PASS_ID=b')", "('店铺A','1001','token-a','PASS_ID=a')");
                string paid = DateTime.Now.AddHours(-2).ToString("yyyy-MM-dd HH:mm:ss");
                sites.Write(Data(paid, "张三", 1, "[{\"goods_id\":5,\"goods_name\":\"杯\",\"goods_spec\":\"白\",\"goods_count\":2,\"goods_price\":39.9}]"));
                new AutoUpOrder().GetOrder();

                DataTable rows = Orders();
                // O1 and O2 come from the order list and W1 from the waiting-group list. Rows are
                // read back ordered by OrderNo.
                Assert.Equal(new[] { "O1", "O2", "W1" }, rows.Rows.Cast<DataRow>().Select(r => (string)r["OrderNo"]));
                Assert.All(rows.Rows.Cast<DataRow>(), r => Assert.Equal("1001", r["Mallid"]));
                DataRow o1 = rows.Rows[0], o2 = rows.Rows[1], w1 = rows.Rows[2];
                Assert.Equal("店铺A|39.9|2|2|0|张三|浙江省 杭州市 西湖区 文三路1号|0", Cols(o1, "ShopName", "Price", "Number", "OrderState", "AfterSaleState", "ReceiverPeople", "ReceiverAddress", "PurchasingState"));
                Assert.Equal(AutoUpOrder.GetTimeStamp(DateTime.Parse(paid)).ToString(), o1["ChengTuanTime"]);
                Assert.Equal("3|2|880001", Cols(o2, "OrderState", "AfterSaleState", "AfterSaleNumber"));
                // groupAmount 1990 is stored as Price 19.9 (1990 / 100).
                Assert.Equal("9|19.9|7", Cols(w1, "OrderState", "Price", "GoodsID"));
                Assert.Equal("1", INIhelp.GetValue("UpdateTotal", INIhelp.IniFile));

                // These local edits stand in for a purchase and a manual after-sale number, which
                // the second run must not overwrite.
                SQLiteHelper.CUDData("update Order_Info set BuyOrderNo='P-1',AfterSaleNumber='990012' where OrderNo='O1'", Helper.GetValue("Order_Db"));
                sites.Write(Data(paid, "王五", 2, "[{\"goods_id\":5,\"goods_name\":\"杯\",\"goods_count\":2,\"goods_price\":39.9}]"));
                new AutoUpOrder().GetOrder();
                rows = Orders();
                // The second run updates the existing rows instead of adding duplicates.
                Assert.Equal(3, rows.Rows.Count);
                Assert.Equal("王五|3|P-1|990012", Cols(rows.Rows[0], "ReceiverPeople", "OrderState", "BuyOrderNo", "AfterSaleNumber"));
            });
        }

        [Fact]
        public void GetOrder_AnExpiredSessionSkipsTheBackOfficeLists_AnOrderWithNoItemsIsSkipped_AndEveryPageIsRead()
        {
            InTempDirectory(dir =>
            {
                // Shop 1001's token is known but its cookie is not; shop 1003's order list holds an order with no items,
                // then 100 more (two pages of 100), and shop 1003 comes first.
                AddShops("('店铺C','1003','token-c','PASS_ID=c')", "('店铺A','1001','token-a','PASS_ID=old')");
                string paid = DateTime.Now.AddHours(-2).ToString("yyyy-MM-dd HH:mm:ss");
                // C1 plus C100–C199 makes 101 orders for shop 1003. All share one confirm time,
                // and the stable sort keeps C1 first.
                string data = Data(paid, "张三", 1, "[{\"goods_id\":5,\"goods_name\":\"杯\",\"goods_count\":1,\"goods_price\":1}]")
                    .Replace("\"1001\",\"token\":\"token-a\",\"cookie\":\"PASS_ID=a\"}", "\"1001\",\"token\":\"token-a\",\"cookie\":\"PASS_ID=a\"},{\"mallId\":\"1003\",\"token\":\"token-c\",\"cookie\":\"PASS_ID=c\"}")
                    .Replace("\"orders\":[", "\"orders\":[{\"mallId\":\"1003\",\"order_sn\":\"C1\",\"order_status\":1,\"after_sales_status\":1,\"confirm_time\":\"" + paid + "\",\"pay_time\":\"" + paid + "\",\"last_ship_time\":\"" + paid + "\",\"item_list\":[]}," + string.Concat(Enumerable.Range(100, 100).Select(n =>
                        "{\"mallId\":\"1003\",\"order_sn\":\"C" + n + "\",\"order_status\":1,\"after_sales_status\":1,\"confirm_time\":\"" + paid + "\",\"pay_time\":\"" + paid + "\",\"last_ship_time\":\"" + paid + "\",\"item_list\":[{\"goods_id\":9}]},")))
                    .Replace("\"waitGroupOrders\":[", "\"waitGroupOrders\":[{\"mallId\":\"1003\",\"orderSn\":\"W3\",\"goodsId\":\"8\",\"groupAmount\":500,\"payTime\":\"now-60\",\"dueTime\":\"now\"},");
                sites.Write(data);
                new AutoUpOrder().GetOrder();

                DataTable rows = Orders();
                // W1 is missing because 1001's session expired, and C1 is missing because it has
                // no items. Ordinal order matches SQLite's default text ordering of OrderNo.
                Assert.Equal(new[] { "O1", "O2", "W3" }.Concat(Enumerable.Range(100, 100).Select(n => "C" + n)).OrderBy(n => n, StringComparer.Ordinal),
                    rows.Rows.Cast<DataRow>().Select(r => (string)r["OrderNo"]));
                // O2 is stored, but with no after-sale number, since its after-sales list could
                // not be read.
                Assert.Equal("", rows.Rows.Cast<DataRow>().Single(r => (string)r["OrderNo"] == "O2")["AfterSaleNumber"]);
                Assert.Contains("订单：C1,", File.ReadAllText("ErrorRecordLog.txt"));
                Assert.Equal("1", INIhelp.GetValue("UpdateTotal", INIhelp.IniFile));
            });
        }

        /// <summary>Stand-in data: shop 1001 with two paid orders (O1 as given, O2 with an after-sales case) and a waiting-group order W1.</summary>
        private static string Data(string paid, string receiver, int status, string items)
        {
            // The JSON is written with single quotes and switched to double quotes at the end, so
            // no value may contain a quote of either kind.
            return ("{'shops':[{'mallId':'1001','token':'token-a','cookie':'PASS_ID=a'}],'orders':["
                + "{'mallId':'1001','order_sn':'O1','order_status':" + status + ",'after_sales_status':1,'confirm_time':'" + paid + "','pay_time':'" + paid + "','last_ship_time':'" + paid + "',"
                + "'receiver_name':'" + receiver + "','province':'浙江省','city':'杭州市','town':'西湖区','receiver_address':'文三路1号','item_list':" + items.Replace('"', '\'') + "},"
                + "{'mallId':'1001','order_sn':'O2','order_status':2,'after_sales_status':1,'confirm_time':'now-3000','pay_time':'" + paid + "','last_ship_time':'" + paid + "','item_list':[{'goods_id':6,'goods_count':1,'goods_price':25}]}],"
                + "'waitGroupOrders':[{'mallId':'1001','orderSn':'W1','goodsId':'7','goodsName':'伞','groupAmount':1990,'payTime':'now-1800','dueTime':'now+3600'}],"
                + "'afterSales':[{'mallId':'1001','orderSn':'O2','id':880001,'afterSalesStatus':2,'createdAt':'now-600'}]}").Replace('\'', '"');
        }

        private static void AddShops(params string[] shops)
        {
            SQLiteHelper.CUDData("insert into Dp_Info (ShopName, ShopId, QiTa, Cookie) values " + string.Join(",", shops), Helper.GetValue("Dpshop_Db"));
        }

        private static DataTable Orders()
        {
            return SQLiteHelper.QueryData("select * from Order_Info order by OrderNo", Helper.GetValue("Order_Db"));
        }

        private static string Cols(DataRow r, params string[] names)
        {
            return string.Join("|", names.Select(n => r[n].ToString()));
        }

        /// <summary>Runs body in a new current directory with both databases and MarinConfig.ini pointing at the stand-in.</summary>
        private void InTempDirectory(Action<string> body, bool prepare = true)
        {
            string dir = Path.Combine(Path.GetTempPath(), "main-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string old = Directory.GetCurrentDirectory();
            // Both databases and the ini are found through the current directory, which is per
            // process. It is therefore restored in finally even when the body throws.
            Directory.SetCurrentDirectory(dir);
            try
            {
                if (prepare)
                {
                    SQLiteHelper.CreateDataBase();
                    INIhelp.SetValue("SiteBaseUrl", sites.BaseAddress.ToString());
                }
                body(dir);
            }
            finally
            {
                Directory.SetCurrentDirectory(old);
            }
        }
    }
}
