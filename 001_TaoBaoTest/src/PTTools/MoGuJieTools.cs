/*
 * Turns one product page's markup into a flat dictionary of string fields under Chinese keys. Only
 * Get_ItemInfo does real work, and the other members throw NotSupportedException. Get_ItemInfo
 * logs the page and returns early with 商品存在 = "0" when the page is marked 已下架 or has no title.
 * Otherwise it reads the goods ID, category, main images and colour/size option groups from the
 * page. It then requests a second detail response by goods ID for the description, size table,
 * attributes and detail images. Last, it reads prices and SKU rows back from the page and pairs
 * each colour with an SKU image.
 */
namespace PTTools
{
    using MoGuJie;
    using System;
    using System.Collections.Generic;
    using System.Text;

    internal class MoGuJieTools : BaseToolsCls, I_PtTools
    {
        public Dictionary<string, string> Get_Brands(string CategoryID)
        {
            throw new NotSupportedException();
        }

        public Model.Category_List Get_Category()
        {
            throw new NotSupportedException();
        }

        public Model.Category_List Get_Category(string cateID)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The last three parameters are not read here, so the result depends only on GoodPageStr
        /// and the detail response. Keys are added with Dictionary.Add, so a field that would be
        /// added twice throws ArgumentException rather than being overwritten.
        /// </summary>
        public Dictionary<string, string> Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic)
        {
            string GoodID = "";
            // cha separates the values inside one field and ends each SKU row. hang separates the
            // columns of an SKU row and, in the rewritten 颜色 field, a colour name from its image.
            string cha = "*M*-*FG2*";
            string hang = "*M*-*FG3*";

            string deject_price = "";
            string 价格 = "";
            Dictionary<string, string> Dt = new Dictionary<string, string>();
            List<string> gImgList = null;
            List<string> ImgList = null;
            List<string> SKUList = null;
            List<string> FengeList = null;
            MoGuJie.Program.WriteLog("采集商品源码", GoodPageStr);
            // A page containing 已下架 after its first character yields a dictionary holding only
            // 商品存在 = "0".
            if (GoodPageStr.IndexOf("已下架") > 0)
            {
                Dt.Add("商品存在", "0");
                return Dt;
            }
            string Pat = "<span itemprop=\"name\">";
            string End = "</span>";
            //采标题
            gImgList = BaseTools.str_FindStr(GoodPageStr, Pat, End, 1);
            // The title decides whether the product exists. Without one, the method returns with
            // just 商品存在 = "0", and none of the later fields or the detail request happen.
            if (gImgList.Count > 0)
            {
                string TitleStr = gImgList[0];
                Dt.Add("商品存在", "1");
                Dt.Add("商品标题", TitleStr);
            }
            else
            {
                Dt.Add("商品存在", "0");
                return Dt;
            }
            //采货号
            Pat = "goodsId=";
            End = "&";
            // GoodID stays "" when no goodsId= marker is found, and it is used as-is in the detail
            // request URL further down.
            ImgList = BaseTools.str_FindStr(GoodPageStr, Pat, End, 1);
            if (ImgList.Count > 0)
            {
                Dt.Add("商品货号", ImgList[0]);
                GoodID = ImgList[0];
                Dt.Add("商品ID", ImgList[0]);
            }
            //采分类
            Pat = "cids\":\"";
            End = "\"";
            ImgList = BaseTools.str_FindStr(GoodPageStr, Pat, End, 1);
            if (ImgList.Count > 0)
            {
                Dt.Add("分类ID", ImgList[0]);
            }

            //商品主图
            Pat = "topImages:";
            End = "]";
            // The topImages array is found first, then each quoted item str_FindStr returns from
            // inside it becomes one image. The images are joined with cha and no leading
            // separator.
            gImgList = BaseTools.str_FindStr(GoodPageStr, Pat, End, 1, false, false, false, "", "]");
            if (gImgList != null && gImgList.Count > 0)
            {
                Pat = "\"";
                End = "\"";
                SKUList = BaseTools.str_FindStr(gImgList[0], Pat, End, 0);
                string gImg = "";
                foreach (string s in SKUList)
                {
                    if (gImg != "")
                    {
                        gImg = gImg + cha + s;
                    }
                    else
                    {
                        gImg = s;
                    }
                }
                Dt.Add("商品主图", gImg);
            }

            //相关图片
            List<string> xip = new List<string>();
            Pat = "{\"default\":false,\"label\":\"";
            End = ":\",\"list\":[{\"";
            gImgList = BaseTools.str_FindStr(GoodPageStr, Pat, End, 0, true);
            if (gImgList != null && gImgList.Count > 0)
            {
                foreach (string gi in gImgList)
                {
                    bool isCunzai = false;
                    foreach (string xp in xip)
                    {
                        if (xp.Trim() == gi.Trim())
                        {
                            isCunzai = true;
                            break;
                        }
                    }
                    if (isCunzai) continue;
                    xip.Add(gi);
                    // The label's exact opening text is rebuilt so the search lands on that
                    // label's own list and not on the first list in the page.
                    string 相关图Str = "{\"default\":false,\"label\":\"" + gi + ":\",\"list\":[";
                    Pat = 相关图Str;
                    End = "]";
                    ImgList = BaseTools.str_FindStr(GoodPageStr, Pat, End, 1);
                    if (ImgList != null && ImgList.Count > 0)
                    {
                        Pat = "{";
                        End = "}";
                        SKUList = BaseTools.str_FindStr(ImgList[0], Pat, End, 0);
                        string gImg = "";
                        foreach (string s in SKUList)
                        {
                            Pat = "name\":\"";
                            End = "\"";
                            string imgN = BaseTools.str_FindStr(s, Pat, End, 0)[0];
                            // Only the text after the first '>' is kept. When there is no '>',
                            // IndexOf gives -1, so Substring(0) keeps the whole name.
                            imgN = imgN.Substring(imgN.IndexOf(">") + 1);
                            if (gImg != "")
                            {
                                gImg = gImg + cha + imgN;
                            }
                            else
                            {
                                gImg = imgN;
                            }
                        }
                        // The first entry of the group decides its field: styleId makes it 颜色 and
                        // sizeId makes it 尺码. A group with neither is dropped.
                        if (SKUList[0].Contains("styleId"))
                        {
                            Dt.Add("颜色", gImg);
                        }
                        else if (SKUList[0].Contains("sizeId"))
                        {
                            Dt.Add("尺码", gImg);
                        }
                    }
                }
            }

            string shuUrl = "http://shop.mogujie.com/ajax/mgj.pc.detailinfo/v1?_ajax=1&itemId=" + GoodID;
            // The response is decoded as GBK. Unicode escapes are then replaced and escaped quotes
            // turned into plain quotes, so the patterns below, which use plain quotes, can match.
            string shuStr = OpenUrl(shuUrl, "Get", "", false, null, Encoding.GetEncoding("gbk"));
            shuStr = BaseTools.UnicodeReplace(shuStr).Replace("\\\"", "\"");
            // Description, size table and attributes are read only when the response reports
            // returnCode 1001 with success true. Otherwise those keys are absent.
            if (shuStr.IndexOf("\"returnCode\":\"1001\",\"success\":true") >= 0)
            {
                //商品描述
                Pat = "\"desc\":\"";
                End = "\"";
                ImgList = BaseTools.str_FindStr(shuStr, Pat, End, 1, true);
                if (ImgList.Count > 0)
                {
                    Dt.Add("商品描述", ImgList[0]);
                }

                //尺码表
                Pat = "{\"tables\":[[";
                End = "]]";
                // The outer search finds the whole table. Each bracketed row inside it then has
                // its quotes removed, and the rows are joined with cha.
                ImgList = BaseTools.str_FindStr(shuStr, Pat, End, 0, true);
                if (ImgList != null && ImgList.Count > 0)
                {
                    Pat = "[";
                    End = "]";
                    ImgList = BaseTools.str_FindStr(ImgList[0], Pat, End, 0, true);
                    if (ImgList != null && ImgList.Count > 0)
                    {
                        string chiBiao = "";
                        foreach (string chi in ImgList)
                        {
                            if (chiBiao == "")
                            {
                                chiBiao += chi.Replace("\"", "");
                            }
                            else
                            {
                                chiBiao = chiBiao + cha + chi.Replace("\"", "");
                            }
                        }
                        Dt.Add("尺码表", chiBiao);
                    }
                }

                //商品属性
                Pat = "\"info\":{\"set\":[";
                End = "]";
                ImgList = BaseTools.str_FindStr(shuStr, Pat, End, 1);
                if (ImgList != null && ImgList.Count > 0)
                {
                    Pat = "{";
                    End = "}";
                    // Each {...} attribute object contributes "key:value" from the first key and
                    // value found in it. The pairs are joined with cha and unescaped once more
                    // before being stored.
                    SKUList = BaseTools.str_FindStr(ImgList[0], Pat, End, 0);
                    string 商品属性str = "";
                    foreach (string sx in SKUList)
                    {
                        Pat = "key\":\"";
                        End = "\"";
                        List<string> sxke = BaseTools.str_FindStr(sx, Pat, End, 0);
                        Pat = "value\":\"";
                        List<string> sxva = BaseTools.str_FindStr(sx, Pat, End, 0);
                        if (商品属性str != "")
                        {
                            商品属性str = 商品属性str + cha + sxke[0] + ":" + sxva[0];
                        }
                        else
                        {
                            商品属性str = sxke[0] + ":" + sxva[0];
                        }
                    }
                    商品属性str = BaseTools.UnicodeReplace(商品属性str);
                    Dt.Add("商品属性", 商品属性str);
                }
            }

            if (shuStr.IndexOf("\"returnCode\":\"1001\",\"success\":true") >= 0)
            {
                //详情图
                Pat = "list\":";
                End = "}";
                // Each "list": block becomes one field named by its key plus 图, holding that
                // block's image URLs joined with cha.
                ImgList = BaseTools.str_FindStr(shuStr, Pat, End, 0, false, false, false, "", "", "\\");
                if (ImgList != null && ImgList.Count > 0)
                {
                    foreach (string xqt in ImgList)
                    {
                        Pat = "key\":\"";
                        End = "\"";
                        string Key = BaseTools.str_FindStr(xqt, Pat, End, 0)[0];
                        Pat = "//";
                        End = "\"";
                        List<string> xqti = BaseTools.str_FindStr(xqt, Pat, End, 0, false, false, false, "http://");
                        string gImg = "";
                        foreach (string tu in xqti)
                        {
                            if (gImg != "")
                            {
                                gImg = gImg + cha + tu;
                            }
                            else
                            {
                                gImg = tu;
                            }
                        }
                        Dt.Add(Key + "图", gImg);
                    }
                }

            }
            //采价格
            Pat = "lowPrice\":\"";
            End = "\"";
            // The price range is built from lowPrice and highPrice. For example, "59.00" and
            // "89.00" give "59.00~89.00", while an equal or missing highPrice leaves just the low
            // price.
            if (BaseTools.str_FindStr(GoodPageStr, Pat, End, 0).Count > 0)
            {
                deject_price = BaseTools.str_FindStr(GoodPageStr, Pat, End, 0)[0];
            }
            Pat = "highPrice\":\"";
            End = "\"";
            string yuanjgg = "";
            if (BaseTools.str_FindStr(GoodPageStr, Pat, End, 0).Count > 0)
            {
                yuanjgg = BaseTools.str_FindStr(GoodPageStr, Pat, End, 0)[0];
            }
            if (yuanjgg != "" && yuanjgg != deject_price)
            {
                deject_price = deject_price + "~" + yuanjgg;
            }

            // nowPrice becomes 商品价格 and stays "" when the page lacks it. Both price fields have
            // their currency signs stripped before being stored.
            Pat = "nowPrice: '";
            End = "'";
            if (BaseTools.str_FindStr(GoodPageStr, Pat, End, 0).Count > 0)
            {
                价格 = BaseTools.str_FindStr(GoodPageStr, Pat, End, 0)[0];
            }
            Dt.Add("原价", deject_price.Replace("¥", "").Replace("￥", ""));
            Dt.Add("商品价格", 价格.Replace("¥", "").Replace("￥", ""));
            MoGuJie.Program.WriteLog("采集商品价格", 价格.Replace("¥", "").Replace("￥", ""));
            //采SKU
            Pat = "skus\":[";
            End = "]";
            // Only the first skus block is used. Each {...} object inside it becomes one row.
            ImgList = BaseTools.str_FindStr(GoodPageStr, Pat, End, 0, false, false, false, "", "}");
            if (ImgList != null && ImgList.Count > 0)
            {
                Pat = "{";
                End = "}";
                SKUList = BaseTools.str_FindStr(ImgList[0], Pat, End, 0);
                if (SKUList != null && SKUList.Count > 0)
                {
                    string SKuStr = "";
                    Dictionary<string, string> SKUTuPian = new Dictionary<string, string>();
                    foreach (string sku in SKUList)
                    {
                        // Quotes are removed and the object is split on commas. Each part that has
                        // a colon becomes a name/value pair, cut at its first colon.
                        string[] t = sku.Replace("\"", "").Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        Dictionary<string, string> tu = new Dictionary<string, string>();
                        for (int i = 0; i < t.Length; i++)
                        {
                            if (t[i].Contains(":"))
                            {
                                tu.Add(t[i].Substring(0, t[i].IndexOf(":")), t[i].Substring(t[i].IndexOf(":") + 1));
                            }
                        }
                        // Each row has nine columns joined by hang: sizeId:styleId, style, size,
                        // img, nowprice, price, stock, xdSkuId and a constant "1". The row is
                        // followed by cha and CRLF. Missing values are written as "--", except
                        // stock, which is written as "0".
                        if (tu.ContainsKey("sizeId") && tu.ContainsKey("styleId"))
                        {
                            string sizeStyle = tu["sizeId"] + ":" + tu["styleId"];
                            SKuStr = SKuStr + sizeStyle + hang;
                        }
                        else
                        {
                            SKuStr = SKuStr + "--" + hang;
                        }
                        string style = "";
                        if (tu.ContainsKey("style"))
                        {
                            style = tu["style"];
                            SKuStr = SKuStr + style + hang;
                        }
                        else
                        {
                            SKuStr = SKuStr + "--" + hang;
                        }
                        if (tu.ContainsKey("size"))
                        {
                            string size = tu["size"];
                            SKuStr = SKuStr + size + hang;
                        }
                        else
                        {
                            SKuStr = SKuStr + "--" + hang;
                        }
                        string img = "";
                        if (tu.ContainsKey("img"))
                        {
                            img = tu["img"];
                            SKuStr = SKuStr + img + hang;
                        }
                        else
                        {
                            SKuStr = SKuStr + "--" + hang;
                        }
                        if (tu.ContainsKey("nowprice"))
                        {
                            string price = tu["nowprice"];
                            // Prices come in cents, so a decimal point goes before the last two
                            // digits. For example, 12900 becomes 129.00. A shorter value is padded
                            // with zeros first, so 5 becomes 0.05.
                            price = price.PadLeft(3, '0');
                            price = price.Substring(0, price.Length - 2) + "." + price.Substring(price.Length - 2);
                            SKuStr = SKuStr + price + hang;
                        }
                        else
                        {
                            SKuStr = SKuStr + "--" + hang;
                        }
                        if (tu.ContainsKey("price"))
                        {
                            // The list price uses the same cents-to-decimal conversion as nowprice
                            // above.
                            string price = tu["price"];
                            price = price.PadLeft(3, '0');
                            price = price.Substring(0, price.Length - 2) + "." + price.Substring(price.Length - 2);
                            SKuStr = SKuStr + price + hang;
                        }
                        else
                        {
                            SKuStr = SKuStr + "--" + hang;
                        }
                        if (tu.ContainsKey("stock"))
                        {
                            string stock = tu["stock"];
                            SKuStr = SKuStr + stock + hang;
                        }
                        else
                        {
                            SKuStr = SKuStr + "0" + hang;
                        }
                        if (tu.ContainsKey("xdSkuId"))
                        {
                            string code = tu["xdSkuId"];
                            SKuStr = SKuStr + code + hang;
                        }
                        else
                        {
                            SKuStr = SKuStr + "--" + hang;
                        }
                        SKuStr += "1";
                        SKuStr = SKuStr + cha + "\r\n";
                        // SKUTuPian keeps the image of the first SKU seen for each style name. An
                        // SKU without a style is recorded under "".
                        if (!SKUTuPian.ContainsKey(style))
                        {
                            SKUTuPian.Add(style, img);
                        }
                    }
                    Dt.Add("商品SKU图构造", SKuStr);
                    FengeList = new List<string>();
                    // The 颜色 field from the option groups is rewritten as "colour" + hang + image
                    // for each colour. A colour with no matching SKU keeps a trailing hang and no
                    // image.
                    if (Dt.ContainsKey("颜色"))
                    {
                        string colorStr = Dt["颜色"];
                        if (colorStr.Contains(cha))
                        {
                            string[] ya = colorStr.Split(new string[] { cha }, StringSplitOptions.RemoveEmptyEntries);
                            if (SKUTuPian.Count > 0)
                            {
                                for (int i = 0; i < ya.Length; i++)
                                {
                                    if (SKUTuPian.ContainsKey(ya[i]))
                                    {
                                        FengeList.Add(ya[i] + hang + SKUTuPian[ya[i]]);
                                    }
                                    else
                                    {
                                        FengeList.Add(ya[i] + hang);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (SKUTuPian.ContainsKey(colorStr))
                            {
                                FengeList.Add(colorStr + hang + SKUTuPian[colorStr]);
                            }
                            else
                            {
                                FengeList.Add(colorStr + hang);
                            }
                        }
                        // 颜色 is replaced only when at least one entry was built, and the entries
                        // keep their original cha separators.
                        if (FengeList.Count > 0)
                        {
                            Dt["颜色"] = string.Join(cha, FengeList.ToArray());
                        }
                    }
                }
            }
            return Dt;
        }

        public List<string> Get_ItemInfoByGoodID(string GoodID)
        {
            throw new NotSupportedException();
        }

        public string Login(string uName, string passwd)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The interface's version returns a dictionary, unlike the public List-returning method
        /// above, and both throw.
        /// </summary>
        Dictionary<string, string> I_PtTools.Get_ItemInfoByGoodID(string GoodID)
        {
            throw new NotSupportedException();
        }
    }
}
