/*
 * Turns a Weidian item-detail JSON page into a flat dictionary of strings with Chinese keys.
 * Get_ItemInfo reads the page twice: once as a typed weidiancommonModel and once as a JDynamic,
 * whose sku array is turned back into text and scanned for quoted fields. From these it builds SKU
 * rows, colour and size lists, prices and image lists. It then fetches the item's description JSON
 * with a second request keyed by item_id. List values are joined with the QL marker, and each
 * field inside an SKU row ends with SP. The other I_PtTools members throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PTTools;
using MoGuJie.ShareConfing;
using MoGuJie.Model.MoGuJie;
using Newtonsoft.Json;
using JDynamics;

namespace MoGuJie.AnalysisTools.PTTools
{
    /// <summary>
    /// Implements I_PtTools for one platform. Only Get_ItemInfo does any work; its only inputs are
    /// the page JSON and the one description request it makes.
    /// </summary>
    class WeiDianTools : BaseToolsCls, I_PtTools
    {
        #region I_PtTools 成员

        /// <summary>
        /// Fills the dictionary step by step. Any exception stops the parse, and the dictionary
        /// comes back holding only the keys added before the failure.
        /// </summary>
        public Dictionary<string, string> Get_ItemInfo(string GoodPageStr,int Sku0,int IsGoodId_Code,int IsColor_SkuPic)
        {
            // QL separates list entries and whole SKU rows. SP ends each field inside a row.
            string QL = "*M*-*FG2*";
            string SP = "*M*-*FG3*";
            string mainpic = "";
            string pics = "";
            // Each key is added with Add, so each path through the method must add a given key
            // only once.
            Dictionary<string, string> dir = new Dictionary<string, string>();
            try
            {
                // The typed model drives the null checks and the item_info reads. The JDynamic is
                // used only to turn the raw sku array back into JSON text for marker scanning.
                weidiancommonModel result = JsonConvert.DeserializeObject<weidiancommonModel>(GoodPageStr);
                // 1.skuid ， 2.图片，3.颜色，4.size，5.原价，6.特价，7库存 ，8.
                dynamic dynamicResult = new JDynamic(GoodPageStr);

                // Collects every SKU row in order. Each row ends with QL.
                string ssskuproertres = "";

                string ssskuImgRes = "";
                string color = "";
                string size = "";
                // These row fields outlive the sku branch. The else branch near the end reads size
                // and Price2 as the last row left them.
                string Price1 = "";
                string Price2 = "";
                string originPrice = "";
                string stockcount = "";
                // A missing sku array means a single row is built from item-level data.
                if (result.result.default_model.sku_properties.sku != null)
                {
                    // Each list holds one entry per match of its key in the sku text. The loop
                    // indexes all five lists by the same ii, so they must line up with the titles
                    // one to one. A shorter list throws, and the dictionary is returned as filled
                    // so far.
                    List<string> sku_title = BaseTools.str_FindStr(Convert.ToString(dynamicResult.result.default_model.sku_properties.sku), "\"title\":", "\"}", 0, true, false, false, "", "", "", "");

                    List<string> sku_originprice = BaseTools.str_FindStr(Convert.ToString(dynamicResult.result.default_model.sku_properties.sku), "\"origin_price\":", "\",", 0, true, false, false, "", "", "", "");
                    List<string> sku_price1 = BaseTools.str_FindStr(Convert.ToString(dynamicResult.result.default_model.sku_properties.sku), "\"price\":", "\",", 0, true, false, false, "", "", "", "");
                    List<string> sku_stockcount = BaseTools.str_FindStr(Convert.ToString(dynamicResult.result.default_model.sku_properties.sku), "\"stock\":", "\",", 0, true, false, false, "", "", "", "");
                    string skuImgList = "";
                    List<string> sku_img2 = BaseTools.str_FindStr(Convert.ToString(dynamicResult.result.default_model.sku_properties.sku), "\"img\":", "\",", 0, true, false, false, "", "", "", "");
                    // Both branches build the same row. The first row assigns ssskuproertres, and
                    // each later row appends to it.
                    for (int ii = 0; ii < sku_title.Count; ii++)
                    {
                        if (ssskuproertres != "")
                        {
                            //尺码颜色
                            color = "--" + SP;
                            // Commas and semicolons both split the title. For example, "红色,XL"
                            // gives size "红色" and Price2 "XL". A title with no separator gives
                            // Price2 "--".
                            string title = sku_title[ii].Replace(",", ";");

                            string[] titleParts = title.Replace("\"", "").Split(';');
                            if (titleParts.Length > 1)
                            {
                                size = titleParts[0] + SP;
                                Price2 = titleParts[1] + SP;
                            }
                            else
                            {
                                size = titleParts[0] + SP;
                                Price2 = "--" + SP;
                            }

                            // An SKU with an empty img falls back to the item's first main image.
                            if (sku_img2[ii].Replace("\"", "") == "")
                            {
                                ssskuImgRes = result.result.default_model.item_info.imgs[0] + SP;

                            }
                            else
                            {
                                // Strips the escaped host and every "2f" sequence, then rebuilds
                                // an https:...jpg URL from the text between those markers. If no
                                // such span is found, found[0] throws and the whole parse aborts.
                                ssskuImgRes = sku_img2[ii].Replace("\"", "").Replace("https3a2f2fsi.geilicdn.com", "").Replace("2f", "");
                                string Start = "https:";
                                string End = ".jpg";
                                List<string> found = BaseTools.str_FindStr(ssskuImgRes, Start, End, 0, true, false, false, "", "", "", "");
                                ssskuImgRes = Start + found[0] + End + SP;

                            }
                            // Price1 comes from the sku price and originPrice from origin_price,
                            // with quotes removed.
                            Price1 = sku_price1[ii].Replace("\"", "") + SP;
                            originPrice = sku_originprice[ii].Replace("\"", "") + SP;

                            // An empty stock text is written as zero.
                            if (sku_stockcount[ii] == null || sku_stockcount[ii].Replace("\"", "") == "")
                            {
                                stockcount = "0" + SP;
                            }
                            else
                            {
                                stockcount = sku_stockcount[ii].Replace("\"", "") + SP;
                            }
                            // Every row ends with the "--" placeholder and the constant "1". "1"
                            // has no SP after it, so it is followed directly by QL.
                            string samesku = "--" + SP;
                            string hh="1";
                            // A row reads "--", size, Price2, image, origin price, price, stock,
                            // "--", "1". For example:
                            // --SP红色SPXLSP<img>SP<origin>SP<price>SP<stock>SP--SP1QL, where each
                            // SP and QL stands for its marker text.
                            ssskuproertres = ssskuproertres + color + size + Price2 + ssskuImgRes + originPrice + Price1 + stockcount  + samesku + hh + QL;


                        }
                        else
                        {

                            //尺码颜色
                            color = "--" + SP;
                            string title = sku_title[ii].Replace(",", ";");

                            string[] titleParts = title.Replace("\"", "").Split(';');
                            if (titleParts.Length > 1)
                            {
                                size = titleParts[0] + SP;
                                Price2 = titleParts[1] + SP;
                            }
                            else
                            {
                                size = titleParts[0] + SP;
                                Price2 = "--" + SP;

                            }
                            if (sku_img2[ii].Replace("\"", "") == "")
                            {
                                ssskuImgRes = result.result.default_model.item_info.imgs[0] + SP;

                            }
                            else
                            {
                                ssskuImgRes = sku_img2[ii].Replace("\"", "").Replace("https3a2f2fsi.geilicdn.com", "").Replace("2f", "");
                                string Start = "https:";
                                string End = ".jpg";
                                List<string> found = BaseTools.str_FindStr(ssskuImgRes, Start, End, 0, true, false, false, "", "", "", "");
                                ssskuImgRes = Start + found[0] + End + SP;
                            }
                            Price1 = sku_price1[ii].Replace("\"", "") + SP;
                            originPrice = sku_originprice[ii].Replace("\"", "") + SP;

                            if (sku_stockcount[ii] == null || sku_stockcount[ii].Replace("\"", "") == "")
                            {
                                stockcount = "0" + SP;
                            }
                            else
                            {
                                stockcount = sku_stockcount[ii].Replace("\"", "") + SP;
                            }
                            string samesku = "--" + SP;
                            string hh = "1";
                            ssskuproertres = color + size + Price2 + ssskuImgRes + originPrice + Price1 + stockcount  + samesku + hh + QL;


                        }

                    }

                    // Holds every SKU row joined into one string.
                    dir.Add("商品SKU图构造", ssskuproertres);

                    // A second pass over the img matches builds a plain image list in match order.
                    // Entries carry no SP, and empty entries become the first main image.
                    for (int ii = 0; ii < sku_img2.Count; ii++)
                    {

                        if (sku_img2[ii].Replace("\"", "") == "")
                        {
                            if (skuImgList != "")
                            {
                                skuImgList = skuImgList + QL + result.result.default_model.item_info.imgs[0];


                            }
                            else
                            {
                                skuImgList = result.result.default_model.item_info.imgs[0];

                            }

                        }

                        else
                        {
                            if (skuImgList != "")
                            {
                                ssskuImgRes = sku_img2[ii].Replace("\"", "").Replace("https3a2f2fsi.geilicdn.com", "").Replace("2f", "");
                                string Start = "https:";
                                string End = ".jpg";
                                List<string> found = BaseTools.str_FindStr(ssskuImgRes, Start, End, 0, true, false, false, "", "", "", "");
                                ssskuImgRes = Start + found[0] + End;
                                skuImgList = skuImgList + QL + ssskuImgRes;

                            }
                            else
                            {
                                ssskuImgRes = sku_img2[ii].Replace("\"", "").Replace("https3a2f2fsi.geilicdn.com", "").Replace("2f", "");
                                string Start = "https:";
                                string End = ".jpg";
                                List<string> found = BaseTools.str_FindStr(ssskuImgRes, Start, End, 0, true, false, false, "", "", "", "");
                                ssskuImgRes = Start + found[0] + End;
                                skuImgList = ssskuImgRes;
                            }



                        }

                    }


                    // The list has one entry per img match, joined by QL.
                    dir.Add("商品SKU图", skuImgList);

                }
                else
                {
                    //尺码颜色
                    color = "--" + SP;
                    // With no sku array, a single row is made from item-level data with size
                    // "图片色". As in the sku rows, originPrice takes origin_price, and Price1 takes
                    // special_price when present.
                    size = "图片色" + SP;
                    Price2 = "--" + SP;

                    // imgs[0] throws on an empty image list, which ends the parse.
                    ssskuImgRes = result.result.default_model.item_info.imgs[0] + SP;

                    originPrice = result.result.default_model.item_info.origin_price + SP;
                    // Without a special price, Price1 repeats the origin price.
                    if (result.result.default_model.item_info.special_price == null)
                    {
                        Price1 = result.result.default_model.item_info.origin_price + SP;
                    }
                    else
                    {
                        Price1 = result.result.default_model.item_info.special_price + SP;
                    }
                    // Item-level stock is used as the single row's stock.
                    stockcount = result.result.default_model.item_info.stock + SP;

                    string samesku = "--" + SP;
                    string hh = "1";

                    // This is the same row layout as in the sku branch, with size fixed to "图片色"
                    // and Price2 set to "--".
                    string skucombine = color + size + Price2 + ssskuImgRes + originPrice + Price1 + stockcount  + samesku + hh + QL;

                    dir.Add("商品SKU图构造", skucombine);
                    string img = result.result.default_model.item_info.imgs[0];
                    dir.Add("商品SKU图", img);

                }
                // When attributes exist, the colour and size lists come from their first and
                // second attribute groups, not from the SKU titles.
                if (result.result.default_model.sku_properties.attr_list != null)
                {
                    string property0 = "";
                    string property1 = "";
                    // attr_list[0] is read without a count check, so an empty list throws here.
                    if (result.result.default_model.sku_properties.attr_list[0].attr_title != "")
                    {
                        // Joins the values of the first group. For example, values 红 and 蓝 give
                        // "红", QL, "蓝".
                        for (int ii = 0; ii < result.result.default_model.sku_properties.attr_list[0].attr_values.Count; ii++)
                        {
                            if (property0 != "")
                            {
                                property0 = property0 + QL + result.result.default_model.sku_properties.attr_list[0].attr_values[ii].attr_value; ;

                            }
                            else
                            {

                                property0 = result.result.default_model.sku_properties.attr_list[0].attr_values[ii].attr_value;



                            }

                        }




                    }
                    // The second group is optional. When it is absent, property1 stays empty and
                    // 尺码 is added as "".
                    if (result.result.default_model.sku_properties.attr_list.Count > 1)
                    {
                        if (result.result.default_model.sku_properties.attr_list[1].attr_title != "")
                        {
                            for (int ii = 0; ii < result.result.default_model.sku_properties.attr_list[1].attr_values.Count; ii++)
                            {
                                if (property1 != "")
                                {
                                    property1 = property1 + QL + result.result.default_model.sku_properties.attr_list[1].attr_values[ii].attr_value;

                                }
                                else
                                {

                                    property1 = result.result.default_model.sku_properties.attr_list[1].attr_values[ii].attr_value;

                                }
                            }

                        }
                    }

                    // Both keys are added even when a group's title is empty. In that case the
                    // value is "".
                    dir.Add("颜色", property0);
                    dir.Add("尺码", property1);





                }
                else
                {
                    //颜色----尺码----
                    // size and Price2 still end with the row's field separator.
                    size = size.Replace(SP, "");
                    // After stripping SP, the item-level path gives size "图片色" and Price2 "--".
                    // That yields 颜色 "图片色" and 尺码 "". A sku array with no titles leaves size "",
                    // which also yields 颜色 "图片色".
                    Price2 = Price2.Replace(SP, "");
                    if (size != "" && size != "--")
                    {


                        // With sku rows, colour and size come from the last row's title parts.
                        dir.Add("颜色", size);

                        if (Price2 != "" && Price2 != "--" && Price2 != "--*M*-*FG3*")
                        {


                            dir.Add("尺码", Price2);
                        }
                        else
                        {

                            dir.Add("尺码", "");
                        }
                    }
                    else
                    {
                        dir.Add("颜色", "图片色");
                        dir.Add("尺码", "");

                    }

                }

                // The title comes straight from item_info.item_name.
                dir.Add("商品标题", result.result.default_model.item_info.item_name);
                string origin_price = "";
                // A price range keeps its text, with each dash turned into a tilde. For example,
                // "19.9-29.9" becomes "19.9~29.9". A null origin_price throws on Split.
                string[] originPriceParts = result.result.default_model.item_info.origin_price.Split('-');
                if (originPriceParts.Length > 1)
                {

                    origin_price = result.result.default_model.item_info.origin_price.Replace("-", "~");

                }
                else
                {
                    origin_price = result.result.default_model.item_info.origin_price;



                }
                dir.Add("原价", origin_price);
                String Special_price = "";
                // 商品价格 prefers the special price, reformatted the same way. Otherwise it reuses
                // the reformatted origin price.
                if (result.result.default_model.item_info.special_price != null)
                {
                    string[] specialPriceParts = result.result.default_model.item_info.special_price.Split('-');
                    if (specialPriceParts.Length > 1)
                    {

                        Special_price = result.result.default_model.item_info.special_price.Replace("-", "~");

                    }
                    else
                    {

                        Special_price = result.result.default_model.item_info.special_price;

                    }
                    dir.Add("商品价格", Special_price);
                }
                else
                {
                    dir.Add("商品价格", origin_price);
                }

                // Joins every main image URL with QL. No images leaves 商品主图 empty.
                if (result.result.default_model.item_info.imgs.Count > 0)
                {
                    for (int ii = 0; ii < result.result.default_model.item_info.imgs.Count; ii++)
                    {

                        if (mainpic != "")
                        {
                            mainpic = mainpic + QL + result.result.default_model.item_info.imgs[ii];
                        }
                        else
                        {
                            mainpic = result.result.default_model.item_info.imgs[ii];
                        }

                    }
                }
                dir.Add("商品主图", mainpic);
                // ID, category and stock are copied as the model holds them.
                dir.Add("商品ID", result.result.default_model.item_info.item_id);
                dir.Add("商品分类ID", result.result.default_model.item_info.bg_category_id);
                dir.Add("商品库存", result.result.default_model.item_info.stock);
                // The item ID is placed inside a JSON param value in the query string.
                string url = "https://thor.weidian.com/detail/getDetailDesc/1.0?param={\"vitemId\":\"" +
                result.result.default_model.item_info.item_id + "\"}";
                // The description JSON is fetched with a GET and decoded as UTF-8. A failed
                // request or an unexpected shape ends the parse, after all the keys above have
                // been added.
                string descJson = this.OpenUrl(url, "Get", "", false, null, Encoding.GetEncoding("utf-8"));
                weidianitem_detail result_details = JsonConvert.DeserializeObject<weidianitem_detail>(descJson);
                // The first description entry's text is used as the description, even when it is
                // null.
                dir.Add("商品描述", result_details.result.item_detail.desc_content[0].text);
                if (result_details.result.item_detail.desc_content[0].text != null)
                {
                    if (result_details.result.item_detail.desc_content[0].text.Contains("ISBN编号"))
                    {
                        // Turns the full-width colon into an ASCII one, so a single marker finds
                        // the label either way.
                        string desc = result_details.result.item_detail.desc_content[0].text.Replace("ISBN编号：", "ISBN编号:");
                        // Takes the text after "ISBN编号:" (either colon) up to the next space. The
                        // key is added only when that label and a space after it occur.
                        List<string> found = BaseTools.str_FindStr(desc, "ISBN编号:", " ", 0, true, false, false, "", "", "", "");
                        if (found.Count > 0)
                        {
                            string AttrStr = "ISBN编号:" + found[0];
                            dir.Add("商品属性", AttrStr);
                        }

                    }




                }
                // Joins the url of every description entry with QL. A null url in the middle adds
                // nothing between two markers. While the list is still empty, a null url leaves
                // pics null until a url appears.
                for (int ii = 0; ii < result_details.result.item_detail.desc_content.Count; ii++)
                {
                    if (pics != "" && pics != null)
                    {
                        pics = pics + QL + result_details.result.item_detail.desc_content[ii].url;
                    }
                    else
                    {
                        pics = result_details.result.item_detail.desc_content[ii].url;
                    }

                }


                // Holds every description entry's url joined by QL.
                dir.Add("商品详情图", pics);
            

            }
            catch (Exception)
            {
            }

            // The dictionary may hold only part of the keys if any step above threw.
            return dir;
        }

        /// <summary>
        /// Not supported for this platform; calling it always throws.
        /// </summary>
        public Dictionary<string, string> Get_Brands(string CategoryID)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Always throws NotSupportedException.
        /// </summary>
        public string Login(string uName, string passwd)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Always throws; item lookup goes through Get_ItemInfo with page JSON instead.
        /// </summary>
        public Dictionary<string, string> Get_ItemInfoByGoodID(string GoodID)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Both category overloads always throw NotSupportedException.
        /// </summary>
        public global::PTTools.Model.Category_List Get_Category()
        {
            throw new NotSupportedException();
        }

        public global::PTTools.Model.Category_List Get_Category(string cateID)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
