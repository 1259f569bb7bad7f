/*
 * Scrapes a sooxie product page into a dictionary of named text fields using str_FindStr alone. A
 * page without a <title> returns at once, with only "商品存在" set to "0". Otherwise the title is cut
 * off at "货号：", and the code and price follow. Main pictures come from the jqimg values in a
 * single pass. Detail pictures, sizes, colours and attributes each use two passes, and multi-value
 * fields are joined with "*M*-*FG2*". The size and colour lists then go with the price to
 * GetSkuMapStr. Every other I_PtTools member throws NotSupportedException.
 */
namespace TaoBaoTest.PTTools
{
    using global::PTTools;
    using global::PTTools.Model;
    using PTTools = global::PTTools;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class sooxieTools : K3CommonTools, I_PtTools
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
        /// The three int parameters are not read, and the dictionary starts empty.
        /// </summary>
        public Dictionary<string, string> Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic)
        {

            //初始化返回值
            Dictionary<string, string> dic = new Dictionary<string, string>();
            List<string> list = new List<string>();
            List<string> clrlist = new List<string>();
            List<string> picPath = new List<string>();
            string strRegex = "";
            string pic_path = "";

            //标题获取
            string startStr = "<title>";
            string endStr = "</title>";
            List<string> liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            if (liststr.Count > 0)
            {
                string title = liststr[0];
                // For a title of "Shoe X 货号：123", IndexOf gives 7 and the title becomes "Shoe X ",
                // keeping the trailing space. A title without the marker is kept whole.
                int codeStart = title.IndexOf("货号：");
                if (codeStart >= 0)
                {
                    title = title.Substring(0, codeStart);
                }
                dic.Add("商品标题", title);
            }
            else
            {
                //表示商品已经被买家删除了
                dic.Add("商品存在", "0");
                return dic;
            }


            //商品货号获取
            startStr = "<b>货 号：</b><strong>";
            endStr = "</strong>";
            // The code is the text inside the <strong> that follows the "货 号：" label.
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            if (liststr.Count > 0)
            {
                dic.Add("商品货号", liststr[0]);
            }
            //实付款
            startStr = "￥</font><em>";
            endStr = "</em>";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            if (liststr.Count > 0)
            {
                strRegex = liststr[0];
                // strRegex carries the price text on to GetSkuMapStr. Without it, "商品价格存在" = "0"
                // is recorded and the price stays "".
                dic.Add("商品价格", strRegex);
            }
            else
            {
                dic.Add("商品价格存在", "0");
            }
            //商品图片获取
            startStr = "jqimg='";
            endStr = "'";
            // Main pictures come from one pass over the whole page, using the jqimg='...' values.
            // Unlike the other multi-value fields, "商品主图" is added only when something was found.
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "https:", "http:");
            if (liststr.Count > 0)
            {
                string mainPic = "";//最终采集数据
                foreach (var item in liststr)
                {
                    if (mainPic != "")
                    {
                        mainPic += "*M*-*FG2*" + item;
                    }
                    else
                    {
                        mainPic = item;
                    }
                }
                dic.Add("商品主图", mainPic);
            }

            //详情图
            startStr = "商品详情</li>";
            endStr = "class=\"foot";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "https:", "http:");
            startStr = "data-url=\"";
            endStr = "\"";
            if (liststr.Count > 0)
            {
                // Detail pictures are the data-url values between "商品详情</li>" and class="foot".
                liststr = PTTools.BaseTools.str_FindStr(liststr[0], startStr, endStr, 0, false, false, false, "", "", "", "");
            }
            else
            {
                liststr = PTTools.BaseTools.str_FindStr("", startStr, endStr, 0, false, false, false, "", "", "", "");
            }
            string tmp = "";//最终采集数据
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
            startStr = "<ul id=\"size\">";
            endStr = "</ul>";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            startStr = ")\">";
            endStr = "</a>";
            if (liststr.Count > 0)
            {
                // Sizes are the link texts that follow ")\">" inside <ul id="size">, ending at
                // "</a>".
                liststr = PTTools.BaseTools.str_FindStr(liststr[0], startStr, endStr, 0, false, false, false, "", "", "", "");
            }
            else
            {
                liststr = PTTools.BaseTools.str_FindStr("", startStr, endStr, 0, false, false, false, "", "", "", "");
            }
            // list keeps this size list for GetSkuMapStr, since liststr is given a new list later.
            list = liststr;
            //对list进行运算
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
            dic.Add("商品尺码", tmp);


            //商品颜色
            startStr = "<ul id=\"color\"";
            endStr = "</ul>";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            startStr = ")\">";
            endStr = "</a>";
            if (liststr.Count > 0)
            {
                // Colours use the same ")\">" and "</a>" markers inside <ul id="color">, and
                // clrlist keeps the result.
                liststr = PTTools.BaseTools.str_FindStr(liststr[0], startStr, endStr, 0, false, false, false, "", "", "", "");
            }
            else
            {
                liststr = PTTools.BaseTools.str_FindStr("", startStr, endStr, 0, false, false, false, "", "", "", "");
            }
            clrlist = liststr;
            //对clrlist进行运算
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
            dic.Add("商品颜色", tmp);




            //商品属性
            startStr = "id=\"attributes";
            endStr = "</ul>";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            startStr = "'>";
            endStr = "</li>";
            if (liststr.Count > 0)
            {
                // Attributes are the <li> texts after "'>" inside the id="attributes" list. The
                // call is given "||" as a trailing argument, and each result then has "||" removed
                // before joining.
                liststr = PTTools.BaseTools.str_FindStr(liststr[0], startStr, endStr, 0, false, false, false, "||", "", "", "");
            }
            else
            {
                liststr = PTTools.BaseTools.str_FindStr("", startStr, endStr, 0, false, false, false, "||", "", "", "");
            }
            tmp = "";//最终采集数据
            foreach (var item in liststr)
            {
                if (tmp != "")
                {
                    tmp += "*M*-*FG2*" + item.Replace("||", "");
                }
                else
                {
                    tmp = item.Replace("||", "");
                }
            }
            dic.Add("商品属性", tmp);

            //sku图构造
            // picPath and pic_path are never filled here, so the SKU entries depend only on sizes,
            // colours and the price.
            List<string> skuMapUrllist = GetSkuMapStr(list, clrlist, picPath, pic_path, strRegex);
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
