// A stand-in for the shopping sites' item pages and the second requests of the item parsers
// (price and stock, descriptions, SKUs, the goods APIs, pictures): the sites can't be had here.
// It answers from the "products" list of the data file, one record per item:
//   site           taobao, tianmao, 1688, mogujie, meilishuo, juanpi, suning, weidian, pdd, ...
//   id             the id the second requests name (suning: the partNumber of the page)
//   link, page     the item page's address and its html, served in the site's charset
//   descUrl        the description address that the page names (taobao, tianmao, 1688)
//   title, desc, category, price, originalPrice, stock, pictures [], descPictures [],
//   attributes {name: value}, skus [{key, color, size, price, originalPrice, stock, image}]
//                  (prices in yuan; taobao and tianmao keys are the page's "pid:vid;pid:vid",
//                  jd keys the SKU ids)
// Any address that an item's record names and that ends in a picture extension gets a picture.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;

namespace Sites
{
    public static class ItemPages
    {
        /// <summary>Taobao and TianMao price and stock.</summary>
        [Route("/service/getData/1/p2/item/detail/sib.htm")]
        public static string Sib(Request r)
        {
            JObject item = Item(r, r.Query["itemId"], "taobao", "tianmao");
            JObject original = new JObject { ["def"] = new JObject { ["price"] = Yuan(item["originalPrice"] ?? item["price"]) } };
            JObject promo = new JObject { ["def"] = Promo(item["price"]) };
            JObject stock = new JObject();
            foreach (JObject s in Skus(item))
            {
                string key = ";" + (string)s["key"] + ";";
                original[key] = new JObject { ["price"] = Yuan(s["originalPrice"] ?? s["price"]) };
                promo[key] = Promo(s["price"]);
                stock[key] = new JObject { ["stock"] = (int?)s["stock"] ?? 0 };
            }
            JObject data = new JObject
            {
                ["originalPrice"] = original,
                ["dynStock"] = new JObject { ["sku"] = stock, ["stock"] = Stock(item) },
                ["promotion"] = new JObject { ["promoData"] = promo, ["saleDetailMap"] = new JObject() }
            };
            return Json(new JObject { ["code"] = new JObject { ["code"] = 0, ["message"] = "SUCCESS" }, ["data"] = data });
        }

        /// <summary>JD's price lookup: price and original price of each J_{SKU id} asked for (a jd item's SKU, or the item itself).</summary>
        [Route("/prices/mgets")]
        public static string JdPrices(Request r)
        {
            JArray prices = new JArray();
            foreach (string id in (r.Query["skuIds"] ?? "").Split(','))
            {
                string sku = id.Trim().Replace("J_", "");
                JToken s = r.List("products").Where(i => (string)i["site"] == "jd")
                    .Select(i => Skus(i).FirstOrDefault(k => (string)k["key"] == sku) ?? ((string)i["id"] == sku ? i : null))
                    .FirstOrDefault(x => x != null);
                if (s != null)
                {
                    prices.Add(new JObject { ["id"] = "J_" + sku, ["p"] = Yuan(s["price"]), ["op"] = Yuan(s["originalPrice"] ?? s["price"]) });
                }
            }
            return Json(prices);
        }

        /// <summary>MoGuJie's (and Meilishuo's) description, attributes and detail pictures.</summary>
        [Route("/ajax/mgj.pc.detailinfo/v1")]
        public static string MoGuJieDetail(Request r)
        {
            JObject item = Item(r, r.Query["itemId"], "mogujie", "meilishuo");
            JArray set = new JArray(Attributes(item).Select(a => new JObject { ["key"] = a.Name, ["value"] = (string)a.Value }));
            JObject result = new JObject
            {
                ["desc"] = (string)item["desc"] ?? "",
                ["itemParams"] = new JObject { ["info"] = new JObject { ["set"] = set } },
                ["detailImage"] = new JArray(new JObject { ["list"] = new JArray(Strings(item["descPictures"])), ["key"] = "详情" })
            };
            return Json(new JObject { ["data"] = new JObject { ["result"] = result }, ["returnCode"] = "1001", ["success"] = true });
        }

