/*
 * Turns one product page's HTML into a dictionary of named text fields. It starts from the
 * inherited CommonFind result and adds main pictures, type, description, detail pictures, sizes,
 * colours, attributes and SKU entries. Each field is cut out with PTTools.BaseTools.str_FindStr,
 * mostly in two passes: the first narrows the page to a block between two markers, and the second
 * picks values inside that block. Multi-value fields are joined with "*M*-*FG2*". The size and
 * colour lists built along the way go, with the CommonFind price, to the inherited GetSkuMapStr,
 * whose result becomes the last field.
 */
namespace TaoBaoTest.PTTools
{
    using global::PTTools;
    using global::PTTools.Model;
    using PTTools = global::PTTools;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Only Get_ItemInfo has a body; every other I_PtTools member throws NotSupportedException, so
    /// picture download, brands, categories, lookup by ID and login cannot be routed through this
    /// type.
    /// </summary>
    public class K3Tools : K3CommonTools, I_PtTools
    {
        /// <summary>
        /// 下载图片
        /// </summary>
        public bool DownloadPicture(string PicPath, string SavePath)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// 取出分类下的品牌
        /// </summary>
        public Dictionary<string, string> Get_Brands(string CategoryID)
        {
            throw new NotSupportedException();
        }
        public Category_List Get_Category()
        {
            throw new NotSupportedException();
        }
        public Category_List Get_Category(string cateID)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Sku0, IsGoodId_Code and IsColor_SkuPic are not read. Every later step writes with
        /// dic.Add, so CommonFind's dictionary must not already hold any key added here, or Add
        /// throws ArgumentException.
        /// </summary>
        public Dictionary<string, string> Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic)
        {
            //初始化返回值
            //通用数据采集
            Dictionary<string, string> dic = CommonFind(GoodPageStr);
            //定义临时集合
            List<string> list = new List<string>();
            // list ends up holding the sizes and clrlist the colours; either may be set to null
            // below, and both are handed to GetSkuMapStr as they are.
            List<string> clrlist = new List<string>();
            List<string> picPath = new List<string>();
            string strRegex = "";
            string price = "";

            //实付款
            price = dic["商品价格"];
            //商品的第一个SKU图
            string startStr = "tb-selected";
            string endStr = "下载记录</a>";
            // The first pass takes the text between "tb-selected" and "下载记录</a>"; the second
            // collects the big="..." values inside it.
            List<string> liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            startStr = "big=\"";
            endStr = "\"";
            if (liststr.Count > 0)
            {
                liststr = PTTools.BaseTools.str_FindStr(liststr[0], startStr, endStr, 0, false, false, false, "", "", "", "");
            }
            else
            {
                // With no outer block the inner search still runs on an empty string, keeping one
                // code path; the loop below then joins whatever comes back.
                liststr = PTTools.BaseTools.str_FindStr("", startStr, endStr, 0, false, false, false, "", "", "", "");
            }
            string tmp = "";//最终采集数据
            // The first value is taken as is and each later one is prefixed with "*M*-*FG2*", so
            // ["a", "b"] becomes "a*M*-*FG2*b" and an empty list gives "".
            foreach (var item in liststr)
            {
                if (tmp != "")
                {
                    tmp += "*M*-*FG2*" + item;
                }
                else
                {
                    tmp = item;
                }
            }
            dic.Add("商品主图", tmp);
            //采集商品类型
            string GoodType = "";
            startStr = "class=\"bold\"";
            endStr = "</span>";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            if (liststr.Count > 0)
            {
                // The capture starts right after class="bold", so it still carries the tag's
                // closing '>', which is stripped along with newlines.
                GoodType = liststr[0].Replace(">","").Replace("\n", "").Trim();
            }
            dic.Add("商品类型", GoodType);
            //取出商品描述
            string GoodDesc = "";
            startStr = "id=\"productmemo\"";
            endStr = "</div>";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            startStr = "\">";
            endStr = "</p>";
            // The description is taken from the productmemo block, between a "\">" and the
            // following "</p>".
            liststr = PTTools.BaseTools.str_FindStr(liststr.Count > 0 ? liststr[0] : "", startStr, endStr, 1, false, false, false, "", "", "", "");
            if (liststr.Count > 0)
            {
                // The first 57 characters of the paragraph are dropped. Text of 56 characters or
                // fewer gives an empty description, and a 60-character match keeps only its last 3
                // characters.
                if (liststr[0].Length < 57)
                {
                    GoodDesc = "";
                }
                else
                {
                    GoodDesc = liststr[0].Substring(57);
                    // "&nbsp;" and "<br /" fragments are removed from the kept part.
                    if (liststr[0].Contains("&nbsp;"))
                    {
                        GoodDesc = GoodDesc.Replace("&nbsp;", "");
                    }
                    if (liststr[0].Contains("<br /"))
                    {
                        GoodDesc = GoodDesc.Replace("<br /", "");
                    }
                }
            }
            dic.Add("商品描述", GoodDesc);

            //商品详情图
            startStr = "id=\"productmemo\"";
            endStr = "info_r";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            startStr = "http://img.";
            endStr = "_750x750.jpg";
            if (liststr.Count > 0)
            {
                liststr = PTTools.BaseTools.str_FindStr(liststr[0], startStr, endStr, 0, false, false, false, "http://img.", "_750x750.jpg", "", "");
            }
            else
            {
                liststr = PTTools.BaseTools.str_FindStr("", startStr, endStr, 0, false, false, false, "http://img.", "_750x750.jpg", "", "");
            }
            tmp = "";//最终采集数据
            foreach (var item in liststr)
            {
                if (tmp != "")
                {
                    tmp += "*M*-*FG2*" + item;
                }
                else
                {
                    tmp = item;
                }
            }
            dic.Add("商品详情图", tmp);
            //商品尺码
            startStr = "<p class=\"bot b_size\">";
            endStr = "</p>";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            tmp = "";
            if (liststr.Count > 0)
            {
                var sizeText = liststr[0].Replace("尺码：","").Replace("\n", "").Trim();
                // Size text longer than 50 characters that contains 'm' is split on 'm', and each
                // non-blank piece keeps its first two characters (a one-character piece is kept
                // whole). For example, "36 230mm 37 235mm ..." gives pieces that start "36", "37",
                // and so on.
                if(sizeText.Length>50 && sizeText.Contains("m"))
                {
                    var parts = sizeText.Split('m');
                    string sizeStr = "";
                    for (int i = 0; i < parts.Length; i++)
                    {
                        if (parts[i].Trim() != "")
                        {
                            sizeStr += parts[i].Trim().Substring(0, Math.Min(2, parts[i].Trim().Length))+",";
                        }
                    }
                    // Drops the comma after the last piece, so the whole size text becomes a
                    // single comma-separated entry in list, such as "36,37,38".
                    sizeStr=sizeStr.Remove(sizeStr.LastIndexOf(","), 1);
                    list.Add(sizeStr);
                }
                else
                {
                    // Otherwise the sizes are split on ';', one list entry per piece. The same
                    // "尺码：" and newline clean-up is redone on liststr[0] here.
                    list = liststr[0].Replace("尺码：", "").Replace("\n", "").Trim().Split(';').ToList();
                }
                
            }
            else
            {
                // list is null when no size block exists. The guard below depends on this, and the
                // null also reaches GetSkuMapStr.
                list = null;
            }
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                  
                    if (tmp != "")
                    {
                        tmp += "*M*-*FG2*" + list[i];
                    }
                    else
                    {
                        tmp = list[i];
                    }
                }
            }
            dic.Add("商品尺码", tmp);
            //商品颜色
            startStr = "<p class=\"bot\">颜色";
            endStr = "</p>";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            startStr = ">";
            endStr = "</span>";
            if (liststr.Count > 0)
            {
                // Colours are the texts between '>' and "</span>" inside the block that starts at
                // the "颜色" label paragraph.
                liststr = PTTools.BaseTools.str_FindStr(liststr[0], startStr, endStr, 0, false, false, false, "", "", "", "");
            }
            else
            {
                liststr = PTTools.BaseTools.str_FindStr("", startStr, endStr, 0, false, false, false, "", "", "", "");
            }
            tmp = "";//最终采集数据
            if (liststr.Count > 0)
            {
                // Only the first captured span is used; its ';'-separated pieces become the colour
                // list, and no match sets clrlist to null.
                clrlist = liststr[0].Replace("\n", "").Trim().Split(';').ToList();
            }
            else
            {
                clrlist = null;
            }
            if (clrlist != null && clrlist.Count > 0)
            {
                for (int i = 0; i < clrlist.Count; i++)
                {

                    if (tmp != "")
                    {
                        tmp += "*M*-*FG2*" + clrlist[i];
                    }
                    else
                    {
                        tmp = clrlist[i];
                    }
                }
            }
            dic.Add("商品颜色", tmp);
            //商品属性
            startStr = "\"propshowbox";
            endStr = "id=\"downl";
            // This outer search passes 0 rather than 1 as its fourth argument, and its first
            // result still bounds the inner title="..." search. That inner search is given "点击搜索："
            // as one of its trailing arguments.
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 0, false, false, false, "", "", "", "");
            startStr = "title=\"";
            endStr = "\">";
            if (liststr.Count > 0)
            {
                liststr = PTTools.BaseTools.str_FindStr(liststr[0], startStr, endStr, 0, false, false, false, "", "", "点击搜索：", "");
            }
            else
            {
                liststr = PTTools.BaseTools.str_FindStr("", startStr, endStr, 0, false, false, false, "", "", "点击搜索：", "");
            }
            string tmp5 = "";//最终采集数据
            foreach (var item in liststr)
            {
                if (tmp5 != "")
                {
                    tmp5 += "*M*-*FG2*" + item;
                }
                else
                {
                    tmp5 = item;
                }
            }
            dic.Add("商品属性", tmp5);

            //sku图构造
            // picPath is never filled in this tool. price is CommonFind's price, and strRegex is
            // empty.
            List<string> skuMapUrllist = GetSkuMapStr(list, clrlist, picPath, price, strRegex);
            // The GetSkuMapStr entries are joined with the same "*M*-*FG2*" separator as the other
            // multi-value fields.
            dic.Add("商品SKU图构造", String.Join("*M*-*FG2*", skuMapUrllist.ToArray()));
            return dic;

        }
        /// <summary>
        /// 根据商品ID获得商品信息
        /// </summary>
        public Dictionary<string, string> Get_ItemInfoByGoodID(string GoodID)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// 登录
        /// </summary>
        public string Login(string uName, string passwd)
        {
            throw new NotSupportedException();
        }
    }
}
