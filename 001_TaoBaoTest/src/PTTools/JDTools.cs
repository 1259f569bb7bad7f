using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using PTTools.Model;

namespace PTTools
{
    /// <summary>
    /// 京东采集工具类。Only Get_ItemInfo is implemented; every other I_PtTools member throws
    /// NotSupportedException.
    /// </summary>
    public class JDTools : BaseToolsCls, I_PtTools
    {
        /// <summary>
        /// 京东公开的价格查询地址，后接以逗号分隔的 J_商品ID
        /// </summary>
        private const string PriceUrl = "http://p.3.cn/prices/mgets?skuIds=";

        /// <summary>
        /// 京东图片地址前缀，n0为原图
        /// </summary>
        private const string ImgHost = "http://img14.360buyimg.com/n0/";

        /// <summary>
        /// 根据京东商品页面（GBK）取得商品详细信息
        /// </summary>
        /// <param name="GoodPageStr">商品信息页面</param>
        /// <param name="Sku0">未使用</param>
        /// <param name="IsGoodId_Code">未使用</param>
        /// <param name="IsColor_SkuPic">未使用</param>
        /// <returns>商品信息</returns>
        public Dictionary<string, string> Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic)
        {
            // FG2 separates list items and SKU rows, and FG3 separates the fields inside one item.
            // The FG2 text is the same as Helper.split_str1, and the readers of these values split
            // on both.
            string FG2 = "*M*-*FG2*";
            string FG3 = "*M*-*FG3*";
            Dictionary<string, string> rt = new Dictionary<string, string>();
            List<string> found = null;

            if (GoodPageStr.IndexOf("该商品已下柜") > 0)
            {
                rt.Add("商品存在", "0");
                return rt;
            }

            // Everything about the item sits in the product object of pageConfig, which runs to
            // the end of its script. A page without it is not an item page.
            found = BaseTools.str_FindStr(GoodPageStr, "pageConfig", "</script>", 1, false, false, false, "", "", "", "");
            if (found.Count == 0 || found[0].IndexOf("product:") < 0)
            {
                rt.Add("商品存在", "0");
                return rt;
            }
            // Later lookups search only from "product:" on, so matches earlier in pageConfig are
            // ignored.
            string product = found[0].Substring(found[0].IndexOf("product:"));

            //商品ID  skuid: 100012043978,
            found = BaseTools.str_FindStr(product, "skuid:", ",", 1, false, false, false, "", "", "", "");
            if (found.Count == 0)
            {
                rt.Add("商品存在", "0");
                return rt;
            }
            // The skuid may be quoted. Spaces and quotes are stripped, so " '100012043978'"
            // becomes 100012043978.
            string GoodID = found[0].Trim().Trim('\'', '"');

            //商品标题  name: '...',  取不到时用页面标题，去掉【行情 报价 价格 评测】-京东
            string title = "";
            found = BaseTools.str_FindStr(product, "name: '", "',", 1, false, false, false, "", "", "", "");
            if (found.Count > 0)
            {
                title = BaseTools.UnicodeReplace(found[0]).Trim();
            }
            else
            {
                found = BaseTools.str_FindStr(GoodPageStr, "<title>", "</title>", 1, false, false, false, "", "", "", "");
                if (found.Count > 0)
                {
                    title = found[0];
                    // The title is cut at 【 only when 【 is not the first character, so a title
                    // starting with it stays whole.
                    int i = title.IndexOf("【");
                    if (i > 0)
                    {
                        title = title.Substring(0, i);
                    }
                    title = title.Replace("-京东", "").Trim();
                }
            }
            rt.Add("商品存在", "1");
            rt.Add("商品标题", title);
            rt.Add("商品ID", GoodID);

            //主图  imageList: ["jfs/t1/...jpg","jfs/t1/...jpg"],
            string mainpic = "";
            found = BaseTools.str_FindStr(product, "imageList:", "]", 1, false, false, false, "", "", "", "");
            if (found.Count > 0)
            {
                foreach (string img in BaseTools.str_FindStr(found[0], "\"", "\"", 0, false, false, false, ImgHost, "", "", ""))
                {
                    mainpic = mainpic == "" ? img : mainpic + FG2 + img;
                }
            }
            rt.Add("商品主图", mainpic);

            //规格参数  <ul class="parameter2 p-parameter-list"><li title='..'>名称：值</li>，品牌在 parameter-brand 中
            string AttrStr = "";
            // The brand list is read before the parameter list, so brand entries come first in
            // 商品属性.
            foreach (string ul in new string[] { "<ul id=\"parameter-brand\"", "<ul class=\"parameter2" })
            {
                found = BaseTools.str_FindStr(GoodPageStr, ul, "</ul>", 1, false, false, false, "", "", "", "");
                if (found.Count == 0)
                {
                    continue;
                }
                // &nbsp; is removed from each item before its tags are stripped.
                foreach (string li in BaseTools.str_FindStr(found[0], "<li", "</li>", 0, false, false, false, "", "", "&nbsp;", ""))
                {
                    // Drops the rest of the <li ...> tag and any link inside the value.
                    string s = Regex.Replace(li.Substring(li.IndexOf(">") + 1), "<[^>]*>", "").Trim();
                    if (s != "")
                    {
                        AttrStr = AttrStr == "" ? s : AttrStr + FG2 + s;
                    }
                }
            }
            rt.Add("商品属性", AttrStr);

            // colorSize lists one object per SKU: its skuId and one value per sale property, in
            // the order of the choose panel. The first property becomes 颜色, the second 尺码.
            List<string> skuIds = new List<string>();
            List<string> colors = new List<string>();
            List<string> sizes = new List<string>();
            Dictionary<string, string[]> skuProps = new Dictionary<string, string[]>();
            // The "]" suffix puts back the end marker that the search cut off, so the text is a
            // complete JSON array.
            found = BaseTools.str_FindStr(product, "colorSize:", "]", 1, false, false, false, "", "]", "", "");
            if (found.Count > 0 && found[0].Trim().StartsWith("["))
            {
                foreach (JObject o in JArray.Parse(found[0]))
                {
                    string skuId = "";
                    List<string> vals = new List<string>();
                    foreach (JProperty p in o.Properties())
                    {
                        if (p.Name == "skuId")
                        {
                            skuId = p.Value.ToString();
                        }
                        else
                        {
                            vals.Add(p.Value.ToString());
                        }
                    }
                    // SKUs with no skuId and repeated skuIds are skipped. The first occurrence
                    // wins.
                    if (skuId == "" || skuProps.ContainsKey(skuId))
                    {
                        continue;
                    }
                    // "--" marks a missing property. colors and sizes keep first-seen order, with
                    // no duplicates.
                    string c = vals.Count > 0 ? vals[0] : "--";
                    string z = vals.Count > 1 ? vals[1] : "--";
                    if (vals.Count > 0 && !colors.Contains(c))
                    {
                        colors.Add(c);
                    }
                    if (vals.Count > 1 && !sizes.Contains(z))
                    {
                        sizes.Add(z);
                    }
                    skuIds.Add(skuId);
                    skuProps.Add(skuId, new string[] { c, z });
                }
            }
            // A single item without sale properties still gets one SKU row.
            if (skuIds.Count == 0)
            {
                // The fallback row uses the item ID as its SKU ID, so the price lookup still asks
                // for it.
                skuIds.Add(GoodID);
                skuProps.Add(GoodID, new string[] { "--", "--" });
            }

            //颜色：名称，有SKU图时接FG3和图片，图片来自选择面板 data-value="名称" 下的 40x40 小图
            Dictionary<string, string> ColorSKU = new Dictionary<string, string>();
            string Type_s = "";
            foreach (string c in colors)
            {
                string entry = c;
                // The colour name goes into the marker unchanged. The panel block ends at the next
                // </div>.
                found = BaseTools.str_FindStr(GoodPageStr, "data-value=\"" + c + "\"", "</div>", 1, false, false, false, "", "", "", "");
                if (found.Count > 0)
                {
                    // Removing s40x40_ here, and replacing /n9/ with /n0/ below, turns the swatch
                    // into a full-size image path. A protocol-relative "//" address gets "http:"
                    // in front.
                    found = BaseTools.str_FindStr(found[0], "src=\"", "\"", 1, false, false, false, "", "", "s40x40_", "");
                    if (found.Count > 0)
                    {
                        string pic = found[0].Replace("/n9/", "/n0/");
                        if (pic.StartsWith("//"))
                        {
                            pic = "http:" + pic;
                        }
                        // colors holds no duplicates, so Add never meets an existing key.
                        ColorSKU.Add(c, pic);
                        entry = entry + FG3 + pic;
                    }
                }
                Type_s = Type_s == "" ? entry : Type_s + FG2 + entry;
            }
            if (colors.Count > 0)
            {
                rt.Add("颜色", Type_s);
            }
            if (sizes.Count > 0)
            {
                rt.Add("尺码", string.Join(FG2, sizes));
            }

            // 价格：先看页面上已填好的 <span class="price J-p-商品ID">，再用京东价格查询接口取各SKU价格。
            // The lookup answers [{"id":"J_1","p":"99.00","op":"129.00",...}]; p is the price and
            // op the original price. A failed lookup only leaves those prices out.
            Dictionary<string, string> Data_price = new Dictionary<string, string>();
            Dictionary<string, string> Data_oprice = new Dictionary<string, string>();
            // The price span on the page is read first. The lookup below overwrites it whenever it
            // returns a price for GoodID.
            found = BaseTools.str_FindStr(GoodPageStr, "J-p-" + GoodID + "\">", "<", 1, false, false, false, "", "", "", "");
            if (found.Count > 0 && found[0].Trim() != "")
            {
                Data_price.Add(GoodID, found[0].Trim());
            }
            try
            {
                // One request covers all SKUs, with the IDs sent as J_1,J_2,...
                string priceJson = OpenUrl(PriceUrl + "J_" + string.Join(",J_", skuIds), "Get", "", false, null, Encoding.UTF8);
                foreach (JObject o in JArray.Parse(priceJson))
                {
                    string id = o.Value<string>("id").Replace("J_", "");
                    string p = o.Value<string>("p");
                    // An empty price or one starting with '-' is skipped, which leaves that SKU
                    // without a price.
                    if (string.IsNullOrEmpty(p) || p.StartsWith("-"))
                    {
                        continue;
                    }
                    Data_price[id] = p;
                    string op = o.Value<string>("op");
                    if (!string.IsNullOrEmpty(op) && !op.StartsWith("-"))
                    {
                        Data_oprice[id] = op;
                    }
                }
            }
            catch (Exception)
            {
            }
            // The item price is GoodID's price when known, otherwise the first SKU's. With
            // neither, 商品价格 is left out.
            if (Data_price.ContainsKey(GoodID))
            {
                rt.Add("商品价格", Data_price[GoodID]);
            }
            else if (Data_price.ContainsKey(skuIds[0]))
            {
                rt.Add("商品价格", Data_price[skuIds[0]]);
            }
            if (Data_oprice.ContainsKey(GoodID))
            {
                rt.Add("原价", Data_oprice[GoodID]);
            }

            // Row fields: skuId, colour, size, swatch, price, original price, stock, GoodID and
            // "1", as the other parsers write them. A missing value is "--"; stock is not on the
            // page and is written as 0.
            string SKUContent = "";
            foreach (string s in skuIds)
            {
                string c = skuProps[s][0];
                string price = Data_price.ContainsKey(s) ? Data_price[s] : "--";
                // When there is no original price, the price itself fills that field.
                string oprice = Data_oprice.ContainsKey(s) ? Data_oprice[s] : price;
                // Each row ends with FG2 followed by a line break.
                SKUContent = SKUContent + s + FG3 + c + FG3 + skuProps[s][1] + FG3
                    + (ColorSKU.ContainsKey(c) ? ColorSKU[c] : "--") + FG3
                    + price + FG3 + oprice + FG3 + "0" + FG3 + GoodID + FG3 + "1" + FG2 + "\r\n";
            }
            rt.Add("商品SKU图构造", SKUContent);
            return rt;
        }

        public Category_List Get_Category()
        {
            throw new NotSupportedException();
        }

        public Category_List Get_Category(string cateID)
        {
            throw new NotSupportedException();
        }

        public Dictionary<string, string> Get_Brands(string CategoryID)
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