        /// <summary>juanpi's SKUs: size, colour and picture of each.</summary>
        [Route("/shop/getSku")]
        public static string JuanpiSku(Request r)
        {
            JObject item = Item(r, r.Query["gid"], "juanpi");
            JArray info = new JArray();
            foreach (JObject s in Skus(item))
            {
                JObject o = new JObject { ["ss_av_fvalue"] = s["size"], ["ss_av_zvalue"] = s["color"], ["stock"] = (int?)s["stock"] ?? 0 };
                if (s["image"] != null)
                {
                    o["ss_av_zpic"] = s["image"];
                }
                info.Add(o);
            }
            return Json(new JObject { ["status"] = 1, ["skudata"] = new JObject { ["info"] = info } });
        }

        /// <summary>WeiDian's item info, asked for by PTCommonTools.Get_ItemInfo.</summary>
        [Route("/detail/getItemInfo/1.0")]
        public static string WeiDianItem(Request r)
        {
            JObject item = Item(r, VitemId(r), "weidian");
            JObject info = new JObject
            {
                ["item_id"] = item["id"], ["item_name"] = item["title"], ["bg_category_id"] = (string)item["category"] ?? "",
                ["origin_price"] = Yuan(item["originalPrice"] ?? item["price"]), ["special_price"] = Yuan(item["price"]),
                ["stock"] = Stock(item).ToString(), ["imgs"] = new JArray(Strings(item["pictures"]))
            };
            // Each SKU's fields in the order the parser cuts them out: title last, stock before img.
            JArray skus = new JArray(Skus(item).Select(s => new JObject
            {
                ["origin_price"] = Yuan(s["originalPrice"] ?? s["price"]), ["price"] = Yuan(s["price"]),
                ["stock"] = ((int?)s["stock"] ?? 0).ToString(), ["img"] = (string)s["image"] ?? "",
                ["title"] = string.Join(",", new[] { (string)s["color"], (string)s["size"] }.Where(v => !string.IsNullOrEmpty(v)))
            }));
            JArray attrs = new JArray();
            foreach (string[] p in new[] { new[] { "颜色", "color" }, new[] { "尺码", "size" } })
            {
                string[] values = Skus(item).Select(s => (string)s[p[1]]).Where(v => !string.IsNullOrEmpty(v)).Distinct().ToArray();
                if (values.Length > 0)
                {
                    attrs.Add(new JObject { ["attr_title"] = p[0], ["attr_values"] = new JArray(values.Select(v => new JObject { ["attr_value"] = v })) });
                }
            }
            JObject props = new JObject { ["sku"] = skus.Count > 0 ? skus : null, ["attr_list"] = attrs.Count > 0 ? attrs : null };
            return Json(new JObject { ["status"] = new JObject { ["code"] = 0 }, ["result"] = new JObject { ["default_model"] = new JObject { ["item_info"] = info, ["sku_properties"] = props } } });
        }

        /// <summary>WeiDian's description: its text, then one entry per picture.</summary>
        [Route("/detail/getDetailDesc/1.0")]
        public static string WeiDianDesc(Request r)
        {
            JObject item = Item(r, VitemId(r), "weidian");
            JArray content = new JArray(new JObject { ["text"] = (string)item["desc"] ?? "" });
            foreach (string p in Strings(item["descPictures"]))
            {
                content.Add(new JObject { ["url"] = p });
            }
            return Json(new JObject { ["status"] = new JObject { ["code"] = 0 }, ["result"] = new JObject { ["item_detail"] = new JObject { ["desc_content"] = content } } });
        }

