/*
 * Scrapes an mmgg product page into a dictionary of named text fields using str_FindStr alone,
 * with no extra request. A page without an <h1> returns at once, with only "商品存在" set to "0".
 * Otherwise it adds the title, code, price, main and detail pictures, sizes, colours and
 * attributes, joining multi-value fields with "*M*-*FG2*". Sizes and colours are the <span> texts
 * after their labels. The same size and colour lists go with the price to GetSkuMapStr.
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
    /// Only Get_ItemInfo has a body; every other I_PtTools member throws NotSupportedException.
    /// </summary>
    public class mmggTools : K3CommonTools, I_PtTools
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
        /// Sku0, IsGoodId_Code and IsColor_SkuPic are not read; the dictionary starts empty, so
        /// each key is added at most once.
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
            string startStr = "<h1>";
            string endStr = "</h1>";

            //采集数据
            List<string> liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            //商品标题获取
            if (liststr.Count > 0)
            {
                // The title is stored exactly as captured, with no newline removal or trimming.
                dic.Add("商品标题", liststr[0]);
            }
            else
            {
                //表示商品已经被买家删除了
                dic.Add("商品存在", "0");
                // An early return leaves every other key out; callers must check "商品存在" first.
                return dic;
            }
            //商品货号获取
            startStr = "<div class=\"r_title_tip\">[";
            endStr = "]";
            // The code is the text inside the square brackets that open the r_title_tip div.
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            if (liststr.Count > 0)
            {
                dic.Add("商品货号", liststr[0]);
            }
            //实付款
            startStr = "\"mprice\">";
            endStr = "</span>";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            if (liststr.Count > 0)
            {
                // strRegex carries the price to GetSkuMapStr. With no price it stays "", and
                // "商品价格存在" = "0" is added instead.
                strRegex = liststr[0];
                dic.Add("商品价格", strRegex);
            }
            else
            {
                dic.Add("商品价格存在", "0");
            }
            //主图获取
            startStr = "class=\"box_input_img\"";
            endStr = "</ul>";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "https:", "http:");
            startStr = "src=\"";
            endStr = "\"";
            if (liststr.Count > 0)
            {
                // Main pictures are the src values inside the block that runs from
                // class="box_input_img" to "</ul>".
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
            dic.Add("商品主图", tmp);

            //详情图
            startStr = "\"prdouct_info prdouct_select";
            endStr = "down_info down_select";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "https:", "http:");
            startStr = "data-url=\"";
            endStr = "\"";
            if (liststr.Count > 0)
            {
                // Detail pictures are the data-url values between "prdouct_info prdouct_select"
                // and "down_info down_select"; the markers must match the page's spelling exactly.
                liststr = PTTools.BaseTools.str_FindStr(liststr[0], startStr, endStr, 0, false, false, false, "", "", "", "");
            }
            else
            {
                liststr = PTTools.BaseTools.str_FindStr("", startStr, endStr, 0, false, false, false, "", "", "", "");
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

            //商品的所有尺码
            startStr = "尺码：</div>";
            endStr = "</div>";

            // Sizes are each <span> between the "尺码：" label and the next </div>.
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            startStr = "<span>";
            endStr = "</span>";
            if (liststr.Count > 0)
            {
                liststr = PTTools.BaseTools.str_FindStr(liststr[0], startStr, endStr, 0, false, false, false, "", "", "", "");
            }
            else
            {
                liststr = PTTools.BaseTools.str_FindStr("", startStr, endStr, 0, false, false, false, "", "", "", "");
            }
            // list now refers to the same List object as liststr. liststr is later given new lists
            // rather than changed, so list keeps the sizes for GetSkuMapStr.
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
            startStr = "颜色分类：</div>";
            endStr = "</div>";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            startStr = "<span>";
            endStr = "</span>";
            if (liststr.Count > 0)
            {
                liststr = PTTools.BaseTools.str_FindStr(liststr[0], startStr, endStr, 0, false, false, false, "", "", "", "");
            }
            else
            {
                liststr = PTTools.BaseTools.str_FindStr("", startStr, endStr, 0, false, false, false, "", "", "", "");
            }
            // clrlist keeps the colour list in the same way for the SKU step, because liststr is
            // reassigned next.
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
            startStr = "\"propsul";
            endStr = "</div>";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", " ", "");
            startStr = "<li>";
            endStr = "</li>";
            if (liststr.Count > 0)
            {
                // Attributes are the <li> texts after the "propsul" marker up to the next
                // "</div>"; each is stripped of newlines and trimmed before joining.
                liststr = PTTools.BaseTools.str_FindStr(liststr[0], startStr, endStr, 0, false, false, false, "", "", "", "");
            }
            else
            {
                liststr = PTTools.BaseTools.str_FindStr("", startStr, endStr, 0, false, false, false, "", "", "", "");
            }
            tmp = "";//最终采集数据
            foreach (var item in liststr)
            {
                if (tmp != "")
                {
                    tmp += "*M*-*FG2*" + item.Replace("\n", "").Trim();
                }
                else
                {
                    tmp = item.Replace("\n", "").Trim();
                }

            }
            dic.Add("商品属性", tmp);

            //sku图构造
            // picPath stays empty and pic_path stays "", so only sizes, colours and the price feed
            // the SKU entries.
            List<string> skuMapUrllist = GetSkuMapStr(list, clrlist, picPath, pic_path, strRegex);
            // The GetSkuMapStr entries are joined with the same separator as the other multi-value
            // fields.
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
