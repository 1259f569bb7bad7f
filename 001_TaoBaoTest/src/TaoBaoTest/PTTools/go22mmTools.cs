/*
 * Turns a product page's HTML into a dictionary of product fields. The steps are: title and code,
 * price, main images, detail images, sizes, colours and attributes. Each is cut from an outer
 * block found with BaseTools.str_FindStr and then searched inside. Sizes and colours first try <li
 * title="..."> values, then fall back to plain <li> text in the same saved block. The collected
 * lists and the price go to GetSkuMapStr. A missing title ends parsing with only "商品存在" = "0".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PTTools;
using System.Text.RegularExpressions;
namespace TaoBaoTest.PTTools
{
    public class go22mmTools : K3CommonTools, I_PtTools
    {
        #region 获取商品
        /// <summary>
        /// This is public, unlike the explicit implementations in _3e3eTools and bao66Tools, so it
        /// can be called on a go22mmTools variable directly.
        /// </summary>
        public Dictionary<string, string> Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic)
        {
            Dictionary<string, string> mydic = new Dictionary<string, string>();
            List<string> mySize = new List<string>();//尺码列表
            List<string> myColor = new List<string>();
            List<string> mycolorPic = new List<string>();//颜色图列表
            string mydiscount = "";//折扣比例
            string myMerchantprice = "";
            string tb = "<title>";
            string te = "-";
            // The title match ends at the first '-' after "<title>", so any '-' inside the product
            // name cuts the title there.
            List<string> found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            #region  商品标题  商品货号
            if (found.Count > 0)
            {
                string _myTitle = found[0];
                mydic.Add("商品标题", _myTitle);
                // Here the title is cut at '&'. For example, "A&B" gives a title of "A" and a code
                // of "B", whereas _3e3eTools keeps the whole title.
                if (found[0].Contains("&"))
                {
                    mydic["商品标题"] = found[0].Split('&')[0];
                    mydic.Add("商品货号", found[0].Split('&')[1]);
                }
            }
            else
            {
                mydic.Add("商品存在", "0");
                return mydic;
            }
            #endregion
            #region 商品价格
            tb = "og:product:price\" content=\"";
            te = "\"";
            // The price is read in one step, from the content value right after the
            // og:product:price meta property.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            if (found.Count > 0)
            {
                myMerchantprice = found[0];
                mydic.Add("商品价格", myMerchantprice);

            }
            else
            {
                mydic.Add("商品价格存在", "0");
            }
            #endregion
            #region 商品主图
            tb = "small-img-list";


            te = "</div>";
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            tb = "src=\"";

            te = "\"";
            if (found.Count == 0)
            {
                found = BaseTools.str_FindStr("", tb, te, 0, false, false, false, "", "", "_220", "_750");
            }
            else
            {
                // The thumbnails come from the first small-img-list block up to "</div>". The
                // "_220"/"_750" arguments go on the inner src search here, not on the outer block.
                found = BaseTools.str_FindStr(found[0], tb, te, 0, false, false, false, "", "", "_220", "_750");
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
            tb = "product-details-content";


            te = "\"download-box\"";
            // Detail images are data-url attributes between product-details-content and the
            // download box.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            tb = "data-url=\"";

            te = "\"";
            if (found.Count == 0)
            {
                found = BaseTools.str_FindStr("", tb, te);
            }
            else
            {
                found = BaseTools.str_FindStr(found[0], tb, te);
            }
            string a002 = "";
            foreach (string t in found)
            {
                if (a002 != "")
                {
                    a002 = a002 + "*M*-*FG2*" + t;
                }
                else
                {
                    a002 = t;
                }
            }
            mydic.Add("商品详情图", a002);
            #endregion
            #region 商品尺码
            tb = "\"properties-box";


            te = "</ul>";
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            string _atxt = "";
            if (found.Count > 0)
            {
                // The raw block is saved before found is overwritten, so the <li> fallback below
                // can search the same block again.
                _atxt = found[0];
            }
            tb = "<li title=\"";

            te = "\"";
            if (found.Count > 0)
            {
                found = BaseTools.str_FindStr(found[0], tb, te);
            }
            else
            {
                found = BaseTools.str_FindStr("", tb, te);
            }
            // This fallback handles pages whose list items have no title attribute. It reads the
            // inner text of each <li> instead.
            if (found.Count == 0)
            {
                tb = "<li>";
                te = "</li>";
                found = BaseTools.str_FindStr(_atxt, tb, te);
            }
            mySize = found;
            string a003 = "";
            foreach (string t in found)
            {
                if (a003 != "")
                {
                    a003 = a003 + "*M*-*FG2*" + t;
                }
                else
                {
                    a003 = t;
                }
            }
            mydic.Add("商品尺码", a003);
            #endregion
            #region 商品颜色
            tb = "properties-box-c";


            te = "</ul>";
            // The colour block is located by "properties-box-c". It is then parsed with the same
            // title-first, <li>-fallback rule as sizes.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);

            string _ctxt = "";
            if (found.Count > 0)
            {
                _ctxt = found[0];
            }

            tb = "<li title=\"";

            te = "\"";
            if (found.Count > 0)
            {
                found = BaseTools.str_FindStr(found[0], tb, te);
            }
            else
            {
                found = BaseTools.str_FindStr("", tb, te);
            }
            if (found.Count == 0)
            {
                tb = "<li>";
                te = "</li>";
                found = BaseTools.str_FindStr(_ctxt, tb, te);
            }
            myColor = found;
            string a004 = "";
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
            #region  商品属性
            tb = "<div class=\"details-item\">";
            te = "</div>";
            // Each <li class=...>...</li> in the first details-item div is one attribute. Its text
            // is rebuilt as "name:value" with an ASCII colon.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            tb = "<li class=";
            te = "</li>";
            if (found.Count > 0)
            {
                found = BaseTools.str_FindStr(found[0], tb, te);
            }
            else
            {
                found = BaseTools.str_FindStr("", tb, te);
            }
            string a007 = "";
            foreach (string t in found)
            {
                tb = "\">";
                te = "</a>";
                // The number of "\">"…"</a>" pieces in an item decides how it is parsed: none,
                // exactly one, or more than one.
                List<string> _a = BaseTools.str_FindStr(t, tb, te);
                if (_a.Count > 0)
                {
                    string _txt = _a[0];
                    if (_a.Count > 1)
                    {
                        // With several links, the name is the text from the first "\">" to '：',
                        // and the value is the title attribute with its quotes stripped.
                        tb = "\">";
                        te = "：";
                        List<string> _aa = BaseTools.str_FindStr(t, tb, te);
                        if (_aa.Count == 0)
                        {
                            continue;
                        }
                        string _aatxt = _aa[0].Replace("\n", "").Trim();
                        tb = "title=";
                        te = "\">";
                        List<string> _aax = BaseTools.str_FindStr(t, tb, te);
                        if (_aax.Count == 0)
                        {
                            continue;
                        }
                        string _aaxtxt = _aax[0].Replace("\"", "").Trim();
                        // a007 is prefixed with the separator even when it is empty, so a
                        // non-empty 商品属性 here always starts with "*M*-*FG2*".
                        a007 = a007 + "*M*-*FG2*" + _aatxt + ":" + _aaxtxt;
                    }
                    else
                    {
                        string _s = "";
                        // With one link, the lazy regex matches the first opening <a ...> tag, and
                        // "<a" + group 1 + ">" rebuilds that exact tag so that Replace can strip
                        // it. For example, `<a href="x">面料：棉` becomes "面料：棉" and then "面料:棉".
                        Match mim = System.Text.RegularExpressions.Regex.Match(_txt, "<a([\\s\\S]*?)>");
                        if (mim.Success)
                        {
                            _s = "<a" + mim.Result("$1") + ">";
                        }
                        string _ss = _a[0].Replace(_s, "").Replace("\n", "").Trim();
                        // Text without a full-width '：' has no name and value, and is skipped.
                        string[] _ssarr = _ss.Split('：');
                        if (_ssarr.Length < 2)
                        {
                            continue;
                        }
                        string _sss = _ssarr[0].Trim() + ":" + _ssarr[1].Trim();
                        a007 = a007 + "*M*-*FG2*" + _sss;
                    }
                }
                else
                {
                    // An item with no "</a>" is read the same way as the multi-link case. For
                    // example, a piece `"x" title="女童">性别：女童` gives "性别" and "女童", which become
                    // "性别:女童".
                    tb = "\">";
                    te = "：";
                    List<string> _aa = BaseTools.str_FindStr(t, tb, te);
                    if (_aa.Count == 0)
                    {
                        continue;
                    }
                    string _aatxt = _aa[0].Replace("\n", "").Trim();
                    tb = "title=";
                    te = "\">";
                    List<string> _aax = BaseTools.str_FindStr(t, tb, te);
                    if (_aax.Count == 0)
                    {
                        continue;
                    }
                    string _aaxtxt = _aax[0].Replace("\"", "").Trim();
                    a007 = a007 + "*M*-*FG2*" + _aatxt + ":" + _aaxtxt;
                }
            }
            mydic.Add("商品属性", a007);
            #endregion
            // The SKU rows use the sizes and colours found above, the og price and an empty
            // discount. mycolorPic stays empty.
            List<string> skuList = GetSkuMapStr(mySize, myColor, mycolorPic, myMerchantprice, mydiscount);
            mydic.Add("商品SKU图构造", string.Join("*M*-*FG2*", skuList.ToArray()));
            return mydic;
        }
        #endregion
    }
}
