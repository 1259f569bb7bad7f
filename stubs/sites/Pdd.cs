// Stand-in routes of the order marketplace (part of the stubs/sites stand-in server): the
// open-platform order list and the back office's waiting-group and after-sales lists, answered
// from the data file's shops, orders, waitGroupOrders and afterSales.
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Sites
{
    public static class Pdd
    {
        /// <summary>
        /// Open-platform API router: pdd.order.list.get (orders of the token's shop confirmed in
        /// [start_confirm_at, end_confirm_at], by order_status and refund_status, 5 = all, paged).
        /// </summary>
        [Route("/api/router")]
        public static string Router(Request r)
        {
            var f = r.Form;
            if (f["type"] != "pdd.order.list.get")
            {
                return Error(10000, "type " + f["type"] + " 不支持");
            }
            JObject shop = r.Shop("token", f["access_token"]);
            if (shop == null)
            {
                return Error(10019, "access_token已过期");
            }
            long start = long.Parse(f["start_confirm_at"]), end = long.Parse(f["end_confirm_at"]);
            int page = int.Parse(f["page"] ?? "1"), size = int.Parse(f["page_size"] ?? "100");
            var orders = r.List("orders")
                .Where(o => (string)o["mallId"] == (string)shop["mallId"])
                .Where(o => Times.Seconds(o["confirm_time"]) >= start && Times.Seconds(o["confirm_time"]) <= end)
                .Where(o => f["order_status"] == "5" || (string)o["order_status"] == f["order_status"])
                .Where(o => f["refund_status"] == "5" || (string)o["refund_status"] == f["refund_status"])
                .OrderBy(o => Times.Seconds(o["confirm_time"])).ToList();
            var list = orders.Skip((page - 1) * size).Take(size)
                .Select(o => Times.Out(o, true, "confirm_time", "pay_time", "last_ship_time", "created_time", "shipping_time", "receive_time", "updated_at"));
            return new JObject(new JProperty("order_list_get_response", new JObject(
                new JProperty("total_count", orders.Count),
                new JProperty("has_next", page * size < orders.Count),
                new JProperty("order_list", new JArray(list)),
                new JProperty("request_id", Guid.NewGuid().ToString("N"))))).ToString();
        }

        /// <summary>Back office: the cookie's shop's orders waiting for their group, by payTime.</summary>
        [Route("/mars/shop/queryMallWaitGroupOrders")]
        public static string WaitGroupOrders(Request r)
        {
            JObject shop = r.Shop("cookie", r.Cookie);
            if (shop == null)
            {
                return Expired();
            }
            JObject q = r.Json;
            int page = (int?)q["pageNo"] ?? 1, size = (int?)q["pageSize"] ?? 20;
            var orders = r.List("waitGroupOrders").Where(o => (string)o["mallId"] == (string)shop["mallId"])
                .OrderBy(o => Times.Seconds(o["payTime"])).ToList();
            if ((string)q["sort"] == "desc")
            {
                orders.Reverse();
            }
            var list = orders.Skip((page - 1) * size).Take(size).Select(o => Times.Out(o, false, "payTime", "dueTime"));
            return Ok(new JObject(new JProperty("total", orders.Count), new JProperty("orderList", new JArray(list))));
        }

        /// <summary>Back office: the cookie's shop's after-sales cases created in [beginTime, endTime].</summary>
        [Route("/mercury/afterSales/list")]
        public static string AfterSales(Request r)
        {
            JObject shop = r.Shop("cookie", r.Cookie);
            if (shop == null)
            {
                return Expired();
            }
            JObject q = r.Json;
            long begin = (long?)q["beginTime"] ?? 0, end = (long?)q["endTime"] ?? long.MaxValue;
            int offset = (int?)q["offset"] ?? 0, size = (int?)q["pageSize"] ?? 50;
            var cases = r.List("afterSales")
                .Where(c => (string)c["mallId"] == (string)shop["mallId"] && (string)c["mallId"] == (string)q["mallId"])
                .Where(c => Times.Seconds(c["createdAt"]) >= begin && Times.Seconds(c["createdAt"]) <= end)
                .OrderByDescending(c => Times.Seconds(c["createdAt"])).ToList();
            var list = cases.Skip(offset).Take(size).Select(c => Times.Out(c, false, "createdAt"));
            return Ok(new JObject(new JProperty("total", cases.Count), new JProperty("afterSalesList", new JArray(list))));
        }

        private static string Error(int code, string msg)
        {
            return new JObject(new JProperty("error_response", new JObject(
                new JProperty("error_code", code), new JProperty("error_msg", msg), new JProperty("sub_msg", msg),
                new JProperty("request_id", Guid.NewGuid().ToString("N"))))).ToString();
        }

        private static string Ok(JObject result)
        {
            return new JObject(new JProperty("success", true), new JProperty("errorCode", 1000000), new JProperty("errorMsg", null), new JProperty("result", result)).ToString();
        }

        private static string Expired()
        {
            return new JObject(new JProperty("success", false), new JProperty("errorCode", 43001), new JProperty("errorMsg", "会话已过期"), new JProperty("result", null)).ToString();
        }
    }
}
