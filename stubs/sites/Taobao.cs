// Stand-in routes of the shopping site where purchases are made (part of the stubs/sites stand-in
// server): the address page the logistics window opens first, and the logistics trace page of a
// purchase order, answered from the data file's addresses and purchaseOrders.
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Text;

namespace Sites
{
    public static class Taobao
    {
        /// <summary>The signed-in buyer's delivery addresses (the data file's addresses).</summary>
        [Route("/member/fresh/deliver_address.htm")]
        public static string DeliverAddress(Request r)
        {
            StringBuilder rows = new StringBuilder();
            foreach (JObject a in r.List("addresses"))
            {
                rows.Append("<li>" + Text((string)a["name"] + " " + (string)a["phone"] + " " + (string)a["address"]) + "</li>\n");
            }
            return "<html><head><title>收货地址</title></head><body>\n<h3>收货地址</h3>\n<ul>\n" + rows + "</ul>\n</body></html>";
        }

        /// <summary>
        /// Trace of purchase order tId bought by userId: a known one gives its carrier and tracking
        /// number in the page script (mailNo, cpName); an unknown one a page without them. Without a
        /// userId the site sends the browser to its sign-in page.
        /// </summary>
        [Route("/trace/trace_detail.htm")]
        public static string TraceDetail(Request r)
        {
            if (string.IsNullOrEmpty(r.Query["userId"]))
            {
                r.Response.Redirect("https://login.taobao.com/member/login.jhtml?redirectURL=" + System.Uri.EscapeDataString(r.Raw.Url.PathAndQuery));
                return "";
            }
            JObject p = r.List("purchaseOrders").FirstOrDefault(o => (string)o["tId"] == r.Query["tId"] && (string)o["userId"] == r.Query["userId"]);
            string body = p == null
                ? "<p>订单 " + Text(r.Query["tId"]) + " 暂无物流信息</p>"
                : "<script>\nvar mailNo = \"" + (string)p["mailNo"] + "\";\nvar cpName = \"" + (string)p["cpName"] + "\";\n</script>\n"
                  + "<p>" + Text((string)p["cpName"] + " 运单号 " + (string)p["mailNo"]) + "</p>";
            return "<html><head><title>物流详情</title></head><body>\n" + body + "\n</body></html>";
        }

        private static string Text(string s)
        {
            return (s ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        }
    }
}
