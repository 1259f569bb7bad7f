// Stand-in routes (part of the stubs/sites stand-in server; the real services are not rebuilt) for
// the Taobao sign-in page and the seller centre that PTTools.TaobaoTools calls: sign-in, the
// category tree and its brands, publish templates, the picture space (upload, list, delete) and
// item submission, shaped as TaobaoTools reads them. They answer from the data file's
// "taobaoSeller" block:
//   accounts    [{name, password, tokenExpired?}]: the post of the sign-in page answers the redirect
//               page for these; the token of a tokenExpired account is refused by the picture delete
//   categories  tree of {id, name, spell?, children [...] | brands [{id, name}], publish {title, items, catPath?}}
//               publish is the template (uiConfig) of a leaf; catPath defaults to the tree path
//   subProps    {pv: [controls]}: the async controls of an option whose uri is
//               /auction/json/sub_props.htm?... with param {"pv": ...}
//   pictures    [{pictureId, name, url}]: pictures already in the picture space
//   nextItemId  the id that the sell page gives to the next new item
// Uploaded pictures, deleted pictures and submitted items are kept by the running server (the
// data file is not written), so its answers follow them until it stops.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Sites
{
    public static class TaobaoSeller
    {
        private static readonly Dictionary<string, byte[]> Kept = new Dictionary<string, byte[]>();
        private static readonly List<JObject> Uploaded = new List<JObject>();
        private static readonly HashSet<string> Deleted = new HashSet<string>();
        private static readonly List<JObject> Submitted = new List<JObject>();
        private static readonly HashSet<string> ExpiredTokens = new HashSet<string>();
        private static readonly Encoding Gbk = Encoding.GetEncoding("gbk");

        /// <summary>The sign-in page sets _tb_token_; its post answers the redirect page for a known account.</summary>
        [Route("login.taobao.com/member/login.jhtml")]
        public static string Login(Request r)
        {
            if (r.Method != "POST")
            {
                r.Response.AppendHeader("Set-Cookie", "_tb_token_=" + Guid.NewGuid().ToString("N").Substring(0, 13) + "; Domain=.taobao.com; Path=/");
                return "<html><head><title>淘宝网 - 淘！我喜欢</title></head><body><form id=\"J_Form\" method=\"post\"></form></body></html>";
            }
            string name = First(r, "TPL_username"), password = First(r, "TPL_password");
            JObject account = (Block(r)["accounts"] as JArray ?? new JArray()).OfType<JObject>().FirstOrDefault(x => (string)x["name"] == name && (string)x["password"] == password);
            bool known = account != null;
            if (known && (bool?)account["tokenExpired"] == true)
            {
                ExpiredTokens.Add(First(r, "_tb_token_") ?? "");
            }
            string page = known
                ? "<html><head><title>页面跳转中</title><meta http-equiv=\"refresh\" content=\"0;url=https://www.taobao.com/\"></head><body></body></html>"
                : "<html><head><title>淘宝网 - 淘！我喜欢</title></head><body><div class=\"error\">账户名或登录密码不正确</div></body></html>";
            return r.Send(Gbk.GetBytes(page), "text/html; charset=gbk");
        }

        /// <summary>
        /// Without sid the top categories; with the sid of a category its children (block 类目), or,
        /// for a leaf, its brands (block 品牌). GBK, as the client reads it.
        /// </summary>
        [Route("upload.taobao.com/auction/json/reload_cats.htm")]
        public static string ReloadCats(Request r)
        {
            JArray blocks = new JArray();
            string sid = r.Query["sid"];
            JObject node = sid == null ? null : Find(Tree(r), sid).LastOrDefault();
            if (sid == null || node != null && node["children"] is JArray)
            {
                JArray cats = new JArray(((JArray)(sid == null ? Tree(r) : node["children"])).OfType<JObject>().Select(c =>
                    new JObject { ["spell"] = (string)c["spell"] ?? "", ["sid"] = (string)c["id"], ["leaf"] = c["children"] is JArray ? 1 : 2, ["name"] = (string)c["name"] }));
                blocks.Add(new JObject { ["pName"] = "类目", ["data"] = cats });
            }
            else if (node != null)
            {
                JArray brands = new JArray((node["brands"] as JArray ?? new JArray()).OfType<JObject>().Select(b =>
                    new JObject { ["spell"] = (string)b["spell"] ?? "", ["sid"] = (string)b["id"], ["name"] = (string)b["name"] }));
                blocks.Add(new JObject { ["pName"] = "品牌", ["data"] = brands });
            }
            string json = new JObject { ["data"] = blocks }.ToString(Formatting.None);
            return r.Send(Gbk.GetBytes(json), "application/json; charset=gbk");
        }

        /// <summary>The publish page of a category: its template in define("page_data", ...); none for a category without one.</summary>
        [Route("upload.taobao.com/auction/container/publish.htm")]
        public static string Publish(Request r)
        {
            List<JObject> path = Find(Tree(r), r.Query["catId"] ?? "");
            JObject template = path.Count == 0 ? null : path.Last()["publish"] as JObject;
            if (template == null)
            {
                return "<html><head><title>发布宝贝</title></head><body><p>该类目不能发布宝贝</p></body></html>";
            }
            JObject ui = (JObject)template.DeepClone();
            ui["catPath"] = ui["catPath"] ?? string.Join(">>", path.Select(c => (string)c["name"]));
            ui["title"] = ui["title"] ?? path.Last()["name"];
            return "<html><head><title>发布宝贝</title></head><body>\n<script>\ndefine(\"page_data\", "
                + new JObject { ["uiConfig"] = ui }.ToString(Formatting.None) + ");\n</script>\n</body></html>";
        }

        /// <summary>The async controls of an option, from subProps by the request's pv.</summary>
        [Route("upload.taobao.com/auction/json/sub_props.htm")]
        public static string SubProps(Request r)
        {
            JArray items = Block(r)["subProps"]?[r.Query["pv"] ?? ""] as JArray;
            return new JObject { ["data"] = items == null ? new JObject() : new JObject { ["items"] = items } }.ToString(Formatting.None);
        }

        /// <summary>The sell page names the id of the next new item.</summary>
        [Route("upload.taobao.com/auction/sell.jhtml")]
        public static string Sell(Request r)
        {
            return "<html><head><title>发布宝贝</title></head><body>\n<script>\nvar publishUrl = \"//upload.taobao.com/auction/container/publish.htm?itemNumId="
                + NextItemId(r) + "&isNew=true\";\n</script>\n</body></html>";
        }

        /// <summary>Records the submitted item (dataBody) under the next item id.</summary>
        [Route("upload.taobao.com/auction/container/item_upload.htm")]
        public static string ItemUpload(Request r)
        {
            string body = r.Form["dataBody"];
            if (string.IsNullOrEmpty(body))
            {
                return new JObject { ["success"] = false, ["message"] = "dataBody is empty" }.ToString(Formatting.None);
            }
            string id = NextItemId(r);
            JToken data;
            try { data = JToken.Parse(body); }
            catch (JsonException) { data = body; }
            Submitted.Add(new JObject { ["itemNumId"] = id, ["dataBody"] = data });
            return new JObject { ["success"] = true, ["itemNumId"] = id, ["url"] = "https://item.taobao.com/item.htm?id=" + id }.ToString(Formatting.None);
        }

        /// <summary>Keeps the uploaded picture (multipart part "file") and answers its address.</summary>
        [Route("stream.taobao.com/api/upload.api")]
        public static string Upload(Request r)
        {
            string type = r.Raw.ContentType ?? "";
            int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            // Latin-1 keeps one char per byte, so the file part comes back byte for byte.
            Encoding latin = Encoding.GetEncoding(28591);
            string all = latin.GetString(r.Bytes ?? new byte[0]);
            string name = null;
            byte[] file = null;
            if (b >= 0)
            {
                string sep = "--" + type.Substring(b + 9).Trim('"');
                foreach (string part in all.Split(new[] { sep }, StringSplitOptions.None))
                {
                    int h = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    string head = h < 0 ? "" : Encoding.UTF8.GetString(latin.GetBytes(part.Substring(0, h)));
                    int f = head.IndexOf("filename=\"", StringComparison.Ordinal);
                    if (f >= 0 && head.Contains("name=\"file\""))
                    {
                        name = head.Substring(f + 10, head.IndexOf('"', f + 10) - f - 10);
                        string content = part.Substring(h + 4);
                        file = latin.GetBytes(content.EndsWith("\r\n") ? content.Substring(0, content.Length - 2) : content);
                    }
                }
            }
            if (file == null)
            {
                return new JObject { ["success"] = false, ["status"] = 1, ["message"] = "no file" }.ToString(Formatting.None);
            }
            long max = (Block(r)["pictures"] as JArray ?? new JArray()).OfType<JObject>().Concat(Uploaded)
                .Select(p => { long n; return long.TryParse((string)p["pictureId"], out n) ? n : 0; }).DefaultIfEmpty(0).Max();
            string id = (max + 1).ToString();
            string url = "https://img.alicdn.com/tu/picture.jpg?fileId=" + id;
            Kept[id] = file;
            Uploaded.Add(new JObject { ["pictureId"] = id, ["name"] = name, ["url"] = url, ["size"] = file.Length });
            JObject o = new JObject { ["fileId"] = id, ["folderId"] = "0", ["url"] = url, ["fileName"] = name, ["size"] = file.Length.ToString() };
            return new JObject { ["object"] = o, ["total"] = 1, ["hasNext"] = false, ["success"] = true, ["status"] = 0, ["message"] = "" }.ToString(Formatting.None);
        }

        /// <summary>The bytes of an uploaded picture.</summary>
        [Route("img.alicdn.com/tu/picture.jpg")]
        public static string Picture(Request r)
        {
            byte[] bytes;
            if (Deleted.Contains(r.Query["fileId"] ?? "") || !Kept.TryGetValue(r.Query["fileId"] ?? "", out bytes))
            {
                r.Response.StatusCode = 404;
                return "stand-in: no picture " + r.Query["fileId"];
            }
            return r.Send(bytes, "image/jpeg");
        }

        /// <summary>A page (20 a page) of the pictures kept and not deleted.</summary>
        [Route("tadget.taobao.com/redaction/redaction/json.json")]
        public static string PictureList(Request r)
        {
            int page;
            page = int.TryParse(r.Query["page"], out page) && page > 0 ? page : 1;
            List<JObject> all = Pictures(r);
            JArray list = new JArray(all.Skip((page - 1) * 20).Take(20).Select(p => new JObject { ["pictureId"] = (string)p["pictureId"], ["name"] = p["name"], ["url"] = p["url"] }));
            return new JObject { ["success"] = true, ["module"] = new JObject { ["total"] = all.Count, ["page"] = page, ["list"] = list } }.ToString(Formatting.None);
        }

        /// <summary>Deletes the pictures named in file_ids (comma separated); refuses an expired token.</summary>
        [Route("tadget.taobao.com/redaction/redaction/delete-ttt.json")]
        public static string PictureDelete(Request r)
        {
            if (ExpiredTokens.Contains(r.Query["_tb_token_"] ?? ""))
            {
                return new JObject { ["success"] = false, ["message"] = "token expired" }.ToString(Formatting.None);
            }
            HashSet<string> kept = new HashSet<string>(Pictures(r).Select(p => (string)p["pictureId"]));
            int n = 0;
            foreach (string id in (r.Query["file_ids"] ?? "").Split(','))
            {
                if (kept.Contains(id.Trim()) && Deleted.Add(id.Trim()))
                {
                    n++;
                }
            }
            return new JObject { ["success"] = true, ["module"] = new JObject { ["deleted"] = n } }.ToString(Formatting.None);
        }

        private static JObject Block(Request r)
        {
            return r.Data["taobaoSeller"] as JObject ?? new JObject();
        }

        private static JArray Tree(Request r)
        {
            return Block(r)["categories"] as JArray ?? new JArray();
        }

        /// <summary>The path from a top category down to the category with that id; empty when none has it.</summary>
        private static List<JObject> Find(JArray level, string id)
        {
            foreach (JObject c in level.OfType<JObject>())
            {
                if ((string)c["id"] == id)
                {
                    return new List<JObject> { c };
                }
                List<JObject> below = Find(c["children"] as JArray ?? new JArray(), id);
                if (below.Count > 0)
                {
                    below.Insert(0, c);
                    return below;
                }
            }
            return new List<JObject>();
        }

        private static List<JObject> Pictures(Request r)
        {
            IEnumerable<JObject> data = (Block(r)["pictures"] as JArray ?? new JArray()).OfType<JObject>();
            return data.Concat(Uploaded).Where(p => !Deleted.Contains((string)p["pictureId"] ?? "")).ToList();
        }

        private static string NextItemId(Request r)
        {
            long first;
            first = long.TryParse((string)Block(r)["nextItemId"], out first) ? first : 1;
            return (first + Submitted.Count).ToString();
        }

        /// <summary>The first value of a form field (the sign-in post names some fields twice).</summary>
        private static string First(Request r, string field)
        {
            string[] v = r.Form.GetValues(field);
            return v == null ? null : v[0];
        }
    }
}