        /// <summary>
        /// Addresses whose path holds the item: item pages, descriptions, pictures, PDD's goods API,
        /// suning's price. Anything else is not found.
        /// </summary>
        [Route("*")]
        public static string ByAddress(Request r)
        {
            Uri raw = r.Raw.RawUrl.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? new Uri(r.Raw.RawUrl) : r.Raw.Url;
            if (r.Path.StartsWith("/v3/goods/"))
            {
                return PddGoods(Item(r, r.Path.Substring("/v3/goods/".Length), "pdd"));
            }
            if (r.Path.StartsWith("/nspcsale_2_"))
            {
                // nspcsale_2_{category}_{partNumber}_{vendorCode}_..._1_.html
                return SuningPrice(Item(r, r.Path.Split('_')[3], "suning"));
            }
            foreach (JObject item in r.List("products"))
            {
                string site = (string)item["site"];
                if (Same(item["link"], r.Host, raw))
                {
                    return r.Send(Charset(site).GetBytes((string)item["page"] ?? ""), "text/html");
                }
                if (Same(item["descUrl"], r.Host, raw))
                {
                    string imgs = string.Concat(Strings(item["descPictures"]).Select(p => "<img src=\"" + p + "\"/>"));
                    string html = "<p>" + Html((string)item["desc"]) + "</p><p>" + imgs + "</p>";
                    // 1688 sends it inside a JSON string, the others inside a script string.
                    string body = site == "1688" ? "var offer_details=" + JsonConvert.SerializeObject(new { content = html }) + ";" : "var desc='" + html + "';";
                    return r.Send(Encoding.GetEncoding("gbk").GetBytes(body), "text/html");
                }
            }
            string ext = Path.GetExtension(r.Path).ToLowerInvariant();
            string address = "//" + r.Host + r.Path;
            if (new[] { ".jpg", ".jpeg", ".png", ".gif" }.Contains(ext) && r.List("products").Any(i => i.ToString(Formatting.None).Contains(address)))
            {
                return r.Send(Picture(address, ext), ext == ".png" ? "image/png" : ext == ".gif" ? "image/gif" : "image/jpeg");
            }
            r.Response.StatusCode = 404;
            return "stand-in: nothing at " + r.Host + r.Path;
        }

        private static string PddGoods(JObject item)
        {
            JArray gallery = new JArray();
            foreach (string p in Strings(item["pictures"]))
            {
                gallery.Add(new JObject { ["url"] = p, ["type"] = 1 });
            }
            foreach (string p in Strings(item["descPictures"]))
            {
                gallery.Add(new JObject { ["url"] = p, ["type"] = 2 });
            }
            JArray skus = new JArray();
            int n = 0;
            foreach (JObject s in Skus(item))
            {
                JArray specs = new JArray();
                if (s["color"] != null) specs.Add(new JObject { ["spec_key"] = "颜色", ["spec_value"] = s["color"] });
                if (s["size"] != null) specs.Add(new JObject { ["spec_key"] = "尺码", ["spec_value"] = s["size"] });
                skus.Add(new JObject
                {
                    ["sku_id"] = (string)s["key"] ?? (string)item["id"] + "-" + ++n, ["goods_id"] = item["id"], ["thumb_url"] = (string)s["image"] ?? "",
                    ["specs"] = specs, ["group_price"] = Cents(s["price"] ?? item["price"]),
                    ["normal_price"] = Cents(s["originalPrice"] ?? s["price"] ?? item["price"]), ["quantity"] = (int?)s["stock"] ?? 0
                });
            }
            JObject goods = new JObject
            {
                ["goods_id"] = item["id"], ["goods_name"] = item["title"], ["goods_desc"] = (string)item["desc"] ?? "",
                ["image_url"] = Strings(item["pictures"]).FirstOrDefault() ?? "",
                ["min_on_sale_group_price"] = Cents(item["price"]), ["min_on_sale_normal_price"] = Cents(item["originalPrice"] ?? item["price"]),
                ["market_price"] = Cents(item["originalPrice"] ?? item["price"]), ["gallery"] = gallery, ["sku"] = skus
            };
            return Json(goods);
        }

