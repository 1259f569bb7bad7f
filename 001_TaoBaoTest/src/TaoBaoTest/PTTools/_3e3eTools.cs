/*
 * Reads a product page's HTML and turns it into a dictionary of product fields, with Chinese keys.
 * Each field is found in two steps: BaseTools.str_FindStr cuts an outer block out of the page,
 * then a second search inside that block's first match picks out the items. Multi-valued fields
 * are joined with "*M*-*FG2*". The size and colour lists are kept for the final GetSkuMapStr call.
 * If the title is missing, the method returns at once with only "商品存在" = "0".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PTTools;
namespace TaoBaoTest.PTTools
{
    public class _3e3eTools :K3CommonTools, I_PtTools
    {



        /// <summary>
        /// This is an explicit interface implementation, so it can only be called through an
        /// I_PtTools reference, not through a _3e3eTools variable.
        /// </summary>
        Dictionary<string, string> I_PtTools.Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic)
        {
            Dictionary<string, string> mydic = new Dictionary<string, string>();
            List<string> mySize = new List<string>();//尺码列表
            List<string> myColor = new List<string>();//颜色列表
            List<string> mycolorPic = new List<string>();//颜色图列表
            string mydiscount = "";//折扣比例
            string myMerchantprice = "";//供货价
            string tb = "<title>";
            string te = "-童装批发采购_生意网</title>";
            // The title is the text between "<title>" and the site suffix. Only the first match is
            // used later.
            List<string> found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            #region 商品标题  商品货号
            if (found.Count > 0)
            {
                mydic.Add("商品标题", found[0]);
                // The full title stays as 商品标题, and the part after the first '&' becomes 商品货号. For
                // example, "A&B&C" gives a title of "A&B&C" and a code of "B".
                if (found[0].Contains("&"))
                {
                    mydic.Add("商品货号", found[0].Split('&')[1]);
                }
            }
            else
            {
                // Without a title, no other key is added, so callers must check 商品存在 before
                // reading any other field.
                mydic.Add("商品存在", "0");
                return mydic;
            }
            #endregion

            #region 商品价格
            tb = "og:product:price";
            te = ">";
            // The price is a nested search: first the og:product:price meta tag up to its '>',
            // then its content="..." value.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            tb = "content=\"";
            te = "\"";
            if (found.Count > 0)
            {
                found = BaseTools.str_FindStr(found[0], tb, te);
            }
            else
            {
                // When the outer block is missing, the inner search runs over an empty string, so
                // found comes from that search and never keeps the outer result.
                found = BaseTools.str_FindStr("", tb, te);
            }
            if (found.Count > 0)
            {
                myMerchantprice = found[0];
                mydic.Add("商品价格", myMerchantprice);

            }
            else
            {
                // A missing price is flagged under its own key, but parsing goes on, and
                // GetSkuMapStr then gets an empty price.
                mydic.Add("商品价格存在", "0");
            }
            #endregion

            #region 商品主图
            tb = "<ul class=\"small-img-list";


            te = "</ul>";
            // The thumbnail list block is cut out with the extra "_220"/"_750" arguments passed to
            // str_FindStr. Its src="..." values then become the main images.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1, false, false, false, "", "", "_220", "_750");
            tb = "src=\"";

            te = "\"";
            if (found.Count == 0)
            {
                found = BaseTools.str_FindStr("", tb, te);
            }
            else
            {
                found = BaseTools.str_FindStr(found[0], tb, te);
            }
            string a001 = "";
            // The first item is stored as it is, and each later one is prefixed with the
            // separator. For example, ["a","b","c"] gives "a*M*-*FG2*b*M*-*FG2*c", and an empty
            // list gives "". The same pattern repeats for every list field below.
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
            tb = "<div class=\"product-details-content\">";


            te = "</div>";
            // Detail images are the src values inside the first product-details-content div, up to
            // its first "</div>".
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1, false, false, false, "", "", "https:", "http:");
            tb = "src=\"";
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
            tb = "<span>身高</span>";
            te = "</ul>";
            // Sizes are the <li> items in the list that follows the "身高" label.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            tb = "<li>";
            te = "</li>";
            if (found.Count > 0)
            {
                found = BaseTools.str_FindStr(found[0], tb, te);
            }
            else
            {
                found = BaseTools.str_FindStr("", tb, te);
            }
            string a003 = "";

            // mySize holds this list object. found is reassigned later rather than changed, so the
            // sizes stay intact for GetSkuMapStr.
            mySize = found;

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
            tb = "<span>颜色</span>";
            te = "</ul>";
            // Colours work the same way as sizes, but follow the "颜色" label. myColor keeps the
            // list in the same way.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            tb = "<li>";
            te = "</li>";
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

            #region 商品属性

            tb = "<div class=\"details-item\">";
            te = "</div>";
            // Each match runs from a title=" attribute up to the full-width '：'.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1, false, false, false, "", "", " ", "");
            tb = "title=\"";//<li class="li_20" title="性别：女童">
            te = "：";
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
                // Each match looks like 'value">name'. Index 1 is the name and index 0 is the
                // value, so the text is written as "name：value". A match with no '>' is skipped.
                string[] _tarr = t.Split('>');
                if (_tarr.Length < 2)
                {
                    continue;
                }
                string _stxt = _tarr[1].Replace("\n", "") + "：" + _tarr[0].Replace("\"", "");
                if (a007 != "")
                {
                    a007 = a007 + "*M*-*FG2*" + _stxt.Trim();
                }
                else
                {
                    a007 = _stxt.Trim();
                }
            }
            mydic.Add("商品属性", a007);
            #endregion

            #region 商品sku表构造
            // mycolorPic and mydiscount are never filled on this site, so the SKU rows are built
            // from sizes, colours and the price only. The price goes first, as in bao66Tools and
            // go22mmTools.
            List<string> skuList = GetSkuMapStr(mySize, myColor, mycolorPic, myMerchantprice, mydiscount);
            // Each SKU row string from GetSkuMapStr is joined with the same separator as the other
            // list fields.
            mydic.Add("商品SKU图构造", string.Join("*M*-*FG2*", skuList.ToArray()));
            #endregion
            return mydic;
        }
    }
}
