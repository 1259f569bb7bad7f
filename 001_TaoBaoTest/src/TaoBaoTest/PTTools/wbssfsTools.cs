/*
 * Parses the HTML of one product page into a dictionary of Chinese-keyed fields, using string
 * markers only and making no network request. Get_ItemInfo takes the title from the <title> tag
 * and stops when it is missing. It then reads the item code, a single price, the main and detail
 * pictures, sizes, colours and attribute names, joining multi-value fields with "*M*-*FG2*". The
 * size and colour lists, an empty picture list and the price go to GetSkuMapStr last. Every other
 * interface member throws NotImplementedException.
 */
using MoGuJie.common;
using PTTools;
using PTTools.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TaoBaoTest.PTTools
{
    public class wbssfsTools : K3CommonTools, I_PtTools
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

        public Dictionary<string, string> Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            List<string> list = new List<string>();
            List<string> clrlist = new List<string>();
            List<string> picPath = new List<string>();
            string price = "";
            string price1 = "";
            // The title is the text from <title> up to the site-name suffix, so that suffix is not
            // part of the stored title.
            string leftStr = "<title>";
            string rightStr = "_我本时尚";
            List<string> liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            if (liststr.Count > 0)
            {
                dic.Add("商品标题", liststr[0]);
            }
            else
            {
                // Without a title the result holds only "商品存在" = "0".
                dic.Add("商品存在", "0");
                return dic;
            }
            leftStr = "编号：&nbsp;";
            rightStr = "<";
            liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            if (liststr.Count > 0)
            {
                dic.Add("商品货号", liststr[0]);
            }
            leftStr = "￥<span style=\"font-size:16px;\">";
            rightStr = "</span>";
            // Only the first price span is used. It is stored as "商品价格" and later passed to
            // GetSkuMapStr as the original price; without it, "商品原价存在" = "0" is added instead.
            List<string> pricelist = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            if (pricelist.Count > 0)
            {
                price = pricelist[0];
                dic.Add("商品价格", price);
            }
            else
            {
                dic.Add("商品原价存在", "0");
            }
            leftStr = "左图开始-->";
            rightStr = "左图结束-->";
            // The main pictures are searched only between the two HTML comment markers around the
            // left-hand image area.
            liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            leftStr = "<img src=\"upfile";
            rightStr = "\"";
            if (liststr.Count > 0)
            {
                liststr = BaseTools.str_FindStr(liststr[0], leftStr, rightStr, 0, false, false, false, "http://www.wbssfs.com/upfile");
            }
            else
            {
                liststr = BaseTools.str_FindStr("", leftStr, rightStr, 0, false, false, false, "http://www.wbssfs.com/upfile");
            }
            string mainPics = "";
            foreach (string item in liststr)
            {
                if (mainPics != "")
                {
                    mainPics = mainPics + "*M*-*FG2*" + item;
                    continue;
                }
                mainPics = item;
            }
            dic.Add("商品主图", mainPics);
            leftStr = "proc_about_font_1";
            rightStr = "</table>";
            // The detail images come from the section between "proc_about_font_1" and the next
            // </table>.
            liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr, 1, false, false, false, "", "", "https:", "http:");
            leftStr = "src=\"";
            rightStr = "\"";
            if (liststr.Count > 0)
            {
                liststr = BaseTools.str_FindStr(liststr[0], leftStr, rightStr, 0, false, false, false, "http://www.wbssfs.com/", "", "../", "");
            }
            else
            {
                liststr = BaseTools.str_FindStr("", leftStr, rightStr, 0, false, false, false, "http://www.wbssfs.com/", "", "../", "");
            }
            string detailPics = "";
            foreach (string item in liststr)
            {
                if (detailPics != "")
                {
                    detailPics = detailPics + "*M*-*FG2*" + item;
                    continue;
                }
                detailPics = item;
            }
            dic.Add("商品详情图", detailPics);
            leftStr = "尺码：";
            rightStr = "\">会员资格审核通过后方可进行购物";
            // The size block runs from "尺码：" to the membership notice. Each size is the cell text
            // before "&nbsp;订购量：".
            liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            leftStr = "<td width=\"30%\" style=\"font-size:16px;\">";
            rightStr = "&nbsp;订购量：";
            if (liststr.Count > 0)
            {
                liststr = BaseTools.str_FindStr(liststr[0], leftStr, rightStr, 0, false, false, false, "", "", "", "");
            }
            else
            {
                liststr = BaseTools.str_FindStr("", leftStr, rightStr, 0, false, false, false, "", "", "", "");
            }
            // The size list is kept in list and becomes the first argument to GetSkuMapStr.
            list = liststr;
            string sizeText = "";
            // This loop uses else instead of continue, which gives the same joined result as the
            // other loops.
            foreach (string item in liststr)
            {
                if (sizeText != "")
                {
                    sizeText = sizeText + "*M*-*FG2*" + item;
                }
                else
                {
                    sizeText = item;
                }
            }
            dic.Add("商品尺码", sizeText);
            leftStr = "颜色：";
            rightStr = "</tr>";
            liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            // Colours are the values of the 'yanse' inputs inside the row that starts at "颜色：".
            leftStr = "name='yanse' value='";
            rightStr = "'";
            if (liststr.Count > 0)
            {
                liststr = BaseTools.str_FindStr(liststr[0], leftStr, rightStr, 0, false, false, false, "", "", "", "");
            }
            else
            {
                liststr = BaseTools.str_FindStr("", leftStr, rightStr, 0, false, false, false, "", "", "", "");
            }
            clrlist = liststr;
            string colorText = "";
            foreach (string item in liststr)
            {
                if (colorText != "")
                {
                    colorText = colorText + "*M*-*FG2*" + item;
                    continue;
                }
                colorText = item;
            }
            dic.Add("商品颜色", colorText);
            leftStr = "\"propsul";
            rightStr = "</div>";
            // The attribute block starts at the "propsul" list and runs up to the next </div>;
            // each <li> inside it is one attribute.
            liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr, 1, false, false, false, "", "", " ", "");
            leftStr = "<li>";
            rightStr = "</li>";
            if (liststr.Count > 0)
            {
                liststr = BaseTools.str_FindStr(liststr[0], leftStr, rightStr, 0, false, false, false, "", "", "", "");
            }
            else
            {
                liststr = BaseTools.str_FindStr("", leftStr, rightStr, 0, false, false, false, "", "", "", "");
            }
            string attributes = "";
            foreach (string item in liststr)
            {
                // Only the part before the full-width colon is kept. Example: "材质：棉" gives "材质",
                // and an item with no such colon is kept whole.
                string[] nameValue = item.Split('：');
                if (attributes != "")
                {
                    attributes = attributes + "*M*-*FG2*" + nameValue[0];
                    continue;
                }
                attributes = nameValue[0];
            }
            dic.Add("商品属性", attributes);
            // Sizes, then colours, go in the first two slots; no SKU pictures are collected, and
            // price1 is never assigned, so the first price argument is always an empty string.
            List<string> skuList = GetSkuMapStr(list, clrlist, picPath, price1, price);
            dic.Add("商品SKU图构造", string.Join("*M*-*FG2*", skuList.ToArray()));
            return dic;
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
