/*
 * Turns a product page address into a dictionary of product fields. PTCommonTools.Get_ItemInfo
 * picks a platform tool by matching the address, fetches the page through that tool's OpenUrl with
 * the right text encoding, and hands the text to the tool's own Get_ItemInfo; the parsed fields
 * are merged after the 商品网址 entry. BaseToolsCls supplies the HTTP request and picture download
 * used by the tools, with one static CookieContainer shared by every instance. A1688Tools parses a
 * mobile offer page by cutting text between markers, and builds a SKU string whose records are
 * split by "*M*-*FG2*" and whose fields are split by "*M*-*FG3*". FillSKUData splits that string
 * back into DataGridView rows.
 */
using AnalysisTools.Common;
using Newtonsoft.Json.Linq;
using PTTools.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Windows.Forms;
using TaoBaoTest.PTTools;

namespace PTTools
{
    /// <summary>
    /// Facade over the platform tools: it chooses a tool per address for product parsing, delegates
    /// category queries to one bound tool, and stores the login in the shared AppInfo settings.
    /// </summary>
    public class PTCommonTools
    {
        /// <summary>
        /// 当前绑定的平台
        /// </summary>
        private I_PtTools BindingPT = PTCommonTools.getPT("taobao");
        /// <summary>
        /// 当前绑定的平台信息
        /// </summary>
        public static AppInfo ptInfo = AppInfo.Load();

