/*
 * Turns the HTML of one product page into a dictionary of Chinese-keyed fields: title, item code,
 * prices, main and detail pictures, sizes, colours, SKU pictures and attributes. Multi-value
 * fields are joined with the "*M*-*FG2*" separator. Get_ItemInfo reads the title first, and a page
 * without one stops there. Otherwise it collects several identifiers from the page and builds a
 * price-service URL from them, then makes one GET request through OpenUrl and reads the prices
 * from the reply text. Every other interface member throws NotImplementedException.
 */
using MoGuJie.common;
using PTTools;
using PTTools.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace TaoBaoTest.PTTools
{
    public class suningTools : K3CommonTools, I_PtTools
    {
        public bool DownloadPicture(string PicPath, string SavePath)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, string> Get_Brands(string CategoryID)
        {
            throw new NotImplementedException();
        }

        public Category_List Get_Category()
        {
            throw new NotImplementedException();
        }

        public Category_List Get_Category(string cateID)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, string> Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic)
        {
            // These three lists stay empty unless a SKU block is found, and GetSkuMapStr receives
            // them as they stand at the end.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            List<string> list = new List<string>();
            List<string> clrlist = new List<string>();
            List<string> picPath = new List<string>();
            string originalPrice = "";
            string promotionPrice = "";
            //start product title
            string leftStr = "\"itemDisplayName\":\"";
            string rightStr = "\"";
            List<string> liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            if (liststr.Count > 0)
            {
                //product title has been obtained
                dic.Add("商品标题", liststr[0]);
            }
            else
            {
                // Without a title the result holds only "商品存在" = "0", and no price request is
                // made.
                dic.Add("商品存在", "0");
                return dic;
            }
            //start product code
            leftStr = "货号</span> </div> </td> <td class=\"val\">";
            rightStr = "</td>";
            liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            if (liststr.Count > 0)
            {
                //product code has been obtained
                dic.Add("商品货号", liststr[0]);
            }
            //start product catagory
            leftStr = "\"prdTypeVal\":\"";
            rightStr = "\"";
            liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            string category = "";
            if (liststr.Count > 0)
            {
                category = liststr[0];
                // The literal "textContent" counts as no category, so the partNumber fallback
                // below takes over.
                if (category == "textContent")
                {
                    category = "";
                }
            }
            leftStr = "\"partNumber\":\"";
            rightStr = "\"";
            liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            string partNumber = "";
            if (liststr.Count > 0)
            {
                partNumber = liststr[0];
            }
            leftStr = "\"vendorCode\":\"";
            rightStr = "\"";
            liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            string vendorCode = "";
            if (liststr.Count > 0)
            {
                vendorCode = liststr[0];
            }
            leftStr = "\"cmmdtyType\":\"";
            rightStr = "\"";
            liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            string cmmdtyType = "";
            if (liststr.Count > 0)
            {
                cmmdtyType = liststr[0];
            }
            leftStr = "\"catenIds\":\"";
            rightStr = "\"";
            liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            string catenIds = "";
            if (liststr.Count > 0)
            {
                catenIds = liststr[0];
            }
            leftStr = "\"weight\":\"";
            rightStr = "\"";
            liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            string weight = "";
            if (liststr.Count > 0)
            {
                weight = liststr[0];
            }
            leftStr = "a gid=\"";
            rightStr = "\"";
            liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr);
            string gid = "";
            if (liststr.Count > 0)
            {
                gid = liststr[0];
            }
            // A missing category is replaced by partNumber, so that URL segment is never empty
            // when partNumber was found. Example: no prdTypeVal and partNumber "000123" give
            // "nspcsale_2_000123_000123_...".
            if (category == "")
            {
                category = partNumber;
            }
            // The scraped values go into fixed positions between underscores. A value that was not
            // found leaves an empty segment, so the positions of the values after it do not shift.
            string priceUrl = "http://pas.suning.com/nspcsale_2_" + category + "_" + partNumber + "_" + vendorCode + "_30_022_0220101_" + gid + "_1000289_9281_12250_" + cmmdtyType + "___" + catenIds + "_" + weight + "_1_.html?callback=pcData";
            // The reply is searched as plain text for the price markers; the callback wrapper
            // around it is not parsed.
            string priceReply = OpenUrl(priceUrl, "Get");
            leftStr = "promotionPrice\":\"";
            rightStr = "\"";
            // Duplicates are removed before the first remaining promotionPrice is taken.
            liststr = K3CommonTools.DelRepeatData(BaseTools.str_FindStr(priceReply, leftStr, rightStr, 0));
            // A price response with no promotionPrice leaves promotionPrice empty.
            if (liststr.Count > 0)
            {
                promotionPrice = liststr[0];
            }
            leftStr = "refPrice\":\"";
            rightStr = "\"";
            liststr = K3CommonTools.DelRepeatData(BaseTools.str_FindStr(priceReply, leftStr, rightStr, 0));
            // refPrice is preferred as the original price; netPrice is read only when no refPrice
            // appears in the reply.
            if (liststr.Count == 0)
            {
                leftStr = "netPrice\":\"";
                rightStr = "\"";
                liststr = K3CommonTools.DelRepeatData(BaseTools.str_FindStr(priceReply, leftStr, rightStr, 0));
            }
            // Both price keys depend on finding an original price. If neither refPrice nor
            // netPrice exists, only "商品价格存在" = "0" is added and a found promotionPrice is not
            // stored in dic, though it is still passed to GetSkuMapStr.
            if (liststr.Count > 0)
            {
                originalPrice = liststr[0];
                dic.Add("商品原价", originalPrice);
                dic.Add("商品价格", promotionPrice);
            }
            else
            {
                dic.Add("商品价格存在", "0");
            }
            // The thumbnail list is cut out first, up to its closing </ul>, and the large-image
            // links are then searched only inside that block.
            leftStr = "class=\"imgzoom-thumb-main\"";
            rightStr = "</ul>";
            liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr, 1, false, false, false, "", "", "https:", "http:");
            leftStr = "src-large=\"";
            rightStr = ".jpg";
            if (liststr.Count > 0)
            {
                liststr = BaseTools.str_FindStr(liststr[0], leftStr, rightStr, 0, false, false, false, "http:", ".jpg");
            }
            else
            {
                // Searching an empty string keeps liststr as an empty list, so the main-picture
                // field is still added, as an empty string.
                liststr = BaseTools.str_FindStr("", leftStr, rightStr, 0, false, false, false, "http:", ".jpg");
            }
            string mainPics = "";
            // Example: items ["a.jpg","b.jpg"] become "a.jpg*M*-*FG2*b.jpg"; an empty list gives
            // "".
            foreach (string item in liststr)
            {
                if (mainPics != "")
                {
                    mainPics = mainPics + "*M*-*FG2*" + item;
                    continue;
                }
                mainPics = item;
            }
            dic.Add("商品主图", mainPics);
            leftStr = "\"pro-detail-pics";
            rightStr = "\"J-procon-param";
            // The detail pictures come from the text between the picture section and the parameter
            // section, read from their src2 attributes.
            List<string> source = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr, 1, false, false, false, "", "", "https:", "http:");
            leftStr = "src2=\"";
            rightStr = "\"";
            if (source.Count > 0)
            {
                source = BaseTools.str_FindStr(source[0], leftStr, rightStr, 0);
            }
            else
            {
                source = BaseTools.str_FindStr("", leftStr, rightStr, 0);
            }
            string detailPics = "";
            foreach (string item in source)
            {
                string line = item;
                if (!item.Contains("http:"))
                {
                    line = "http:" + line;
                }
                if (detailPics != "")
                {
                    detailPics = detailPics + "*M*-*FG2*" + line;
                    continue;
                }
                detailPics = line;
            }
            dic.Add("商品详情图", detailPics);
            //start product SKU
            leftStr = "tip-infor";
            rightStr = "</li> </ul> <input";
            // Each "tip-infor" block is one SKU selector. Two blocks are read as colours (first)
            // and sizes (second), and one block as colours only. Any other count, including none,
            // adds no size, colour or SKU-picture keys.
            liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr, 0);
            List<string> skuBlocks = liststr;
            if (liststr.Count == 2)
            {
                // 搜索尺码
                leftStr = "title=\"";
                rightStr = "\"";
                liststr = BaseTools.str_FindStr(skuBlocks[1], leftStr, rightStr, 0);
                // The sizes are kept in list so they can go to GetSkuMapStr as the first argument.
                list = liststr;
                string sizeText = "";
                foreach (string item in liststr)
                {
                    if (sizeText != "")
                    {
                        sizeText = sizeText + "*M*-*FG2*" + item;
                        continue;
                    }
                    sizeText = item;
                }
                dic.Add("商品尺码", sizeText);
                // 搜索颜色
                leftStr = "title=\"";
                rightStr = "\"";
                liststr = BaseTools.str_FindStr(skuBlocks[0], leftStr, rightStr, 0);
                clrlist = liststr;
                string colorText = "";
                foreach (string item in liststr)
                {
                    if (colorText != "")
                    {
                        colorText = colorText + "*M*-*FG2*" + item;
                        continue;
                    }
                    colorText = item;
                }
                dic.Add("商品颜色", colorText);
                leftStr = "src=\"";
                rightStr = "\"";
                // The swatch sources come from the colour block, the same block the colour titles
                // were read from, so picture i and colour i belong to the same swatch as long as
                // every swatch has both attributes.
                liststr = BaseTools.str_FindStr(skuBlocks[0], leftStr, rightStr, 0, false, false, false, "http:", "", "60x60", "800x800");
                // A first entry of exactly "http:" means the first swatch had an empty src; it is
                // then replaced with the first main picture. A colour block with no src attribute
                // gives an empty SKU picture field.
                if (liststr.Count > 0 && liststr[0] == "http:")
                {
                    if (dic.ContainsKey("商品主图"))
                    {
                        // The placeholder is replaced by the first entry of the main-picture
                        // string after splitting it with Helper.splitSpecial; the remaining swatch
                        // entries are kept unchanged.
                        liststr[0] = Helper.splitSpecial(dic["商品主图"], Helper.split_str1, true)[0];
                        picPath = liststr;
                        string skuPicText = "";
                        foreach (string item in liststr)
                        {
                            if (skuPicText != "")
                            {
                                skuPicText = skuPicText + "*M*-*FG2*" + item;
                                continue;
                            }
                            skuPicText = item;
                        }
                        dic.Add("商品SKU图", skuPicText);
                    }
                }
                else
                {
                    picPath = liststr;
                    string skuPicText = "";
                    foreach (string item in liststr)
                    {
                        if (skuPicText != "")
                        {
                            skuPicText = skuPicText + "*M*-*FG2*" + item;
                            continue;
                        }
                        skuPicText = item;
                    }
                    dic.Add("商品SKU图", skuPicText);
                }
            }
            else if (liststr.Count == 1)
            {
                // 仅搜索颜色
                leftStr = "title=\"";
                rightStr = "\"";
                // Here liststr still holds the single block, so liststr[0] and skuBlocks[0] are the
                // same text.
                liststr = BaseTools.str_FindStr(liststr[0], leftStr, rightStr, 0);
                clrlist = liststr;
                string colorText = "";
                foreach (string item in liststr)
                {
                    if (colorText != "")
                    {
                        colorText = colorText + "*M*-*FG2*" + item;
                        continue;
                    }
                    colorText = item;
                }
                dic.Add("商品颜色", colorText);
                leftStr = "src=\"";
                rightStr = "\"";
                liststr = BaseTools.str_FindStr(skuBlocks[0], leftStr, rightStr, 0, false, false, false, "http:", "", "60x60", "800x800");
                picPath = liststr;
                string skuPicText = "";
                foreach (string item in liststr)
                {
                    if (skuPicText != "")
                    {
                        skuPicText = skuPicText + "*M*-*FG2*" + item;
                        continue;
                    }
                    skuPicText = item;
                }
                dic.Add("商品SKU图", skuPicText);
            }
            leftStr = "\"procon-param";
            rightStr = "<div id=\"J-procon-comment\"";
            // The parameter table is cut out from the parameter section up to the comment section.
            // Names and values are then read separately from that same block.
            liststr = BaseTools.str_FindStr(GoodPageStr, leftStr, rightStr, 1, false, false, false, "", "", " ", "");
            leftStr = "\"name-inner\"><span>";
            rightStr = "</span>";
            List<string> names = new List<string>();
            List<string> values = new List<string>();
            if (liststr.Count > 0)
            {
                names = BaseTools.str_FindStr(liststr[0], leftStr, rightStr, 0);
            }
            // This marker has no space between "td" and "class".
            leftStr = "<tdclass=\"val\">";
            rightStr = "</td>";
            if (liststr.Count > 0)
            {
                values = BaseTools.str_FindStr(liststr[0], leftStr, rightStr, 0);
            }
            string attributes = "";
            // Names and values are paired by index; names past the last value cell are left out.
            // Example: names ["材质","产地"] with values ["棉","上海"] give "材质:棉*M*-*FG2*产地:上海".
            for (int i = 0; i < names.Count && i < values.Count; i++)
            {
                if (attributes != "")
                {
                    attributes = attributes + "*M*-*FG2*" + names[i] + ":" + values[i];
                    continue;
                }
                attributes = names[i] + ":" + values[i];
            }
            dic.Add("商品属性", attributes);
            // Sizes, colours and SKU pictures go in as separate lists; both prices are empty strings
            // when the price lookup found nothing.
            List<string> skuList = GetSkuMapStr(list, clrlist, picPath, promotionPrice, originalPrice);
            // The SKU strings built by GetSkuMapStr are stored as one separator-joined value; an
            // empty list gives "".
            dic.Add("商品SKU图构造", string.Join("*M*-*FG2*", skuList.ToArray()));
            return dic;
        }

        public Dictionary<string, string> Get_ItemInfoByGoodID(string GoodID)
        {
            throw new NotImplementedException();
        }

        public string Login(string uName, string passwd)
        {
            throw new NotImplementedException();
        }
    }
}
