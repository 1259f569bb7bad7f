using System.Collections.Generic;
using PTTools;
using Xunit;

namespace Tests
{
    /// <summary>
    /// JDTools.Get_ItemInfo on a page; each SKU's price comes from JD's price lookup, answered by
    /// the stubs/sites stand-in (the jd item of tests/data/products.json).
    /// </summary>
    [Collection(StandInProxyCollection.Name)]
    public class JDToolsTests : IClassFixture<SitesServer>
    {
        public JDToolsTests(SitesServer sites)
        {
            Sites.StandInProxy.Use(sites.BaseAddress);
        }

        /// <summary>
        /// FG2 separates values and SKU rows, and FG3 separates the fields within one row.
        /// </summary>
        private const string FG2 = "*M*-*FG2*";
        private const string FG3 = "*M*-*FG3*";

        // A JD item page cut down to the markers the parser reads.
        private const string Page =
            "<title>【测试衬衫】测试品牌 男士长袖衬衫【行情 报价 价格 评测】-京东</title>\n" +
            "<script>var pageConfig = { compatible: true, product: {\n" +
            "  skuid: 100001,\n" +
            "  name: '测试品牌 男士长袖衬衫',\n" +
            "  imageList: [\"jfs/t1/a.jpg\",\"jfs/t1/b.jpg\"],\n" +
            "  colorSize: [{\"skuId\":100001,\"颜色\":\"白色\",\"尺码\":\"L\"},{\"skuId\":100002,\"颜色\":\"白色\",\"尺码\":\"XL\"},{\"skuId\":100003,\"颜色\":\"蓝色\",\"尺码\":\"L\"}],\n" +
            "  warestatus: 1 } };</script>\n" +
            "<span class=\"price J-p-100001\">99.00</span>\n" +
            "<div class=\"item selected\" data-sku=\"100001\" data-value=\"白色\"><a><img src=\"//img14.360buyimg.com/n9/s40x40_jfs/t1/w.jpg\"><i>白色</i></a></div>\n" +
            "<ul class=\"parameter2 p-parameter-list\"><li title='测试衬衫'>商品名称：测试衬衫</li><li title='纯棉'>面料：<a href='#'>纯棉</a></li></ul>";

        [Fact]
        public void ItemPageGivesTitlePicturesPropertiesAndSkuRowsWithTheLookedUpPrices()
        {
            Dictionary<string, string> rt = PTCommonTools.getPT("jd").Get_ItemInfo(Page, 1, 1, 1);

            Assert.Equal("1", rt["商品存在"]);
            Assert.Equal("测试品牌 男士长袖衬衫", rt["商品标题"]);
            Assert.Equal("100001", rt["商品ID"]);
            Assert.Equal("99.00", rt["商品价格"]);
            // The page holds only 99.00, so 129.00 can only come from the price lookup.
            Assert.Equal("129.00", rt["原价"]);
            Assert.Equal("http://img14.360buyimg.com/n0/jfs/t1/a.jpg" + FG2 + "http://img14.360buyimg.com/n0/jfs/t1/b.jpg", rt["商品主图"]);
            Assert.Equal("商品名称：测试衬衫" + FG2 + "面料：纯棉", rt["商品属性"]);
            // Only 白色 has a picture block on the page, so 蓝色 is listed without one. Sizes come
            // from colorSize with duplicates dropped: L, XL, L gives L and XL.
            Assert.Equal("白色" + FG3 + "http://img14.360buyimg.com/n0/jfs/t1/w.jpg" + FG2 + "蓝色", rt["颜色"]);
            Assert.Equal("L" + FG2 + "XL", rt["尺码"]);

            // Each row ends in FG2 followed by CRLF. Removing the CRLFs and empty entries leaves
            // exactly one entry per SKU.
            string[] rows = rt["商品SKU图构造"].Replace("\r\n", "").Split(new[] { FG2 }, System.StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(3, rows.Length);
            // A full row has 9 fields. The later rows check only the first six, whose prices
            // differ per SKU and come from the lookup.
            Assert.Equal(new[] { "100001", "白色", "L", "http://img14.360buyimg.com/n0/jfs/t1/w.jpg", "99.00", "129.00", "0", "100001", "1" },
                rows[0].Split(new[] { FG3 }, System.StringSplitOptions.None));
            Assert.Equal(new[] { "100002", "白色", "XL", "http://img14.360buyimg.com/n0/jfs/t1/w.jpg", "109.00", "109.00" }, new List<string>(rows[1].Split(new[] { FG3 }, System.StringSplitOptions.None)).GetRange(0, 6));
            // A colour with no picture gets "--" in the picture field.
            Assert.Equal(new[] { "100003", "蓝色", "L", "--", "89.00", "119.00" }, new List<string>(rows[2].Split(new[] { FG3 }, System.StringSplitOptions.None)).GetRange(0, 6));
        }

        [Theory]
        [InlineData("<html><title>京东</title></html>")]
        [InlineData("<script>var pageConfig = { product: { skuid: 1, name: 'x' } };</script>该商品已下柜")]
        public void PageWithoutItemOrOffShelfGivesNotExisting(string page)
        {
            Dictionary<string, string> rt = PTCommonTools.getPT("jd").Get_ItemInfo(page, 1, 1, 1);

            Assert.Equal("0", rt["商品存在"]);
            // A page that is missing or off the shelf reports nothing but 商品存在.
            Assert.Single(rt);
        }
    }
}
