/*
 * Builds the product dictionary for a page on top of the fields that CommonFind has already put
 * in, and adds main images, detail images, colours and attributes. Each field is cut out as an
 * outer block, and items are then searched inside its first match. Two blocks fall back to a
 * second end marker when the first is not found. Sizes are never filled here, so GetSkuMapStr gets
 * an empty size list along with the colours and the price from CommonFind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PTTools;
namespace TaoBaoTest.PTTools
{
    public class bao66Tools : K3CommonTools, I_PtTools
    {

        Dictionary<string, string> I_PtTools.Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic)
        {
            // The keys added below must not already be in CommonFind's dictionary, because
            // Dictionary.Add throws on a duplicate key.
            Dictionary<string, string> mydic = CommonFind(GoodPageStr); //描述返回值为字典

            List<string> mySize = new List<string>();//尺码列表
            List<string> myColor = new List<string>();//颜色列表
            List<string> mycolorPic = new List<string>();//颜色图列表
            string mydiscount = "";//折扣比例

            // The indexer throws KeyNotFoundException if CommonFind did not store 商品价格, so this
            // file relies on CommonFind always setting that key.
            string myMerchantprice = mydic["商品价格"];

            string tb = "\"img_slide";


            string te = "下载记录</a>";
            List<string> found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            // If the page has no "下载记录</a>" after the slide block, the block is cut at the next
            // "<div class=" instead. Main image URLs are the data-big attributes inside it.
            if (found.Count == 0) { te = "<div class="; found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1); }
            tb = "data-big=\"";

            te = "\"";
            if (found.Count == 0)
            {
                found = BaseTools.str_FindStr("", tb, te);
            }
            else
            {
                found = BaseTools.str_FindStr(found[0], tb, te);
            }
            string a001 = ""; //found为商品主图列表（url）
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


            tb = "id=\"productmemo\"";


            te = "下载列表</div>";
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            if (found.Count == 0) { te = "<script"; found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1); }
            tb = "http://img.";

            te = "_750x750.jpg";
            if (found.Count > 0)
            {
                found = BaseTools.str_FindStr(found[0], tb, te, 0, false, false, false, "http://img.", "_750x750.jpg", "", "");
            }
            else
            {
                found = BaseTools.str_FindStr("", tb, te, 0, false, false, false, "http://img.", "_750x750.jpg", "", "");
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


            tb = "颜色分类：";


            te = "</p>";
            // Colours come from the text after the "颜色分类：" label up to the paragraph end.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 1);
            string a004 = "";
            // Colours come from one ';'-separated line. Empty entries, such as the one after a
            // trailing ';', are dropped.
            if (found.Count > 0) { myColor = found[0].Replace("\n", "").Trim().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList(); }
            else { myColor = null; }
            // With no colour line, myColor is null and 商品颜色 is stored as "". GetSkuMapStr then
            // receives null for colours.
            if (myColor != null && myColor.Count > 0)
            {
                for (int ti = 0; ti < myColor.Count; ti++)
                {
                    if (a004 != "")
                    {
                        a004 = a004 + "*M*-*FG2*" + myColor[ti];
                    }
                    else
                    {
                        a004 = myColor[ti];
                    }
                }
            }

            mydic.Add("商品颜色", a004);


            tb = "id=\"propsul";


            te = "</div>";
            // Attributes are the text after each title="点击搜索： up to the next ':', trimmed, and
            // taken from the propsul block.
            found = BaseTools.str_FindStr(GoodPageStr, tb, te, 0, false, false, false, "", "", "", "");
            tb = "title=\"点击搜索：";
            te = ":";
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
                if (a007 != "")
                {
                    a007 = a007 + "*M*-*FG2*" + t.Trim();
                }
                else
                {
                    a007 = t.Trim();
                }
            }
            mydic.Add("商品属性", a007);


            // mySize and mycolorPic are still empty here, and mydiscount is "".
            List<string> skuList = GetSkuMapStr(mySize, myColor, mycolorPic, myMerchantprice, mydiscount);
            mydic.Add("商品SKU图构造", string.Join("*M*-*FG2*", skuList.ToArray()));
            return mydic;
        }
    }
}
