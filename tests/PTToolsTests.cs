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
        /// <summary>
        /// FG2 ends a SKU row or separates list values, and FG3 separates fields within a row.
        /// </summary>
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
            // A field that the answer leaves null (hd_thumb_url) is passed over.
            yield return new object[] { "pdd",
                "{\"goods_id\":124,\"goods_name\":\"拼单袜\",\"hd_thumb_url\":null,\"image_url\":\"https://p/b.jpg\",\"min_on_sale_group_price\":990," +
                "\"sku\":[{\"sku_id\":2,\"specs\":[{\"spec_value\":\"白\"}],\"thumb_url\":\"\",\"group_price\":990,\"normal_price\":1290,\"quantity\":1,\"goods_id\":124}]}",
                "拼单袜", "9.90", "https://p/b.jpg", new[] { "白|--|9.90|12.90" } };
            // Two colours and two sizes give 2 × 2 = 4 rows, colour outermost.
            yield return new object[] { "K3",
                "<title>连衣裙K1 - 网站</title><span>货号：</span><span>K-100</span><em>￥</em><b>58.00</b>" +
                "<li class=\"tb-selected\"><img big=\"http://img.k3/1.jpg\"/><img big=\"http://img.k3/2.jpg\"/>下载记录</a>" +
                "<span class=\"bold\">裙子</span><div id=\"productmemo\"><p class=\"x\">短</p></div>" +
                "<p class=\"bot b_size\">尺码：S;M</p><p class=\"bot\">颜色：<span>红;蓝</span></p>" +
                "<div class=\"propshowbox\"><a title=\"点击搜索：棉\">棉</a></div><a id=\"downl\">",
                "连衣裙K1", "58.00", "http://img.k3/1.jpg" + FG2 + "http://img.k3/2.jpg",
                new[] { "红|S|58.00|58.00", "红|M|58.00|58.00", "蓝|S|58.00|58.00", "蓝|M|58.00|58.00" } };
            // No type span, no memo block, and size text whose last piece between 'm's is one character.
            yield return new object[] { "K3",
                "<title>毛衫K2 - 网站</title><em>￥</em><b>40.00</b><p class=\"bot b_size\">尺码：S 155-160cm M 160-165cm L 165-170cm XL 170-175cm XXL 175-180cm F</p>" +
                "<p class=\"bot\">颜色：<span>黑</span></p>",
                "毛衫K2", "40.00", "", new[] { "黑|S ,M ,L ,XL,XX,F|40.00|40.00" } };
            // With no size list, the size field is "--". The price is kept as written, "120"
            // without decimals.
            yield return new object[] { "bao66",
                "<title>包包B - bao66</title><span>货号：B-7</span><em>¥</em>120<div class=\"img_slide\"><img data-big=\"http://img.b/1.jpg\"></div>下载记录</a>" +
                "<p>颜色分类：红;蓝</p>",
                "包包B", "120", "http://img.b/1.jpg", new[] { "红|--|120|120", "蓝|--|120|120" } };
            // The https picture comes back as http.
            yield return new object[] { "sooxie",
                "<title>运动鞋S9货号：S9</title><b>货 号：</b><strong>S9</strong>￥</font><em>88</em><img jqimg='https://img.s/1.jpg'>" +
                "<ul id=\"size\"><a onclick=\"s(1)\">39</a><a onclick=\"s(2)\">40</a></ul><ul id=\"color\"><a onclick=\"c(1)\">黑</a></ul>",
                "运动鞋S9", "88", "http://img.s/1.jpg", new[] { "黑|39|88|88", "黑|40|88|88" } };
            // The duplicate size S gives one row. The shop price 79 is the price, and presentPrice
            // 99 is the second price.
            yield return new object[] { "hznzcn",
                "<title>女装A-杭州女装网</title>货号为H1，<p class=\"presentPrice\"><span>99</span></p><label id=\"productShopPrice\">79</label>" +
                "<div class=\"smallImg\"><img id='https://img.h/1.jpg'></div><p>选择颜色</p><a text=\"红\" originaladdress='http://img.h/red.jpg'></a>" +
                "<p>选择尺码</p><a sizevalue=\"S\"></a><a sizevalue=\"S\"></a>立即购买</a>",
                "女装A", "79", "http://img.h/1.jpg", new[] { "红|S|79|99" } };
            // Colours here are separated by a space instead of ';'.
            yield return new object[] { "xingfujie",
                "<title>T恤X - 幸福街</title><span>货号：X-1</span><em>￥</em>39<!-- img list --><a href=\"http://img03.x/1_750x750.jpg\">下载记录</a>" +
                "alt=\"风险提示：发货请找代发，私下交易有风险\"><p style=\"font-size:15px;\">好</p><div id=\"productmemo\"><li>尺码信息：<span>S;M</span><p>颜色分类：<b>黑 白</b>",
                "T恤X", "39", "http://img03.x/1_750x750.jpg", new[] { "黑|S|39|39", "黑|M|39|39", "白|S|39|39", "白|M|39|39" } };
            // No description block.
            yield return new object[] { "xingfujie",
                "<title>T恤Y - 幸福街</title><em>￥</em>29<div id=\"productmemo\"><li>尺码信息：<span>F</span><p>颜色分类：<b>灰</b>",
                "T恤Y", "29", "", new[] { "灰|F|29|29" } };
            // The listed _220 picture is returned as its _750 form.
            yield return new object[] { "go22mm",
                "<title>凉鞋G-go2</title><meta property=\"og:product:price\" content=\"45\"/><div class=\"small-img-list\"><img src=\"http://img.g/1_220.jpg\"></div>" +
                "<ul class=\"properties-box\"><li title=\"36\"></li><li title=\"37\"></li></ul><ul class=\"properties-box-c\"><li title=\"白\"></li></ul>",
                "凉鞋G", "45", "http://img.g/1_750.jpg", new[] { "白|36|45|45", "白|37|45|45" } };
            // Attribute items without the colon or the title: a single link, several links, plain text.
            yield return new object[] { "go22mm",
                "<title>拖鞋G2-go2</title><meta property=\"og:product:price\" content=\"30\"/><ul class=\"properties-box\"><li title=\"40\"></li></ul>" +
                "<div class=\"details-item\"><ul><li class=\"a\"><a href=\"x\">棉</a></li><li class=\"b\"><a title=\"红\" href=\"x\">红</a><a title=\"蓝\" href=\"y\">蓝</a></li>" +
                "<li class=\"c\">材质：棉</li><li class=\"d\" title=\"网布\">鞋面：网布</li><li class=\"e\">颜色：<a href=\"x\">红</a><a href=\"y\">蓝</a></li>" +
                "<li class=\"f\" title=\"棉\">棉</li></ul></div>",
                "拖鞋G2", "30", "", new[] { "--|40|30|30" } };
            yield return new object[] { "mmgg",
                "<h1>毛衣M</h1><span class=\"mprice\">66</span><ul class=\"box_input_img\"><img src=\"https://img.m/1.jpg\"></ul>" +
                "<div>尺码：</div><div><span>F</span></div><div>颜色分类：</div><div><span>灰</span></div>",
                "毛衣M", "66", "http://img.m/1.jpg", new[] { "灰|F|66|66" } };
            // minprice 30 is the price and the struck-out 50 is the second price. The _400x
            // picture becomes _750x.
            yield return new object[] { "zhe800",
                "<h1>围巾Z</h1>js_org_price\">&yen;<i>50</i> minprice=\"30\" <li class='cur'><img bigimage-data=\"//img.z/1_400x.jpg\"></ul>" +
                "<dl class=\"size clear\"><li title=\"均码\"></li></ul><dl class=\"color clear\"><li title=\"灰\" style=\"background:url(//img.z/c_33x33.jpg)\"></li></ul>",
                "围巾Z", "30", "http://img.z/1_750x.jpg", new[] { "灰|均码|30|50" } };
            yield return new object[] { "3e3e",
                "<title>童裙E-童装批发采购_生意网</title><meta property=\"og:product:price\" content=\"25\"><ul class=\"small-img-list\"><img src=\"http://img.e/1_220.jpg\"></ul>" +
                "<span>身高</span><li>110</li></ul><span>颜色</span><li>粉</li></ul>",
                "童裙E", "25", "http://img.e/1_750.jpg", new[] { "粉|110|25|25" } };
            // An attribute whose title holds the name and the colon.
            yield return new object[] { "3e3e",
                "<title>童裤E2-童装批发采购_生意网</title><meta property=\"og:product:price\" content=\"35\"><span>身高</span><li>120</li></ul>" +
                "<div class=\"details-item\"><ul><li class=\"li_20\" title=\"性别：女童\">性别：女童</li></ul></div>",
                "童裤E2", "35", "", new[] { "--|120|35|35" } };
            // A relative picture path is prefixed with the site's address.
            yield return new object[] { "wbssfs",
                "<title>卫衣W_我本时尚</title>￥<span style=\"font-size:16px;\">77</span>左图开始--><img src=\"upfile/1.jpg\">左图结束-->" +
                "尺码：<td width=\"30%\" style=\"font-size:16px;\">XL&nbsp;订购量：\">会员资格审核通过后方可进行购物颜色：<input name='yanse' value='绿'></tr>",
                "卫衣W", "77", "http://www.wbssfs.com/upfile/1.jpg", new[] { "绿|XL|77|77" } };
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
            // Compares fields 1, 2, 4 and 5: colour, size, price, second price. For example, pdd's
            // group_price 1990 and normal_price 2590 read 19.90 and 25.90.
            Assert.Equal(rows, sku.Select(f => f[1] + "|" + f[2] + "|" + f[4] + "|" + f[5]).ToArray());
            // Every row must carry all 9 fields even when the page lacks some of them.
            Assert.All(sku, f => Assert.Equal(9, f.Length));
        }

        [Fact]
        public void Link_dispatch_refuses_sites_for_softtype_1_and_throws_on_unsupported_links()
        {
            PTCommonTools pt = new PTCommonTools();
            // With softtype "1" these sites give null instead of throwing.
            Assert.Null(pt.Get_ItemInfo("https://shop.mogujie.com/detail/1", 1, 1, 1, 1, "1"));
            Assert.Null(pt.Get_ItemInfo("http://www.zhe800.com/deal/1", 1, 1, 1, 1, "1"));
            // An unknown site throws a plain Exception, not a subclass, whatever softtype is.
            Exception ex = Assert.Throws<Exception>(() => pt.Get_ItemInfo("https://example.com/item/1", 1, 1, 1, 1, "0"));
            Assert.Contains("暂时不支持", ex.Message);
        }

        [Fact]
        public void FillSKUData_shows_rows_and_reports_a_short_row()
        {
            PTCommonTools pt = new PTCommonTools();
            DataGridView dgv = new DataGridView();
            // Rows are laid out as the parsers write them: 9 fields joined by FG3, each row ending
            // in FG2 and CRLF.
            string rows = string.Join(FG3, "1", "红", "L", "http://p/r.jpg", "19.90", "25.90", "5", "A1", "1") + FG2 + "\r\n"
                + string.Join(FG3, "2", "蓝", "M", "--", "19.90", "25.90", "0", "--", "1") + FG2 + "\r\n";
            Assert.True(pt.FillSKUData(dgv, rows));
            // When AllowUserToAddRows is on, the empty new-row line is not counted.
            Assert.Equal(2, dgv.Rows.Count - (dgv.AllowUserToAddRows ? 1 : 0));
            Assert.Equal(new object[] { "有", "红", "L", "19.90", "5", "A1" }, dgv.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
            // The "--" in field 7 is shown as an empty cell. This row, with picture "--" and stock
            // 0, shows 无.
            Assert.Equal(new object[] { "无", "蓝", "M", "19.90", "0", "" }, dgv.Rows[1].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
            // A row with fewer than 9 fields makes FillSKUData return false.
            Assert.False(pt.FillSKUData(dgv, "1" + FG3 + "红" + FG3 + "L" + FG2));
        }

        [Fact]
        public void Category_path_joins_titles_from_the_root()
        {
            // Tilte is the property name as declared.
            Category a = new Category { Tilte = "女装" };
            Category b = new Category { Tilte = "裙子", ParentCategory = a };
            Category c = new Category { Tilte = "连衣裙", ParentCategory = b };
            Assert.Equal("女装|裙子|连衣裙", c.getPath());
            // A root's path is only its own title, with no separator.
            Assert.Equal("女装", a.getPath());
        }

        [Fact]
        public void BindingLogin_saves_the_encoded_account_that_AppInfo_loads()
        {
            string file = Path.Combine(Application.StartupPath, "PT_AppInfo.ast");
            try
            {
                Assert.True(new PTCommonTools().BindingLogin("张 三", "p&w"));
                AppInfo info = AppInfo.Load();
                // Both values are stored URL-encoded, with lowercase hex and a space written as
                // '+'.
                Assert.Equal("%e5%bc%a0+%e4%b8%89", info.BindLoginName);
                Assert.Equal("p%26w", info.BindLonginPwd);
                // The encoded password must not appear as plain text in the saved file.
                Assert.DoesNotContain("p%26w", File.ReadAllText(file));
                // a file saved before the password was protected still loads
                File.SetAttributes(file, FileAttributes.Normal);
                File.WriteAllText(file, "{\"BindLoginName\":\"a\",\"BindLonginPwd\":\"p%26w\"}");
                Assert.Equal("p%26w", AppInfo.Load().BindLonginPwd);
            }
            finally
            {
                File.Delete(file);
            }
            // With the file gone, Load gives an empty name instead of failing.
            Assert.Equal("", AppInfo.Load().BindLoginName);
        }

        [Fact]
        public void AppLog_writes_the_entry_to_the_dated_log_file()
        {
            MonoConfig.Restore();
            DateTime now = DateTime.Now;
            // Month and day are not zero-padded. Month 3, day 5 gives a folder ending "_3" and the
            // file AppLog_unit_5.txt.
            string file = Path.Combine(Application.StartupPath, "Log", now.Year + "_" + now.Month, "AppLog_unit_" + now.Day + ".txt");
            // Deleting first makes sure the entry found was written by this run.
            File.Delete(file);
            TalleRa.AppLog.Log("unit", "采集商品源码 hello");
            Assert.Contains("采集商品源码 hello", File.ReadAllText(file));
        }
    }
}
