using MoGuJie.common;
using PTTools;
using PTTools.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TaoBaoTest.PTTools
{
    /// <summary>
    /// Scrapes a wbssfs product page; only Get_ItemInfo is implemented, every other interface
    /// member throws NotImplementedException.
    /// </summary>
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

        /// <summary>
        /// Without a title the result holds only "商品存在" = "0". Sku0, IsGoodId_Code and
        /// IsColor_SkuPic are not read in this method.
        /// </summary>
        public Dictionary<string, string> Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            List<string> dictionary2 = new List<string>();
            List<string> list = new List<string>();
            List<string> list3 = new List<string>();
            string text = "";
            string text2 = "";
            string leftStr = "<title>";
            // The title is taken from <title> up to the site suffix "_我本时尚", so that suffix is not
            // part of the stored title.
            string rightStr = "_我本时尚";
            List<string> list4 = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            Dictionary<string, string> result;
            if (list4.Count > 0)
            {
                dictionary.Add("商品标题", list4[0]);
            }
            else
            {
                dictionary.Add("商品存在", "0");
                result = dictionary;
                return result;
            }
            leftStr = "编号：&nbsp;";
            rightStr = "<";
            list4 = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            if (list4.Count > 0)
            {
                dictionary.Add("商品货号", list4[0]);
            }
            leftStr = "￥<span style=\"font-size:16px;\">";
            rightStr = "</span>";
            List<string> list5 = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            // Only a current price is read, stored as "商品价格"; a missing price sets the flag
            // "商品原价存在" = "0" rather than a price-missing flag.
            if (list5.Count > 0)
            {
                text = list5[0];
                dictionary.Add("商品价格", text);
            }
            else
            {
                dictionary.Add("商品原价存在", "0");
            }
            leftStr = "左图开始-->";
            rightStr = "左图结束-->";
            list4 = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            leftStr = "<img src=\"upfile";
            rightStr = "\"";
            if (list4.Count > 0)
            {
                // Matches begin after "upfile", so the absolute prefix puts that path segment back
                // on each URL.
                list4 = BaseTools.str_FindStr(list4[0], leftStr, rightStr, 0, false, false, false, "http://www.wbssfs.com/upfile");
            }
            else
            {
                list4 = BaseTools.str_FindStr("", leftStr, rightStr, 0, false, false, false, "http://www.wbssfs.com/upfile");
            }
            string text3 = "";
            foreach (string item in list4)
            {
                if (text3 != "")
                {
                    text3 = text3 + "*M*-*FG2*" + item;
                    continue;
                }
                text3 = item;
            }
            dictionary.Add("商品主图", text3);
            leftStr = "proc_about_font_1";
            rightStr = "</table>";
            list4 = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr, 1, false, false, false, "", "", "https:", "http:");
            leftStr = "src=\"";
            rightStr = "\"";
            if (list4.Count > 0)
            {
                list4 = BaseTools.str_FindStr(list4[0], leftStr, rightStr, 0, false, false, false, "http://www.wbssfs.com/", "", "../", "");
            }
            else
            {
                list4 = BaseTools.str_FindStr("", leftStr, rightStr, 0, false, false, false, "http://www.wbssfs.com/", "", "../", "");
            }
            string text4 = "";
            foreach (string item2 in list4)
            {
                if (text4 != "")
                {
                    text4 = text4 + "*M*-*FG2*" + item2;
                    continue;
                }
                text4 = item2;
            }
            dictionary.Add("商品详情图", text4);
            leftStr = "尺码：";
            rightStr = "\">会员资格审核通过后方可进行购物";
            list4 = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            leftStr = "<td width=\"30%\" style=\"font-size:16px;\">";
            rightStr = "&nbsp;订购量：";
            if (list4.Count > 0)
            {
                list4 = BaseTools.str_FindStr(list4[0], leftStr, rightStr, 0, false, false, false, "", "", "", "");
            }
            else
            {
                list4 = BaseTools.str_FindStr("", leftStr, rightStr, 0, false, false, false, "", "", "", "");
            }
            dictionary2 = list4;
            string text5 = "";
            foreach (string item3 in list4)
            {
                if (text5 != "")
                {
                    text5 = text5 + "*M*-*FG2*" + item3;
                }
                else
                {
                    text5 = item3;
                }
            }
            dictionary.Add("商品尺码", text5);
            leftStr = "颜色：";
            rightStr = "</tr>";
            list4 = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            leftStr = "name='yanse' value='";
            rightStr = "'";
            if (list4.Count > 0)
            {
                list4 = BaseTools.str_FindStr(list4[0], leftStr, rightStr, 0, false, false, false, "", "", "", "");
            }
            else
            {
                list4 = BaseTools.str_FindStr("", leftStr, rightStr, 0, false, false, false, "", "", "", "");
            }
            list = list4;
            string text6 = "";
            foreach (string item4 in list4)
            {
                if (text6 != "")
                {
                    text6 = text6 + "*M*-*FG2*" + item4;
                    continue;
                }
                text6 = item4;
            }
            dictionary.Add("商品颜色", text6);
            leftStr = "\"propsul";
            rightStr = "</div>";
            // Spaces are stripped from the property block before each <li> is split.
            list4 = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr, 1, false, false, false, "", "", " ", "");
            leftStr = "<li>";
            rightStr = "</li>";
            if (list4.Count > 0)
            {
                list4 = BaseTools.str_FindStr(list4[0], leftStr, rightStr, 0, false, false, false, "", "", "", "");
            }
            else
            {
                list4 = BaseTools.str_FindStr("", leftStr, rightStr, 0, false, false, false, "", "", "", "");
            }
            string text7 = "";
            foreach (string item5 in list4)
            {
                // Splits on the full-width colon "："; only the text before it is kept, so each
                // attribute holds its name without its value.
                string[] array = item5.Split('：');
                if (text7 != "")
                {
                    text7 = text7 + "*M*-*FG2*" + array[0];
                    continue;
                }
                text7 = array[0];
            }
            dictionary.Add("商品属性", text7);
            List<string> list6 = new List<string>();
            // Sizes, then colours, go in the first two slots; no SKU pictures are collected, and
            // text2 is never assigned, so the first price argument is always an empty string.
            list6 = GetSkuMapStr(dictionary2, list, list3, text2, text);
            dictionary.Add("商品SKU图构造", string.Join("*M*-*FG2*", list6.ToArray()));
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
