using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PTTools;
using PTTools.Model;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 001 (PTTools): the site parsers that need no network, the link dispatch, SKU grid,
    /// category path, bound login and AppLog.
    /// </summary>
    public class PTToolsTests
    {
        const string FG2 = "*M*-*FG2*", FG3 = "*M*-*FG3*";

        // Small saved pages, each built from its parser's own markers.
        public static IEnumerable<object[]> Pages()
        {
            // site, page, 商品标题, 商品价格, 商品主图, SKU rows (colour|size|price|second price)
            yield return new object[] { "pdd",
                "{\"goods_id\":123,\"goods_name\":\"拼单T恤\",\"image_url\":\"https://t00img.yangkeduo.com/goods/a.jpeg?imageMogr2/thumbnail/400x\",\"min_on_sale_group_price\":1990," +
                "\"gallery\":[{\"type\":1,\"url\":\"https://p/1.jpg\"},{\"type\":2,\"url\":\"https://p/d.jpg\"}]," +
                "\"sku\":[{\"sku_id\":1,\"specs\":[{\"spec_value\":\"红\"},{\"spec_value\":\"L\"}],\"thumb_url\":\"https://p/r.jpg\",\"group_price\":1990,\"normal_price\":2590,\"quantity\":5,\"goods_id\":123}]}",
                "拼单T恤", "19.90", "https://t00img.yangkeduo.com/goods/a.jpeg", new[] { "红|L|19.90|25.90" } };
            yield return new object[] { "K3",
                "<title>连衣裙K1 - 网站</title><span>货号：</span><span>K-100</span><em>￥</em><b>58.00</b>" +
                "<li class=\"tb-selected\"><img big=\"http://img.k3/1.jpg\"/><img big=\"http://img.k3/2.jpg\"/>下载记录</a>" +
                "<span class=\"bold\">裙子</span><div id=\"productmemo\"><p class=\"x\">短</p></div>" +
                "<p class=\"bot b_size\">尺码：S;M</p><p class=\"bot\">颜色：<span>红;蓝</span></p>" +
                "<div class=\"propshowbox\"><a title=\"点击搜索：棉\">棉</a></div><a id=\"downl\">",
                "连衣裙K1", "58.00", "http://img.k3/1.jpg" + FG2 + "http://img.k3/2.jpg",
                new[] { "红|S|58.00|58.00", "红|M|58.00|58.00", "蓝|S|58.00|58.00", "蓝|M|58.00|58.00" } };
            yield return new object[] { "bao66",
                "<title>包包B - bao66</title><span>货号：B-7</span><em>¥</em>120<div class=\"img_slide\"><img data-big=\"http://img.b/1.jpg\"></div>下载记录</a>" +
                "<p>颜色分类：红;蓝</p>",
                "包包B", "120", "http://img.b/1.jpg", new[] { "红|--|120|120", "蓝|--|120|120" } };
            yield return new object[] { "sooxie",
                "<title>运动鞋S9货号：S9</title><b>货 号：</b><strong>S9</strong>￥</font><em>88</em><img jqimg='https://img.s/1.jpg'>" +
                "<ul id=\"size\"><a onclick=\"s(1)\">39</a><a onclick=\"s(2)\">40</a></ul><ul id=\"color\"><a onclick=\"c(1)\">黑</a></ul>",
                "运动鞋S9", "88", "http://img.s/1.jpg", new[] { "黑|39|88|88", "黑|40|88|88" } };
            yield return new object[] { "hznzcn",
                "<title>女装A-杭州女装网</title>货号为H1，<p class=\"presentPrice\"><span>99</span></p><label id=\"productShopPrice\">79</label>" +
                "<div class=\"smallImg\"><img id='https://img.h/1.jpg'></div><p>选择颜色</p><a text=\"红\" originaladdress='http://img.h/red.jpg'></a>" +
                "<p>选择尺码</p><a sizevalue=\"S\"></a><a sizevalue=\"S\"></a>立即购买</a>",
                "女装A", "79", "http://img.h/1.jpg", new[] { "红|S|79|99" } };
        }

        [Theory]
        [MemberData(nameof(Pages))]
        public void Parser_reads_title_price_pictures_and_sku_rows(string site, string page, string title, string price, string pics, string[] rows)
        {
            Dictionary<string, string> d = PTCommonTools.getPT(site).Get_ItemInfo(page, 1, 1, 1);
            Assert.Equal(title, d["商品标题"]);
            Assert.Equal(price, d["商品价格"]);
            Assert.Equal(pics, d["商品主图"]);
            string[][] sku = d["商品SKU图构造"].Replace("\r\n", "").Split(new[] { FG2 }, StringSplitOptions.RemoveEmptyEntries)
                .Select(r => r.Split(new[] { FG3 }, StringSplitOptions.None)).ToArray();
            Assert.Equal(rows, sku.Select(f => f[1] + "|" + f[2] + "|" + f[4] + "|" + f[5]).ToArray());
            Assert.All(sku, f => Assert.Equal(9, f.Length));
        }
    }
}