        /// <summary>
        /// 根据平台名称获取工具类
        /// </summary>
        /// <param name="PtName">平台名称</param>
        /// <returns></returns>
        public static I_PtTools getPT(string PtName)
        {
            // The names are matched exactly and case-sensitively (for example "K3" but "1688").
            // Each call builds a new tool instance, so tools hold no state between calls made
            // through here.
            switch (PtName)
            {
                case "taobao":
                    return new TaobaoTools();
                 
                case "jd":
                    return new JDTools();
                   
                case "tianmao":
                    return new TianMaoTools();
                   
                case "1688":
                    return new A1688Tools();
                   
                case "mogujie":
                    return new MoGuJieTools();
                case "K3":
                    return new K3Tools();
                case "bao66":
                    return new bao66Tools();
                case "xingfujie":
                    return new xingfujieTools();
                case "go22mm":
                    return new go22mmTools();
                case "sooxie":
                    return new sooxieTools();
                case "mmgg":
                    return new mmggTools();
                case "hznzcn":
                    return new hznzcnTools();
                case "juanpi":
                    return new juanpiTools();
                case "suning":
                    return new suningTools();
                case "wbssfs":
                    return new wbssfsTools();
                case "zhe800":
                    return new zhe800Tools();
                case "3e3e":
                    return new _3e3eTools();
                case "pdd":
                    return new PddTools();
                case "meilishuo":
                    return new AnalysisTools.PTTools.meilishuoTools();
                case "weidian":
                    return new MoGuJie.AnalysisTools.PTTools.WeiDianTools();
                default:
                    break;
            }
            // Any name not listed above gives null. Get_ItemInfo in this class only passes names
            // that appear in the switch.
            return null;
        }
        /// <summary>
        /// 通过商品网址获取商品详细信息
        /// </summary>
        /// <param name="GoodUrl">商品网址</param>
        /// <param name="Sku0">1有SKU图时，0无SKU图时</param>
        /// <param name="IsGoodId_Code">1商品编码优先，0其它</param>
        /// <param name="IsColor_SkuPic">1颜色优先，0SKU/其它</param>
        /// <returns></returns>
        public Dictionary<string, string> Get_ItemInfo(string GoodUrl, int IsPtCookie, int Sku0, int IsGoodId_Code, int IsColor_SkuPic, string softtype)
        {
            // The taobao, jd, tmall and 1688 links are upgraded to https, because the prefix checks
            // below compare against the https forms exactly.
            GoodUrl = GoodUrl.Replace("http://item.taobao.com", "https://item.taobao.com").Replace("http://item.jd.", "https://item.jd.")
                .Replace("http://detail.tmall.", "https://detail.tmall.").Replace("http://detail.1688.com", "https://detail.1688.com").Replace("http://m.1688.com", "https://m.1688.com");
            // The address is recorded after the https upgrade but before the 1688 detail-to-mobile
            // rewrite and the pdd/weidian API rewrites. The stored value is the address the caller
            // gave, not the one fetched. The merge at the end never overwrites this key.
            Dictionary<string, string> returnResult = new Dictionary<string, string>();
            returnResult.Add("商品网址", GoodUrl);
            I_PtTools Pt = null;
            string GoodsPageTxt = "";
            // IndexOf(...) == 0 is a prefix test, while the later Contains tests match the text
            // anywhere in the address, query string included. The first branch that matches wins,
            // so branch order decides which tool handles an address.
            if (GoodUrl.IndexOf("https://item.taobao.com/item.htm") == 0)
            {
                Pt = PTCommonTools.getPT("taobao");
                // Only this branch passes useCookie = true, so only taobao requests send the
                // cookies gathered in BaseToolsCls.container.
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", true, null, Encoding.GetEncoding("gbk"));
            }
            else if (GoodUrl.IndexOf("https://item.jd.com") == 0 || GoodUrl.IndexOf("https://item.jd.hk") == 0)
            {
                Pt = PTCommonTools.getPT("jd");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.GetEncoding("gbk"));
            }
            else if (GoodUrl.IndexOf("https://detail.tmall.com/item.htm") == 0 || GoodUrl.IndexOf("https://detail.tmall.hk") == 0)
            {
                Pt = PTCommonTools.getPT("tianmao");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.GetEncoding("gbk"));
            }
            else if (GoodUrl.IndexOf("https://detail.1688.com/offer/") == 0)
            {
                Pt = PTCommonTools.getPT("1688");
                // Detail addresses are sent to the mobile host, so A1688Tools always receives the
                // mobile page layout it parses. That page is read as UTF-8, not gbk.
                GoodUrl = GoodUrl.Replace("detail.1688.com", "m.1688.com");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.UTF8);
            }
            else if (GoodUrl.IndexOf("http://shop.mogujie.com/") == 0 || GoodUrl.IndexOf("https://shop.mogujie.com/") == 0)
            {
                // When softtype is "1", this and several other sites return null instead of a
                // dictionary, so callers must handle null. The taobao, jd, tmall, 1688, bao66,
                // wbssfs, pdd and weidian branches run for any softtype.
                if (softtype == "1")
                {
                    return null;
                }
                Pt = PTCommonTools.getPT("mogujie");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.UTF8);
            }
            else if (GoodUrl.Contains("meilishuo.com"))
            {
                if (softtype == "1")
                {
                    return null;
                }
                Pt = PTCommonTools.getPT("meilishuo");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.UTF8);
            }
            else if (GoodUrl.IndexOf("https://m.1688.com/offer/") == 0)
            {
                Pt = PTCommonTools.getPT("1688");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.UTF8);
            }
            else if (GoodUrl.Contains("2tong.cn") || GoodUrl.Contains("k3.cn") || GoodUrl.Contains("juyi5.cn"))
            {
                if (softtype == "1")
                {
                    return null;
                }
                Pt = PTCommonTools.getPT("K3");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.UTF8);
            }
            else if (GoodUrl.Contains("bao66.cn"))
            {
                Pt = PTCommonTools.getPT("bao66");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.UTF8);
            }

            else if (GoodUrl.Contains("xingfujie.cn"))
            {
                if (softtype == "1")
                {
                    return null;
                }
                Pt = PTCommonTools.getPT("xingfujie");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.UTF8);
            }
            else if (GoodUrl.Contains("www.go2.cn") || GoodUrl.Contains("2mm.cn"))
            {
                if (softtype == "1")
                {
                    return null;
                }
                Pt = PTCommonTools.getPT("go22mm");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.UTF8);
            }
            else if (GoodUrl.Contains("sooxie.com"))
            {
                if (softtype == "1")
                {
                    return null;
                }
                Pt = PTCommonTools.getPT("sooxie");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.UTF8);
            }
            else if (GoodUrl.Contains("mmgg.com"))
            {
                if (softtype == "1")
                {
                    return null;
                }
                Pt = PTCommonTools.getPT("mmgg");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.UTF8);
            }
            else if (GoodUrl.Contains("hznzcn.com"))
            {
                if (softtype == "1")
                {
                    return null;
                }
                Pt = PTCommonTools.getPT("hznzcn");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.UTF8);
            }
            else if (GoodUrl.Contains("juanpi.com"))
            {
                if (softtype == "1")
                {
                    return null;
                }
                Pt = PTCommonTools.getPT("juanpi");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.UTF8);
            }
            else if (GoodUrl.Contains("suning.com"))
            {
                if (softtype == "1")
                {
                    return null;
                }
                Pt = PTCommonTools.getPT("suning");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.UTF8);
            }
            else if (GoodUrl.Contains("wbssfs.com"))
            {
                Pt = PTCommonTools.getPT("wbssfs");
                // This site is the only one read as gb2312; the others use gbk or UTF-8.
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.GetEncoding("gb2312"));
            }
            else if (GoodUrl.Contains("zhe800.com"))
            {
                if (softtype == "1")
                {
                    return null;
                }
                Pt = PTCommonTools.getPT("zhe800");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.UTF8);
            }
            else if (GoodUrl.Contains("3e3e.cn"))
            {
                if (softtype == "1")
                {
                    return null;
                }
                Pt = PTCommonTools.getPT("3e3e");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.UTF8);
            }
            else if (GoodUrl.Contains("mobile.yangkeduo.com/goods.html?goods_id="))
            {
                string GoodId = "";
                // 9 is the length of "goods_id=", so Start points at the first character of the
                // id. For "...goods_id=123&x=1", End is the '&' and GoodId is "123". With no
                // following '&', the id runs to the end of the address.
                int Start = GoodUrl.IndexOf("goods_id=") + 9;
                int End = GoodUrl.IndexOf("&", Start);
                if (End == -1)
                {
                    GoodId = GoodUrl.Substring(Start);
                }
                else
                {
                    GoodId = GoodUrl.Substring(Start, End - Start);
                }
                // The goods page itself is never fetched; the pdd tool parses the API response
                // built from the id.
                GoodUrl = "http://apiv2.yangkeduo.com/v3/goods/" + GoodId;
                Pt = PTCommonTools.getPT("pdd");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.UTF8);
            }
            //微店
            else if (GoodUrl.Contains("https://weidian.com"))
            {
                string Start = "itemID=", End = "&";
                // The id is taken from between "itemID=" and "&". When itemID is the last
                // parameter there is no closing '&', so one is appended and the search is
                // repeated. For example "...?itemID=42" becomes "...?itemID=42&" and yields "42".
                List<string> rs = BaseTools.str_FindStr(GoodUrl, Start, End, 1, false,
                    false, false, "", "", "", "");
                if (rs.Count == 0)
                {
                    GoodUrl += "&";
                    Start = "itemID=";
                    End = "&";
                    rs = BaseTools.str_FindStr(GoodUrl, Start, End, 1, false,
                        false, false, "", "", "", "");
                }
                // The item id is put into the vitemId field of the JSON param of the detail API,
                // and that API reply is what the weidian tool parses.
                GoodUrl = "https://thor.weidian.com/detail/getItemInfo/1.0?param={\"vitemId\":\"" + rs[0] + "\"}";
                Pt = PTCommonTools.getPT("weidian");
                GoodsPageTxt = Pt.OpenUrl(GoodUrl, "Get", "", false, null, Encoding.UTF8);
            }
            else
            {
                // Any address that no branch recognises throws, and the message carries the
                // address after the https upgrade.
                throw new Exception("暂时不支持解析指定的页面! url=" + GoodUrl);
            }
            // The parser is always called with 1, 1, 1, whatever the caller passed for Sku0,
            // IsGoodId_Code and IsColor_SkuPic.
            Dictionary<string, string> rs_ItemInfo = Pt.Get_ItemInfo(GoodsPageTxt, 1, 1, 1);
            // Keys already present win, so a parser's own 商品网址 entry is dropped and the caller's
            // address is kept.
            foreach (string str in rs_ItemInfo.Keys)
            {
                if (!returnResult.ContainsKey(str))
                {
                    returnResult.Add(str, rs_ItemInfo[str]);
                }
            }
            return returnResult;
        }

        /// <summary>
        /// 绑定当前操作平台账号
        /// </summary>
        /// <param name="UserName">平台登录账户名</param>
        /// <param name="Pwd">平台登录密码</param>
        /// <returns></returns>
        public bool BindingLogin(string UserName, string Pwd)
        {
            // Name and password are URL-encoded before storage, so readers of AppInfo must decode
            // them; AppInfo keeps the password protected in its file. The method returns false when
            // the settings could not be saved.
            PTCommonTools.ptInfo.BindLoginName = HttpUtility.UrlEncode(UserName);
            PTCommonTools.ptInfo.BindLonginPwd = HttpUtility.UrlEncode(Pwd);
            return PTCommonTools.ptInfo.Save();
        }
        /// <summary>
        /// 获取平台下的所有商品类目
        /// </summary>
        /// <returns></returns>
        public Category_List LoadCategory()
        {
            // Always answered by the "taobao" tool held in BindingPT.
            return BindingPT.Get_Category();
        }
        /// <summary>
        /// 获取指定商品类目下的子类目列表
        /// </summary>
        /// <param name="cateID">商品类目编码</param>
        /// <returns></returns>
        public Category_List LoadCategory(string cateID)
        {
            // Same bound tool, asked for the child categories of the given category code.
            return BindingPT.Get_Category(cateID);
        }

        /// <summary>
        /// 将SKU数据格式化展示在指定的列表控件中
        /// </summary>
        /// <param name="dgv">列表控件</param>
        /// <param name="skuData">SKU数据</param>
        /// <returns></returns>
        public bool FillSKUData(System.Windows.Forms.DataGridView dgv, string skuData)
        {
            // Same separators as A1688Tools uses: FG2 ends one SKU record and FG3 separates the
            // fields within a record.
            string FG2 = "*M*-*FG2*";
            string FG3 = "*M*-*FG3*";
            // CR and LF are removed before splitting, so the "\r\n" that A1688Tools adds after
            // each FG2 disappears. RemoveEmptyEntries also drops the empty piece after the final
            // FG2.
            string[] Rs = skuData.Replace("\n", "").Replace("\r", "").Split(new string[] { FG2 }, StringSplitOptions.RemoveEmptyEntries);

            // Columns and rows are rebuilt on every call, so the grid shows only the latest SKU
            // data in the six fixed columns.
            dgv.Columns.Clear();
            dgv.Rows.Clear();
            string[] ColumnsList = new string[] { "SKU图", "颜色分类", "尺寸规格", "价格", "库存", "商家编码" };
            foreach (string c in ColumnsList)
            {
                dgv.Columns.Add(c, c);
            }
            try
            {
                foreach (string str in Rs)
                {
                    // Field positions follow the A1688Tools record: 0 skuId, 1 first option
                    // (colour), 2 second option (size), 3 picture, 4 price, 5 second price, 6
                    // stock, 7 goods id, 8 flag. Fields 0, 5 and 8 are not shown.
                    string[] sStr = str.Split(new string[] { FG3 }, StringSplitOptions.RemoveEmptyEntries);
                    int nRow = dgv.Rows.Add();
                    // Only the presence of a picture is shown. "--" or "0" gives 无 and anything
                    // else 有. For fields "s1","红","M","--","9.9","12","5","77","1" the row reads
                    // 无, 红, M, 9.9, 5, 77.
                    dgv.Rows[nRow].Cells[0].Value = sStr[3] == "--" || sStr[3] == "0" ? "无" : "有";
                    dgv.Rows[nRow].Cells[1].Value = sStr[1];
                    dgv.Rows[nRow].Cells[2].Value = sStr[2];
                    dgv.Rows[nRow].Cells[3].Value = sStr[4];
                    dgv.Rows[nRow].Cells[4].Value = sStr[6];
                    // The goods id placed in field 7 fills the merchant-code column, and "--" or
                    // "0" leaves the cell empty.
                    dgv.Rows[nRow].Cells[5].Value = sStr[7] == "--" || sStr[7] == "0" ? "" : sStr[7];
                }
                return true;
            }
            catch (Exception)
            {
                // A record with fewer than eight fields throws IndexOutOfRangeException and ends
                // here. Rows added before it stay in the grid while false is returned.
                return false;
            }
        }
    }

    /// <summary>
    /// Base of the platform tools: it provides plain HTTP fetching and file download, and all
    /// instances share one cookie store.
    /// </summary>
    public class BaseToolsCls
    {
        /// <summary>
        /// 用于保存Cookie
        /// </summary>
        public static CookieContainer container = new CookieContainer();
        /// <summary>
        /// 下载图片
        /// </summary>
        /// <param name="PicPath">图片地址</param>
        /// <param name="SavePath">保存地址</param>
        /// <returns></returns>
        public bool DownloadPicture(string PicPath, string SavePath)
        {
            HttpWebRequest httpWRequest = null;
            HttpWebResponse httpWResponse = null;
            try
            {
                // WebRequest.Create throws for an address it cannot parse, and that also ends in
                // the catch and returns false.
                httpWRequest = (HttpWebRequest)WebRequest.Create(PicPath);
                httpWRequest.Method = "Get";
                httpWRequest.ContentType = "image/jpeg";
                httpWResponse = (HttpWebResponse)httpWRequest.GetResponse();
                using (Stream responseStream = httpWResponse.GetResponseStream())
                {
                    // The file is closed even when the copy fails.
                    using (FileStream fs = new FileStream(SavePath, FileMode.Create, FileAccess.Write))
                    {
                        // The body is copied in 512-byte chunks until Read returns 0, which marks
                        // the end of the stream.
                        byte[] bArr = new byte[512];
                        int size = 0;
                        while ((size = responseStream.Read(bArr, 0, bArr.Length)) > 0)
                        {
                            fs.Write(bArr, 0, size);
                        }
                        fs.Close();
                        fs.Dispose();
                    }
                }
                // true means the whole body was copied. Any exception, including a non-success
                // status that GetResponse raises as WebException, gives false.
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 打开指定网址并获取返回值
        /// </summary>
        /// <param name="url">url</param>
        /// <param name="Method">Post/Get</param>
        /// <param name="postData">postData(if Method=Post then postData can't empty)</param>
        /// <param name="useCookie">if useCookie=true then http use cookie</param>
        /// <param name="Heards">自定义头信息</param>
        /// <param name="encodeing">返回编码格式</param>
        /// <returns>http response string, "" on failure</returns>
        public string OpenUrl(string url, string Method, string postData,
            bool useCookie, Dictionary<string, string> Heards, Encoding encodeing)
        {
            HttpWebRequest httpWRequest = null;
            HttpWebResponse httpWResponse = null;

            try
            {
                httpWRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWRequest.Method = Method;
                // Referer, Host, User-Agent, Accept and Content-Type are restricted headers that
                // HttpWebRequest.Headers.Add rejects, so they are set through properties. Names
                // are compared in lower case, so "Referer" and "referer" both work; all other
                // names go to Headers.
                if (Heards != null)
                {
                    foreach (string str in Heards.Keys)
                    {
                        if (str.ToLower() == "referer")
                        {
                            httpWRequest.Referer = Heards[str];
                        }
                        else if (str.ToLower() == "host")
                        {
                            httpWRequest.Host = Heards[str];
                        }
                        else if (str.ToLower() == "user-agent")
                        {
                            httpWRequest.UserAgent = Heards[str];
                        }
                        else if (str.ToLower() == "accept")
                        {
                            httpWRequest.Accept = Heards[str];
                        }
                        else if (str.ToLower() == "content-type")
                        {
                            httpWRequest.ContentType = Heards[str];
                        }
                        else
                        {
                            httpWRequest.Headers.Add(str, Heards[str]);
                        }
                    }
                }
                
                // These two are set after the header loop, so they override any Content-Type or
                // User-Agent given in Heards.
                httpWRequest.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
                httpWRequest.UserAgent = "Mozilla/5.0 (Windows NT 10.0; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/45.0.2454.101 Safari/537.36";
                httpWRequest.AllowAutoRedirect = true;
                if (useCookie)//添加Cookie
                {
                    // Without this the request sends no stored cookies. The response cookies are
                    // still merged into container below.
                    httpWRequest.CookieContainer = container;
                }
                httpWRequest.KeepAlive = true;
                // The body depends only on postData being non-empty, not on Method. It is sent as
                // UTF-8, and ContentLength is set before GetRequestStream, which needs it before
                // writing.
                if (postData != null && postData != "")
                {
                    UTF8Encoding encoding = new UTF8Encoding();
                    byte[] BytePost = encoding.GetBytes(postData);
                    httpWRequest.ContentLength = BytePost.Length;
                    using (Stream reqStream = httpWRequest.GetRequestStream())
                    {
                        reqStream.Write(BytePost, 0, BytePost.Length);
                    }
                }
                // GetResponse throws WebException for error statuses, so a 404 or 500 ends in the
                // catch and yields "".
                httpWResponse = (HttpWebResponse)httpWRequest.GetResponse();
                string strResult = string.Empty;
                using (Stream resStream = httpWResponse.GetResponseStream())
                {
                    // Cookies from every response go into the shared store, even for requests made
                    // with useCookie = false.
                    container.Add(httpWResponse.Cookies);
                    // The text is decoded with the caller's encoding, not with the charset the
                    // response declares.
                    StreamReader reader = new StreamReader(resStream, encodeing);
                    strResult = reader.ReadToEnd();
                }
                return strResult;
            }
            catch (Exception)
            {
                // On failure an empty text is returned, never an error message that a caller could
                // take for a page: parsers then find none of their markers.
                return "";
            }
        }
    }
    public partial class A1688Tools : BaseToolsCls, I_PtTools
    {

        /// <summary>
        /// Parses a mobile offer page. Its steps run in a fixed order because later steps read what
        /// earlier ones stored: ColorImageSrc, GoodId, 商品价格 and 原价 are all read while building the
        /// SKU records.
        /// </summary>
        public Dictionary<string, string> Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic)
        {
            string GoodId = "";
            // Record and field separators that FillSKUData expects.
            string FG2 = "*M*-*FG2*";
            string FG3 = "*M*-*FG3*";
            string PriceStart = "";
            string PriceEnd = "";
            Dictionary<string, string> retrunResult = new Dictionary<string, string>();
            // Maps an option name to its first picture link. It is filled while reading properties
            // and read for each SKU row, so the property step must run before the SKU step.
            Dictionary<string, string> ColorImageSrc = new Dictionary<string, string>();

            List<string> rs = null;
            List<string> rs1 = null;
            List<string> rs2 = null;
            List<string> rs3 = null;

            // An off-shelf page yields only 商品存在 = "0".
            if (GoodPageStr.IndexOf("此宝贝已下架") > 0)
            {
                retrunResult.Add("商品存在", "0");
                return retrunResult;
            }

            // A page without a title, such as the "" that OpenUrl returns on failure, also yields
            // only 商品存在 = "0". Every later step assumes a title was found.
            string Start = "<title>", End = "</title>";
            rs = BaseTools.str_FindStr(GoodPageStr, Start, End, 1, false, false, false, "", "", "", "");
            if (rs.Count > 0)
            {
                // A fixed site suffix is stripped from the title before it is stored.
                string GoodTitle = rs[0].Replace(" - 阿里巴巴", "");
                retrunResult.Add("商品存在", "1");
                retrunResult.Add("商品标题", GoodTitle);
            }
            else
            {
                retrunResult.Add("商品存在", "0");
                return retrunResult;
            }


            Start = "<div class=\"swipe-content\">";
            End = "<ul class=\"swipe-nav fd-hide\">";
            rs = BaseTools.str_FindStr(GoodPageStr, Start, End, 1, false, false, false, "", "", "", "");
            if (rs != null && rs.Count > 0)
            {
                Start = "swipe-lazy-src=\""; End = "\"";
                // Each lazy-load picture in the swipe gallery is passed through
                // Helper.HandleXiaoTu and joined with FG2 into 商品主图. Without the gallery block the
                // key is absent.
                rs1 = BaseTools.str_FindStr(rs[0], Start, End, 0, false, false, false, "", "", "_50x50.jpg", "");
                string PicList = "";
                foreach (string str in rs1)
                {
                    if (PicList != "")
                    {
                        PicList += FG2 + Helper.HandleXiaoTu(str);
                    }
                    else
                    {
                        PicList = Helper.HandleXiaoTu(str);
                    }
                }
                retrunResult.Add("商品主图", PicList);
            }



            Start = "{\"unit\":null,\"prop\":\"";
            End = "\",\"value\":";
            rs = BaseTools.str_FindStr(GoodPageStr, Start, End, 0, true, false, false, "", "", "", "");
            if (rs != null && rs.Count > 0)
            {
                foreach (string str in rs)
                {
                    // Property names longer than 10 characters are skipped.
                    if (str.Length > 10)
                    {
                        continue;
                    }
                    // The marker is rebuilt with this property's name so the value array up to
                    // "]}" belongs to this property alone.
                    Start = "{\"unit\":null,\"prop\":\"" + str + "\",\"value\":";
                    End = "]}";
                    rs1 = BaseTools.str_FindStr(GoodPageStr, Start, End, 1, false, false, false, "", "", "", "");

                    if (rs1 != null && rs1.Count > 0)
                    {
                        Start = "{"; End = "}";
                        rs2 = BaseTools.str_FindStr(rs1[0], Start, End, 0, false, false, false, "", "", "", "");

                        string Props = "";
                        foreach (string ss in rs2)
                        {
                            Start = "name\":\""; End = "\"";
                            string Vidname = BaseTools.str_FindStr(ss, Start, End, 0, false, false, false, "", "", "", "")[0];
                            // Only the text after the first '>' is kept. For "a>红" this gives "红".
                            // Without '>', IndexOf returns -1, the start is 0, and the whole name
                            // is kept.
                            Vidname = Vidname.Substring(Vidname.IndexOf(">") + 1);
                            Start = "imageUrl\":\""; End = "\"";
                            rs3 = BaseTools.str_FindStr(ss, Start, End, 0, false, false, false, "", "", "", "");

                            // Props becomes "name" or "name FG3 picture" for each option, joined
                            // by FG2. The first picture seen for a name is the one kept in
                            // ColorImageSrc.
                            if (Props != "")
                            {
                                Props += FG2 + Vidname;
                                //有SKU图时 记录属性对应的图片
                                if (rs3 != null && rs3.Count > 0)
                                {
                                    Props += FG3 + rs3[0];
                                    if (!ColorImageSrc.ContainsKey(Vidname))
                                    {
                                        ColorImageSrc.Add(Vidname, rs3[0]);
                                    }
                                }
                            }
                            else
                            {
                                Props = Vidname;
                                //有SKU图时 记录属性对应的图片
                                if (rs3 != null && rs3.Count > 0)
                                {
                                    Props += FG3 + rs3[0];
                                    if (!ColorImageSrc.ContainsKey(Vidname))
                                    {
                                        ColorImageSrc.Add(Vidname, rs3[0]);
                                    }
                                }
                            }
                        }

                        // A property group whose options carry picture links is stored as 颜色, any
                        // other as 尺码; only the first group of each kind is kept.
                        if (Props.Contains("http:") || Props.Contains("https:"))
                        {
                            if (!retrunResult.ContainsKey("颜色"))
                            {
                                retrunResult.Add("颜色", Props);
                            }
                        }
                        else
                        {
                            if (!retrunResult.ContainsKey("尺码"))
                            {
                                retrunResult.Add("尺码", Props);
                            }
                        }
                    }
                }
            }

            Start = "\"productFeatureList\":[";
            End = "],\"promotionDetails\":";
            rs = BaseTools.str_FindStr(GoodPageStr, Start, End, 1, false, false, false, "", "", "", "");
            if (rs != null && rs.Count > 0)
            {
                Start = "{"; End = "}";
                // Each {...} object of productFeatureList is one attribute.
                rs1 = BaseTools.str_FindStr(rs[0], Start, End, 0, false, false, false, "", "", "&nbsp;", "");

                string Property = "";
                foreach (string str in rs1)
                {
                    Start = ":\""; End = "\"";
                    // The first two quoted values after ':"' are taken as name and value and
                    // joined as "name:value". Entries are joined by FG2 and then passed through
                    // BaseTools.UnicodeReplace.
                    rs2 = BaseTools.str_FindStr(str, Start, End, 0, false, false, false, "", "", "&nbsp;", "");
                    if (Property != "")
                    {
                        Property += FG2 + rs2[0] + ":" + rs2[1];
                    }
                    else
                    {
                        Property = rs2[0] + ":" + rs2[1];
                    }
                }

                Property = BaseTools.UnicodeReplace(Property);
                retrunResult.Add("商品属性", Property);
            }

            // The first offerId is kept in rs1 and read as GoodId after the attribute step. That
            // gives 商品ID and the goods-id field of every SKU record.
            Start = "offerId\":\""; End = "\"";
            rs1 = BaseTools.str_FindStr(GoodPageStr, Start, End, 1, false, false, false, "", "", "", "");

            // 商品货号 is set only when the attributes contain a 货号 entry, and it takes that entry's
            // value.
            if (retrunResult.ContainsKey("商品属性"))
            {
                if (retrunResult["商品属性"].Contains("货号"))
                {
                    Dictionary<string, string> sub = new Dictionary<string, string>();
                    string[] sumpros = retrunResult["商品属性"].Split(new string[] { "*M*-*FG2*" }, StringSplitOptions.RemoveEmptyEntries);
                    for (int k = 0; k < sumpros.Length; k++)
                    {
                        // Splitting on ":" keeps only the text before a second colon; for a
                        // repeated attribute name, the first one wins.
                        if (!sub.ContainsKey(sumpros[k].Split(':')[0]))
                            sub.Add(sumpros[k].Split(':')[0], sumpros[k].Split(':')[1]);
                    }
                    retrunResult.Add("商品货号", sub["货号"]);
                }
            }



            GoodId = rs1[0];
            retrunResult.Add("商品ID", GoodId);


            Start = "detailUrl\":\""; End = "\"";
            rs1 = BaseTools.str_FindStr(GoodPageStr, Start, End, 1, false, false, false, "", "", "", "");
            if (rs1.Count > 0)
            {
                string DetailUrl = "";
                // Protocol-relative links such as "//host/path" get "http:" in front; full links
                // are used as they are.
                if (!rs1[0].Contains("http:") && !rs1[0].Contains("https:"))
                {
                    DetailUrl = "http:" + rs1[0];
                }
                else
                    DetailUrl = rs1[0];

                // A second request fetches the description, read as gbk. If it fails, OpenUrl
                // returns "", so 商品详情图 is stored as an empty string.
                string GoodsHtml = OpenUrl(DetailUrl, "Get", "", false, null, Encoding.GetEncoding("gbk"));
                // The description text has escaped quotes, so the markers are src=\" and \" with a
                // literal backslash.
                Start = "src=\\\""; End = "\\\"";
                rs1 = BaseTools.str_FindStr(GoodsHtml, Start, End, 0, false, false, false, "", "", "", "");
                string GoodsDetPic = "";
                foreach (string str in rs1)
                {
                    if (GoodsDetPic != "")
                    {
                        // ".460x460xz" is removed from each picture link, and the links are joined
                        // with FG2.
                        GoodsDetPic += FG2 + str.Replace(".460x460xz", "");
                    }
                    else
                    {
                        GoodsDetPic = str.Replace(".460x460xz", "");
                    }
                }
                retrunResult.Add("商品详情图", GoodsDetPic);
            }

            Start = "skuPriceRanges\":["; End = "]],";
            rs = BaseTools.str_FindStr(GoodPageStr, Start, End, 0, false, false, false, "", "]", "", "");
            if (rs != null && rs.Count > 0)
            {
                Start = "["; End = "]";
                rs1 = BaseTools.str_FindStr(rs[0], Start, End, 0, false, false, false, "", "", "", "");
                if (rs1 != null && rs1.Count > 0)
                {
                    // Each range piece is split on commas and its second field, without quotes, is
                    // the price. For the pieces "2","10.0" and "50","8.5", PriceStart is 10.0 and
                    // PriceEnd is 8.5.
                    PriceStart = rs1[0].Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[1].Replace("\"", "");
                    PriceEnd = rs1[rs1.Count - 1].Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[1].Replace("\"", "");

                    Start = "skuPrice\":\""; End = "\"";
                    rs2= BaseTools.str_FindStr(GoodPageStr, Start, End, 0, false, false, false, "", "", "", "");
                    if (rs2 != null && rs2.Count > 0 && rs2[0] != "")
                    {
                        // A non-empty skuPrice replaces PriceStart. For "8.5-10.0" the text after
                        // the first '-' is kept, giving "10.0". A '-' at position 0 is not treated
                        // as a range.
                        PriceStart = rs2[0];
                        int i = PriceStart.IndexOf("-");
                        if (i > 0)
                        {
                            PriceStart = PriceStart.Substring(i + 1).Trim();
                        }
                    }
                    // 原价 takes PriceStart and 商品价格 takes PriceEnd.
                    retrunResult.Add("原价", PriceStart);

                    retrunResult.Add("商品价格", PriceEnd);
                }
            }
            else
            {
                // Without price ranges, the first discount price fills both 原价 and 商品价格. If that
                // is missing too, neither key is set and the SKU rows fall back to "--".
                Start = "\"discountPriceRanges\":[{\"price\":\"";
                End = "\"";
                rs = BaseTools.str_FindStr(GoodPageStr, Start, End, 0, false, false, false, "", "", "", "");
                if (rs.Count > 0)
                {
                    PriceStart = rs[0];
                    retrunResult.Add("原价", PriceStart);
                    retrunResult.Add("商品价格", PriceStart);
                }
            }
            Start = "skuMap\":{";
            End = "}}";
            rs = BaseTools.str_FindStr(GoodPageStr, Start, End, 0, false, false, false, "", "}", "", "");
            if (rs != null && rs.Count > 0)
            {
                Start = "\"";
                End = "}";
                // Each piece from a quote to the next "}" is one skuMap entry, that is, one SKU.
                rs1 = BaseTools.str_FindStr(rs[0], Start, End, 0, false, false, false, "\"", "}", "", "");
                if (rs1 != null && rs1.Count > 0)
                {
                    string Color_Size = "";
                    foreach (string ss in rs1)
                    {
                        Start = "skuId\":\""; End = "\"";
                        // Entries without a skuId are skipped, so only real SKU rows produce
                        // records.
                        if (BaseTools.str_FindStr(ss, Start, End, 0, false, false, false, "", "", "", "").Count <= 0)
                        {
                            continue;
                        }

                        string ssRs = BaseTools.str_FindStr(ss, Start, End, 0, false, false, false, "", "", "", "")[0];
                        Color_Size += ssRs + FG3;

                        string Colr_SizeName = "";

                        Start = "\""; End = "\":{";
                        string PropStr = BaseTools.str_FindStr(ss, Start, End, 0, false, false, false, "", "", "", "")[0];
                        PropStr = PropStr.Replace("\\u0026gt;", FG2);
                        string[] sStr = PropStr.Split(new string[] { FG2 }, StringSplitOptions.RemoveEmptyEntries);
                        Color_Size += sStr[0] + FG3;

                        Colr_SizeName = sStr[0];
                        if (sStr.Length > 1)
                        {
                            Color_Size += sStr[1] + FG3;
                        }
                        else
                        {
                            Color_Size += "--" + FG3;
                        }

                        string ImgSrc = "--";
                        // The picture is looked up by the first option name only, using the links
                        // gathered in the property step.
                        if (ColorImageSrc.ContainsKey(Colr_SizeName))
                        {
                            ImgSrc = ColorImageSrc[Colr_SizeName];
                        }
                        Color_Size += ImgSrc + FG3;


                        Start = "price\":\""; End = "\"";
                        List<string> rprice = BaseTools.str_FindStr(ss, Start, End, 0, false, false, false, "", "", "", "");
                        // A missing per-SKU price falls back to 商品价格, and then to "--".
                        if (rprice.Count > 0)
                        {
                            Color_Size += rprice[0] + FG3;
                        }
                        else
                        {
                            if (retrunResult.ContainsKey("商品价格"))
                            {
                                if (!string.IsNullOrEmpty(retrunResult["商品价格"]))
                                {
                                    Color_Size += retrunResult["商品价格"] + FG3;
                                }
                                else
                                {
                                    Color_Size += "--" + FG3;
                                }
                            }
                            else
                            {
                                Color_Size += "--" + FG3;
                            }
                        }

                        Start = "discountPrice\":\""; End = "\"";
                        List<string> rDprice = BaseTools.str_FindStr(ss, Start, End, 0, false, false, false, "", "", "", "");
                        // A missing discountPrice falls back to 原价, and then to "--".
                        if (rDprice.Count > 0)
                        {
                            Color_Size += rDprice[0] + FG3;
                        }
                        else
                        {
                            if (retrunResult.ContainsKey("原价"))
                            {
                                if (!string.IsNullOrEmpty(retrunResult["原价"]))
                                {
                                    Color_Size += retrunResult["原价"] + FG3;
                                }
                                else
                                {
                                    Color_Size += "--" + FG3;
                                }
                            }
                            else
                            {
                                Color_Size += "--" + FG3;
                            }
                        }


                        Start = "canBookCount\":\""; End = "\"";
                        // An empty canBookCount is written as stock "0".
                        ssRs = BaseTools.str_FindStr(ss, Start, End, 0, false, false, false, "", "", "", "")[0];
                        if (string.IsNullOrEmpty(ssRs))
                        {
                            Color_Size += "0" + FG3;
                        }
                        else
                        {
                            Color_Size += ssRs + FG3;
                        }

                        if (string.IsNullOrEmpty(GoodId))
                        {
                            Color_Size += "--" + FG3;
                        }
                        else
                        {
                            Color_Size += GoodId + FG3;
                        }

                        // The last field is always "1". FillSKUData reads only fields 0 to 7 of
                        // each record.
                        Color_Size += "1";


                        // The record ends with FG2; the "\r\n" after it is removed again by
                        // FillSKUData before splitting.
                        Color_Size += FG2 + "\r\n";
                    }

                    // Stored only when skuMap has entries. If every entry lacks a skuId, an empty
                    // string is stored.
                    retrunResult.Add("商品SKU图构造", Color_Size);
                }
            }

            return retrunResult;
        }
    }
}
