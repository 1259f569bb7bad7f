using MoGuJie.common;
using PTTools;
using PTTools.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace TaoBaoTest.PTTools
{
    /// <summary>
    /// Scrapes one product page into a dictionary keyed by fixed Chinese field names; only
    /// Get_ItemInfo is implemented here, every other interface member throws
    /// NotImplementedException.
    /// </summary>
    public class suningTools : K3CommonTools, I_PtTools
    {
        public bool DownloadPicture(string PicPath, string SavePath)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, string> Get_Brands(string CategoryID)
        {
            throw new NotImplementedException();
        }

        public Category_List Get_Category()
        {
            throw new NotImplementedException();
        }

        public Category_List Get_Category(string cateID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns early with only "商品存在" = "0" when no title is found, so callers must check that
        /// key before reading any other field. Sku0, IsGoodId_Code and IsColor_SkuPic are not read
        /// in this method.
        /// </summary>
        public Dictionary<string, string> Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            List<string> list = new List<string>();
            List<string> list2 = new List<string>();
            List<string> list3 = new List<string>();
            string text = "";
            string text2 = "";
            Dictionary<string, string> result;
            List<string> list4;
            int i;
            //start product title
            string leftStr = "\"itemDisplayName\":\"";
            string rightStr = "\"";
            List<string> value = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            if (value.Count > 0)
            {
                //product title has been obtained
                dictionary.Add("商品标题", value[0]);
            }
            else
            {
                dictionary.Add("商品存在", "0");
                result = dictionary;
                return result;
            }
            //start product code
            leftStr = "货号</span> </div> </td> <td class=\"val\">";
            rightStr = "</td>";
            value = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            if (value.Count > 0)
            {
                //product code has been obtained
                dictionary.Add("商品货号", value[0]);
            }
            //start product catagory
            leftStr = "\"prdTypeVal\":\"";
            rightStr = "\"";
            value = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            string text3 = "";
            if (value.Count > 0)
            {
                text3 = value[0];
                // The literal "textContent" is treated as an empty category, so the partNumber
                // fallback below takes over.
                if (text3 == "textContent")
                {
                    text3 = "";
                }
            }
            leftStr = "\"partNumber\":\"";
            rightStr = "\"";
            value = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            string text4 = "";
            if (value.Count > 0)
            {
                text4 = value[0];
            }
            leftStr = "\"vendorCode\":\"";
            rightStr = "\"";
            value = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            string text5 = "";
            if (value.Count > 0)
            {
                text5 = value[0];
            }
            leftStr = "\"cmmdtyType\":\"";
            rightStr = "\"";
            value = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            string text6 = "";
            if (value.Count > 0)
            {
                text6 = value[0];
            }
            leftStr = "\"catenIds\":\"";
            rightStr = "\"";
            value = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            string text7 = "";
            if (value.Count > 0)
            {
                text7 = value[0];
            }
            leftStr = "\"weight\":\"";
            rightStr = "\"";
            value = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            string text8 = "";
            if (value.Count > 0)
            {
                text8 = value[0];
            }
            leftStr = "a gid=\"";
            rightStr = "\"";
            value = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            string text9 = "";
            if (value.Count > 0)
            {
                text9 = value[0];
            }
            // Category falls back to the part number, so the price URL never has an empty first
            // segment when partNumber was found.
            if (text3 == "")
            {
                text3 = text4;
            }
            // Every value read above is spliced into the price request path in this order; an
            // empty value just leaves an empty segment between underscores rather than failing
            // early.
            string str = "http://pas.suning.com/nspcsale_2_" + text3 + "_" + text4 + "_" + text5 + "_30_022_0220101_" + text9 + "_1000289_9281_12250_" + text6 + "___" + text7 + "_" + text8 + "_1_.html?callback=pcData";
            string value2 = OpenUrl(str, "Get");
            leftStr = "promotionPrice\":\"";
            rightStr = "\"";
            value = K3CommonTools.DelRepeatData(BaseTools.str_FindStr(value2, leftStr, rightStr, 0));
            // A price response with no promotionPrice leaves text2 empty.
            if (value.Count > 0)
            {
                text2 = value[0];
            }
            leftStr = "refPrice\":\"";
            rightStr = "\"";
            // refPrice is tried first and netPrice only when refPrice has no match; whichever is
            // found becomes the original price.
            value = K3CommonTools.DelRepeatData(BaseTools.str_FindStr(value2, leftStr, rightStr, 0));
            if (value.Count == 0)
            {
                leftStr = "netPrice\":\"";
                rightStr = "\"";
                value = K3CommonTools.DelRepeatData(BaseTools.str_FindStr(value2, leftStr, rightStr, 0));
            }
            // Original and current price are added together or not at all; without a reference
            // price only the flag "商品价格存在" = "0" is set, even if a promotion price was found.
            if (value.Count > 0)
            {
                text = value[0];
                dictionary.Add("商品原价", text);
                dictionary.Add("商品价格", text2);
            }
            else
            {
                dictionary.Add("商品价格存在", "0");
            }
            leftStr = "class=\"imgzoom-thumb-main\"";
            rightStr = "</ul>";
            // The extra arguments rewrite "https:" to "http:" inside the captured thumbnail block
            // before the picture URLs are cut out of it.
            value = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr, 1, false, false, false, "", "", "https:", "http:");
            leftStr = "src-large=\"";
            rightStr = ".jpg";
            if (value.Count > 0)
            {
                // Each large picture URL is rebuilt with an "http:" prefix and a ".jpg" suffix,
                // since the markers themselves are not part of the match.
                value = BaseTools.str_FindStr(value[0], leftStr, rightStr, 0, false, false, false, "http:", ".jpg");
            }
            else
            {
                // Searching an empty string keeps value as an empty list, so the main-picture
                // field is still added, as an empty string.
                value = BaseTools.str_FindStr("", leftStr, rightStr, 0, false, false, false, "http:", ".jpg");
            }
            string text10 = "";
            foreach (string item in value)
            {
                if (text10 != "")
                {
                    // All multi-value fields are joined with the separator "*M*-*FG2*"; downstream
                    // splitting depends on this exact token.
                    text10 = text10 + "*M*-*FG2*" + item;
                    continue;
                }
                text10 = item;
            }
            dictionary.Add("商品主图", text10);
            leftStr = "\"pro-detail-pics";
            rightStr = "\"J-procon-param";
            List<string> source = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr, 1, false, false, false, "", "", "https:", "http:");
            leftStr = "src2=\"";
            rightStr = "\"";
            if (source.Count > 0)
            {
                source = BaseTools.str_FindStr(source[0], leftStr, rightStr, 0);
            }
            else
            {
                source = BaseTools.str_FindStr("", leftStr, rightStr, 0);
            }
            string text11 = "";
            foreach (string item2 in source)
            {
                string line = item2;
                if (!item2.Contains("http:"))
                {
                    line = "http:" + line;
                }
                if (text11 != "")
                {
                    text11 = text11 + "*M*-*FG2*" + line;
                    continue;
                }
                text11 = line;
            }
            dictionary.Add("商品详情图", text11);
            //start product SKU
            leftStr = "tip-infor";
            rightStr = "</li> </ul> <input";
            value = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr, 0);
            List<string> skuBlocks = value;
            // Two "tip-infor" blocks are read as colour first, size second; one block is read as
            // colours only; any other count yields no size, colour or SKU picture fields.
            if (value.Count == 2)
            {
                // 搜索尺码
                leftStr = "title=\"";
                rightStr = "\"";
                value = BaseTools.str_FindStr(skuBlocks[1], leftStr, rightStr, 0);
                list = value;
                string text12 = "";
                foreach (string item in value)
                {
                    if (text12 != "")
                    {
                        text12 = text12 + "*M*-*FG2*" + item;
                        continue;
                    }
                    text12 = item;
                }
                dictionary.Add("商品尺码", text12);
                // 搜索颜色
                leftStr = "title=\"";
                rightStr = "\"";
                value = BaseTools.str_FindStr(skuBlocks[0], leftStr, rightStr, 0);
                list2 = value;
                string text13 = "";
                foreach (string item in value)
                {
                    if (text13 != "")
                    {
                        text13 = text13 + "*M*-*FG2*" + item;
                        continue;
                    }
                    text13 = item;
                }
                dictionary.Add("商品颜色", text13);
                leftStr = "src=\"";
                rightStr = "\"";
                // Swaps the "60x60" thumbnail size for "800x800" and prefixes "http:" to every
                // colour swatch source.
                value = BaseTools.str_FindStr(skuBlocks[0], leftStr, rightStr, 0, false, false, false, "http:", "", "60x60", "800x800");
                // A first entry of exactly "http:" means the first swatch had an empty src; it is
                // then replaced with the first main picture. A colour block with no src attribute
                // gives an empty SKU picture field.
                if (value.Count > 0 && value[0] == "http:")
                {
                    if (dictionary.ContainsKey("商品主图"))
                    {
                        value[0] = Helper.splitSpecial(dictionary["商品主图"], Helper.split_str1, true)[0];
                        list3 = value;
                        string text14 = "";
                        foreach (string item in value)
                        {
                            if (text14 != "")
                            {
                                text14 = text14 + "*M*-*FG2*" + item;
                                continue;
                            }
                            text14 = item;
                        }
                        dictionary.Add("商品SKU图", text14);
                    }
                }
                else
                {
                    list3 = value;
                    string text14 = "";
                    foreach (string item in value)
                    {
                        if (text14 != "")
                        {
                            text14 = text14 + "*M*-*FG2*" + item;
                            continue;
                        }
                        text14 = item;
                    }
                    dictionary.Add("商品SKU图", text14);
                }
            }
            else if (value.Count == 1)
            {
                // 仅搜索颜色
                leftStr = "title=\"";
                rightStr = "\"";
                // Here value still holds the single block, so value[0] and skuBlocks[0] are the
                // same text.
                value = BaseTools.str_FindStr(value[0], leftStr, rightStr, 0);
                list2 = value;
                string text13 = "";
                foreach (string item in value)
                {
                    if (text13 != "")
                    {
                        text13 = text13 + "*M*-*FG2*" + item;
                        continue;
                    }
                    text13 = item;
                }
                dictionary.Add("商品颜色", text13);
                leftStr = "src=\"";
                rightStr = "\"";
                value = BaseTools.str_FindStr(skuBlocks[0], leftStr, rightStr, 0, false, false, false, "http:", "", "60x60", "800x800");
                list3 = value;
                string text14 = "";
                foreach (string item in value)
                {
                    if (text14 != "")
                    {
                        text14 = text14 + "*M*-*FG2*" + item;
                        continue;
                    }
                    text14 = item;
                }
                dictionary.Add("商品SKU图", text14);
            }
            leftStr = "\"procon-param";
            rightStr = "<div id=\"J-procon-comment\"";
            // Spaces are stripped from the parameter block, which is why the value marker below is
            // written as "<tdclass" with no space.
            value = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr, 1, false, false, false, "", "", " ", "");
            leftStr = "\"name-inner\"><span>";
            rightStr = "</span>";
            list4 = new List<string>();
            List<string> list8 = new List<string>();
            if (value.Count > 0)
            {
                list4 = BaseTools.str_FindStr(value[0], leftStr, rightStr, 0);
            }
            leftStr = "<tdclass=\"val\">";
            rightStr = "</td>";
            if (value.Count > 0)
            {
                list8 = BaseTools.str_FindStr(value[0], leftStr, rightStr, 0);
            }
            // text8 is reused here; the weight it held was already spent building the price URL.
            text8 = "";
            // Names and values are paired by index; names past the last value cell are left out.
            // Example: names ["材质","产地"] with values ["棉","上海"] give "材质:棉*M*-*FG2*产地:上海".
            for (i = 0; i < list4.Count && i < list8.Count; i++)
            {
                if (text8 != "")
                {
                    text8 = text8 + "*M*-*FG2*" + list4[i] + ":" + list8[i];
                    continue;
                }
                text8 = list4[i] + ":" + list8[i];
            }
            dictionary.Add("商品属性", text8);
            List<string> list10 = new List<string>();
            // Sizes, colours and SKU pictures go in as separate lists; text2 is the promotion
            // price and text the original price, and both are empty strings when the price lookup
            // found nothing.
            list10 = GetSkuMapStr(list, list2, list3, text2, text);
            dictionary.Add("商品SKU图构造", string.Join("*M*-*FG2*", list10.ToArray()));
            return dictionary;
        }

        public Dictionary<string, string> Get_ItemInfoByGoodID(string GoodID)
        {
            throw new NotImplementedException();
        }

        public string Login(string uName, string passwd)
        {
            throw new NotImplementedException();
        }
    }
}
