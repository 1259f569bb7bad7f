using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PTTools.Model;

namespace PTTools
{
    /// <summary>
    /// 批发站点（K3、bao66、幸福街等）采集类的公共基类：
    /// 通用字段（标题、货号、价格）、SKU构造、两参数 OpenUrl，以及子类不支持的接口成员
    /// </summary>
    public class K3CommonTools : BaseToolsCls
    {
        /// <summary>
        /// 通用数据采集：
        /// 商品标题 = &lt;title&gt;…&lt;/title&gt;（去掉最后一个“-”起的站点名）；
        /// 商品货号 = “货号：”（或“货号:”）之后的第一段文字；
        /// 商品价格 = “￥”（或“¥”、“&amp;yen;”）之后的第一个数字。
        /// 没有标题时只返回 商品存在=0；没有价格时加 商品价格存在=0。
        /// </summary>
        public Dictionary<string, string> CommonFind(string GoodPageStr)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Without a title the page counts as missing, and nothing else is read.
            List<string> found = BaseTools.str_FindStr(GoodPageStr, "<title>", "</title>", 1);
            if (found.Count == 0)
            {
                dic.Add("商品存在", "0");
                return dic;
            }
            string title = found[0].Trim();
            // The cut happens only when the last '-' is not at position 0. For example, "A-B-站点"
            // becomes "A-B".
            if (title.LastIndexOf('-') > 0)
            {
                title = title.Substring(0, title.LastIndexOf('-')).Trim();
            }
            dic.Add("商品标题", title);

            // Spaces are allowed inside 货号, and tags may sit between the colon and the value. The
            // value stops at the next tag or whitespace, so "货号：<b>K123</b>" gives K123.
            Match m = Regex.Match(GoodPageStr, @"货\s*号\s*[：:]\s*(?:<[^>]*>\s*)*([^<\s]+)");
            if (m.Success)
            {
                dic.Add("商品货号", m.Groups[1].Value);
            }

            // Only the first currency sign in the page counts. "￥<span>59.00</span>" gives 59.00.
            // A number with no digit before the dot does not match.
            m = Regex.Match(GoodPageStr, @"(?:￥|¥|&yen;)\s*(?:<[^>]*>\s*)*(\d+(?:\.\d+)?)");
            if (m.Success)
            {
                dic.Add("商品价格", m.Groups[1].Value);
            }
            else
            {
                dic.Add("商品价格存在", "0");
            }
            return dic;
        }

        /// <summary>
        /// SKU构造：每个颜色×尺码一行，九个字段以 *M*-*FG3* 分隔：
        /// 序号、颜色、尺码、颜色图、价格、原价、库存、商家编码、1（无值为“--”）。
        /// 价格取 price1，为空时取 price2；两个都有时 price2 作原价。
        /// </summary>
        public List<string> GetSkuMapStr(List<string> sizes, List<string> colors, List<string> colorPics, string price1, string price2)
        {
            string FG3 = "*M*-*FG3*";
            List<string> sizeList = NonBlank(sizes);
            List<string> colorList = NonBlank(colors);
            // price1 wins. price2 is the original price only when both are set; otherwise the
            // original equals the price. For example, (39, 59) gives 39 and 59, and ("", 59) gives
            // 59 and 59.
            string price = string.IsNullOrEmpty(price1) ? price2 : price1;
            string orgPrice = !string.IsNullOrEmpty(price1) && !string.IsNullOrEmpty(price2) ? price2 : price;
            price = string.IsNullOrEmpty(price) ? "--" : price;
            orgPrice = string.IsNullOrEmpty(orgPrice) ? "--" : orgPrice;
            List<string> rows = new List<string>();
            for (int c = 0; c < colorList.Count; c++)
            {
                // colorList has blanks removed, so the picture is found by the colour's index in
                // the original colors list. When a colour repeats, the picture at its first index
                // is used.
                int colorIndex = colors == null ? -1 : colors.IndexOf(colorList[c]);
                string pic = colorPics != null && colorIndex >= 0 && colorIndex < colorPics.Count && !string.IsNullOrEmpty(colorPics[colorIndex]) ? colorPics[colorIndex] : "--";
                foreach (string size in sizeList)
                {
                    // Row numbers start at 1 and run across all colours. When no colour or size is
                    // non-blank, a single "--" row is still produced.
                    rows.Add((rows.Count + 1) + FG3 + colorList[c].Trim() + FG3 + size.Trim() + FG3 + pic + FG3
                        + price + FG3 + orgPrice + FG3 + "--" + FG3 + "--" + FG3 + "1");
                }
            }
            return rows;
        }

        /// <summary>
        /// 去掉空白项；一项都没有时为 { "--" }
        /// </summary>
        private static List<string> NonBlank(List<string> list)
        {
            List<string> kept = list == null ? new List<string>() : list.Where(v => !string.IsNullOrWhiteSpace(v)).ToList();
            return kept.Count > 0 ? kept : new List<string> { "--" };
        }

        /// <summary>
        /// 去掉重复项，保留先出现的顺序
        /// </summary>
        public static List<string> DelRepeatData(List<string> list)
        {
            return list == null ? new List<string>() : list.Distinct().ToList();
        }

        /// <summary>
        /// \uXXXX 转成字符
        /// </summary>
        public static string Unicode2String(string source)
        {
            return BaseTools.UnicodeReplace(source);
        }

        /// <summary>
        /// GET/POST 指定网址（无提交数据、不带Cookie、UTF-8）
        /// </summary>
        public string OpenUrl(string url, string Method)
        {
            return OpenUrl(url, Method, "", false, null, Encoding.UTF8);
        }

        /// <summary>
        /// These members throw NotSupportedException on every call.
        /// </summary>
        public Dictionary<string, string> Get_Brands(string CategoryID)
        {
            throw new NotSupportedException();
        }

        public Category_List Get_Category()
        {
            throw new NotSupportedException();
        }

        public Category_List Get_Category(string cateID)
        {
            throw new NotSupportedException();
        }

        public Dictionary<string, string> Get_ItemInfoByGoodID(string GoodID)
        {
            throw new NotSupportedException();
        }

        public string Login(string uName, string passwd)
        {
            throw new NotSupportedException();
        }
    }
}
