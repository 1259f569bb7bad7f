/*
 * Runs PTCommonTools.Get_ItemInfo, BaseToolsCls.DownloadPicture and BaseToolsCls.OpenUrl against
 * the stubs/sites server that the shared SitesServer fixture provides. Each test first points the
 * process-wide proxy at that server, so the library's fixed marketplace addresses reach it
 * unchanged. The StandInProxyCollection attribute puts these tests in one collection, so xUnit
 * does not run them in parallel with each other; this matters because the proxy address is
 * process-wide. Expected item fields are written as compact strings, which the item theory splits
 * and compares.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using PTTools;
using Xunit;

namespace Tests
{
    /// <summary>
    /// PTCommonTools.Get_ItemInfo on a link of each site whose parser asks a second request, and
    /// BaseToolsCls.DownloadPicture, through the stubs/sites stand-in (items: tests/data/products.json).
    /// </summary>
    [Collection(StandInProxyCollection.Name)]
    public class ItemPagesTests : IClassFixture<SitesServer>
    {
        /// <summary>
        /// xUnit builds one SitesServer for the whole class and passes it to the new instance it
        /// creates for each test, so the code below runs before every test.
        /// </summary>
        public ItemPagesTests(SitesServer sites)
        {
            Sites.StandInProxy.Use(sites.BaseAddress);
            MonoConfig.Restore();
        }

        // link, 商品标题, 商品价格 (null: none), then "key=text" that the result's key holds, or
        // "key==text" that it is ("|" stands for the SKU field separator): what the second
        // requests brought.
        [Theory]
        [InlineData("http://item.taobao.com/item.htm?id=1001", "纯棉短袖T恤", "69.00",
            "商品SKU图构造=红色|M|//img.alicdn.com/bao/1001r.jpg|79.00|99.00|5|1001", "商品详情图=https://img.alicdn.com/bao/1001d1.jpg")]
        // Main pictures without a category id, and a category id without main pictures.
        [InlineData("https://item.taobao.com/item.htm?id=1002", "棉袜", "29.00", "商品主图=http://img.alicdn.com/bao/1002a.jpg")]
        [InlineData("https://item.taobao.com/item.htm?id=1003", "围巾", "39.00", "TaobaoCateID=50000671")]
        [InlineData("https://detail.tmall.com/item.htm?id=2002", "加厚卫衣", "129.00",
            "商品SKU图构造=红色|L|http://img.alicdn.com/bao/2002r.jpg|139.00|159.00|2|2002", "商品详情图=https://img.alicdn.com/bao/2002d1.jpg")]
        // Two picture lists (the first is the colour list) and no main pictures.
        [InlineData("https://detail.tmall.com/item.htm?id=2003", "连帽卫衣", "119.00",
            "商品主图=", "颜色=红色|http://img.alicdn.com/bao/2003r.jpg", "商品SKU图构造=红色|--|http://img.alicdn.com/bao/2003r.jpg|119.00|119.00|4|2003")]
        [InlineData("https://detail.1688.com/offer/3003.html", "女式风衣", "88.00",
            "商品SKU图构造=卡其|L|https://cbu01.alicdn.com/img/3003k.jpg|88.00|88.00|4|3003", "商品详情图=https://cbu01.alicdn.com/img/3003d1.jpg")]
        // Two groups without pictures: the first is the size group.
        [InlineData("https://detail.1688.com/offer/3004.html", "羽绒服", "158.00", "尺码=M", "商品SKU图构造=M|加厚|--|158.00|158.00|6|3004")]
        [InlineData("https://shop.mogujie.com/detail/1k4004", "碎花连衣裙", "89.00",
            "商品描述=夏季新款", "商品属性=材质:雪纺", "详情图=http://s11.mogucdn.com/p1/4004d1.jpg")]
        [InlineData("http://www.juanpi.com/deal/5005", "牛仔短裤", "49.00",
            "商品颜色=蓝色", "商品尺码=M*M*-*FG2*L", "商品SKU图=http://goods.juanpi.com/5005b_800x800.jpg")]
        [InlineData("http://www.juanpi.com/deal/5006", "阔腿裤", "59.00", "商品SKU图=http://goods.juanpi.com/5006b_800x800.jpg", "商品属性=材质")]
        [InlineData("https://product.suning.com/0000000001/000000006006.html", "男士休闲裤", "159.00", "商品原价=199.00")]
        [InlineData("https://product.suning.com/0000000001/000000006007.html", "男士衬衫", null,
            "商品价格存在=0", "商品颜色=白色", "商品尺码=39", "商品属性=货号:D6007")]
        [InlineData("https://weidian.com/item.html?itemID=7007", "手工皂", "25.00",
            "商品SKU图构造=玫瑰|--|https://si.geilicdn.com/7007a.jpg|30.00|25.00|15", "商品库存=40", "商品描述=手工制作", "商品详情图=https://si.geilicdn.com/7007d1.jpg")]
        [InlineData("https://weidian.com/item.html?itemID=7017", "香薰蜡烛", "20.00",
            "商品SKU图构造=--|图片色|--|https://si.geilicdn.com/7017a.jpg|28.00|20.00|9|", "颜色==图片色", "尺码==")]
        [InlineData("https://mobile.yangkeduo.com/goods.html?goods_id=8008", "数据线", "9.90",
            "商品SKU图构造=白色|1米|https://img.pddpic.com/8008w.jpg|9.90|12.90|100|8008", "商品详情图=https://img.pddpic.com/8008d1.jpg")]
        public void Get_ItemInfo_ReadsThePageAndItsSecondRequests(string link, string title, string price, params string[] fields)
        {
            Dictionary<string, string> d = new PTCommonTools().Get_ItemInfo(link, 0, 0, 0, 0, "0");

            Assert.Equal(title, d["商品标题"]);
            // A missing key reads as null, which is how the suning 6007 case, expected price null,
            // passes.
            Assert.Equal(price, d.ContainsKey("商品价格") ? d["商品价格"] : null);
            foreach (string f in fields)
            {
                // The key ends at the first '='. For "颜色==图片色" the key is "颜色" and the rest is
                // "=图片色".
                string key = f.Substring(0, f.IndexOf('='));
                Assert.True(d.ContainsKey(key), key + " missing");
                // For example, "红色|M|x" becomes "红色*M*-*FG3*M*M*-*FG3*x". Text holding no "|",
                // such as "M*M*-*FG2*L", is compared as written.
                string text = f.Substring(key.Length + 1).Replace("|", "*M*-*FG3*");
                // A leading '=' asks for equality: "尺码==" expects exactly "". Otherwise it is a
                // substring check, and an empty text such as "商品主图=" always passes, so it only
                // checks that the key exists.
                if (text.StartsWith("=")) Assert.Equal(text.Substring(1), d[key]); else Assert.Contains(text, d[key]);
            }
        }

        [Fact]
        public void DownloadPicture_SavesThePicture_AndFailsOnOneNotThere()
        {
            // The directory has a unique name and is removed with its contents in the finally
            // block, even when an assertion fails.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                BaseToolsCls tools = new BaseToolsCls();
                string saved = Path.Combine(dir, "a.jpg");
                Assert.True(tools.DownloadPicture("https://img.alicdn.com/bao/1001a.jpg", saved));
                // Decoding the file proves real picture bytes were saved. Disposing the image
                // releases the file before the directory is deleted.
                using (Image picture = Image.FromFile(saved))
                {
                    Assert.True(picture.Width > 0);
                }

                string missing = Path.Combine(dir, "b.jpg");
                // A picture the server does not have must give false and leave no partial file
                // behind.
                Assert.False(tools.DownloadPicture("https://img.alicdn.com/bao/none.jpg", missing));
                Assert.False(File.Exists(missing));
                // A page that is not there reads as no text, not as an error message.
                Assert.Equal("", tools.OpenUrl("https://img.alicdn.com/bao/none.htm", "Get", "", false, null, Encoding.UTF8));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
