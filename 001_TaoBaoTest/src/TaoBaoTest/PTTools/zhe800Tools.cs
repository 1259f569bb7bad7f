/*
 * Scrapes a product page's HTML into a dictionary of named fields. Get_ItemInfo runs a series of
 * BaseTools.str_FindStr searches, most of them in two steps: one search cuts a block out of the
 * page, and a second pulls repeated values out of that block. List results are joined into single
 * strings with the "*M*-*FG2*" separator. The raw size, colour and SKU image lists and the two
 * price strings stay in locals until the end, where they go together to GetSkuMapStr. Its result
 * is stored with the same separator, and the description then falls back to the title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using PTTools;

namespace TaoBaoTest.PTTools
{
    /// <summary>
    /// Implements I_PtTools and declares no fields, so each Get_ItemInfo call works only on its
    /// arguments and its own locals.
    /// </summary>
    public class zhe800Tools : global::PTTools.K3CommonTools, global::PTTools.I_PtTools
    {
        /// <summary>
        /// 从页面抓取商品详情
        /// </summary>
        public Dictionary<string, string> Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic)
        {
            // Keys are added with Add, which throws on a duplicate key, so each key may be added
            // at most once. The description fallback at the end writes through the indexer, which
            // does not throw.
            Dictionary<string, string> ItemHash = new Dictionary<string, string>();
            List<string> Chicun = new List<string>();
            List<string> Color = new List<string>();
            List<string> SkuPic = new List<string>();
            //原价
            string orgPrice = "";
            //售价
            string price = "";
            string leaf = "<h1>";
            string leaf0 = "</h1>";
            //商品标题
            List<string> parentMats = BaseTools.str_FindStr(GoodPageStr, leaf, leaf0, 1, false, false, false, "", "", "", "");
            // Only the first match is used, and an empty first match adds no title key, so the
            // cleanup and the description fallback below are skipped for it.
            if (parentMats.Count > 0)
            {                   
                if (!string.IsNullOrEmpty(parentMats[0]))//商品标题
                {
                    ItemHash.Add("商品标题", parentMats[0]);
                }
            }
            if (ItemHash.ContainsKey("商品标题"))
            {
                // Removes CR, LF and the badge markup. Trim(' ') strips only spaces, so tabs or
                // other whitespace at the ends remain.
                ItemHash["商品标题"] =ItemHash["商品标题"].Replace("\r", "").Replace("\n", "").Replace("<!-- 值得买 -->", "").Replace("<span class=\"zdm\">值得买</span>","").Trim(' ');
            }
            //商品描述
            leaf = "<h3>";
            leaf0 = "</h3>";
            parentMats = BaseTools.str_FindStr(GoodPageStr, leaf, leaf0, 1, false, false, false, "", "", "", "");
            if (parentMats.Count > 0)
            {
                if (!string.IsNullOrEmpty(parentMats[0]))//商品描述
                {
                    ItemHash.Add("商品描述", parentMats[0]);
                }
            }

            //商品原价
            leaf = "js_org_price\">&yen;<i>";
            leaf0 = "</i>";
            parentMats = BaseTools.str_FindStr(GoodPageStr, leaf, leaf0, 1, false, false, false, "", "", "", "");
            // Unlike the title, the first match is stored even when it is empty. With no match,
            // "商品原价" is absent and "商品原价存在" = "0" is added instead, so readers must check for
            // either key; orgPrice then stays "" for GetSkuMapStr.
            if (parentMats.Count > 0)
            {                
                orgPrice = parentMats[0];
                ItemHash.Add("商品原价", orgPrice);
            }
            else
            {
                ItemHash.Add("商品原价存在", "0");
            }
            //商品售价
            leaf = "minprice=\"";
            leaf0 = "\"";
            parentMats = BaseTools.str_FindStr(GoodPageStr, leaf, leaf0, 1, false, false, false, "", "", "", "");
            // Works like the original price: the value of the first minprice attribute is stored,
            // or the marker "商品价格存在" = "0" is added and price stays "".
            if (parentMats.Count > 0)
            {              
                price = parentMats[0];
                ItemHash.Add("商品价格", price);
            }
            else
            {
                ItemHash.Add("商品价格存在", "0");
            }
            //商品主图
            leaf = "<li class='cur'>";
            leaf0 = "</ul>";
            parentMats = BaseTools.str_FindStr(GoodPageStr, leaf, leaf0, 1, false, false, false, "", "", "400x.", "750x.");
            leaf = "bigimage-data=\"";
            leaf0 = "\"";
            // When the outer block is missing, the inner search still runs, over an empty string,
            // so parentMats is always replaced by an inner-search result before the join.
            if (parentMats.Count > 0)
            {
                parentMats = BaseTools.str_FindStr(parentMats[0], leaf, leaf0, 0, false, false, false, "http:", "", "", "");
            }
            else
            {
                parentMats = BaseTools.str_FindStr("", leaf, leaf0, 0, false, false, false, "http:", "", "", "");
            }
            string PicUrlStr = "";
            // Joins the matches with "*M*-*FG2*". For example, ["a.jpg", "b.jpg"] gives
            // "a.jpg*M*-*FG2*b.jpg", one match gives just that match, and no matches give "". The
            // key is added even when the string is empty.
            foreach (var matItem in parentMats)
            {
                if (PicUrlStr != "")
                {
                    PicUrlStr = PicUrlStr + "*M*-*FG2*" + matItem;
                }
                else
                {
                    PicUrlStr = matItem;
                }
            }
            ItemHash.Add("商品主图", PicUrlStr);
            //商品详情图
            leaf = "js_detail_div\">";
            leaf0 = "shouhoubaoz red_tit";
            parentMats = BaseTools.str_FindStr(GoodPageStr, leaf, leaf0, 1, false, false, false, "", "", "https:", "http:");
            leaf = "data-original=\"";
            leaf0 = "\"";
            if (parentMats.Count > 0)
            {
                parentMats = BaseTools.str_FindStr(parentMats[0], leaf, leaf0, 0, false, false, false, "http:", "", "", "");
            }
            else
            {
                parentMats = BaseTools.str_FindStr("", leaf, leaf0, 0, false, false, false, "http:", "", "", "");
            }
            string PicDetailStr = "";
            foreach (var matItem in parentMats)
            {
                if (PicDetailStr != "")
                {
                    PicDetailStr = PicDetailStr + "*M*-*FG2*" + matItem;
                }
                else
                {
                    PicDetailStr = matItem;
                }
            }
            ItemHash.Add("商品详情图", PicDetailStr);
            //商品尺码
            leaf = "<dl class=\"size clear\">";
            leaf0 = "</ul>";
            parentMats = BaseTools.str_FindStr(GoodPageStr, leaf, leaf0, 1, false, false, false, "", "", "", "");
            leaf = "title=\"";
            leaf0 = "\"";
            if (parentMats.Count > 0)
            {
                parentMats = BaseTools.str_FindStr(parentMats[0], leaf, leaf0, 0, false, false, false, "", "", "", "");
                // Chicun keeps the list itself rather than the joined string, because GetSkuMapStr
                // needs the separate sizes.
                Chicun = parentMats;
            }
            else
            {
                parentMats = BaseTools.str_FindStr("", leaf, leaf0, 0, false, false, false, "", "", "", "");
                Chicun = parentMats;
            }
            string ChicunStr = "";
            foreach (var matItem in parentMats)
            {
                if (ChicunStr != "")
                {
                    ChicunStr = ChicunStr + "*M*-*FG2*" + matItem;
                }
                else
                {
                    ChicunStr = matItem;
                }
            }
            ItemHash.Add("商品尺码", ChicunStr);
            //商品颜色
            leaf = "<dl class=\"color clear\">";
            leaf0 = "</ul>";
            parentMats = BaseTools.str_FindStr(GoodPageStr, leaf, leaf0, 1, false, false, false, "", "", "", "");
            // colorBlock saves the colour block before parentMats is overwritten with colour
            // titles, because the SKU image search below needs the whole block.
            string colorBlock = "";
            if (parentMats.Count > 0)
            {
                colorBlock = parentMats[0];
            }
            leaf = "title=\"";
            leaf0 = "\"";
            if (parentMats.Count > 0)
            {
                parentMats = BaseTools.str_FindStr(parentMats[0], leaf, leaf0, 0, false, false, false, "", "", "", "");
            }
            else
            {
                parentMats = BaseTools.str_FindStr("", leaf, leaf0, 0, false, false, false, "", "", "", "");
            }
            // Color keeps the raw title list for GetSkuMapStr, in the same order as the joined
            // string.
            Color = parentMats;
            string ColorStr = "";
            foreach (var matItem in parentMats)
            {
                if (ColorStr != "")
                {
                    ColorStr = ColorStr + "*M*-*FG2*" + matItem;
                }
                else
                {
                    ColorStr = matItem;
                }
            }
            ItemHash.Add("商品颜色", ColorStr);
            //SKU图
            leaf = "url(";
            leaf0 = ")";
            string titleSkuPic = "";
            // Colour swatch URLs are cut from the colour block kept in colorBlock, and "33x33" is
            // swapped for "750x750" so the larger image is stored; with no colour block colorBlock
            // is "" and no SKU image key is added.
            parentMats = BaseTools.str_FindStr(colorBlock, leaf, leaf0, 0, false, false, false, "http:", "", "33x33", "750x750");
            // SkuPic is replaced only when swatches are found; otherwise it stays the empty list
            // created at the start.
            if (parentMats.Count > 0)
            {
                SkuPic = parentMats;
                foreach (var matItem in parentMats)
                {
                    if (titleSkuPic != "")
                    {
                        titleSkuPic = titleSkuPic + "*M*-*FG2*" + matItem;
                    }
                    else
                    {
                        titleSkuPic = matItem;
                    }
                }
                ItemHash.Add("商品SKU图", titleSkuPic);
            }
            //商品属性
            leaf = "商品参数</span>";
            leaf0 = "</ul>";
            parentMats = BaseTools.str_FindStr(GoodPageStr, leaf, leaf0, 1, false, false, false, "", "", " ", "");
            leaf = "<b>";
            leaf0 = "</li>";
            if (parentMats.Count > 0)
            {
                // Each item runs from "<b>" up to "</li>", so it still holds the closing bold tag
                // and any link markup, which the loop below strips.
                parentMats = BaseTools.str_FindStr(parentMats[0], leaf, leaf0, 0, false, false, false, "", "", "", "");
            }
            else
            {
                parentMats = BaseTools.str_FindStr("", leaf, leaf0, 0, false, false, false, "", "", "", "");
            }
            string AttributeStr = "";
            foreach (var matItem in parentMats)
            {                
                // The link pattern is written without spaces, so it only matches markup in exactly
                // that form; any other link markup stays in the attribute text.
                string matItem0=matItem.Replace("</b>","").Replace("<ahref=\"//www.zhe800.com/p/simanli\"target=\"_blank\">","").Replace("</a>","");
                if (AttributeStr != "")
                {
                    AttributeStr = AttributeStr + "*M*-*FG2*" + matItem0;
                }
                else
                {
                    AttributeStr = matItem0;
                }
            }
            ItemHash.Add("商品属性", AttributeStr);
            // Variant combinations are built from the raw size, colour and SKU image lists plus
            // the sale and list prices; price and orgPrice stay "" when a price marker was not
            // found.
            List<string> SkuMapList = GetSkuMapStr(Chicun, Color, SkuPic, price, orgPrice);
            // The SKU map is stored even when GetSkuMapStr returns an empty list; joining an empty
            // array gives "".
            ItemHash.Add("商品SKU图构造", string.Join("*M*-*FG2*",SkuMapList.ToArray()));
            // Runs after every other key has been added. With no h3 description, the title is
            // copied in; with neither, the result has no description key.
            if (!ItemHash.ContainsKey("商品描述"))
            {
                if (ItemHash.ContainsKey("商品标题"))
                {
                    ItemHash["商品描述"] = ItemHash["商品标题"];
                }
            }
            // The main image, detail image, size, colour, attribute and SKU map keys are always
            // present. The title, description, price values and SKU image keys depend on what the
            // page contains.
            return ItemHash;
        }
    }
}
