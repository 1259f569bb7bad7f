/*
 * Scrapes a juanpi product page into a dictionary of named text fields, and also fetches the
 * product's SKU data from m.juanpi.com using the page's data-gid. A page without an <h1> returns
 * at once, with only "商品存在" set to "0". Page fields are cut out with two str_FindStr passes.
 * Sizes, colours and SKU pictures come instead from the fetched reply, through DelRepeatData and
 * Unicode2String. Values are joined with "*M*-*FG2*". The size and colour lists, converted again,
 * go with picPath and the price to GetSkuMapStr. The other I_PtTools members throw
 * NotSupportedException.
 */
namespace TaoBaoTest.PTTools
{
    using global::PTTools;
    using global::PTTools.Model;
    using PTTools = global::PTTools;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// 卷皮采集工具
    /// </summary>
    public class juanpiTools : K3CommonTools, I_PtTools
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
        /// The three int parameters are not read. The dictionary starts empty, so the keys added
        /// here cannot clash with any earlier result.
        /// </summary>
        public Dictionary<string, string> Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic)
        {
            //初始化返回值
            Dictionary<string, string> dic = new Dictionary<string, string>();
            List<string> list = new List<string>();
            List<string> clrlist = new List<string>();
            List<string> picPath = new List<string>();
            string strRegex = "";
            // pic_path is never assigned and goes as GetSkuMapStr's fourth argument; the price
            // travels in strRegex, the fifth.
            string pic_path = "";
            string startStr = "<h1>";
            string endStr = "</h1>";

            List<string> liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            if (liststr.Count > 0)
            {
                dic.Add("商品标题", liststr[0].Replace("\n", "").Trim());
            }
            else
            {
                //表示商品已经被买家删除了
                dic.Add("商品存在", "0");
                // Returning here leaves every other key out, so callers must check "商品存在" before
                // reading any field.
                return dic;
            }

            startStr = "货号：";
            endStr = "<";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            if (liststr.Count > 0)
            {
                // "商品货号" is added only when found, and its absence is not flagged, unlike the
                // price.
                dic.Add("商品货号", liststr[0]);
            }
            startStr = "\"js-cprice\">";
            endStr = "</span>";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            if (liststr.Count > 0)
            {
                // strRegex carries the price text on to GetSkuMapStr. Without a price it stays "",
                // and "商品价格存在" = "0" is recorded instead.
                strRegex = liststr[0];
                dic.Add("商品价格", strRegex);
            }
            else
            {
                dic.Add("商品价格存在", "0");
            }
            //主图
            startStr = "<li class=\"cur\">";
            endStr = "</ul>";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "https:", "http:");
            startStr = "src=\"";
            endStr = "_800x800.jpg";

            if (liststr.Count > 0)
            {
                // Main pictures are the src values ending in "_800x800.jpg", taken from the block
                // that starts at the first <li class="cur"> and runs to "</ul>".
                liststr = PTTools.BaseTools.str_FindStr(liststr[0], startStr, endStr, 0, false, false, false, "", "_800x800.jpg", "", "");
            }
            else
            {
                liststr = PTTools.BaseTools.str_FindStr("", startStr, endStr, 0, false, false, false, "", "_800x800.jpg", "", "");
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
            startStr = "整体款式</span>";
            endStr = ">参数规格";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "https:", "http:");
            startStr = "goods_desc_img lazy\" d-src=\"";
            endStr = ".jpg";

            if (liststr.Count > 0)
            {
                // Detail pictures are the d-src values of goods_desc_img images ending in ".jpg",
                // found between "整体款式</span>" and ">参数规格".
                liststr = PTTools.BaseTools.str_FindStr(liststr[0], startStr, endStr, 0, false, false, false, "", ".jpg", "", "");
            }
            else
            {
                liststr = PTTools.BaseTools.str_FindStr("", startStr, endStr, 0, false, false, false, "", ".jpg", "", "");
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

            //GoodID
            string GoodId="";
            startStr = "data-gid=\"";
            endStr = "\"";
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", "", "");
            if (liststr.Count > 0)
            {
                GoodId=liststr[0];
            }
            else
            {
                GoodId = "";
            }

            //商品的sku图
            string skuurl ="http://m.juanpi.com/shop/getSku?gid=" + GoodId;
            // Issues a GET with an empty body through the inherited OpenUrl and reads the reply as
            // gb2312. The size, colour and SKU-picture fields below are all parsed from this
            // reply.
            string skuReply = OpenUrl(skuurl, "Get", "", false, null, Encoding.GetEncoding("gb2312"));
            startStr = "\"ss_av_fvalue\":\"";
            endStr = "\"";
            // list keeps the size values as they were before Unicode2String, so the SKU step
            // further down converts them again separately.
            liststr = K3CommonTools.DelRepeatData(PTTools.BaseTools.str_FindStr(skuReply, startStr, endStr, 0, false, false, false, "", "", "", ""));
            list = liststr;
            //对list进行运算
            string tmp2 = "";//最终采集数据
            foreach (var item in liststr)
            {
                string jmt = K3CommonTools.Unicode2String(item);
                if (tmp2 != "")
                {
                    tmp2 += "*M*-*FG2*" + jmt;
                }
                else
                {
                    tmp2 = jmt;
                }
            }
            dic.Add("商品尺码", tmp2);
            startStr = "\"ss_av_zvalue\":\"";
            endStr = "\"";
            liststr = K3CommonTools.DelRepeatData(PTTools.BaseTools.str_FindStr(skuReply, startStr, endStr, 0, false, false, false, "", "", "", ""));
            clrlist = liststr;
            string tmp3 = "";//最终采集数据
            foreach (var item in liststr)
            {
                string jmt = K3CommonTools.Unicode2String(item);
                if (tmp3 != "")
                {
                    tmp3 += "*M*-*FG2*" + jmt;
                }
                else
                {
                    tmp3 = jmt;
                }
            }
            dic.Add("商品颜色", tmp3);
            startStr = "\"ss_av_zpic\":\"";
            endStr = "\"";
            liststr = K3CommonTools.DelRepeatData(PTTools.BaseTools.str_FindStr(skuReply, startStr, endStr, 0, false, false, false, "", "", "", ""));
            string tmp4 = "";//最终采集数据
            foreach (var item in liststr)
            {
                // Backslashes are stripped from each converted picture value before it is searched
                // for an https "_800x800.jpg" address.
                string caiji = K3CommonTools.Unicode2String(item).Replace("\\", "");
                startStr = "https://";
                endStr = "_800x800.jpg";
                List<string> pic = K3CommonTools.DelRepeatData(PTTools.BaseTools.str_FindStr(caiji, startStr, endStr, 0, false, false, false, "https://", "_800x800.jpg", "", ""));
                // A picture that is not an https "_800x800.jpg" address is taken whole.
                if (pic.Count == 0)
                {
                    pic.Add(caiji);
                }
                if (tmp4 != "")
                {
                    tmp4 += "*M*-*FG2*" + pic[0].Replace("https://", "http://");
                }
                else
                {
                    tmp4 = pic[0].Replace("https://", "http://");
                }
                picPath.Add(pic[0].Replace("https://", "http://"));

            }
            dic.Add("商品SKU图", tmp4);


            //商品属性
            startStr = ">参数规格</span>";
            endStr = "</table>";
            // Attributes are read from the "<td" cells between ">参数规格</span>" and "</table>".
            liststr = PTTools.BaseTools.str_FindStr(GoodPageStr, startStr, endStr, 1, false, false, false, "", "", " ", "");
            startStr = "<td";
            endStr = "</td>";
            if (liststr.Count > 0)
            {
                liststr = PTTools.BaseTools.str_FindStr(liststr[0], startStr, endStr, 0, false, false, false, "", "", " ", "");
            }
            else
            {
                liststr = PTTools.BaseTools.str_FindStr("", startStr, endStr, 0, false, false, false, "", "", " ", "");
            }
            string tmp5 = "";//最终采集数据
            foreach (var item in liststr)
            {
                startStr = "\">";
                endStr = "：";
                // Only the text before the full-width colon in each cell is kept, giving the
                // attribute name; a cell without the colon has no name and is skipped.
                List<String> ls = PTTools.BaseTools.str_FindStr(item, startStr, endStr, 0, false, false, false, "", "", "", "");
                if (ls.Count == 0)
                {
                    continue;
                }
                if (tmp5 != "")
                {
                    tmp5 += "*M*-*FG2*" + ls[0];
                }
                else
                {
                    tmp5 = ls[0];
                }

            }
            dic.Add("商品属性", tmp5);

            //sku图构造
            List<string> org_clrlist = new List<string>();
            // clrlist and list still hold the values as taken from the reply, so both are
            // converted here to build the lists GetSkuMapStr receives.
            foreach (var item in clrlist)
            {
                string jmt = K3CommonTools.Unicode2String(item);
                org_clrlist.Add(jmt);
            }
            List<string> org_sizelist = new List<string>();
            foreach (var item in list)
            {
                string jmt = K3CommonTools.Unicode2String(item);
                org_sizelist.Add(jmt);
            }

           List<string> skuMapUrllist = GetSkuMapStr(org_sizelist, org_clrlist, picPath, pic_path, strRegex);
            dic.Add("商品SKU图构造", String.Join("*M*-*FG2*",skuMapUrllist.ToArray()));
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