        private static string SuningPrice(JObject item)
        {
            JObject sale = new JObject
            {
                ["partNumber"] = item["id"], ["promotionPrice"] = Yuan(item["price"]),
                ["refPrice"] = Yuan(item["originalPrice"] ?? item["price"]), ["netPrice"] = Yuan(item["price"]), ["invStatus"] = Stock(item) > 0 ? "1" : "2"
            };
            return "pcData(" + Json(new JObject { ["data"] = new JObject { ["price"] = new JObject { ["saleInfo"] = new JArray(sale) } } }) + ")";
        }

        /// <summary>The item of one of the sites with that id; an unknown id is not found.</summary>
        private static JObject Item(Request r, string id, params string[] sites)
        {
            JObject item = r.List("products").FirstOrDefault(i => sites.Contains((string)i["site"]) && (string)i["id"] == id);
            if (item == null)
            {
                r.Response.StatusCode = 404;
                throw new ArgumentException("no " + sites[0] + " item " + id);
            }
            return item;
        }

        private static string VitemId(Request r)
        {
            try { return (string)JObject.Parse(r.Query["param"] ?? "")["vitemId"]; }
            catch (JsonException) { return null; }
        }

        private static bool Same(JToken address, string host, Uri url)
        {
            string a = (string)address;
            Uri u;
            return !string.IsNullOrEmpty(a) && Uri.TryCreate(a.StartsWith("//") ? "http:" + a : a, UriKind.Absolute, out u)
                && string.Equals(u.Host, host, StringComparison.OrdinalIgnoreCase) && u.PathAndQuery == url.PathAndQuery;
        }

        private static Encoding Charset(string site)
        {
            switch (site)
            {
                case "taobao":
                case "tianmao":
                case "jd":
                    return Encoding.GetEncoding("gbk");
                case "wbssfs":
                    return Encoding.GetEncoding("gb2312");
                default:
                    return Encoding.UTF8;
            }
        }

        /// <summary>A small picture in a colour of its own address.</summary>
        private static byte[] Picture(string address, string ext)
        {
            int h = address.Aggregate(17, (a, c) => a * 31 + c);
            using (Bitmap b = new Bitmap(16, 16))
            using (Graphics g = Graphics.FromImage(b))
            using (MemoryStream ms = new MemoryStream())
            {
                g.Clear(Color.FromArgb(255, h & 0xFF, (h >> 8) & 0xFF, (h >> 16) & 0xFF));
                b.Save(ms, ext == ".png" ? ImageFormat.Png : ext == ".gif" ? ImageFormat.Gif : ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }

        private static JArray Skus(JObject item)
        {
            return item["skus"] as JArray ?? new JArray();
        }

        private static JProperty[] Attributes(JObject item)
        {
            return (item["attributes"] as JObject ?? new JObject()).Properties().ToArray();
        }

        private static string[] Strings(JToken list)
        {
            return (list as JArray ?? new JArray()).Select(t => (string)t).ToArray();
        }

        /// <summary>The item's stock: its own, or the sum of its SKUs'.</summary>
        private static int Stock(JObject item)
        {
            return (int?)item["stock"] ?? Skus(item).Sum(s => (int?)s["stock"] ?? 0);
        }

        private static string Yuan(JToken price)
        {
            return price == null ? null : ((decimal)price).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
        }

        private static long Cents(JToken price)
        {
            return price == null ? 0 : (long)Math.Round((decimal)price * 100);
        }

        private static JArray Promo(JToken price)
        {
            return new JArray(new JObject { ["price"] = Yuan(price), ["type"] = "price" });
        }

        private static string Html(string text)
        {
            return System.Net.WebUtility.HtmlEncode(text ?? "").Replace("'", "&#39;");
        }

        /// <summary>JSON with every non-ASCII character escaped, so that any charset reads it.</summary>
        private static string Json(JToken t)
        {
            return JsonConvert.SerializeObject(t, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii });
        }
    }
}
