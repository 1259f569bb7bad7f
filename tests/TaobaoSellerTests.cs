using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using PTTools;
using PTTools.Model;
using TaoBaoModel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// TaobaoTools, the seller client, through the stubs/sites stand-in (seller data:
    /// tests/data/taobaoSeller.json): sign-in, categories, brands, the publish template, picture
    /// upload and deletion, new item id and submission.
    /// </summary>
    [Collection(StandInProxyCollection.Name)]
    public class TaobaoSellerTests : IClassFixture<SitesServer>
    {
        /// <summary>
        /// The first page of the seller's picture list as JSON. The tests count "pictureId" in it
        /// to learn how many pictures the list still shows.
        /// </summary>
        private const string PictureList = "https://tadget.taobao.com/redaction/redaction/json.json?&_tb_token_=t&order_by=0&ignore_cat=1&client_type=&status=0&cat_id=0&page=1&cmd=json_batch_query&_input_charset=utf-8";
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own client. The cookie
        /// container read below is static, so sign-ins carry over between tests.
        /// </summary>
        private readonly TaobaoTools tb = new TaobaoTools();

        public TaobaoSellerTests(SitesServer sites)
        {
            // Runs once per test and points the proxy at the fixture's server. The collection runs
            // the tests that share the proxy one at a time.
            Sites.StandInProxy.Use(sites.BaseAddress);
        }

        [Fact]
        public void Login_KnownAccountIsRedirected_AWrongPasswordOpensFrmUrlLogin()
        {
            bool opened;
            // Watching keeps a failed sign-in from blocking, because the modal FrmUrlLogin would
            // otherwise wait for a user.
            string page = Watching(() => tb.Login("seller1", "pw-1"), out opened);
            Assert.Contains("<title>页面跳转中</title>", page);
            Assert.False(opened);
            // The sign-in page's token is kept for the whole site, where the seller calls read it.
            Assert.NotNull(BaseToolsCls.container.GetCookies(new Uri("https://tadget.taobao.com"))["_tb_token_"]);

            // A wrong password gives no redirect page and opens FrmUrlLogin, which the timer
            // closes.
            page = Watching(() => tb.Login("seller1", "wrong"), out opened);
            Assert.DoesNotContain("页面跳转中", page);
            Assert.True(opened);
        }

        [Fact]
        public void Categories_AreLoadedLevelByLevel_WithTheirPaths()
        {
            PTCommonTools pt = new PTCommonTools();
            Category_List top = pt.LoadCategory();
            // Each entry reads as id:title:has-sub-categories.
            Assert.Equal(new[] { "16:女装/女士精品:True", "30:男装:False" }, top.Select(c => c.ID + ":" + c.Tilte + ":" + c.haveChildCate));
            Category_List women = pt.LoadCategory("16");
            Assert.Equal(new[] { "50000671:T恤:False:2", "50008898:裙子:True:1" }, women.Select(c => c.ID + ":" + c.Tilte + ":" + c.haveChildCate + ":" + c.Range));
            // A leaf's sid leads to brands, so it has no sub-categories.
            Assert.Empty(tb.Get_Category("50000671"));

            Dictionary<string, string> all = tb.GetAllCategory_Dic();
            Assert.Equal("女装/女士精品|T恤", all["50000671"]);
            Assert.Equal("女装/女士精品|裙子|连衣裙", all["50010850"]);
            // The map holds every level, from the top ids down to the third-level 50010850 reached
            // through 50008898.
            Assert.Equal(new[] { "16", "30", "50000671", "50008898", "50010850" }, all.Keys.OrderBy(k => k));
        }

        [Fact]
        public void Brands_OfALeafCategory_NoneAboveIt()
        {
            Dictionary<string, string> brands = tb.Get_Brands("50000671");
            Assert.Equal(new[] { "3227291=示例牌", "3227292=另一牌" }, brands.Select(b => b.Key + "=" + b.Value));
            // A category that has sub-categories gives no brands.
            Assert.Empty(tb.Get_Brands("16"));
        }

        [Fact]
        public void Publish_TemplateIsParsed_WithAsyncControls_AndKept()
        {
            PageDataCls page = tb.getPublish("50000671");
            Assert.Equal("50000671", page.CateID);
            Assert.Equal("女装/女士精品>>T恤", page.CatPath);
            Assert.Equal("发布宝贝：T恤", page.Title);
            UIGroup g = Assert.Single(page.Groups);
            Assert.Equal("宝贝基本信息", g.Title);
            Assert.Equal(new[] { "title", "price", "prop_20000", "sku" }, g.Controls.Select(c => c.ID));
            Assert.Equal(60, g.Controls[0].MaxLength);
            Assert.Equal("true", g.Controls[0].Required);
            Assert.Equal("元", g.Controls[1].Unit);
            Assert.Equal(2, g.Controls[1].precision);
            Option brand = Assert.Single(g.Controls[2].Options);
            Assert.Equal("示例牌=3227291", brand.Text + "=" + brand.Value);
            // The option's sub-properties come from a second request.
            Assert.Equal("prop_13021751:货号", string.Join(",", brand.Items.Select(c => c.ID + ":" + c.Title)));
            UIControl sku = g.Controls[3];
            Assert.True(sku.Sku_Headers.Single().Required);
            Assert.True(sku.Sku_Inputs.Single().BatchSetting);
            Assert.Equal("int", sku.Sku_Inputs[0].dataType);

            // The second call returns the same instance, so the template is parsed once per
            // category.
            Assert.Same(page, tb.getPublish("50000671"));
        }

        [Fact]
        public void ExControls_AreLoadedFromTheirUri()
        {
            List<UIControl> ex = tb.getExControls("{\"subProps\":{\"uri\":\"/auction/json/sub_props.htm?catId=50000671\",\"param\":{\"pv\":\"20000:3227291\"}}}");
            Assert.Equal("货号", Assert.Single(ex).Title);
            // A pv the server does not know gives null, not an empty list, and so does JSON
            // without subProps.
            Assert.Null(tb.getExControls("{\"subProps\":{\"uri\":\"/auction/json/sub_props.htm?catId=50000671\",\"param\":{\"pv\":\"1:2\"}}}"));
            Assert.Null(tb.getExControls("{}"));
        }

        [Fact]
        public void UploadedPictures_AreKeptAtTheAnsweredAddress()
        {
            SignIn();
            string dir = Path.Combine(Path.GetTempPath(), "tbpic-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // Bytes above 0x7F make the comparisons below fail if upload or download passes
                // the data through a text encoding.
                byte[] bytes = { 0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10, 0x80, 0x81, 0xFE, 0xFF, 0xD9 };
                File.WriteAllBytes(Path.Combine(dir, "a.jpg"), bytes);
                // As on Windows: the file name is the part after the last backslash.
                JObject up = JObject.Parse(tb.UpLoadPicture((dir + "/a.jpg").Replace('/', '\\')));
                Assert.True((bool)up["success"]);
                Assert.Equal("a.jpg", (string)up["object"]["fileName"]);
                string url = (string)up["object"]["url"];
                Assert.Equal(bytes, Fetch(url, Path.Combine(dir, "1.jpg")));

                // A picture at an address is fetched and uploaded in turn.
                JObject copy = JObject.Parse(tb.UpLoadPicture_Uri(url, "b.jpg"));
                Assert.True((bool)copy["success"]);
                // The copy gets its own address rather than reusing the source's.
                Assert.NotEqual(url, (string)copy["object"]["url"]);
                Assert.Equal(bytes, Fetch((string)copy["object"]["url"], Path.Combine(dir, "2.jpg")));

                // An address that holds no picture gives success false.
                JObject missing = JObject.Parse(tb.UpLoadPicture_Uri("https://img.alicdn.com/tu/picture.jpg?fileId=none", "c.jpg"));
                Assert.False((bool)missing["success"]);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void NewGoodId_IsTheSellPagesId_AndASubmittedItemTakesIt()
        {
            SignIn();
            string id = tb.getNewGoodId();
            Assert.Matches("^[0-9]+$", id);
            // The & and the non-ASCII title must survive encoding for the submission to succeed.
            JObject ret = JObject.Parse(tb.SubmitGood("{\"title\":\"纯棉T恤 & 短袖\",\"catId\":\"50000671\"}"));
            Assert.True((bool)ret["success"]);
            Assert.Equal(id, (string)ret["itemNumId"]);
            // A submission uses up the id, so the next one is one higher: 1000 becomes 1001.
            Assert.Equal((long.Parse(id) + 1).ToString(), tb.getNewGoodId());
        }

        [Fact]
        public void DelAllPic_DeletesEveryPicture_BatchByBatch()
        {
            // A delete that the server refuses (the token has expired) ends the pass with its answer.
            Assert.Contains("页面跳转中", tb.Login("seller3", "pw-3"));
            // The time limit turns a pass that never ends into a failure instead of a hung test
            // run.
            Task<string> refused = Task.Run(() => tb.DelAllPic());
            Assert.True(refused.Wait(10000), "DelAllPic did not end");
            Assert.Contains("\"success\":false", refused.Result);

            SignIn();
            // More pictures than one page of the list holds.
            Assert.True(Regex("pictureId", tb.OpenUrl(PictureList, "get", "", true, null, Encoding.UTF8)) >= 20);
            // An empty answer means every batch was deleted, and the list is empty afterwards.
            Assert.Equal("", tb.DelAllPic());
            Assert.Equal(0, Regex("pictureId", tb.OpenUrl(PictureList, "get", "", true, null, Encoding.UTF8)));
        }

        [Fact]
        public void PlainSlips_APictureReplacesALargerFile_MmggFlagsAGoneItem_APasswordIsEncoded()
        {
            string dir = Path.Combine(Path.GetTempPath(), "tbpic-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string file = Path.Combine(dir, "a.jpg");
                // The 5000 zero bytes are larger than the picture. Matching a fresh download shows
                // the old file is replaced, not written over from the start.
                File.WriteAllBytes(file, new byte[5000]);
                Assert.Equal(Fetch("https://img.alicdn.com/bao/1001a.jpg", Path.Combine(dir, "b.jpg")), Fetch("https://img.alicdn.com/bao/1001a.jpg", file));
            }
            finally
            {
                Directory.Delete(dir, true);
            }

            Dictionary<string, string> gone = PTCommonTools.getPT("mmgg").Get_ItemInfo("<html>表示商品已经被买家删除了</html>", 1, 1, 1);
            Assert.Equal("0", gone["商品存在"]);
            Dictionary<string, string> noPrice = PTCommonTools.getPT("mmgg").Get_ItemInfo("<h1>毛衣M</h1>", 1, 1, 1);
            Assert.Equal("0", noPrice["商品价格存在"]);
            // A page without a price sets only the price flag and adds no 商品存在 key.
            Assert.False(noPrice.ContainsKey("商品存在"));

            bool opened;
            // The + and & must be encoded in the sign-in request, or the password arrives changed
            // and the sign-in window opens.
            Assert.Contains("<title>页面跳转中</title>", Watching(() => tb.Login("seller2", "a+b&c"), out opened));
            Assert.False(opened);
        }

        private void SignIn()
        {
            Assert.Contains("页面跳转中", tb.Login("seller1", "pw-1"));
        }

        private byte[] Fetch(string url, string file)
        {
            Assert.True(tb.DownloadPicture(url, file));
            return File.ReadAllBytes(file);
        }

        private static int Regex(string word, string text)
        {
            // word is taken as a regular expression, which plain words satisfy.
            return System.Text.RegularExpressions.Regex.Matches(text, word).Count;
        }

        /// <summary>Runs call; a timer closes FrmUrlLogin if it opens (it is modal) and reports it.</summary>
        private static string Watching(Func<string> call, out bool opened)
        {
            bool seen = false;
            // A Windows Forms timer ticks on this thread's message loop, which keeps running while
            // a modal form is shown, so it can close that form.
            using (Timer t = new Timer { Interval = 200 })
            {
                t.Tick += (s, e) =>
                {
                    // The copy is needed because closing a form changes OpenForms while it is
                    // being enumerated.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (f is TaobaoForm.FrmUrlLogin)
                        {
                            seen = true;
                            f.Close();
                        }
                    }
                };
                t.Start();
                string ret = call();
                // seen is read only after call has returned, once any dialog has been closed.
                opened = seen;
                return ret;
            }
        }
    }
}
