using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace TianMaoTaoBao_WholePage.common
{
    /// <summary>
    /// 拼多多开放平台接口。应用的 client_id 和 client_secret 是设置 PddClientId、PddClientSecret
    /// </summary>
    public class InterfaceMethod
    {
        private const string RouterUrl = "https://gw-api.pinduoduo.com/api/router";

        /// <summary>
        /// 订单列表 pdd.order.list.get：按成交时间段和页码取订单，返回回复文本
        /// </summary>
        /// <param name="orderStatus">订单状态，5 为全部</param>
        /// <param name="refundStatus">售后状态，5 为全部</param>
        /// <param name="startTime">成交时间起（秒）</param>
        /// <param name="endTime">成交时间止（秒）</param>
        /// <param name="page">页码</param>
        /// <param name="accessToken">店铺的 access_token（Dp_Info.QiTa）</param>
        public string GetChengTuanOrder(string orderStatus, string refundStatus, string startTime, string endTime, string page, string accessToken)
        {
            // Ordinal order keeps the signed string and the body in the same key order. A
            // culture-aware comparer could reorder keys and break the signature.
            SortedDictionary<string, string> param = new SortedDictionary<string, string>(StringComparer.Ordinal);
            param["type"] = "pdd.order.list.get";
            param["client_id"] = Helper.GetValue("PddClientId");
            param["access_token"] = accessToken;
            // The timestamp is seconds since the Unix epoch in UTC, not the +8 epoch that Helper
            // uses.
            param["timestamp"] = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
            param["data_type"] = "JSON";
            param["order_status"] = orderStatus;
            param["refund_status"] = refundStatus;
            param["start_confirm_at"] = startTime;
            param["end_confirm_at"] = endTime;
            param["page"] = page;
            param["page_size"] = "100";
            // The signature is computed before the "sign" entry is added, so it is not part of its
            // own input. It then goes into the body with the other keys.
            param["sign"] = Sign(param, Helper.GetValue("PddClientSecret"));

            StringBuilder data = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in param)
            {
                // Values are escaped only in the body. The signature covers the raw values.
                data.Append(data.Length == 0 ? "" : "&").Append(kv.Key).Append('=').Append(Uri.EscapeDataString(kv.Value ?? ""));
            }
            return HttpHelper.Post(RouterUrl, data.ToString(), "application/x-www-form-urlencoded", "", "");
        }

        /// <summary>
        /// 签名：client_secret + 按键名排序的 键值 连接 + client_secret，取 MD5 的大写十六进制
        /// </summary>
        public static string Sign(SortedDictionary<string, string> param, string clientSecret)
        {
            StringBuilder sb = new StringBuilder(clientSecret);
            foreach (KeyValuePair<string, string> kv in param)
            {
                sb.Append(kv.Key).Append(kv.Value);
            }
            sb.Append(clientSecret);
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString()));
                // BitConverter gives uppercase pairs such as "A1-B2"; removing the dashes leaves
                // 32 uppercase hex characters.
                return BitConverter.ToString(hash).Replace("-", "");
            }
        }
    }
}
