/*
 * Scrapes a Tmall item page into a dictionary of named text fields. Get_ItemInfo reads the title,
 * category, images, colour and size lists and the attributes from the page HTML. It then fetches
 * the description page for detail images and a data service for per-SKU prices and stock. Lookup
 * tables filled in the first phase (Data_type, Data_size, Data_ColorSKU) are joined with the price
 * and stock tables of the second phase to build one text row per SKU. Every value is cut out of
 * the text with BaseTools.str_FindStr and fixed marker strings, so what is found depends on the
 * exact page layout.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PTTools.Model;
namespace PTTools
{
    /// <summary>
    /// 天猫采集工具类
    /// </summary>
    public class TianMaoTools : PTTools.BaseToolsCls, I_PtTools
    {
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

        public Dictionary<string, string> Get_ItemInfoByGoodID(string GoodID)
        {
            throw new NotSupportedException();
        }

        public string Login(string uName, string passwd)
        {
            throw new NotSupportedException();
        }

        #region 根据商品链接取得商品详细信息
        /// <summary>
        /// 根据商品链接取得商品详细信息
        /// </summary>
        /// <param name="GoodPageStr">商品信息页面</param>
        /// <param name="Sku0">库存：0：从库存取，1：库存=250</param>
        /// <param name="IsGoodId_Code">是否使用商品id作商品编号</param>
        /// <param name="IsColor_SkuPic">是否启用颜色SKU图</param>
        /// <returns>商品信息</returns>
        public Dictionary<string, string> Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic)
        {
            // Filled from itemId in g_config and then reused for the item-number fallback, the
            // data-service request and every SKU row.
            string GoodID = "";

            string second_connStr = "*M*-*FG2*";       //一级连接 常用在属性与属性之间，例如：颜色：黑色*M*-*FG2*材质：皮质
            string fst_connStr = "*M*-*FG3*";           //二级连接 常用在尺码、颜色 属性总的每一个参数之间，例如：黑色*M*-*FG3*36*M*-*FG3*XL*M*-*FG3*1000*M*-*FG3*1200*M*-*FG3*20
            //保存促销价格
            Dictionary<string, string> Data_promo = new Dictionary<string, string>();

            //保存商品类型
            Dictionary<string, string> Data_type = new Dictionary<string, string>();

            Dictionary<string, string> Data_size = new Dictionary<string, string>();

            Dictionary<string, string> Data_oprice = new Dictionary<string, string>();

            Dictionary<string, string> Data_stock = new Dictionary<string, string>();

            Dictionary<string, string> Data_ColorSKU = new Dictionary<string, string>();

            // rt is the result: its keys are the Chinese field names, and every value is text,
            // with lists joined by the separators above.
            Dictionary<string, string> rt = new Dictionary<string, string>();
            // Scratch lists reused by successive searches.
            List<string> found = null;
            List<string> block = null;
            List<string> t1 = null;
            List<string> r1 = null;
            // When the delisted marker is found, rt holds only 商品存在=0 and no other field is read.
            if (GoodPageStr.IndexOf("此宝贝已下架") > 0)
            {
                rt.Add("商品存在", "0");
                return rt;
            }

            string fv = "name=\"title\" value=\"";
            string ff2 = "\" />";
            // The title comes from the hidden input named title, and only the first match is used;
            // without it only 商品存在=0 is returned.
            found = BaseTools.str_FindStr(GoodPageStr, fv, ff2, 1, false, false, false, "", "", "", "");
            if (found.Count > 0)
            {
                string gt = found[0];
                rt.Add("商品存在", "1");
                rt.Add("商品标题", gt);
            }
            else
            {
                rt.Add("商品存在", "0");
                return rt;
            }

            //找类目ID
            fv = "categoryId=";
            ff2 = "\"";
            // TaobaoCateID is simply absent when categoryId= does not occur.
            found = BaseTools.str_FindStr(GoodPageStr, fv, ff2, 1, false, false, false, "", "", "", "");
            if (found.Count > 0)
            {
                rt.Add("TaobaoCateID", found[0]);
            }

            fv = "<ul id=\"J_UlThumb\" class=\"tb-thumb tm-clear\">";
            ff2 = "</ul>";
            found = BaseTools.str_FindStr(GoodPageStr, fv, ff2, 1, false, false, false, "", "", "", "");
            //获取主图
            fv = "<img src=\"";
            ff2 = ".jpg";
            // A page without the thumbnail list gets an empty 商品主图.
            found = BaseTools.str_FindStr(found.Count > 0 ? found[0] : "", fv, ff2, 0, false, false, false, "http:", ".jpg", "", "");
            string mainpic = "";
            // Each image URL goes through HandleXiaoTu and the results are joined with
            // second_connStr, so images x and y give HandleXiaoTu(x)*M*-*FG2*HandleXiaoTu(y).
            foreach (string a1 in found)
            {
                if (mainpic != "")
                {
                    mainpic += second_connStr + AnalysisTools.Common.Helper.HandleXiaoTu(a1);
                }
                else
                {
                    mainpic = AnalysisTools.Common.Helper.HandleXiaoTu(a1);
                }
            }
            rt.Add("商品主图", mainpic);

            //自定义规格部分1
            //拿到HTML颜色部分
            fv = "<ul data-property=\"";
            ff2 = "\" class=\"tm-clear J_TSaleProp tb-img";
            // Collects the data-property values of lists whose class includes tb-img, which are
            // the image lists. Values longer than 10 characters are skipped. A null or empty
            // result skips this phase, leaving Data_type and Data_ColorSKU empty.
            found = BaseTools.str_FindStr(GoodPageStr, fv, ff2, 0, true, false, false, "", "", "", "");
            if (found != null && found.Count > 0)
            {
                foreach (string Type in found)
                {
                    if (Type.Length > 10)
                    {
                        continue;
                    }
                    fv = "<ul data-property=\"" + Type + "\" class=\"tm-clear J_TSaleProp tb-img";
                    ff2 = "</ul>";
                    // The list is found again by its full opening tag, so only the block for this
                    // property is cut out.
                    block = BaseTools.str_FindStr(GoodPageStr, fv, ff2, 1, false, false, false, "", "", "", "");
                    if (block != null && block.Count > 0)
                    {
                        fv = "<li ";
                        ff2 = "</li>";
                        t1 = BaseTools.str_FindStr(block[0], fv, ff2, 0, false, false, false, "", "", "", "");

                        string Type_s = "";

                        foreach (string b in t1)
                        {
                            fv = "<span";
                            ff2 = "</span>";
                            // The display name is the span text after its first >; [0] is read
                            // without a check, so each li must contain a span.
                            string colorName = BaseTools.str_FindStr(b, fv, ff2, 0, false, false, false, "", "", "", "")[0];
                            colorName = colorName.Substring(colorName.IndexOf(">") + 1);

                            fv = "background:url(";
                            ff2 = "_40x40q90.jpg)";
                            // A swatch URL, when present, is appended to the name with fst_connStr
                            // and remembered for that name in Data_ColorSKU; the first URL for a
                            // name wins.
                            r1 = BaseTools.str_FindStr(b, fv, ff2, 0, false, false, false, "http:", "", "", "");
                            if (Type_s != "")
                            {
                                Type_s = Type_s + second_connStr + colorName;

                                if (r1 != null && r1.Count > 0)
                                {
                                    Type_s = Type_s + fst_connStr + r1[0];
                                    if (!Data_ColorSKU.ContainsKey(colorName))
                                    {
                                        Data_ColorSKU.Add(colorName, r1[0]);
                                    }
                                }
                            }
                            else
                            {
                                Type_s = colorName;
                                if (r1 != null && r1.Count > 0)
                                {
                                    Type_s = Type_s + fst_connStr + r1[0];
                                    if (!Data_ColorSKU.ContainsKey(colorName))
                                    {
                                        Data_ColorSKU.Add(colorName, r1[0]);
                                    }
                                }
                            }

                            fv = "data-value=\"";
                            ff2 = "\"";
                            string data_value = BaseTools.str_FindStr(b, fv, ff2, 0, false, false, false, "", "", "", "")[0];
                            // Maps the option's data-value to its name so that SKU keys from the
                            // data service can be turned back into names. Dictionary.Add throws if
                            // two options share a data-value.
                            Data_type.Add(data_value, colorName);
                        }
                        // Example: 黑色*M*-*FG3*url1*M*-*FG2*白色, i.e. each name, optionally followed
                        // by its swatch URL. Only the first image list is stored under 颜色, but
                        // every list still fills Data_type.
                        if (!rt.ContainsKey("颜色"))
                        {
                            rt.Add("颜色", Type_s);
                        }
                    }
                }
            }


            //自定义规格部分
            //拿到HTML尺码部分
            fv = "<ul data-property=\"";
            ff2 = "\" class=\"tm-clear J_TSaleProp   ";
            // Second pass over the other sale-property lists, which are matched by J_TSaleProp
            // followed by spaces instead of tb-img. It fills Data_size the same way, without
            // images.
            found = BaseTools.str_FindStr(GoodPageStr, fv, ff2, 0, true, false, false, "", "", "", "");
            if (found != null && found.Count > 0)
            {
                foreach (string Type in found)
                {
                    if (Type.Length > 10)
                    {
                        continue;
                    }
                    fv = "<ul data-property=\"" + Type + "\" class=\"tm-clear J_TSaleProp";
                    ff2 = "</ul>";
                    // This prefix omits tb-img, so it matches the first ul that opens with this
                    // data-property and J_TSaleProp.
                    block = BaseTools.str_FindStr(GoodPageStr, fv, ff2, 1, false, false, false, "", "", "", "");
                    fv = "<li ";
                    ff2 = "</li>";
                    // block[0] is read without a count check, so each listed property must have a
                    // matching ul.
                    t1 = BaseTools.str_FindStr(block[0], fv, ff2, 0, false, false, false, "", "", "", "");
                    string Type_s = "";
                    foreach (string b in t1)
                    {
                        //<span>
                        fv = "<span>";
                        ff2 = "</span>";
                        // Here the name is the text between a bare <span> and </span>, and no
                        // attribute stripping is done.
                        string Size_name = BaseTools.str_FindStr(b, fv, ff2, 0, false, false, false, "", "", "", "")[0];
                        if (Type_s != "")
                        {
                            Type_s = Type_s + second_connStr + Size_name;
                        }
                        else
                        {
                            Type_s = Size_name;
                        }

                        fv = "data-value=\"";
                        ff2 = "\"";
                        string data_value = BaseTools.str_FindStr(b, fv, ff2, 0, false, false, false, "", "", "", "")[0];
                        // Data_size.Add throws if a data-value repeats.
                        Data_size.Add(data_value, Size_name);
                    }
                    // Only the first such list becomes 尺码; later lists still add their options to
                    // Data_size.
                    if (!rt.ContainsKey("尺码"))
                    {
                        rt.Add("尺码", Type_s);
                    }
                }
                //该宝贝可以在多个地方购买，标示商品的属性有两种或两种以上，确定标识为多规格，现在适合颜色跟尺寸两种
                if (found.Count > 0 && rt.ContainsKey("颜色"))
                {
                    // Set when a colour list and at least one size-style list were found.
                    rt.Add("多规格", "1");
                }
            }

            //<p>品牌: 纯色</p>
            fv = "<ul id=\"J_AttrUL\">";
            ff2 = "</ul>";
            found = BaseTools.str_FindStr(GoodPageStr, fv, ff2, 1, false, false, false, "", "", "", "");
            if (found != null && found.Count > 0)
            {
                fv = ">";
                ff2 = "</li>";
                // Each piece between > and </li> in the attribute list is one attribute; the
                // pieces are joined with second_connStr.
                found = BaseTools.str_FindStr(found[0], fv, ff2, 0, false, false, false, "", "", "&nbsp;", "");
                string AttrStr = "";
                foreach (string s in found)
                {
                    if (AttrStr != "")
                    {
                        AttrStr = AttrStr + second_connStr + s;
                    }
                    else
                    {
                        AttrStr = s;
                    }
                }
                AttrStr = BaseTools.UnicodeReplace(AttrStr);
                rt.Add("商品属性", AttrStr);
            }
            else
            {
                // 商品属性 is always added, even when empty, because the item-number step below reads
                // it unconditionally.
                rt.Add("商品属性", "");
            }

            //货号
            fv = "g_config={";
            ff2 = "}";
            // Spaces are removed from the g_config block so that itemId:" matches whatever the
            // spacing; the quoted value that follows is the item ID.
            string g_config = BaseTools.str_FindStr(GoodPageStr, fv, ff2, 1, true, false, false, "", "", "", "")[0];
            g_config = g_config.Replace(" ", "");
            fv = "itemId:\"";
            ff2 = "\",";
            // block keeps the itemId match; it is read further down, after the attribute step.
            block = BaseTools.str_FindStr(g_config, fv, ff2, 1, false, false, false, "", "", "", "");
            //如果属性值有提供，货号用之
            if (rt["商品属性"].Contains("货号"))
            {
                Dictionary<string, string> temp = new Dictionary<string, string>();
                // Each attribute is split at the ASCII colon, or at the full-width one if it has
                // none, and the first occurrence of a key is kept. For example, 品牌: X*M*-*FG2*货号:
                // A1 gives 货号 → " A1" with its leading space, and only the text up to any second
                // colon is kept.
                string[] AttrList = rt["商品属性"].Split(new string[] { second_connStr }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < AttrList.Length; i++)
                {
                    if (AttrList[i].Contains(":"))
                    {
                        if (!temp.ContainsKey(AttrList[i].Split(':')[0]))
                            temp.Add(AttrList[i].Split(':')[0], AttrList[i].Split(':')[1]);

                    }
                    else if (AttrList[i].Contains("："))
                    {
                        if (!temp.ContainsKey(AttrList[i].Split('：')[0]))
                            temp.Add(AttrList[i].Split('：')[0], AttrList[i].Split('：')[1]);
                    }
                }

                rt.Add("商品货号", temp["货号"]);
            }


            // The itemId must have been found, as block[0] is read without a check and every later
            // request uses GoodID.
            GoodID = block[0];
            rt.Add("商品ID", block[0]);
            if (!rt.ContainsKey("商品货号"))      //如果属性里面没有货号属性，那么直接使用其商品id来作为货号
            {
                rt.Add("商品货号", GoodID);
            }

            //商品详细图片url
            fv = "\"descUrl\":\"";
            ff2 = "\"";
            block = BaseTools.str_FindStr(GoodPageStr, fv, ff2, 1, false, false, false, "", "", "", "");
            // The value is prefixed with http:, so it is expected to start with //; the page is
            // then fetched and decoded as GBK.
            string descUrl = "http:" + block[0];
            string descPage = OpenUrl(descUrl, "Get", "", false, null, Encoding.GetEncoding("gbk"));

            fv = "src=\"";
            ff2 = "\"";
            // Every src attribute in the description page is taken as a detail image and joined
            // with second_connStr into 商品详情图.
            block = BaseTools.str_FindStr(descPage, fv, ff2, 0, false, false, false, "", "", "", "");
            string pics = "";

            foreach (string pic in block)
            {
                if (pics != "")
                {
                    pics = pics + second_connStr + pic;
                }
                else
                {
                    pics = pic;
                }

            }
            rt.Add("商品详情图", pics);



            // Requests the stock, price, original-price and promotion modules for this item ID,
            // with a Referer header naming the item page.
            fv = "https://detailskip.taobao.com/service/getData/1/p2/item/detail/sib.htm?itemId=" + GoodID + "&modules=dynStock,price,originalPrice,xmpPromotion";
            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Referer", "https://item.taobao.com/item.htm?id=" + GoodID);
            descPage = OpenUrl(fv, "Get", "", true, header, Encoding.GetEncoding("gbk"));
            // Unescapes \" first, then \\, then \/, so the markers below can use plain quotes;
            // Unicode escapes are replaced after that.
            descPage = descPage.Replace("\\\"", "\"").Replace("\\\\", "\\").Replace("\\/", "/");
            descPage = BaseTools.UnicodeReplace(descPage);
            // All price, stock and SKU fields, including 商品SKU图构造, are added only when the
            // response carries this success code; otherwise rt ends with 商品详情图.
            if (descPage.IndexOf("\"code\":0,\"message\":\"SUCCESS\"}") >= 0)
            {
                //存着原价和促销信息
                fv = "\"originalPrice\"";
                ff2 = "\"dynStock\"";
                // The original-price section is the text between "originalPrice" and "dynStock".
                block = BaseTools.str_FindStr(descPage, fv, ff2, 1, false, false, false, "", "", "", "");
                if (block != null && block.Count > 0)
                {
                    //存设计采购价
                    fv = "\"def\":{\"price\":\"";
                    ff2 = "\"}";
                    found = BaseTools.str_FindStr(block[0], fv, ff2, 0, false, false, false, "", "", "", "");
                    // The def entry's price becomes 原价; found[0] is read without a check, so the
                    // def entry must exist.
                    rt.Add("原价", found[0]);

                    fv = "\";";
                    ff2 = "}";
                    // Per-SKU entries follow a "; marker. For a piece
                    // p1:v1;p2:v2;":{"price":"59.00", the key is p1:v1;p2:v2 and the value is
                    // 59.00.
                    found = BaseTools.str_FindStr(block[0], fv, ff2, 0, false, false, false, "", "", "", "");
                    foreach (string b in found)
                    {
                        string StrKey = b.Substring(0, b.IndexOf(";\""));
                        // 8 is the length of price":", so ID0 points at the first digit.
                        int ID0 = b.IndexOf("price\":\"") + 8;
                        // ID1 is the closing quote of that price, so StrVal is the bare number
                        // text.
                        int ID1 = b.IndexOf("\"", ID0);
                        string StrVal = b.Substring(ID0, ID1 - ID0);
                        Data_oprice.Add(StrKey, StrVal);
                    }
                }

                //存库存信息
                fv = "\"sku\"";
                ff2 = "\"promotion\"";
                block = BaseTools.str_FindStr(descPage, fv, ff2, 1, false, false, false, "", "", "", "");
                if (block != null && block.Count > 0)
                {
                    fv = "\";";
                    ff2 = "}";
                    // As with prices, the key is the text before ;" in each piece.
                    found = BaseTools.str_FindStr(block[0], fv, ff2, 0, false, false, false, "", "}", "", "");
                    foreach (string b in found)
                    {
                        string StrKey = b.Substring(0, b.IndexOf(";\""));
                        fv = "\"stock\":";
                        int ID0 = b.IndexOf(fv);
                        if (ID0 == -1)
                        {
                            continue;
                        }
                        ID0 += fv.Length;
                        int ID1 = b.IndexOf("}", ID0);
                        // Pieces without "stock": are skipped above; for "stock":12} the value is
                        // 12, the text up to the next }.
                        string StrVal = b.Substring(ID0, ID1 - ID0);
                        Data_stock.Add(StrKey, StrVal);
                    }
                }

                //存促销信息
                fv = "\"promoData\":{";
                ff2 = "\"saleDetailMap\"";
                // The promotion section is the text between "promoData":{ and "saleDetailMap".
                block = BaseTools.str_FindStr(descPage, fv, ff2, 1, false, false, false, "", "", "", "");
                if (block != null && block.Count > 0)
                {
                    //默认价格 def：{"price":"39.10","priceText"
                    fv = "\"def\":";
                    ff2 = "}]";
                    found = BaseTools.str_FindStr(block[0], fv, ff2, 0, false, false, false, "", "", "", "");
                    if (found != null && found.Count > 0)
                    {
                        fv = "\"price\":\"";
                        int i = found[0].IndexOf(fv);
                        if (i > -1)
                        {
                            i += fv.Length;
                            int i1 = found[0].IndexOf("\",", i);
                            // The price ends at the following ", so in
                            // {"price":"39.10","priceText" the value is 39.10, which becomes 商品价格.
                            string priceStr = found[0].Substring(i, i1 - i);
                            rt.Add("商品价格", priceStr);
                        }
                    }

                    fv = "\";";
                    ff2 = "}]";
                    // Per-SKU promotion prices are keyed like Data_oprice, so the SKU loop can
                    // look them up by the same key s; pieces without a price are skipped.
                    found = BaseTools.str_FindStr(block[0], fv, ff2, 0, false, false, false, "", "}", "", "");
                    foreach (string b in found)
                    {
                        string StrKey = b.Substring(0, b.IndexOf(";\""));
                        fv = "\"price\":\"";
                        int ID0 = b.IndexOf(fv);
                        if (ID0 == -1)
                        {
                            continue;
                        }
                        ID0 += fv.Length;
                        int ID1 = b.IndexOf("\",", ID0);
                        string StrVal = b.Substring(ID0, ID1 - ID0);
                        Data_promo.Add(StrKey, StrVal);
                    }
                }

                //自定义规格部分
                string SKUContent = "";
                // One row is written per key in Data_oprice, so a SKU missing from the
                // original-price block gets no row.
                List<double> DataSet = new List<double>();
                foreach (string s in Data_oprice.Keys)
                {
                    //s 为具体的proID
                    string[] a1 = s.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    SKUContent = SKUContent + s + fst_connStr;
                    string colorName = "";
                    if (a1 != null)
                    {
                        if (Data_type.Count > 0 && Data_type.ContainsKey(a1[0]))
                        {
                            SKUContent = SKUContent + Data_type[a1[0]] + fst_connStr;
                            colorName = Data_type[a1[0]];
                        }
                        else if (Data_type.Count > 0 && Data_type.ContainsKey(a1[1]))
                        {
                            SKUContent = SKUContent + Data_type[a1[1]] + fst_connStr;
                            colorName = Data_type[a1[1]];
                        }
                        else
                        {
                            SKUContent = SKUContent + "--" + fst_connStr;
                        }
                        if (Data_size.Count > 0 && Data_size.ContainsKey(a1[0]))
                        {
                            SKUContent = SKUContent + Data_size[a1[0]] + fst_connStr;
                        }
                        else if (Data_size.Count > 0 && Data_size.ContainsKey(a1[1]))
                        {
                            SKUContent = SKUContent + Data_size[a1[1]] + fst_connStr;
                        }
                        else
                        {
                            SKUContent = SKUContent + "--" + fst_connStr;
                        }
                    }
                    else
                    {
                        SKUContent = SKUContent + "--" + fst_connStr + "--" + fst_connStr;
                    }

                    // The image is the swatch of the matched colour, or -- when no colour matched
                    // or that colour had no swatch.
                    string img = "--";
                    if (Data_ColorSKU.ContainsKey(colorName))
                    {
                        img = Data_ColorSKU[colorName];
                    }
                    SKUContent = SKUContent + img + fst_connStr;

                    //2016年4月18日20点34分加入商品的价格  
                    if (Data_promo.Count > 0 && Data_promo.ContainsKey(s))
                    {
                        SKUContent = SKUContent + Data_promo[s] + fst_connStr;
                        DataSet.Add(Convert.ToDouble(Data_promo[s]));
                    }
                    else
                    {
                        if (Data_oprice.Count > 0 && Data_oprice.ContainsKey(s))
                        {
                            SKUContent = SKUContent + Data_oprice[s] + fst_connStr;
                            DataSet.Add(Convert.ToDouble(Data_oprice[s]));
                        }
                        else
                        {
                            SKUContent = SKUContent + "--" + fst_connStr;
                        }
                    }


                    // Original-price column: the original price, else the promotion price, else
                    // --.
                    if (Data_oprice.Count > 0 && Data_oprice.ContainsKey(s))
                    {
                        SKUContent = SKUContent + Data_oprice[s] + fst_connStr;
                        DataSet.Add(Convert.ToDouble(Data_oprice[s]));
                    }
                    else
                    {
                        if (Data_promo.Count > 0 && Data_promo.ContainsKey(s))
                        {
                            SKUContent = SKUContent + Data_promo[s] + fst_connStr;
                            DataSet.Add(Convert.ToDouble(Data_promo[s]));
                        }
                        else
                        {
                            SKUContent = SKUContent + "--" + fst_connStr;
                        }
                    }


                    // The stock column defaults to 0 when the data service gave no stock for this
                    // key.
                    if (Data_stock.Count > 0 && Data_stock.ContainsKey(s))
                    {
                        SKUContent = SKUContent + Data_stock[s] + fst_connStr;
                    }
                    else
                    {
                        SKUContent = SKUContent + "0" + fst_connStr;
                    }

                    //添加货号属性
                    //2016年1月20日15点38分  GoodID 商品ID ; GoodID 商品标题显示
                    SKUContent = SKUContent + GoodID + fst_connStr;

                    //统一全部是现货
                    SKUContent += "1";
                    // Example row:
                    // k*M*-*FG3*黑色*M*-*FG3*XL*M*-*FG3*img*M*-*FG3*39.10*M*-*FG3*59.00*M*-*FG3*12*M*-*FG3*ID*M*-*FG3*1*M*-*FG2*
                    // followed by CRLF. Fields are joined with fst_connStr, and each row ends with
                    // second_connStr.
                    SKUContent = SKUContent + second_connStr + "\r\n";
                }
                rt.Add("商品SKU图构造", SKUContent);

                // 商品价格 falls back to 原价 when the promotion block gave no price or an empty one;
                // with neither present it stays missing or empty.
                if (!rt.ContainsKey("商品价格"))
                {
                    if (rt.ContainsKey("原价"))
                    {
                        rt.Add("商品价格", rt["原价"]);
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(rt["商品价格"]))
                    {
                        if (rt.ContainsKey("原价"))
                        {
                            rt["商品价格"] = rt["原价"];
                        }
                    }
                }

            }
            // Fields that were not found are absent from rt, so keys such as 颜色, 尺码, 多规格 or 商品价格
            // must be checked before they are read.
            return rt;
        }


        #endregion
    }
}
