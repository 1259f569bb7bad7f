/*
 * Maps a JSON product document into the same kind of Chinese-keyed field dictionary, using the
 * same cha and hang separators. Only Get_ItemInfo is implemented, and every other member throws
 * NotSupportedException. Get_ItemInfo deserializes the top-level object and switches on each key.
 * Prices are converted from cents to two-decimal strings. The gallery array is split by type into
 * carousel and detail images, and the sku array is turned into rows plus distinct colour and size
 * lists. Nested arrays and objects are re-deserialized from their JSON text at each level.
 */
using AnalysisTools.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;


namespace PTTools
{
    public class PddTools : BaseToolsCls, I_PtTools
    {
        public Dictionary<string, string> Get_Brands(string CategoryID)
        {
            throw new NotSupportedException();
        }

        public Dictionary<string, string> Get_Category()
        {
            throw new NotSupportedException();
        }

        public Model.Category_List Get_Category(string cateID)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The input is JSON product data rather than HTML. Fields are mapped by top-level key, and
        /// unknown keys and null values are skipped. A key that appears twice makes Add throw.
        /// </summary>
        public Dictionary<string, string> Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic)
        {
            // The separators match the page parser, so the SKU rows and colour lists have the same
            // layout for both sources.
            string cha = "*M*-*FG2*";
            string hang = "*M*-*FG3*";
            Dictionary<string, string> Dt = new Dictionary<string, string>();
            Dictionary<string, object> pinduoduoJosn = JsonConvert.DeserializeObject<Dictionary<string, object>>(GoodPageStr);
            List<string> pingss = new List<string>();
            foreach (string key in pinduoduoJosn.Keys)
            {
                // Null values are skipped before ToString is called, so a null field simply leaves
                // its key out.
                if (pinduoduoJosn[key] == null)
                {
                    continue;
                }
                // For nested arrays and objects, Newtonsoft gives JToken values whose ToString is
                // JSON text. That is why gallery, sku and specs can be deserialized again from
                // value.
                string value = pinduoduoJosn[key].ToString();
                switch (key)
                {
                    case "goods_name":
                        Dt.Add("商品标题", value);
                        break;
                    case "goods_desc":
                        Dt.Add("商品描述", value);
                        break;
                    case "goods_id":
                        Dt.Add("商品货号", value);
                        break;
                    case "image_url":
                        Dt.Add("商品主图", Helper.HandleXiaoTu(value));
                        break;
                    case "min_on_sale_group_price":
                        Dt.Add("商品价格", (Convert.ToDouble(value) / 100).ToString("0.00"));
                        break;
                    case "market_price":
                        Dt.Add("商品市场价", (Convert.ToDouble(value) / 100).ToString("0.00"));
                        break;
                    case "min_on_sale_normal_price":
                        Dt.Add("商品单买价", (Convert.ToDouble(value) / 100).ToString("0.00"));
                        break;
                    case "gallery":
                        List<object> galleryobj = JsonConvert.DeserializeObject<List<object>>(value);
                        // The list is reversed, so the images are joined in the opposite order to
                        // the JSON.
                        galleryobj.Reverse();
                        string gongqingh = "";
                        string shangpinl = "";
                        foreach (object galle in galleryobj)
                        {
                            string gllery = galle.ToString();
                            Dictionary<string, object> dictgalllist = JsonConvert.DeserializeObject<Dictionary<string, object>>(gllery);
                            // Type "2" images go to 商品详情图 and type "1" images go to 商品轮播图, while
                            // other types are ignored. Both keys are added even when empty.
                            if (dictgalllist["type"].ToString() == "2")//公轻化图片
                            {
                                if (gongqingh != "")
                                {
                                    gongqingh = gongqingh + cha + dictgalllist["url"].ToString();
                                }
                                else
                                {
                                    gongqingh = dictgalllist["url"].ToString();
                                }
                            }
                            else if (dictgalllist["type"].ToString() == "1")//商品轮播图
                            {
                                if (shangpinl != "")
                                {
                                    shangpinl = shangpinl + cha + dictgalllist["url"].ToString();
                                }
                                else
                                {
                                    shangpinl = dictgalllist["url"].ToString();
                                }
                            }
                        }
                        Dt.Add("商品轮播图", shangpinl);
                        Dt.Add("商品详情图", gongqingh);
                        break;
                    case "sku":
                        List<object> skuobj = JsonConvert.DeserializeObject<List<object>>(value);
                        Dictionary<string, string> stylimg = new Dictionary<string, string>();
                        Dictionary<string, string> sizeimg = new Dictionary<string, string>();

                        string sku_zhenshu = "";

                        foreach (object sku in skuobj)
                        {
                            string skkeys = sku.ToString();
                            Dictionary<string, object> skdictpaper = JsonConvert.DeserializeObject<Dictionary<string, object>>(skkeys);
                            // Each row has nine columns joined by hang: sku_id, style, size,
                            // thumb_url or "--", group price, normal price, quantity, goods_id and
                            // a constant "1", followed by cha and CRLF. For example, group_price
                            // 1990 is written as "19.90".
                            sku_zhenshu = sku_zhenshu + skdictpaper["sku_id"] + hang;
                            List<object> specs = JsonConvert.DeserializeObject<List<object>>(skdictpaper["specs"].ToString());
                            int spsc = 0;
                            string style = "";
                            string size = "";
                            // The first spec's value becomes the style, and every later spec
                            // overwrites the size. With three specs, the third one is kept as the
                            // size.
                            foreach (object sps in specs)
                            {
                                Dictionary<string, object> spss = JsonConvert.DeserializeObject<Dictionary<string, object>>(sps.ToString());
                                if (spsc == 0)
                                {
                                    style = spss["spec_value"].ToString();
                                }
                                else
                                {
                                    size = spss["spec_value"].ToString();
                                }
                                spsc++;
                            }
                            // An empty style is replaced with 图片色, so every row and the colour
                            // list always have a style name.
                            if (string.IsNullOrEmpty(style))
                            {
                                style = "图片色";
                            }
                            sku_zhenshu = sku_zhenshu + style + hang;
                            if (!stylimg.ContainsKey(style) && !string.IsNullOrEmpty(style))
                            {
                                // stylimg keeps the thumbnail of the first SKU seen for each
                                // style, or "--" when that thumbnail is empty.
                                if (!string.IsNullOrEmpty(skdictpaper["thumb_url"].ToString()))
                                {
                                    stylimg.Add(style, skdictpaper["thumb_url"].ToString());
                                }
                                else
                                {
                                    stylimg.Add(style, "--");
                                }
                            }
                            if (string.IsNullOrEmpty(size))
                            {
                                size = "--";
                            }
                            sku_zhenshu = sku_zhenshu + size + hang;
                            // sizeimg only collects the distinct sizes, including "--". Its values
                            // are never read.
                            if (!sizeimg.ContainsKey(size))
                            {
                                sizeimg.Add(size, "");
                            }
                            if (string.IsNullOrEmpty(skdictpaper["thumb_url"].ToString()))
                            {
                                sku_zhenshu = sku_zhenshu + "--" + hang;
                            }
                            else
                            {
                                sku_zhenshu = sku_zhenshu + skdictpaper["thumb_url"] + hang;//商品sku小图
                            }
                            pingss.Add(skdictpaper["thumb_url"].ToString());
                            sku_zhenshu = sku_zhenshu + (Convert.ToDouble(skdictpaper["group_price"]) / 100).ToString("0.00") + hang;
                            sku_zhenshu = sku_zhenshu + (Convert.ToDouble(skdictpaper["normal_price"]) / 100).ToString("0.00") + hang;
                            sku_zhenshu = sku_zhenshu + skdictpaper["quantity"] + hang;
                            sku_zhenshu = sku_zhenshu + skdictpaper["goods_id"] + hang;
                            sku_zhenshu += "1";
                            sku_zhenshu = sku_zhenshu + cha + "\r\n";
                        }
                        Dt.Add("商品SKU图构造", sku_zhenshu);
                        string colr = "";
                        foreach (string stylis in stylimg.Keys)
                        {
                            if (colr == "")
                            {
                                colr = colr + stylis + hang + stylimg[stylis];
                            }
                            else
                            {
                                colr = colr + cha + stylis + hang + stylimg[stylis];
                            }
                        }
                        // 颜色 holds each style + hang + image joined with cha. 尺码 holds the
                        // distinct sizes joined with plain commas.
                        Dt.Add("颜色", colr);
                        colr = "";
                        foreach (string stylis in sizeimg.Keys)
                        {
                            if (colr == "")
                            {
                                colr += stylis;
                            }
                            else
                            {
                                colr = colr + "," + stylis;
                            }
                        }
                        Dt.Add("尺码", colr);
                        break;
                }
            }
            return Dt;
        }

        public Dictionary<string, string> Get_ItemInfoByGoodID(string GoodID)
        {
            throw new NotSupportedException();
        }

        public string Login(string uName, string passwd)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The interface's Get_Category returns a Category_List, unlike the public
        /// dictionary-returning overload above, and both throw.
        /// </summary>
        Model.Category_List I_PtTools.Get_Category()
        {
            throw new NotSupportedException();
        }
    }
}
