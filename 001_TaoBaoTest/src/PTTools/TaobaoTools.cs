/*
 * Talks to Taobao over HTTP for one signed-in session: it logs in, scrapes an item page into a
 * flat key/value dictionary, reads the category and brand tree, turns publish-page JSON into
 * UIGroup/UIControl trees, uploads pictures, submits items and bulk-deletes stored pictures. Every
 * request goes through OpenUrl or HttpWebRequest with the shared cookie store `container`. Login
 * must run first: SubmitGood, DelAllPic and the upload calls depend on the cookies it leaves
 * there, and the first three read the _tb_token_ cookie directly. Publish templates are fetched
 * once per category and kept in AllPdc. getControls walks control JSON recursively and may issue
 * further GET requests for options that load child controls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using TalleRa;
using TaoBaoModel;
using PTTools.Model;
using Newtonsoft.Json;

namespace PTTools
{
    /// <summary>
    /// 淘宝工具类
    /// </summary>
    public class TaobaoTools : BaseToolsCls, I_PtTools
    {
        public Dictionary<string, string> Get_ItemInfoByGoodID(string GoodID)
        {
            throw new NotSupportedException();
        }

        #region 基本操作
        //保存所有类别对应TaoBaoModel.PageDataCls对象的字典
        //主要用于用户每一次动态获取类别对应页面模板的时候，只从服务器端获取一次，当用户再次获取该类别模板的时候，则直接从该字典中获取
        //这样既减少服务器端的http请求，也简化了用户的操作
        private Dictionary<string, TaoBaoModel.PageDataCls> AllPdc = new Dictionary<string, TaoBaoModel.PageDataCls>();

        /// <summary>
        /// 登陆方法
        /// </summary>
        /// <returns></returns>
        public string Login(string uName, string passwd)
        {
            // Any exception in this block, including a missing token cookie, is caught and its
            // message is returned in place of page content. The caller therefore receives a plain
            // string in both cases and cannot tell an error from a login response by type.
            try
            {
                string LoginUrl = "https://login.taobao.com/member/login.jhtml?redirectURL=https%3A%2F%2Fwww.taobao.com%2F";
                // The first GET is what puts the login page cookies into container. The _tb_token_
                // read below only exists after this request, so the order of these two steps must
                // be kept.
                OpenUrl(LoginUrl, "get", "", true, null, Encoding.GetEncoding("utf-8"));

                // This request object is never sent. It only supplies a RequestUri so that
                // container.GetCookies can select the cookies stored for the login host.
                HttpWebRequest taobaoRequest = (HttpWebRequest)WebRequest.Create(LoginUrl);
                //从container中取出登录页的cookie
                CookieCollection cookies = container.GetCookies(taobaoRequest.RequestUri);
                // The CookieCollection name indexer yields null when no such cookie was set.
                // Reading .Value then throws, and the catch above returns that exception's
                // message.
                string tbtoken = cookies["_tb_token_"].Value;

                //下一步账号登录
                //设置post数据
                string strPostData = string.Format("TPL_username={0}&TPL_password={1}&action=Authenticator&event_submit_do_login=anything&TPL_redirect_url=http%3A%2F%2Fwww.taobao.com&from=tb&fc=2&style=default&css_style=&tid=XOR_1_000000000000000000000000000000_6358305443087C737B03067F&support=000001&CtrlVersion=1%2C0%2C0%2C7&loginType=3&minititle=&minipara=&pstrong=1&longLogin=-1&llnick=&sign=&need_sign=&isIgnore=&popid=&callback=&guf=&not_duplite_str=&need_user_id=&poy=&gvfdcname=10&from_encoding=TPL_username={0}&TPL_password={1}&_tb_token_={2}&action=Authenticator&event_submit_do_login=anything&TPL_redirect_url=http%3A%2F%2Fwww.taobao.com%2F&from=tb&fc=2&style=default&css_style=&tid=XOR_1_000000000000000000000000000000_6358305443087C737B03067F&support=000001&CtrlVersion=1%2C0%2C0%2C7&loginType=3&minititle=&minipara=&pstrong=1&longLogin=-1&llnick=&sign=&need_sign=&isIgnore=&popid=&callback=&guf=&not_duplite_str=&need_user_id=&poy=&gvfdcname=10&from_encoding=", System.Web.HttpUtility.UrlEncode(uName), System.Web.HttpUtility.UrlEncode(passwd), tbtoken);

                //获取到post请求返回的结果。
                string content = OpenUrl(LoginUrl, "post", strPostData, true, null, Encoding.GetEncoding("gbk"));

                // The presence of the "页面跳转中" title is the only success test. Any other response
                // opens the modal FrmUrlLogin dialog and blocks until it closes, after which the
                // same first response is still returned.
                if (content.IndexOf("<title>页面跳转中</title>") == -1)
                {
                    TaobaoForm.FrmUrlLogin frm = new TaobaoForm.FrmUrlLogin();
                    frm.ShowDialog();
                }

                // The raw response body is returned, not a success flag. Callers must inspect the
                // text themselves.
                return content;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }

        /// <summary>
        /// 获取商品的各种参数
        /// </summary>
        /// <param name="GoodPageStr">商品详情页面HTML</param>
        /// <param name="Sku0"></param>
        /// <param name="IsGoodId_Code">是否是已知商品货号转商品ID</param>
        /// <param name="IsColor_SkuPic">IsGoodId_Code：</param>
        /// <returns>返回键值：S商品标题、S类目:、S属性、原价，促销价，Sku库存，S颜色拼接串，S尺寸拼接串，S清单，s商品详情图，S分组，S商品，S主图，S主图视频，P1，P1_V，P2，P2_V，P3，P3_V，P4，P4_V，P5，P5_V，P6，P6_V，P7，P7_V，P8，P8_V，P9，P9_V，P10，P10_V，POP，Sig，Str，SuperSS</returns>
        /// <returns></returns>
        public Dictionary<string, string> Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic)
        {
            // GoodId is filled later from the itemId in g_config. If that value is not found, it
            // stays empty and the sib.htm request and its Referer are built with an empty id.
            string GoodId = "";
            // XingGeSingSpl joins the entries of a list and XingGeVerSpl joins the fields inside
            // one entry. For example, a colour row with Red (swatch a) and Blue (no swatch)
            // becomes "Red*M*-*FG3*a*M*-*FG2*Blue".
            string XingGeSingSpl = "*M*-*FG2*";
            string XingGeVerSpl = "*M*-*FG3*";

            // StrPath0 maps the data-value of each option in the colour-like row to its visible
            // text. StrPath1 does the same for the size-like row. The SKU builder below uses both
            // to turn price keys back into readable option names.
            Dictionary<string, string> StrPath0 = new Dictionary<string, string>(); //尺码id:尺码中文  这样的对应（也加入其他的）
            Dictionary<string, string> StrPath1 = new Dictionary<string, string>();
            // All three maps are keyed by the SKU key text cut from the sib.htm response. Jgs
            // holds the promotion price, Jgs_Yj the original price and SK the stock count.
            Dictionary<string, string> Jgs = new Dictionary<string, string>();  //1;1627207;6:ptM^[颜色拼接]：[价格]^[属性拼接]
            Dictionary<string, string> Jgs_Yj = new Dictionary<string, string>();  //商品原价
            Dictionary<string, string> SK = new Dictionary<string, string>();  //1;1627207;6:ptM^[颜色拼接]：[库存]^[属性拼接]
            // PS is the dictionary returned to the caller. PSImg maps an option's visible text to
            // the first swatch image seen for it, so the SKU line can attach an image by colour
            // name.
            Dictionary<string, string> PS = new Dictionary<string, string>();
            Dictionary<string, string> PSImg = new Dictionary<string, string>();
            List<string> lsBSource = null;
            List<string> lsBSource1 = null;
            List<string> lsBSource2 = null;
            List<string> st = null;
            // A delisted-item page returns at once with only 商品存在 set to 0. No other keys are
            // present in that case.
            if (GoodPageStr.IndexOf("此宝贝已下架") > 0)
            {
                PS.Add("商品存在", "0");
                return PS;
            }
            //商品存在、商品标题
            string Str = "查看宝贝标题";
            string End = "</h3>";
            // The title block is the first piece of HTML between "查看宝贝标题" and "</h3>". Its absence
            // is treated the same as a missing item.
            st = BaseTools.str_FindStr(GoodPageStr, Str, End, 1, false, false, false, "", "", "", "");
            if (st.Count > 0)
            {
                Str = "data-title=";
                End = ">";
                // The search is narrowed to the data-title attribute inside that block, and the
                // first hit becomes 商品标题.
                st = BaseTools.str_FindStr(st[0], Str, End, 1, false, false, false, "", "", "\"", "");
                string ItemTitle1 = st[0];
                PS.Add("商品存在", "1");
                PS.Add("商品标题", ItemTitle1);
            }
            else
            {
                PS.Add("商品存在", "0");
                return PS;
            }

            //TaobaoCateID
            Str = "data-catid=\"";
            End = "\"";
            // The category id is optional. When data-catid is absent, TaobaoCateID is simply not
            // added.
            st = BaseTools.str_FindStr(GoodPageStr, Str, End, 1, false, false, false, "", "", "", "");
            if (st.Count > 0)
            {
                PS.Add("TaobaoCateID", st[0]);
            }
            //创建商品主图
            Str = "<ul id=\"J_UlThumb\" class=\"tb-thumb tb-clearfix\">";
            End = "</ul>";
            // The thumbnail list is located by its exact ul markup. If the class string differs,
            // 商品主图 is left out rather than set empty.
            st = BaseTools.str_FindStr(GoodPageStr, Str, End, 1, false, false, false, "", "", "", "");
            if (st != null && st.Count > 0)
            {
                Str = "<img data-src=\"";
                End = "\"";
                st = BaseTools.str_FindStr(st[0], Str, End, 0, false, false, false, "", "", "_50x50.jpg", "");
                string MainPics = "";
                foreach (string st0 in st)
                {
                    // Each thumbnail source passes through Helper.HandleXiaoTu before it is joined
                    // into the main-picture list.
                    string p0 = AnalysisTools.Common.Helper.HandleXiaoTu(st0);

                    if (MainPics != "")
                    {
                        // A value starting with "//" gets "http:" prepended, so every stored
                        // picture address carries a scheme. Entries are joined with XingGeSingSpl,
                        // and the first one has no leading separator.
                        MainPics += XingGeSingSpl + (p0.IndexOf("//") == 0 ? "http:" + p0 : p0);
                    }
                    else
                    {
                        MainPics = (p0.IndexOf("//") == 0 ? "http:" + p0 : p0);
                    }
                }
                PS.Add("商品主图", MainPics);
            }
            //颜色处理
            Str = "<ul data-property=\"";
            End = "\"";
            // This gathers the data-property value of every sale-property row, both image rows and
            // plain rows. Each value is then tried against the image-row markup below.
            st = BaseTools.str_FindStr(GoodPageStr, Str, End, 0, true, false, false, "", "", "", "");
            if (st != null && st.Count > 0)
            {
                foreach (string Cl in st)
                {
                    // Property values longer than 10 characters are skipped. Only short ids go on
                    // to the row lookups.
                    if (Cl.Length > 10)
                    {
                        continue;
                    }

                    // Only rows with the "tb-img" class match this start string, so plain text
                    // rows produce no block here and are handled in the size section.
                    Str = "<ul data-property=\"" + Cl + "\" class=\"J_TSaleProp tb-img tb-clearfix\">";
                    End = "</ul>";
                    lsBSource = BaseTools.str_FindStr(GoodPageStr, Str, End, 1, false, false, false, "", "", "", "");
                    if (lsBSource != null && lsBSource.Count > 0)
                    {
                        Str = "<li ";
                        End = "</li>";
                        lsBSource1 = BaseTools.str_FindStr(lsBSource[0], Str, End, 0, false, false, false, "", "", "", "");
                        string st1 = "";
                        foreach (string st2 in lsBSource1)
                        {
                            Str = "<span>";
                            End = "</span>";
                            // The [0] index assumes that every li has a span. A li without one
                            // throws, and nothing in this method catches it.
                            string Sp1 = BaseTools.str_FindStr(st2, Str, End, 0, false, false, false, "", "", "", "")[0];

                            Str = "background:url(";
                            End = "_30x30.jpg)";
                            // The swatch image is the text between "background:url(" and
                            // "_30x30.jpg)". Options without a swatch get no image field in st1
                            // and no PSImg entry.
                            lsBSource2 = BaseTools.str_FindStr(st2, Str, End, 0, false, false, false, "", "", "", "");

                            if (st1 != "")
                            {
                                st1 += XingGeSingSpl + Sp1;
                                if (lsBSource2 != null && lsBSource2.Count > 0)
                                {
                                    st1 += XingGeVerSpl + lsBSource2[0];
                                    // PSImg keeps the first image seen for a given option text. A
                                    // later row with the same text does not overwrite it.
                                    if (!PSImg.ContainsKey(Sp1))
                                    {
                                        PSImg.Add(Sp1, lsBSource2[0]);
                                    }
                                }
                            }
                            else
                            {
                                st1 = Sp1;
                                if (lsBSource2 != null && lsBSource2.Count > 0)
                                {
                                    st1 += XingGeVerSpl + lsBSource2[0];
                                    if (!PSImg.ContainsKey(Sp1))
                                    {
                                        PSImg.Add(Sp1, lsBSource2[0]);
                                    }
                                }
                            }

                            Str = "data-value=\"";
                            End = "\"";
                            string Sp2 = BaseTools.str_FindStr(st2, Str, End, 0, false, false, false, "", "", "", "")[0];

                            // StrPath0.Add throws ArgumentException if the same data-value appears
                            // twice across image rows. The exception is not caught here.
                            StrPath0.Add(Sp2, Sp1);
                        }
                        // Only the first image row is stored under 颜色, but every row still fills
                        // StrPath0.
                        if (!PS.ContainsKey("颜色"))
                        {
                            PS.Add("颜色", st1);
                        }
                    }
                }
            }
            //尺码处理
            Str = "<ul data-property=\"";
            // Including the plain-row class in End means only "J_TSaleProp tb-clearfix" rows are
            // captured, so image rows found above are excluded from this list.
            End = "\" class=\"J_TSaleProp tb-clearfix\">";
            st = BaseTools.str_FindStr(GoodPageStr, Str, End, 0, true, false, false, "", "", "", "");
            // The two-row branch runs only when no image colour row was found. The first plain row
            // then plays the colour role, filling 颜色 and StrPath0, and the second plays the size
            // role, filling 尺码 and StrPath1. Any third row is ignored, and no length filter is
            // applied to these ids.
            if (st.Count >= 2 && !PS.ContainsKey("颜色"))//是颜色和尺寸都存在的情况
            {
                for (int x = 0; x < 2; x++)
                {
                    if (x == 0)
                    {
                        Str = "<ul data-property=\"" + st[0] + "\" class=\"J_TSaleProp tb-clearfix\">";
                        End = "</ul>";
                        lsBSource = BaseTools.str_FindStr(GoodPageStr, Str, End, 1, false, false, false, "", "", "", "");
                        Str = "<li ";
                        End = "</li>";
                        // lsBSource[0] assumes the row block was found. With the start string
                        // built from the very id just captured, that normally holds.
                        lsBSource1 = BaseTools.str_FindStr(lsBSource[0], Str, End, 0, false, false, false, "", "", "", "");
                        string st1 = "";
                        foreach (string st2 in lsBSource1)
                        {
                            Str = "<span>";
                            End = "</span>";
                            string Sp1 = BaseTools.str_FindStr(st2, Str, End, 0, false, false, false, "", "", "", "")[0];
                            if (st1 != "")
                            {
                                st1 += XingGeSingSpl + Sp1;
                            }
                            else
                            {
                                st1 = Sp1;
                            }
                            Str = "data-value=\"";
                            // Plain rows end the data-value search at "\">" rather than "\"". The
                            // value stored as a StrPath key is still only the text inside the
                            // quotes.
                            End = "\">";
                            string Sp2 = BaseTools.str_FindStr(st2, Str, End, 0, false, false, false, "", "", "", "")[0];

                            StrPath0.Add(Sp2, Sp1);
                        }
                        if (!PS.ContainsKey("颜色"))
                        {
                            PS.Add("颜色", st1);
                        }
                    }
                    else
                    {
                        Str = "<ul data-property=\"" + st[1] + "\" class=\"J_TSaleProp tb-clearfix\">";
                        End = "</ul>";
                        lsBSource = BaseTools.str_FindStr(GoodPageStr, Str, End, 1, false, false, false, "", "", "", "");
                        Str = "<li ";
                        End = "</li>";
                        lsBSource1 = BaseTools.str_FindStr(lsBSource[0], Str, End, 0, false, false, false, "", "", "", "");
                        string st3 = "";
                        foreach (string st4 in lsBSource1)
                        {
                            Str = "<span>";
                            End = "</span>";
                            string Sp1 = BaseTools.str_FindStr(st4, Str, End, 0, false, false, false, "", "", "", "")[0];
                            if (st3 != "")
                            {
                                st3 += XingGeSingSpl + Sp1;
                            }
                            else
                            {
                                st3 = Sp1;
                            }
                            Str = "data-value=\"";
                            End = "\">";
                            string Sp2 = BaseTools.str_FindStr(st4, Str, End, 0, false, false, false, "", "", "", "")[0];

                            StrPath1.Add(Sp2, Sp1);
                        }
                        if (!PS.ContainsKey("尺码"))
                        {
                            PS.Add("尺码", st3);
                        }
                    }
                }
            }
            else if (st != null && st.Count > 0)
            {
                foreach (string Cl in st)
                {
                    if (Cl.Length > 10)
                    {
                        continue;
                    }
                    Str = "<ul data-property=\"" + Cl + "\" class=\"J_TSaleProp tb-clearfix\">";
                    End = "</ul>";
                    lsBSource = BaseTools.str_FindStr(GoodPageStr, Str, End, 1, false, false, false, "", "", "", "");
                    Str = "<li ";
                    End = "</li>";
                    lsBSource1 = BaseTools.str_FindStr(lsBSource[0], Str, End, 0, false, false, false, "", "", "", "");
                    string st1 = "";
                    foreach (string st2 in lsBSource1)
                    {
                        Str = "<span>";
                        End = "</span>";
                        string Sp1 = BaseTools.str_FindStr(st2, Str, End, 0, false, false, false, "", "", "", "")[0];
                        if (st1 != "")
                        {
                            st1 += XingGeSingSpl + Sp1;
                        }
                        else
                        {
                            st1 = Sp1;
                        }
                        Str = "data-value=\"";
                        End = "\">";
                        string Sp2 = BaseTools.str_FindStr(st2, Str, End, 0, false, false, false, "", "", "", "")[0];

                        StrPath1.Add(Sp2, Sp1);
                    }
                    if (!PS.ContainsKey("尺码"))
                    {
                        PS.Add("尺码", st1);
                    }
                }
                // 多规格 is set when an image colour row and at least one plain row were found.
                if (st.Count > 0 && PS.ContainsKey("颜色"))
                {
                    // 多规格 can only be added here, inside the branch where plain rows exist. The
                    // two-row branch above never sets it.
                    PS.Add("多规格", "1");
                }
            }

            //商品属性
            Str = "<ul class=\"attributes-list\">";
            End = "</ul>";
            // Attributes are the text of each li in "attributes-list", with "&nbsp;" passed to the
            // finder. The entries are joined with XingGeSingSpl into 商品属性.
            st = BaseTools.str_FindStr(GoodPageStr, Str, End, 1, false, false, false, "", "", "", "");
            if (st != null && st.Count > 0)
            {
                Str = ">";
                End = "</li>";
                st = BaseTools.str_FindStr(st[0], Str, End, 0, false, false, false, "", "", "&nbsp;", "");

                string sTxt = "";
                foreach (string S in st)
                {
                    if (sTxt != "")
                    {
                        sTxt += XingGeSingSpl + S;
                    }
                    else
                    {
                        sTxt = S;
                    }
                }
                PS.Add("商品属性", sTxt);
            }

            Str = "var g_config = {";
            End = "}";
            // The g_config block runs only up to its first "}". Spaces are removed so that "itemId
            // : '…'" and similar layouts match "itemId:'". The [0] index throws if the page has no
            // g_config at all.
            string g_config = BaseTools.str_FindStr(GoodPageStr, Str, End, 1, true, false, false, "", "", "", "")[0];
            g_config = g_config.Replace(" ", "");
            Str = "itemId:'";
            End = "',";
            lsBSource = BaseTools.str_FindStr(g_config, Str, End, 1, false, false, false, "", "", "", "");
            //获取商品货号
            if (PS.ContainsKey("商品属性"))
            {
                // The 货号 lookup splits 商品属性 back on XingGeSingSpl and each entry on ':'. The first
                // occurrence of a key wins. For example, "货号:A12" yields pd["货号"] = "A12", which
                // is copied to 商品货号.
                if (PS["商品属性"].Contains("货号"))
                {
                    Dictionary<string, string> pd = new Dictionary<string, string>();
                    string[] AttrVals = PS["商品属性"].Split(new string[] { "*M*-*FG2*" }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < AttrVals.Length; i++)
                    {
                        if (!pd.ContainsKey(AttrVals[i].Split(':')[0]))
                        {
                            pd.Add(AttrVals[i].Split(':')[0], AttrVals[i].Split(':')[1]);
                        }
                    }
                    //查看宝贝属性
                    PS.Add("商品货号", pd["货号"]);
                }
            }

            // The item id comes from the g_config search done before the attribute step. It is
            // reused for the sib.htm request and for every SKU line.
            if (lsBSource.Count > 0)
            {
                GoodId = lsBSource[0];
                PS.Add("商品ID", GoodId);
            }

            //获取商品详情HTML
            Str = "location.protocol==='http:'?'";
            End = "'";
            // The description address is the http branch of the protocol ternary in g_config.
            // "http:" is prepended because that value starts with "//".
            lsBSource = BaseTools.str_FindStr(g_config, Str, End, 1, false, false, false, "", "", "", "");
            string PageWebUrl = "http:" + lsBSource[0];
            string PageWebContent = OpenUrl(PageWebUrl, "Get", "", false, null, Encoding.GetEncoding("gbk"));
            Str = "src=\"";
            End = "\"";
            // Every src="…" value in the fetched description becomes one entry of 商品详情图, in page
            // order.
            lsBSource = BaseTools.str_FindStr(PageWebContent, Str, End, 0, false, false, false, "", "", "", "");
            string StrSL = "";
            foreach (string S in lsBSource)
            {
                if (StrSL != "")
                {
                    StrSL += XingGeSingSpl + S;
                }
                else
                {
                    StrSL = S;
                }
            }
            PS.Add("商品详情图", StrSL);

            // The dynamic stock, price and promotion data come from sib.htm. The Referer header is
            // set to the item's own page for this request.
            PageWebUrl = "https://detailskip.taobao.com/service/getData/1/p2/item/detail/sib.htm?itemId=" + GoodId + "&modules=dynStock,price,originalPrice,xmpPromotion";
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Referer", "https://item.taobao.com/item.htm?id=" + GoodId);
            PageWebContent = OpenUrl(PageWebUrl, "Get", "", true, headers, Encoding.GetEncoding("gbk"));
            // Escaped quotes, backslashes and slashes are undone first, then Unicode escapes are
            // replaced. This lets the literal searches below match plain text such as
            // "\"price\":\"" in place of its escaped form.
            PageWebContent = PageWebContent.Replace("\\\"", "\"").Replace("\\\\", "\\").Replace("\\/", "/");
            PageWebContent = BaseTools.UnicodeReplace(PageWebContent);
            // All price, stock and SKU keys depend on this success marker. When it is missing, PS
            // ends without 原价, 商品价格 or 商品SKU图构造.
            if (PageWebContent.IndexOf("\"code\":0,\"message\":\"SUCCESS\"}") >= 0)
            {
                //原价
                Str = "\"originalPrice\"";
                End = "\"dynStock\"";
                // The original-price block lies between "originalPrice" and "dynStock". Its "def"
                // price becomes 原价, and [0] throws if that price is absent.
                lsBSource = BaseTools.str_FindStr(PageWebContent, Str, End, 1, false, false, false, "", "", "", "");

                if (lsBSource != null && lsBSource.Count > 0)
                {
                    Str = "\"def\":{\"price\":\"";
                    End = "\"}";
                    lsBSource1 = BaseTools.str_FindStr(lsBSource[0], Str, End, 0, false, false, false, "", "", "", "");
                    PS.Add("原价", lsBSource1[0]);
                    Str = "\";";
                    End = "}";
                    // Each SKU entry starts after a quote-semicolon. For a segment like
                    // `p:1;q:2;":{"price":"99.00"`, the key is the text before `;"` ("p:1;q:2")
                    // and the value is read after `price":"`, which is 8 characters long, up to
                    // the next quote ("99.00").
                    lsBSource1 = BaseTools.str_FindStr(lsBSource[0], Str, End, 0, false, false, false, "", "", "", "");
                    foreach (string st0 in lsBSource1)
                    {
                        string StrKey = st0.Substring(0, st0.IndexOf(";\""));
                        int ss1 = st0.IndexOf("price\":\"") + 8;
                        int ss2 = st0.IndexOf("\"", ss1);
                        string StrVal = st0.Substring(ss1, ss2 - ss1);
                        Jgs_Yj.Add(StrKey, StrVal);
                    }
                }

                //库存
                Str = "\"sku\"";
                End = "\"promotion\"";
                lsBSource = BaseTools.str_FindStr(PageWebContent, Str, End, 1, false, false, false, "", "", "", "");
                if (lsBSource != null && lsBSource.Count > 0)
                {
                    Str = "\";";
                    End = "}";
                    // Stock entries are cut the same way. The value runs from "\"stock\":" to the
                    // next "}", so `…"stock":5}` gives "5". Segments without a stock field are
                    // skipped.
                    lsBSource1 = BaseTools.str_FindStr(lsBSource[0], Str, End, 0, false, false, false, "", "}", "", "");
                    foreach (string st0 in lsBSource1)
                    {
                        string StrKey = st0.Substring(0, st0.IndexOf(";\""));
                        Str = ("\"stock\":");
                        int ID0 = st0.IndexOf(Str);
                        if (ID0 == -1)
                        {
                            continue;
                        }
                        ID0 += Str.Length;
                        int ID1 = st0.IndexOf("}", ID0);
                        string StrVal = st0.Substring(ID0, ID1 - ID0);
                        SK.Add(StrKey, StrVal);
                    }
                }

                //取促销价格数据库存数据
                Str = "\"promotion\":{\"promoData\":{";
                End = "\"saleDetailMap\"";
                // The promotion section runs from promoData up to saleDetailMap. When the item has
                // no promotion it is absent, and Jgs stays empty.
                lsBSource = BaseTools.str_FindStr(PageWebContent, Str, End, 1, false, false, false, "", "", "", "");
                if (lsBSource != null && lsBSource.Count > 0)
                {
                    //默认价
                    Str = "\"def\":";
                    End = "}]";
                    // The promotion "def" price ends at the quote-comma after "price":" and
                    // becomes 商品价格. This takes precedence over the 原价 fallback applied at the end.
                    lsBSource1 = BaseTools.str_FindStr(lsBSource[0], Str, End, 0, false, false, false, "", "", "", "");
                    if (lsBSource1 != null && lsBSource1.Count > 0)
                    {
                        Str = "\"price\":\"";
                        int ID0 = lsBSource1[0].IndexOf(Str);
                        if (ID0 > -1)
                        {
                            ID0 += Str.Length;
                            int ID1 = lsBSource1[0].IndexOf("\",", ID0);
                            string StrVal = lsBSource1[0].Substring(ID0, ID1 - ID0);
                            PS.Add("商品价格", StrVal);
                        }
                    }

                    //以Key为单位的促销价格
                    Str = "\";";
                    End = "}]";
                    // Per-key promotion prices use the same key cutting as the original prices.
                    // The value ends at "\"," rather than at a plain quote.
                    lsBSource1 = BaseTools.str_FindStr(lsBSource[0], Str, End, 0, false, false, false, "", "}", "", "");
                    foreach (string st0 in lsBSource1)
                    {
                        string StrKey = st0.Substring(0, st0.IndexOf(";\""));
                        Str = "\"price\":\"";
                        int ID0 = st0.IndexOf(Str);
                        if (ID0 == -1)
                        {
                            continue;
                        }
                        ID0 += Str.Length;
                        int ID1 = st0.IndexOf("\",", ID0);
                        string StrVal = st0.Substring(ID0, ID1 - ID0);
                        Jgs.Add(StrKey, StrVal);
                    }
                }

                // vv gets one line per original-price key, so SKUs that appear only in Jgs or SK
                // produce no line. Each line is: key, colour text, size text, image, promotion
                // price (or original), original price (or promotion), stock (0 if unknown),
                // GoodId, "1". Fields are joined by XingGeVerSpl and the line ends with
                // XingGeSingSpl plus CRLF.
                string vv = "";
                List<double> aa = new List<double>();
                //处理助手默认的格式
                foreach (string Key in Jgs_Yj.Keys)
                {
                    // The key is split on ';'. With key "p:1;q:2", "p:1" is looked up in StrPath0
                    // first and "q:2" is tried if that fails. The matched text becomes SpaVal,
                    // which is later used to find the swatch image.
                    string[] ssx = Key.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    vv += Key + XingGeVerSpl;
                    string SpaVal = "";
                    if (ssx != null && ssx.Count() > 0)
                    {
                        if (StrPath0.Count > 0 && StrPath0.ContainsKey(ssx[0]))
                        {
                            vv += StrPath0[ssx[0]] + XingGeVerSpl;
                            SpaVal = StrPath0[ssx[0]];
                        }
                        else if (StrPath0.Count > 0 && StrPath0.ContainsKey(ssx[1]))
                        {
                            vv += StrPath0[ssx[1]] + XingGeVerSpl;
                            SpaVal = StrPath0[ssx[1]];
                        }
                        else
                        {
                            vv += "--" + XingGeVerSpl;
                        }

                        // The size field repeats the same two-part lookup against StrPath1. "--"
                        // marks a key that matches no size option.
                        if (StrPath1.Count > 0 && StrPath1.ContainsKey(ssx[0]))
                        {
                            vv += StrPath1[ssx[0]] + XingGeVerSpl;
                        }
                        else if (StrPath1.Count > 0 && StrPath1.ContainsKey(ssx[1]))
                        {
                            vv += StrPath1[ssx[1]] + XingGeVerSpl;
                        }
                        else
                        {
                            vv += "--" + XingGeVerSpl;
                        }
                    }
                    else
                    {
                        vv += "--" + XingGeVerSpl + "--" + XingGeVerSpl;
                    }

                    // The image is looked up by the colour text, not by the key. When no colour
                    // matched, SpaVal is empty and the field stays "--".
                    string ImgPath = "--";
                    if (PSImg.ContainsKey(SpaVal))
                    {
                        ImgPath = PSImg[SpaVal];
                    }
                    vv += ImgPath + XingGeVerSpl;

                    //促销价
                    if (Jgs.Count > 0 && Jgs.ContainsKey(Key))
                    {
                        vv += Jgs[Key] + XingGeVerSpl;
                        aa.Add(Convert.ToDouble(Jgs[Key]));
                    }
                    else
                    {
                        if (Jgs_Yj.Count > 0 && Jgs_Yj.ContainsKey(Key))
                        {
                            vv += Jgs_Yj[Key] + XingGeVerSpl;
                            aa.Add(Convert.ToDouble(Jgs_Yj[Key]));
                        }
                        else
                        {
                            vv += "--" + XingGeVerSpl;
                        }
                    }

                    //原价
                    if (Jgs_Yj.Count > 0 && Jgs_Yj.ContainsKey(Key))
                    {
                        vv += Jgs_Yj[Key] + XingGeVerSpl;
                        aa.Add(Convert.ToDouble(Jgs_Yj[Key]));
                    }
                    else
                    {
                        if (Jgs.Count > 0 && Jgs.ContainsKey(Key))
                        {
                            vv += Jgs[Key] + XingGeVerSpl;
                            aa.Add(Convert.ToDouble(Jgs[Key]));
                        }
                        else
                        {
                            vv += "--" + XingGeVerSpl;
                        }
                    }

                    // A key missing from the stock map is written with stock "0" rather than "--".
                    if (SK.Count > 0 && SK.ContainsKey(Key))
                    {
                        vv += SK[Key] + XingGeVerSpl;
                    }
                    else
                    {
                        vv += "0" + XingGeVerSpl;
                    }

                    vv += GoodId + XingGeVerSpl;

                    vv += "1";
                    vv += XingGeSingSpl + "\r\n";
                }
                PS.Add("商品SKU图构造", vv);

                // When no promotion default price was found, 商品价格 falls back to 原价. If both are
                // missing, the key is not added.
                if (!PS.ContainsKey("商品价格"))
                {
                    if (PS.ContainsKey("原价"))
                    {
                        PS.Add("商品价格", PS["原价"]);
                    }
                }
            }
            // 商品原网址 stores the full HTML passed in, not an address.
            PS.Add("商品原网址", GoodPageStr);
            return PS;
        }

        #endregion 基本操作

        #region 类别和品牌

        /// <summary>
        /// 获取全部类别资料
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetAllCategory_Dic()
        {
            // Walks the category tree to at most four levels and returns id → getPath() for each
            // category whose Range parses to a positive number. Duplicate ids keep their first
            // path. Convert.ToInt32 throws on a Range that is not numeric.
            Dictionary<string, string> pd = new Dictionary<string, string>();
            // Get_Category returns null on error. A failed top-level fetch therefore makes the
            // foreach throw, unlike the lower levels, which fall back to empty lists.
            Category_List categoryList = Get_Category();
            foreach (Category c in categoryList)
            {
                if (Convert.ToInt32(c.Range) > 0 && !pd.ContainsKey(c.ID))
                {
                    pd.Add(c.ID, c.getPath());
                }
                if (c.haveChildCate)
                {
                    // Each level is fetched from the server as it is walked, so this makes one
                    // request per non-leaf category down to the fourth level. Get_Category returns
                    // null on error; that level is then left empty and the walk goes on.
                    c.ChildCategory = Get_Category(c.ID) ?? new Category_List();
                    foreach (Category c1 in c.ChildCategory)
                    {
                        // The parent link is assigned before getPath runs on the child. The same
                        // order is kept at every level below.
                        c1.ParentCategory = c;
                        if (Convert.ToInt32(c1.Range) > 0 && !pd.ContainsKey(c1.ID))
                        {
                            pd.Add(c1.ID, c1.getPath());
                        }
                        if (c.haveChildCate)
                        {
                            c1.ChildCategory = Get_Category(c1.ID) ?? new Category_List();
                            foreach (Category c2 in c1.ChildCategory)
                            {
                                c2.ParentCategory = c1;
                                if (Convert.ToInt32(c2.Range) > 0 && !pd.ContainsKey(c2.ID))
                                {
                                    pd.Add(c2.ID, c2.getPath());
                                }
                                if (c2.haveChildCate)
                                {
                                    c2.ChildCategory = Get_Category(c2.ID) ?? new Category_List();
                                    foreach (Category c3 in c2.ChildCategory)
                                    {
                                        // The fourth level is only added to the map. Its own
                                        // children are never requested, even when haveChildCate is
                                        // true.
                                        c3.ParentCategory = c2;
                                        if (Convert.ToInt32(c3.Range) > 0 && !pd.ContainsKey(c3.ID))
                                        {
                                            pd.Add(c3.ID, c3.getPath());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return pd;
        }

        /// <summary>
        /// 获取一级类别
        /// </summary>
        /// <returns></returns>
        public Category_List Get_Category()
        {
            // Each category is the text from `{"spell"` to the next "}". sid gives ID, name gives
            // Tilte and leaf gives Range. Range "2" is the only value treated as having no
            // children.
            Category_List cl = new Category_List();
            try
            {
                string StrUrl = "https://upload.taobao.com/auction/json/reload_cats.htm";
                string ret = OpenUrl(StrUrl, "Get", "", true, null, Encoding.GetEncoding("gbk"));
                string Str = "{\"spell\"";
                string End = "}";
                List<string> Bank1 = BaseTools.str_FindStr(ret, Str, End, 0, false, false, false, "", "", "", "");
                foreach (string STR in Bank1)
                {
                    Str = "sid\":\"";
                    End = "\"";
                    // A category object missing sid, name or leaf makes [0] throw. The whole call
                    // then logs the error and returns null instead of a partial list.
                    string ID = BaseTools.str_FindStr(STR, Str, End, 1, false, false, false, "", "", "", "")[0];

                    Str = "name\":\"";
                    End = "\"";
                    string Title = BaseTools.str_FindStr(STR, Str, End, 1, false, false, false, "", "", "", "")[0];

                    Str = "leaf\":";
                    End = ",";
                    string Range = BaseTools.str_FindStr(STR, Str, End, 1, false, false, false, "", "", "", "")[0];

                    Category c1 = new Category();
                    c1.ID = ID;
                    c1.Tilte = Title;
                    c1.Range = Range;
                    if (Range == "2")
                    {
                        c1.haveChildCate = false;
                    }
                    else
                    {
                        c1.haveChildCate = true;
                    }
                    cl.Add(c1);
                }
                return cl;
            }
            catch (Exception ex)
            {
                AppLog.ErrLog("TaobaoTools.Get_Category()异常:" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 获取指定类别下一级的类别资料
        /// </summary>
        /// <param name="cateID"></param>
        /// <returns></returns>
        public Category_List Get_Category(string cateID)
        {
            Category_List cl = new Category_List();
            try
            {
                string StrUrl = "https://upload.taobao.com/auction/json/reload_cats.htm?sid=" + cateID;
                string ret = OpenUrl(StrUrl, "Get", "", true, null, Encoding.GetEncoding("gbk"));
                // Only responses carrying the pName "类目" marker are parsed. Any other response,
                // such as one listing only brands, yields an empty list rather than null.
                if (ret.IndexOf("pName\":\"类目\"") == -1)
                {
                    return cl;
                }
                string Str = "{\"spell\"";
                string End = "}";
                List<string> lsB = BaseTools.str_FindStr(ret, Str, End, 0, false, false, false, "", "", "", "");
                foreach (string STR in lsB)
                {
                    Str = "sid\":\"";
                    End = "\"";
                    string ID = BaseTools.str_FindStr(STR, Str, End, 1, false, false, false, "", "", "", "")[0];

                    Str = "name\":\"";
                    End = "\"";
                    string Title = BaseTools.str_FindStr(STR, Str, End, 1, false, false, false, "", "", "", "")[0];

                    Str = "leaf\":";
                    End = ",";
                    string Range = BaseTools.str_FindStr(STR, Str, End, 1, false, false, false, "", "", "", "")[0];

                    Category c1 = new Category();
                    c1.ID = ID;
                    c1.Tilte = Title;
                    c1.Range = Range;
                    if (Range == "2")
                    {
                        c1.haveChildCate = false;
                    }
                    else
                    {
                        c1.haveChildCate = true;
                    }
                    cl.Add(c1);
                }
                return cl;
            }
            catch (Exception ex)
            {
                AppLog.ErrLog("TaobaoTools.Get_Category(int cateID)异常:" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 获取类别下的品牌
        /// </summary>
        /// <param name="CategoryId"></param>
        /// <returns></returns>
        public Dictionary<string, string> Get_Brands(string CategoryID)
        {
            // Queries the same endpoint as Get_Category(cateID), but reads the objects only when
            // the pName "品牌" marker is present. Otherwise an empty dictionary is returned. A
            // repeated BrandID makes Add throw, and the call then returns null.
            Dictionary<string, string> ret = new Dictionary<string, string>();
            try
            {
                string StrUrl = "https://upload.taobao.com/auction/json/reload_cats.htm?sid=" + CategoryID;
                string retPage = OpenUrl(StrUrl, "Get", "", true, null, Encoding.GetEncoding("gbk"));
                if (retPage.IndexOf("pName\":\"品牌\"") >= 0)
                {
                    string Str = "{\"spell\"";
                    string End = "}";
                    List<string> lsB = BaseTools.str_FindStr(retPage, Str, End, 0, false, false, false, "", "", "", "");
                    foreach (string STR in lsB)
                    {
                        Str = "sid\":\"";
                        End = "\"";
                        string BrandID = BaseTools.str_FindStr(STR, Str, End, 1, false, false, false, "", "", "", "")[0];

                        Str = "name\":\"";
                        End = "\"";
                        string BrandName = BaseTools.str_FindStr(STR, Str, End, 1, false, false, false, "", "", "", "")[0];
                        ret.Add(BrandID, BrandName);
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                AppLog.ErrLog("Get_Brands(string CategoryID)异常:" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 获取扩展控件
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public List<UIControl> getExControls(string json)
        {
            //解析参数
            Dictionary<string, object> jsonParams = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
            //subProps取请求参数的
            if (jsonParams.ContainsKey("subProps") && jsonParams["subProps"] != null && jsonParams["subProps"].ToString() != "{}")
            {
                string subProp = jsonParams["subProps"].ToString();
                Dictionary<string, object> subPropsParams = JsonConvert.DeserializeObject<Dictionary<string, object>>(subProp);

                //uri的参数
                if (subPropsParams.ContainsKey("uri") && subPropsParams["uri"] != null && subPropsParams["uri"].ToString() != "{}")
                {
                    string url = subPropsParams["uri"].ToString();
                    //处理url相对路径的部分
                    if (url.IndexOf("/") == 0)
                    {
                        // A uri starting with "/" is made absolute on upload.taobao.com.
                        url = "https://upload.taobao.com" + url;
                    }

                    if (subPropsParams.ContainsKey("param") && subPropsParams["param"] != null && subPropsParams["param"].ToString() != "{}")
                    {
                        string ParamJson = subPropsParams["param"].ToString();
                        Dictionary<string, object> p = JsonConvert.DeserializeObject<Dictionary<string, object>>(ParamJson);
                        foreach (string k in p.Keys)
                        {
                            url += "&" + k + "=" + p[k];
                        }
                    }

                    //发送http请求，获取扩展控件
                    string result = OpenUrl(url, "get", "", true, null, Encoding.GetEncoding("utf-8"));
                    Dictionary<string, object> retResult = JsonConvert.DeserializeObject<Dictionary<string, object>>(result);
                    if (retResult.ContainsKey("data") && retResult["data"] != null && retResult["data"].ToString() != "{}")
                    {
                        string dataJson = retResult["data"].ToString();
                        Dictionary<string, object> data = JsonConvert.DeserializeObject<Dictionary<string, object>>(dataJson);
                        if (data.ContainsKey("items") && data["items"] != null && data["items"].ToString() != "{}")
                        {
                            string exControl = data["items"].ToString();
                            return getControls(exControl);
                        }
                        else
                        {
                            return null;
                        }

                    }
                    else
                    {
                        return null;
                    }

                }
                else
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取发布需要的对象结构
        /// </summary>
        /// <param name="CategoryID"></param>
        /// <returns></returns>
        public PageDataCls getPublish(string CategoryID)
        {
            //如果字典中已经存在当前指定的CategoryID，则直接返回
            if (AllPdc.ContainsKey(CategoryID))
            {
                return AllPdc[CategoryID];
            }
            PageDataCls pdCls = new PageDataCls();
            pdCls.CateID = CategoryID;
            //淘宝模板请求地址
            string url = "https://upload.taobao.com/auction/container/publish.htm?catId=" + CategoryID;
            string retPage = OpenUrl(url, "Get", "", true, null, Encoding.GetEncoding("utf-8"));
            //开始截取数据
            string Str = "define(\"page_data\", ";
            string End = ");";
            // The template JSON is the text between `define("page_data", ` and the first following
            // ");".
            List<string> Bank1 = BaseTools.str_FindStr(retPage, Str, End, 1, false, false, false, "", "", "", "");
            if (Bank1 != null && Bank1.Count > 0)
            {
                //解析json字符串
                string json = Bank1[0];
                Dictionary<string, object> jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                // uiConfig supplies catPath, title and the group list. Each group's label becomes
                // UIGroup.Title, and its items are parsed by getControls.
                Dictionary<string, object> uiConfig = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonObj["uiConfig"].ToString());
                pdCls.CatPath = uiConfig["catPath"].ToString();
                pdCls.Title = uiConfig["title"].ToString();
                List<object> items = JsonConvert.DeserializeObject<List<object>>(uiConfig["items"].ToString());
                foreach (object item in items)
                {
                    UIGroup ms = new UIGroup();
                    Dictionary<string, object> p = JsonConvert.DeserializeObject<Dictionary<string, object>>(item.ToString());
                    ms.Title = p["label"].ToString();
                    ms.Controls = getControls(p["items"].ToString());
                    pdCls.Groups.Add(ms);
                }
                //保存模板到字典
                AllPdc.Add(CategoryID, pdCls);
            }
            else
            {
                // On failure a message box is shown and an uncached object with only CateID set is
                // returned. The next call for the same category retries the request.
                MessageBox.Show("获取淘宝属性页面模板失败，请检查网络。");
            }
            return pdCls;
        }

        /// <summary>
        /// 获取描述容器数组
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private List<UIControl> getControls(string json)
        {
            // Turns a JSON array of controls into UIControl objects. Known keys are copied when
            // present. The method calls itself for "items" and for async option children, so a
            // template is parsed depth-first.
            List<UIControl> ret = new List<UIControl>();
            List<object> jsonControls = JsonConvert.DeserializeObject<List<object>>(json);
            foreach (object jsonControl in jsonControls)
            {
                Dictionary<string, object> p = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonControl.ToString());
                UIControl control = new UIControl();
                if (p.ContainsKey("id"))
                {
                    control.ID = p["id"].ToString();
                }
                if (p.ContainsKey("comid"))
                {
                    control.ComID = p["comid"].ToString();
                }
                if (p.ContainsKey("label"))
                {
                    control.Title = p["label"].ToString();
                }
                if (p.ContainsKey("type"))
                {
                    control.Type = p["type"].ToString();
                }
                if (p.ContainsKey("required"))
                {
                    control.Required = p["required"].ToString();
                }
                if (p.ContainsKey("disable"))
                {
                    control.Disable = Convert.ToBoolean(p["disable"]);
                }
                if (p.ContainsKey("maxLength"))
                {
                    control.MaxLength = Convert.ToInt32(p["maxLength"]);
                }
                if (p.ContainsKey("unit"))
                {
                    control.Unit = p["unit"].ToString();
                }
                if (p.ContainsKey("dataType"))
                {
                    control.dataType = p["dataType"].ToString();
                }
                if (p.ContainsKey("maximum"))
                {
                    control.Maximum = p["maximum"].ToString();
                }
                if (p.ContainsKey("minimum"))
                {
                    control.Minimum = p["minimum"].ToString();
                }
                //如果有taoSir，则解析
                if (p.ContainsKey("taoSir"))
                {
                    // Under taoSir, precision is copied, and every entry in units overwrites Unit.
                    // The last unit text wins, replacing any "unit" value read above.
                    Dictionary<string, object> Tp = JsonConvert.DeserializeObject<Dictionary<string, object>>(p["taoSir"].ToString());
                    if (Tp.ContainsKey("precision"))
                    {
                        control.precision = Convert.ToInt32(Tp["precision"]);
                    }
                    if (Tp.ContainsKey("units"))
                    {
                        List<object> us = JsonConvert.DeserializeObject<List<object>>(Tp["units"].ToString());
                        foreach (object u in us)
                        {
                            Dictionary<string, object> up = JsonConvert.DeserializeObject<Dictionary<string, object>>(u.ToString());
                            if (up.ContainsKey("text"))
                            {
                                control.Unit = up["text"].ToString();
                            }
                        }
                    }
                }
                if (p.ContainsKey("options"))
                {
                    List<object> options = JsonConvert.DeserializeObject<List<object>>(p["options"].ToString());
                    foreach (object option in options)
                    {
                        Dictionary<string, object> op = JsonConvert.DeserializeObject<Dictionary<string, object>>(option.ToString());
                        Option childOption = new Option();
                        // Unlike most control keys, each option must have text and value. A
                        // missing one throws KeyNotFoundException out of the whole parse.
                        childOption.Text = op["text"].ToString();
                        childOption.Value = op["value"].ToString();
                        // An async option triggers the same subProps/uri/param request as
                        // getExControls, but synchronously during parsing. A template with many
                        // such options therefore issues one GET per option.
                        if (op.ContainsKey("async") && op["async"] != null && op["async"].ToString() != "{}")
                        {
                            string str = op["async"].ToString();
                            //解析参数
                            Dictionary<string, object> jsonParams = JsonConvert.DeserializeObject<Dictionary<string, object>>(str);

                            //subProps取请求参数的
                            if (jsonParams.ContainsKey("subProps") && jsonParams["subProps"] != null && jsonParams["subProps"].ToString() != "{}")
                            {
                                string subProp = jsonParams["subProps"].ToString();
                                Dictionary<string, object> subPropsParams = JsonConvert.DeserializeObject<Dictionary<string, object>>(subProp);

                                //uri的参数
                                if (subPropsParams.ContainsKey("uri") && subPropsParams["uri"] != null && subPropsParams["uri"].ToString() != "{}")
                                {
                                    string url = subPropsParams["uri"].ToString();
                                    //处理url相对路径的部分
                                    if (url.IndexOf("/") == 0)
                                    {
                                        url = "https://upload.taobao.com" + url;
                                    }

                                    if (subPropsParams.ContainsKey("param") && subPropsParams["param"] != null && subPropsParams["param"].ToString() != "{}")
                                    {
                                        string ParamJson = subPropsParams["param"].ToString();
                                        Dictionary<string, object> p2 = JsonConvert.DeserializeObject<Dictionary<string, object>>(ParamJson);
                                        foreach (string k in p2.Keys)
                                        {
                                            url += "&" + k + "=" + p2[k];
                                        }
                                    }

                                    //发送http请求，获取扩展控件
                                    string retJson = OpenUrl(url, "get", "", true, null, Encoding.GetEncoding("utf-8"));
                                    Dictionary<string, object> retResult = JsonConvert.DeserializeObject<Dictionary<string, object>>(retJson);
                                    if (retResult.ContainsKey("data") && retResult["data"] != null && retResult["data"].ToString() != "{}")
                                    {
                                        string dataJson = retResult["data"].ToString();
                                        Dictionary<string, object> data = JsonConvert.DeserializeObject<Dictionary<string, object>>(dataJson);
                                        if (data.ContainsKey("items") && data["items"] != null && data["items"].ToString() != "{}")
                                        {
                                            string exControl = data["items"].ToString();
                                            childOption.Items = getControls(exControl);
                                        }

                                    }
                                }
                            }



                        }
                        control.Options.Add(childOption);
                    }
                }
                // Nested items are parsed recursively. The recursion depth is bounded only by how
                // deeply the server's JSON nests.
                if (p.ContainsKey("items"))
                {
                    control.Items = getControls(p["items"].ToString());
                }
                if (p.ContainsKey("headers"))
                {
                    List<object> headers = JsonConvert.DeserializeObject<List<object>>(p["headers"].ToString());
                    foreach (object hd in headers)
                    {
                        Dictionary<string, object> hp = JsonConvert.DeserializeObject<Dictionary<string, object>>(hd.ToString());
                        SkuSetting skuSetting = new SkuSetting();
                        // Header and input entries require id, text and required, and inputs also
                        // require batchSetting. JSON booleans come back as .NET bool, whose
                        // ToString gives True/False, which Convert.ToBoolean accepts.
                        skuSetting.Id = hp["id"].ToString();
                        skuSetting.Text = hp["text"].ToString();
                        skuSetting.Required = Convert.ToBoolean(hp["required"].ToString());
                        control.Sku_Headers.Add(skuSetting);
                    }
                }
                if (p.ContainsKey("inputs"))
                {
                    List<object> options = JsonConvert.DeserializeObject<List<object>>(p["inputs"].ToString());
                    foreach (object option in options)
                    {
                        Dictionary<string, object> op = JsonConvert.DeserializeObject<Dictionary<string, object>>(option.ToString());
                        SkuSetting skuSetting = new SkuSetting();
                        skuSetting.Id = op["id"].ToString();
                        skuSetting.Text = op["text"].ToString();
                        if (op.ContainsKey("dataType"))
                        {
                            skuSetting.dataType = op["dataType"].ToString();
                        }
                        skuSetting.BatchSetting = Convert.ToBoolean(op["batchSetting"].ToString());
                        skuSetting.Required = Convert.ToBoolean(op["required"].ToString());
                        control.Sku_Inputs.Add(skuSetting);
                    }
                }
                if (p.ContainsKey("info"))
                {
                    List<object> options = JsonConvert.DeserializeObject<List<object>>(p["info"].ToString());
                    foreach (object option in options)
                    {
                        Dictionary<string, object> op = JsonConvert.DeserializeObject<Dictionary<string, object>>(option.ToString());
                        Info info = new Info();
                        if (op.ContainsKey("text"))
                        {
                            info.Text = op["text"].ToString();
                        }
                        if (op.ContainsKey("type"))
                        {
                            info.Type = op["type"].ToString();
                        }
                        if (op.ContainsKey("pos"))
                        {
                            info.Pos = op["pos"].ToString();
                        }
                        if (op.ContainsKey("width"))
                        {
                            info.Width = op["width"].ToString();
                        }

                        control.Info.Add(info);
                    }
                }
                // Colour groups hold their colour definitions in a nested list. Each field is
                // copied only when present, so missing keys leave defaults in place.
                if (p.ContainsKey("groups"))
                {
                    List<object> options = JsonConvert.DeserializeObject<List<object>>(p["groups"].ToString());
                    foreach (object option in options)
                    {
                        Dictionary<string, object> op = JsonConvert.DeserializeObject<Dictionary<string, object>>(option.ToString());
                        ColorGroup colorGroup = new ColorGroup();
                        if (op.ContainsKey("groupid"))
                        {
                            colorGroup.GroupId = op["groupid"].ToString();
                        }
                        if (op.ContainsKey("text"))
                        {
                            colorGroup.Text = op["text"].ToString();
                        }
                        if (op.ContainsKey("rgb"))
                        {
                            colorGroup.RGB = op["rgb"].ToString();
                        }
                        if (op.ContainsKey("colors"))
                        {
                            List<object> colors = JsonConvert.DeserializeObject<List<object>>(op["colors"].ToString());
                            foreach (object cl in colors)
                            {
                                ColorDef colorDef = new ColorDef();
                                Dictionary<string, object> cp = JsonConvert.DeserializeObject<Dictionary<string, object>>(cl.ToString());
                                if (cp.ContainsKey("text"))
                                {
                                    colorDef.Text = cp["text"].ToString();
                                }
                                if (cp.ContainsKey("rgb"))
                                {
                                    colorDef.RGB = cp["rgb"].ToString();
                                }
                                if (cp.ContainsKey("value"))
                                {
                                    colorDef.Value = cp["value"].ToString();
                                }
                                colorGroup.Colors.Add(colorDef);
                            }
                        }
                        control.ColorGroups.Add(colorGroup);
                    }
                }
                ret.Add(control);
            }
            return ret;
        }

        #endregion 类别和品牌

        #region 发布商品
        /// <summary>
        /// 上传图片
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public string UpLoadPicture(string filePath)
        {
            //处理上传的文件名
            string fileName = filePath.Substring(filePath.LastIndexOf("\\") + 1);
            //淘宝上传图片的请求地址
            string url = "https://stream.taobao.com/api/upload.api?appkey=tu&folderId=0&watermark=false&_input_charset=utf-8";

            //表单边界
            string boundary = "---------------" + DateTime.Now.Ticks.ToString("x");
            // The boundary is the current tick count in hex. The same value is written in the body
            // and in the Content-Type header.
            byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("--" + boundary + "\r\n");

            // The body is built in this order: opening boundary line, file part header, file
            // bytes, then the len and wid fields, each starting with "\r\n--boundary", and finally
            // the closing "--boundary--".
            System.IO.FileStream file = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            byte[] fileEnd = System.Text.Encoding.ASCII.GetBytes("--" + boundary + "--\r\n");

            //表单头部分(file对应：File左边的name值)
            string fileStr = string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n", "file", fileName);
            byte[] fileBytes = System.Text.Encoding.UTF8.GetBytes(fileStr);
            //组装整个数据流.
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            memoryStream.Write(boundarybytes, 0, boundarybytes.Length);
            memoryStream.Write(fileBytes, 0, fileBytes.Length);
            byte[] buffer = new byte[1024];
            int bytesRead = 0;
            // The file is copied in 1 KB chunks until Read returns 0.
            while ((bytesRead = file.Read(buffer, 0, buffer.Length)) != 0)
            {
                memoryStream.Write(buffer, 0, bytesRead);
            }
            file.Close();

            //表单字符串部分(键值对)，有多个写多个(注意stringKeyHeader里第一行前面没有\r\n)
            //len和height根据Fiddler截取提交的值
            string stringKeyHeader = "\r\n--" + boundary +
                                        "\r\nContent-Disposition: form-data; name=\"{0}\"" +
                                        "\r\n\r\n{1}\r\n";
            Dictionary<string, string> stringDict = new Dictionary<string, string>();
            // len and wid are sent as the fixed values 500 and 300 on every upload.
            stringDict.Add("len", "500");
            stringDict.Add("wid", "300");
            //格式化和编码键值对
            foreach (byte[] formitembytes in stringDict.Keys.Select(key => string.Format(stringKeyHeader, key, stringDict[key])).Select(formitem => System.Text.Encoding.UTF8.GetBytes(formitem)))
            {
                memoryStream.Write(formitembytes, 0, formitembytes.Length);
            }
            //清尾.(结束)
            memoryStream.Write(fileEnd, 0, fileEnd.Length);
            //传递
            memoryStream.Position = 0;
            byte[] tempBuffer = new byte[memoryStream.Length];
            memoryStream.Read(tempBuffer, 0, tempBuffer.Length);
            memoryStream.Close();

            //生成httpWebRequest请求
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            //表单就用POST请求
            httpWebRequest.Method = "POST";
            // The timeout of 100000 ms is 100 seconds for writing the body and reading the reply.
            httpWebRequest.Timeout = 100000;
            httpWebRequest.ContentType = "multipart/form-data; boundary=" + boundary;
            httpWebRequest.ContentLength = tempBuffer.Length;
            // The upload relies on the session cookies from Login held in container.
            httpWebRequest.CookieContainer = container;
            //post
            Stream stream = httpWebRequest.GetRequestStream();
            //提交数据给服务器
            stream.Write(tempBuffer, 0, tempBuffer.Length);
            stream.Close();

            string returnString = "";
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            using (StreamReader httpStreamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding("utf-8")))
            {
                returnString = httpStreamReader.ReadToEnd();
            }
            httpWebResponse.Close();
            httpWebRequest.Abort();
            // The raw JSON reply from the upload service is returned unparsed.
            return returnString;
        }

        /// <summary>
        /// 上传远程图片到淘宝空间
        /// </summary>
        /// <param name="Img_url"></param>
        /// <param name="Img_Name"></param>
        /// <returns></returns>
        public string UpLoadPicture_Uri(string Img_url, string Img_Name)
        {
            //淘宝上传图片的请求地址
            string url = "https://stream.taobao.com/api/upload.api?appkey=tu&folderId=0&watermark=false&_input_charset=utf-8";

            //表单边界
            string boundary = "---------------" + DateTime.Now.Ticks.ToString("x");
            // Same multipart layout as UpLoadPicture, but the file bytes come from downloading
            // Img_url, and Img_Name is used as the form file name.
            byte[] boundarybytes = Encoding.ASCII.GetBytes("--" + boundary + "\r\n");
            string fileName = Img_Name;
            WebResponse webResponse = null;
            try
            {
                HttpWebRequest hwr = (HttpWebRequest)WebRequest.Create(Img_url);
                hwr.UserAgent = "Mozilla/6.0 (MSIE 6.0; Windows NT 5.1; Natas.Robot)";
                // The remote image must answer within 3000 ms. Any failure while fetching returns
                // a fixed JSON reply with success false and an empty url, so callers can parse it
                // like a real upload result.
                hwr.Timeout = 3000;
                webResponse = hwr.GetResponse();
            }
            catch
            {
                return "{\"object\":{\"fileId\":\"\",\"folderId\":\"0\",\"url\":\"\",\"fileName\":\"\",\"size\":\"76312\",\"pix\":\"0x0\"},\"total\":0,\"hasNext\":true,\"success\":false,\"status\":0,\"message\":\"\"}";
            }
            Stream file = webResponse.GetResponseStream();
            byte[] fileEnd = Encoding.ASCII.GetBytes("--" + boundary + "--\r\n");
            //表单头部分(file对应：File左边的name值)
            string fileStr = string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n", "file", fileName);
            byte[] fileBytes = Encoding.UTF8.GetBytes(fileStr);
            //组装整个数据流.
            MemoryStream memoryStream = new MemoryStream();
            memoryStream.Write(boundarybytes, 0, boundarybytes.Length);
            memoryStream.Write(fileBytes, 0, fileBytes.Length);
            byte[] buffer = new byte[1024];
            int bytesRead = 0;
            // The download stream is copied in 1 KB chunks, so its size need not be known in
            // advance.
            while ((bytesRead = file.Read(buffer, 0, buffer.Length)) != 0)
            {
                memoryStream.Write(buffer, 0, bytesRead);
            }
            file.Close();

            //表单字符串部分(键值对)，有多个写多个(注意stringKeyHeader里第一行前面没有\r\n)
            //len和height根据Fiddler截取提交的值
            string stringKeyHeader = "\r\n--" + boundary +
                                        "\r\nContent-Disposition: form-data; name=\"{0}\"" +
                                        "\r\n\r\n{1}\r\n";
            Dictionary<string, string> stringDict = new Dictionary<string, string>();
            // These are the same fixed len and wid fields as in the local upload.
            stringDict.Add("len", "500");
            stringDict.Add("wid", "300");
            //格式化和编码键值对
            foreach (byte[] formitembytes in stringDict.Keys.Select(key => string.Format(stringKeyHeader, key, stringDict[key])).Select(formitem => Encoding.UTF8.GetBytes(formitem)))
            {
                memoryStream.Write(formitembytes, 0, formitembytes.Length);
            }
            //清尾.(结束)
            memoryStream.Write(fileEnd, 0, fileEnd.Length);
            //传递
            memoryStream.Position = 0;
            byte[] tempBuffer = new byte[memoryStream.Length];
            memoryStream.Read(tempBuffer, 0, tempBuffer.Length);
            memoryStream.Close();

            //生成httpWebRequest请求
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            //表单就用POST请求
            httpWebRequest.Method = "POST";
            httpWebRequest.Timeout = 100000;
            httpWebRequest.ContentType = "multipart/form-data; boundary=" + boundary;
            httpWebRequest.ContentLength = tempBuffer.Length;
            // Authentication again comes only from the cookies in container.
            httpWebRequest.CookieContainer = container;
            //post
            Stream stream = httpWebRequest.GetRequestStream();
            //提交数据给服务器
            stream.Write(tempBuffer, 0, tempBuffer.Length);
            stream.Close();

            string returnString = "";
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            using (StreamReader httpStreamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding("utf-8")))
            {
                returnString = httpStreamReader.ReadToEnd();
            }
            httpWebResponse.Close();
            httpWebRequest.Abort();
            return returnString;
        }



        /// <summary>
        /// 发布商品
        /// </summary>
        /// <param name="GoodData"></param>
        /// <returns>返回发布结果</returns>
        public string SubmitGood(string GoodData)
        {
            //处理发布的json字符串
            string json = System.Web.HttpUtility.UrlEncode(GoodData, Encoding.UTF8);
            //发布的请求地址
            string url = "https://upload.taobao.com/auction/container/item_upload.htm?_input_charset=utf-8&_output_charset=utf-8&submitType=ajax&isBbcItem=false";
            //获取token
            HttpWebRequest hwr = (HttpWebRequest)WebRequest.Create(url);
            // The token is read from the cookies stored for upload.taobao.com. Without it, .Value
            // throws, and this method has no catch.
            CookieCollection cl = container.GetCookies(hwr.RequestUri);
            string _tb_token = cl["_tb_token_"].Value;
            string param = string.Format("dataBody={0}&token={1}", json, _tb_token);
            // The body has the form "dataBody=<encoded json>&token=<cookie value>". The server's
            // reply text is returned as is.
            return OpenUrl(url, "Post", param, true, null, Encoding.GetEncoding("utf-8"));
        }

        /// <summary>
        /// 获取获取新的商品ID
        /// https://upload.taobao.com/auction/sell.jhtml
        /// </summary>
        /// <returns></returns>
        public string getNewGoodId()
        {
            string url = "https://upload.taobao.com/auction/sell.jhtml";
            //发送请求，获取新建的对象
            string ret = OpenUrl(url, "get", "", true, null, Encoding.GetEncoding("utf-8"));
            string tmp = "itemNumId=";
            string end = "&";
            // The new id is the first value between "itemNumId=" and "&" in the sell page. An
            // empty string means none was found.
            List<string> retlist = BaseTools.str_FindStr(ret, tmp, end, 1, true, true, true, "", "", "", "");
            if (retlist != null && retlist.Count > 0)
            {
                return retlist[0];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 删除淘宝空间的图片
        /// </summary>
        public string DelAllPic()
        {
            string url = "https://tadget.taobao.com";
            HttpWebRequest hwr = (HttpWebRequest)WebRequest.Create(url);
            CookieCollection cl = container.GetCookies(hwr.RequestUri);
            // The token is taken from the cookies for the picture host and reused for every query
            // and delete in the loop.
            string _tb_token = cl["_tb_token_"].Value;

            //批量删除
            while (true)
            {
                // Each pass always requests page 1 of the picture list and deletes every id found
                // there. Deleted pictures drop off the list, so the next pass sees the following
                // batch. The loop ends when a query returns no pictureId entries, or when the
                // server refuses a delete (an expired token, say): its answer is then returned.
                System.Text.StringBuilder id = new System.Text.StringBuilder();
                id.AppendFormat("https://tadget.taobao.com/redaction/redaction/json.json?&_tb_token_={0}&order_by=0&ignore_cat=1&client_type=&status=0&cat_id=0&page=1&cmd=json_batch_query&_input_charset=utf-8", _tb_token);

                string Content = OpenUrl(id.ToString(), "get", "", true, null, Encoding.GetEncoding("utf-8"));
                string tmp = "pictureId\":\"";
                string end = "\"";
                List<string> retlist = BaseTools.str_FindStr(Content, tmp, end, 0, true, true, true, "", "", "", "");
                if (retlist == null || retlist.Count == 0)
                {
                    break;
                }
                id = new System.Text.StringBuilder();
                foreach (string fileId in retlist)
                {
                    if (id.ToString() == "")
                    {
                        id.Append(fileId);
                    }
                    else
                    {
                        // Ids are joined with "%2C", the URL-encoded comma. For example, ids 11
                        // and 12 become "11%2C12" in file_ids.
                        id.Append("%2C" + fileId);
                    }
                }
                url = "https://tadget.taobao.com/redaction/redaction/delete-ttt.json?&_tb_token_=" + _tb_token + "&cmd=json_batch_delete&force=true&file_ids=" + id.ToString();
                Content = OpenUrl(url, "get", "", true, null, Encoding.GetEncoding("utf-8"));
                // A delete reply without "\"success\":true" ends the method and hands that reply
                // to the caller.
                if (Content.IndexOf("\"success\":true") == -1)
                {
                    return Content;
                }
            }
            // An empty string means the loop ended because a query found no more pictureId
            // entries.
            return "";
        }
        #endregion 发布商品
    }
}
