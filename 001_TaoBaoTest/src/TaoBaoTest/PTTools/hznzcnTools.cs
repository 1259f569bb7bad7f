/*
 * Turns a product page from one of several related sites into a dictionary of product fields, plus
 * colour pictures for the SKUs. The title's end marker is chosen by which site suffix the page
 * contains. The two prices are read into separate variables, and they are passed to GetSkuMapStr
 * with the shop price first. Sizes, colours and colour pictures are all cut from the option area
 * between the colour and size labels and the buy link. As in the other parsers, a missing title
 * returns only "商品存在" = "0".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PTTools;
namespace TaoBaoTest.PTTools
{
    public class hznzcnTools : K3CommonTools, I_PtTools
    {
        #region 获取商品
        public Dictionary<string, string> Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic)
        {
            Dictionary<string, string> mydic = new Dictionary<string, string>();
            List<string> mySize = new List<string>();//尺码列表
            List<string> myColor = new List<string>();//颜色列表
            List<string> mycolorPic = new List<string>();//颜色图列表
            string mydiscount = "";//折扣价
            string myMerchantprice = "";//供货价
            string tb = "<title>";
            string te = "";
            // The suffixes are checked in order against the whole page, and the first one found
            // wins. A page with none of them falls back to the 杭州女装网 suffix.
            if (GoodPageStr.IndexOf("-货捕头广州站") != -1)
            { te = "-货捕头广州站</title>"; }
            else if (GoodPageStr.IndexOf("-货捕头濮院站") != -1)
            { te = "-货捕头濮院站</title>"; }
            else if (GoodPageStr.IndexOf("-货捕头织里站") != -1)
            { te = "-货捕头织里站</title>"; }
            else { te = "-杭州女装网</title>"; }
            List<string> found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            #region 商品标题

            if (found.Count > 0)
            {
                mydic.Add("商品标题", found[0]);
            }
            else
            {
                mydic.Add("商品存在", "0");
                return mydic;
            }
            #endregion
            #region 商品价格
            tb = "货号为";
            te = "，";
            // The product code is the text after "货号为" up to the full-width comma. It is added
            // only when found, and is not taken from the title here.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            if (found.Count > 0)
            {
                mydic.Add("商品货号", found[0]);
            }

            tb = "class=\"presentPrice\"";
            te = "</p>";
            // The presentPrice paragraph's <span> text is stored as 商品原价 in myMerchantprice. The
            // extra "\"" argument is passed to that inner search.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            if (found.Count > 0)
            {
                tb = "<span>";
                te = "</span>";
                found = BaseTools.str_FindStr(found[0], tb, te, 1, false, false, false, "", "", "\"");
                // A presentPrice block with no <span> gives no original price.
                if (found.Count > 0)
                {
                    myMerchantprice = found[0];
                    mydic.Add("商品原价", myMerchantprice);
                }
            }
            else
            {
                // A missing presentPrice sets 商品存在 to "0" but, unlike a missing title, does not
                // stop parsing. No duplicate key is possible, because the title branch has already
                // returned in that case.
                mydic.Add("商品存在", "0");
            }
            tb = "productShopPrice\">";
            te = "</label>";
            // The productShopPrice label is stored as 商品价格, but in the variable mydiscount. This
            // is why the SKU call below passes mydiscount before myMerchantprice.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            if (found.Count > 0)
            {
                mydiscount = found[0];
                mydic.Add("商品价格", mydiscount);
            }
            else
            {
                mydic.Add("商品折扣价存在", "0");
            }
            #endregion

            #region 商品主图
            tb = "<div class=\"smallImg\">";

            te = "</div>";
            // Main images are taken from the id='...' attributes inside the smallImg div, not from
            // src attributes.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1, false, false, false, "", "", "https:", "http:");
            tb = "id='";
            te = "'";
            if (found.Count > 0)
            {
                found = BaseTools.str_FindStr(found[0], tb, te);
            }
            else
            {
                found = BaseTools.str_FindStr("", tb, te);
            }
            string a001 = "";
            foreach (string t in found)
            {
                if (a001 != "")
                {
                    a001 = a001 + "*M*-*FG2*" + t;
                }
                else
                {
                    a001 = t;
                }
            }
            mydic.Add("商品主图", a001);
            #endregion

            #region 商品详情图
            tb = "detail rrng1_detail";
            te = "detail rrng2_detail";


            // Detail images are the original="..." attributes between the rrng1_detail and
            // rrng2_detail markers.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1, false, false, false, "", "", "https:", "http:");

            tb = "original=\"";
            te = "\"";
            if (found.Count > 0)
            {
                found = BaseTools.str_FindStr(found[0], tb, te);
            }
            else
            {
                found = BaseTools.str_FindStr("", tb, te);
            }

            string a002 = "";
            foreach (string t in found)
            {
                if (a002 != "")
                {
                    // Every occurrence of the first host prefix in a detail image URL is rewritten
                    // to the second, as in the branch below.
                    a002 = a002 + "*M*-*FG2*" + t.Replace("http://pic.caigoubao.cc", "http://img.027cgb.com");
                }
                else
                {
                    a002 = t.Replace("http://pic.caigoubao.cc", "http://img.027cgb.com");
                }
            }
            mydic.Add("商品详情图", a002);
            #endregion

            #region 商品尺码


            tb = ">选择尺码";
            te = "立即购买</a>";
            // Sizes are sizevalue attributes between ">选择尺码" and the buy link. The inner search is
            // called with true as its fifth argument.
            List<string> sizeBlock = BaseTools.str_FindStr(GoodPageStr, tb, te, 1, false, false, false, "", "", "", "");
            List<string> a003 = new List<string>();
            if (sizeBlock.Count > 0)
            {
                tb = "sizevalue=\"";
                te = "\"";
                a003 = BaseTools.str_FindStr(sizeBlock[0], tb, te, 0, true, false, false, "", "", "", "");
                // Distinct drops repeated sizes and keeps the first occurrence of each. For
                // example, ["S","M","S"] becomes ["S","M"].
                a003 = a003.Distinct().ToList();
                if (a003.Count > 0)
                {
                    mySize = a003;
                    string sizeStr = "";
                    foreach (string t in a003)
                    {
                        if (sizeStr != "")
                        {
                            sizeStr = sizeStr + "*M*-*FG2*" + t;
                        }
                        else
                        {
                            sizeStr = t;
                        }
                    }
                    // Unlike every other field, 商品尺码 is added only when at least one size is
                    // found. Callers must therefore not assume the key exists.
                    mydic.Add("商品尺码", sizeStr);
                }
            }
            #endregion

            #region 商品颜色
            tb = ">选择颜色";
            te = ">选择尺码";
            // Colours are the text="..." attributes between the colour label and the size label.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            tb = "text=\"";
            te = "\"";
            if (found.Count > 0)
            {
                found = BaseTools.str_FindStr(found[0], tb, te);
            }
            else
            {
                found = BaseTools.str_FindStr("", tb, te);
            }
            string a004 = "";
            myColor = found;
            foreach (string t in found)
            {
                if (a004 != "")
                {
                    a004 = a004 + "*M*-*FG2*" + t;
                }
                else
                {
                    a004 = t;
                }
            }
            mydic.Add("商品颜色", a004);
            #endregion

            #region 颜色图

            tb = ">选择颜色";
            te = ">选择尺码";
            // The same colour block is cut again to read each originaladdress='...'. The pictures
            // go into mycolorPic in page order, so each picture lines up with a colour only if
            // both attributes appear once per option.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            tb = "originaladdress='";
            te = "'";
            if (found.Count > 0)
            {
                found = BaseTools.str_FindStr(found[0], tb, te);
            }
            else
            {
                found = BaseTools.str_FindStr("", tb, te);
            }

            string a005 = "";
            foreach (string t in found)
            {
                mycolorPic.Add(t);


                if (a005 != "")
                {
                    a005 = a005 + "*M*-*FG2*" + t;
                }
                else
                {
                    a005 = t;
                }
            }

            mydic.Add("商品SKU图", a005);
            #endregion
            #region 商品属性
            tb = "<div id='props'>";
            te = "</div>";
            // Attributes are the <span> texts in the props div. The "：" argument is passed to the
            // inner search.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1, false, false, false, "", "", " ", "");
            tb = "<span>";
            te = "</span>";
            if (found.Count > 0)
            {
                found = BaseTools.str_FindStr(found[0], tb, te, 0, false, false, false, "", "", "：", "");
            }
            else
            {
                found = BaseTools.str_FindStr("", tb, te, 0, false, false, false, "", "", "：", "");
            }
            string a007 = "";
            foreach (string t in found)
            {
                if (a007 != "")
                {
                    // Both full-width and ASCII colons are removed, so "材质：棉" is stored as "材质棉",
                    // with no separator between name and value.
                    a007 = a007 + "*M*-*FG2*" + t.Replace("：", "").Replace(":", "");
                }
                else
                {
                    a007 = t.Replace("：", "").Replace(":", "");
                }
            }
            mydic.Add("商品属性", a007);
            #endregion
            #region 商品sku表构造

            // The argument order is swapped compared with the other parsers: the value stored as
            // 商品价格 (mydiscount) is passed in the price position, and the 商品原价 value is passed
            // after it.
            List<string> skuList = GetSkuMapStr(mySize, myColor, mycolorPic, mydiscount, myMerchantprice);
            mydic.Add("商品SKU图构造", string.Join("*M*-*FG2*", skuList.ToArray()));
            #endregion
            return mydic;
        }
        #endregion
    }
}
