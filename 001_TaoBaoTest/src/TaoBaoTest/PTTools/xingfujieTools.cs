/*
 * Extends the common fields that CommonFind returns for a product page with fields parsed from
 * that page's HTML, without making a network request. The main and detail pictures are full image
 * links ending in "_750x750.jpg". The description, sizes, colours and attributes are read between
 * fixed text markers. Sizes are split on ';' and colours on spaces and ';', with values joined by
 * "*M*-*FG2*". The price CommonFind found, the size and colour lists and an empty SKU-picture list
 * go to GetSkuMapStr last. Every other interface member throws NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PTTools.Model;
using PTTools;
using System.Data;

namespace TaoBaoTest.PTTools
{
    public class xingfujieTools : K3CommonTools, I_PtTools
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
            //通用查询
            // CommonFind must already have filled "商品价格", because it is read by indexer below; a
            // missing key throws KeyNotFoundException. The fields added below must not already
            // exist in its result, or Add throws.
            Dictionary<string, string> dic = CommonFind(GoodPageStr);

            //自身赋值
            string leftStr = "";
            string rightStr = "";
            List<string> list = new List<string>();
            List<string> listsize = new List<string>();
            List<string> listcolor = new List<string>();
            // listsku and price are never filled here, so GetSkuMapStr gets an empty picture list
            // and an empty second price.
            List<string> listsku = new List<string>();
            string price = "";
            string price1 = "";

            //商品价格
            price1 = dic["商品价格"];
            //商品主图
            #region
            leftStr = "<!-- img list -->";
            rightStr = "下载记录</a>";
            // The image list runs from the "img list" comment to the download-record link. The
            // picture links are searched only inside it.
            list = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            leftStr = "<a href=\"http://img03.";
            rightStr = "_750x750.jpg";
            if (list.Count > 0)
            {
                list = BaseTools.str_FindStr(list[0], leftStr, rightStr, 0, false, false, false, "http://img03.", "_750x750.jpg");
            }
            else
            {
                list = BaseTools.str_FindStr("", leftStr, rightStr, 0, false, false, false, "http://img03.", "_750x750.jpg");
            }
            string MainPic = "";
            foreach (var line in list)
            {
                if (MainPic != "")
                {
                    MainPic = MainPic + "*M*-*FG2*" + line;
                }
                else
                {
                    MainPic = line;
                }
            }
            dic.Add("商品主图", MainPic);
            #endregion
            //商品描述
            #region
            leftStr = "alt=\"风险提示：发货请找代发，私下交易有风险\">";
            rightStr = "<div id=\"productmemo\">";
            // The description block lies between the risk-notice image and the productmemo div,
            // and only its first "15px;" paragraph is used.
            list = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            if (list.Count > 0)
            {
                leftStr = "15px;\">";
                rightStr = "</p>";
                list = BaseTools.str_FindStr(list[0], leftStr, rightStr);
            }
            // A page with no description block, or no "15px;" paragraph inside it, gets an empty
            // description. The "<br />" tags are removed from the stored text.
            dic.Add("商品描述", list.Count > 0 ? list[0].Replace("<br />", "") : "");
            #endregion
            //详情图
            #region
            leftStr = "id=\"productmemo\"";
            rightStr = "<!-- / 图片详情 -->";
            // The detail pictures are read from the productmemo section up to the "图片详情" end
            // comment.
            list = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            leftStr = "http://img03.";
            rightStr = "_750x750.jpg";
            if (list.Count > 0)
            {
                list = BaseTools.str_FindStr(list[0], leftStr, rightStr, 0, false, false, false, "http://img03.", "_750x750.jpg");
            }
            else
            {
                list = BaseTools.str_FindStr("", leftStr, rightStr, 0, false, false, false, "http://img03.", "_750x750.jpg");
            }
            string detailPic = "";
            foreach (var line in list)
            {
                if (detailPic != "")
                {
                    detailPic = detailPic + "*M*-*FG2*" + line;
                }
                else
                {
                    detailPic = line;
                }
            }
            dic.Add("商品详情图", detailPic);
            #endregion
            //尺码
            #region
            leftStr = "<li>尺码信息：";
            rightStr = "</span>";
            // The size line runs from "尺码信息：" up to the next </span>; the text after its first ">"
            // is then taken as the size list.
            list = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr, 1, false, false, false, "", "</span>");
            leftStr = ">";
            rightStr = "</span>";
            if (list.Count > 0)
            {
                list = BaseTools.str_FindStr(list[0], leftStr, rightStr, 0);
            }
            else
            {
                list = BaseTools.str_FindStr("", leftStr, rightStr, 0);
            }
            string size = "";
            if (list.Count > 0)
            {
                // Example: "S;M;L\n" gives ["S","M","L"]. Empty entries are not removed, so "S;M;"
                // gives ["S","M",""] and the stored text "S*M*-*FG2*M*M*-*FG2*".
                listsize = list[0].Replace("\n", "").Trim().Split(';').ToList();
            }
            else
            {
                // With no size line, listsize is null rather than empty, and GetSkuMapStr receives
                // that null.
                listsize = null;
            }
            if (listsize != null)
            {
                if (listsize.Count > 0)
                {
                    for (int i = 0; i < listsize.Count; i++)
                    {
                        if (size != "")
                        {
                            size = size + "*M*-*FG2*" + listsize[i];
                        }
                        else
                        {
                            size = listsize[i];
                        }
                    }
                }
            }
            dic.Add("商品尺码", size);
            #endregion
            //颜色
            #region
            leftStr = "颜色分类：<b>";
            rightStr = "</b>";
            list = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            string allcolor = "";
            if (list.Count > 0)
            {
                // Spaces are turned into ';' so both work as separators, and the empty entries
                // left by repeated separators are dropped. Example: "红色  蓝色;黑色" gives
                // ["红色","蓝色","黑色"].
                listcolor = list[0].Replace("\n", "").Trim().Replace(" ", ";").Split(';').ToList();
                listcolor = listcolor.Where(s => !string.IsNullOrEmpty(s)).ToList();
            }
            else
            {
                // As with sizes, a page without the colour marker passes null to GetSkuMapStr.
                listcolor = null;
            }
            if (listcolor != null)
            {
                if (listcolor.Count > 0)
                {
                    for (int i = 0; i < listcolor.Count; i++)
                    {
                        if (allcolor != "")
                        {
                            allcolor = allcolor + "*M*-*FG2*" + listcolor[i];
                        }
                        else
                        {
                            allcolor = listcolor[i];
                        }
                    }
                }
            }
            dic.Add("商品颜色", allcolor);
            #endregion
            //商品属性
            #region
            leftStr = "\"propshowbox";
            rightStr = "id=\"downl";
            // The attributes come from the search-link titles inside the properties box. Quotes
            // are removed and spaces trimmed, so the stored text is whatever follows "点击搜索：" up to
            // the next ">".
            list = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr, 0);
            leftStr = "title=\"点击搜索：";
            rightStr = ">";
            if (list.Count > 0)
            {
                list = BaseTools.str_FindStr(list[0], leftStr, rightStr, 0);
            }
            else
            {
                list = BaseTools.str_FindStr("", leftStr, rightStr, 0);
            }
            string attribute = "";
            foreach (var line in list)
            {
                if (attribute != "")
                {
                    attribute = attribute + "*M*-*FG2*" + line.Replace("\"", "").Trim();
                }
                else
                {
                    attribute = line.Replace("\"", "").Trim();
                }
            }
            dic.Add("商品属性", attribute);
            #endregion
            //最后对SKU图的处理
            #region
            List<string> skuMapUrllist = GetSkuMapStr(listsize, listcolor, listsku, price1, price);
            dic.Add("商品SKU图构造", string.Join("*M*-*FG2*", skuMapUrllist.ToArray()));
            #endregion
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
