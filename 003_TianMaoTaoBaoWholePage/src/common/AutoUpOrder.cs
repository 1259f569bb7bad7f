/*
 * Copies Pinduoduo orders for every shop in the Dp_Info table into the local Order_Info table,
 * then sets a flag in the INI settings. GetOrder is the entry point. It runs three syncs in order:
 * paid orders through the interface call, orders still waiting for their group to form, and
 * after-sales records. Each sync reads the shops from Dp_Info and sends one or more requests per
 * shop with that shop's stored QiTa value or Cookie. It maps each returned order onto an
 * OrderModel and inserts it, or updates the row with the same OrderNo. The after-sales sync never
 * inserts: it passes Up_Order_Info2 a model that holds only the order number and the after-sales
 * fields. Failures are written to ErrorRecordLog.txt in the working directory rather than thrown
 * to the caller.
 */
using CefSharp.WinForms;
using LitJson;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace TianMaoTaoBao_WholePage.common
{
    /// <summary>
    /// Keeps no state that the syncs share except ListArray. The syncs share only the SQLite
    /// databases named by the Dpshop_Db and Order_Db settings.
    /// </summary>
    public class AutoUpOrder
    {

        //获取订单信息
        public void GetOrder()
        {
            // Each of the three steps wraps its main work in its own try/catch and logs there. So
            // a shop or request that fails in one step does not stop the later steps or the
            // UpdateTotal write from running.
            try
            {
                //待发货 已发货 退货中
                GetOrderInfo3("0", "0");//拼多多

                GetWeiChengTuanOrderInfo();//待发货 未成团

                GetAfterOrderInfo();//售后信息

                // Set only after all three syncs have returned.
                INIhelp.SetValue("UpdateTotal", "1");

            }
            catch (Exception ex)
            {
                Helper.Write_txt(Directory.GetCurrentDirectory() + "\\ErrorRecordLog.txt", ex.Message + "\r\n---------------------------------\r\n" + ex.StackTrace + "\r\n---------------------------------\r\n", 1);
            }

        } 

        //订单时间转时间戳
        public static int GetTimeStamp(DateTime dt)
        {
            // The epoch is the Unix epoch moved to 08:00 on the same day, read in dt's own clock
            // whatever its Kind. So a UTC+8 wall-clock time gives standard Unix seconds: 08:00 one
            // day after the epoch gives 86400.
            DateTime dt1 = new DateTime(1970, 1, 1, 8, 0, 0);
            // TotalSeconds is a double. Convert.ToInt32 rounds it to the nearest whole second and
            // throws OverflowException for times about 68 years or more from the epoch, such as
            // DateTime.MinValue.
            int div = Convert.ToInt32((dt - dt1).TotalSeconds);
            return div;
        }

        //SQL 字符串转义
        private static string EscapeSql(string value)
        {
            // Doubles every single quote so the value can sit inside a '...' SQL literal: a'b
            // becomes a''b. Null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        //获取订单信息
        private void GetOrderInfo3(string type, string status)
        {
            string orderStatus = "";
            string deliveryType = "";
            // Status "0" sends 5 for both the order-status and delivery-type filters, and any
            // other value sends 1. Both codes go to GetChengTuanOrder unchanged.
            if (status == "0")
            {
                orderStatus = "5";
                deliveryType = "5";
            }
            else
            {
                orderStatus = "1";
                deliveryType = "1";
            }

            // The requested span is the last day up to now. Helper.zhuanhuanUnix converts both
            // ends before they are split into windows.
            DateTime dt1 = DateTime.Now.AddDays(-1);
            DateTime dt2 = DateTime.Now;

            long startT = Helper.zhuanhuanUnix(dt1);
            long endT = Helper.zhuanhuanUnix(dt2);


            string errorStr = "";//错误信息
            try
            {
                string shopName = "";

                DataTable dt = new DataTable();
                // shopName is the constant empty string here, so this branch is never taken and
                // every shop listed in Dp_Info is selected below.
                if (shopName != "" && shopName != "全部")
                {
                    dt = SQLiteHelper.QueryData("select * from Dp_Info where ShopName= '" + EscapeSql(shopName) + "' ", Helper.GetValue("Dpshop_Db"));
                }
                else
                {
                    string s = "";
                    DataTable shopTable = SQLiteHelper.QueryData("select * from Dp_Info  ", Helper.GetValue("Dpshop_Db"));
                    if (shopTable.Rows.Count > 0)
                    {
                        for (int j = 0; j < shopTable.Rows.Count; j++)
                        {
                            // Builds a quoted, comma-separated name list. Shops a and b'c give
                            // 'a','b''c', and the trailing comma is cut below.
                            s = s + "'" + EscapeSql(Convert.ToString(shopTable.Rows[j]["ShopName"])) + "',";
                        }
                        if (!string.IsNullOrWhiteSpace(s))
                        {
                            // The IsNullOrWhiteSpace check keeps Remove from running when no shop
                            // exists, where LastIndexOf would return -1.
                            s = s.Remove(s.LastIndexOf(","), 1);
                        }
                    }
                    dt = SQLiteHelper.QueryData("select * from Dp_Info where ShopName in (" + s + ")  ", Helper.GetValue("Dpshop_Db"));
                }

                if (dt.Rows.Count > 0)
                {
                    // Shops are fetched one by one. A token or session error breaks out of this
                    // shop's window loop only, so the next shop is still tried.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string mall_id = dt.Rows[i]["ShopId"].ToString();
                        // QiTa is the per-shop value passed as the last argument of
                        // GetChengTuanOrder. The other arguments are the filters, the window and
                        // the page.
                        string qitaID = dt.Rows[i]["QiTa"].ToString();

                        // Starts at 1 for each shop. The paging check below advances it while
                        // has_next is true and sets it back to 1 when moving to a new window.
                        int pageNumber = 1;  //起始页

                        ListArray.Clear();

                        ArrayList list = new ArrayList();
                        // A later end is split into windows by GetlistTime. Equal ends give one
                        // zero-length window. An end before the start gives no windows, so no
                        // request is made for the shop.
                        if (endT > startT)
                        {
                            list = GetlistTime(startT, endT);
                        }
                        else if (endT == startT)
                        {
                            List<long> timeList = new List<long>();
                            timeList.Add(startT);
                            timeList.Add(endT);
                            list.Add(timeList);
                        }
                        else
                        {

                        }

                        if (list.Count > 0)
                        {
                            for (int l = 0; l < list.Count; l++)
                            {
                                List<long> li = (List<long>)list[l];

                                InterfaceMethod interfaceM = new InterfaceMethod();
                                // One request per window and page. li holds [start, end] as built
                                // by GetlistTime.
                                string listReturn = interfaceM.GetChengTuanOrder(orderStatus, deliveryType,
                                    li[0].ToString(), li[1].ToString(), pageNumber.ToString(), qitaID);

                                // If parsing throws, or returns null so that the next line throws,
                                // control goes to the outer catch. That ends the pass for all
                                // remaining windows and shops.
                                AutoUpOrder.OrderInfo orderList = JsonConvert.DeserializeObject<AutoUpOrder.OrderInfo>(listReturn);

                                // A missing or empty order list goes to the else branch, which
                                // only checks the raw reply text for the two expiry messages.
                                if (orderList.order_list_get_response != null && orderList.order_list_get_response.order_list != null && orderList.order_list_get_response.order_list.Length != 0)
                                {
                                    for (int j = 0; j < orderList.order_list_get_response.order_list.Length; j++)
                                    {
                                        try
                                        {
                                            Model.OrderModel orderModel = new Model.OrderModel();
                                            orderModel.OrderNo = orderList.order_list_get_response.order_list[j].order_sn;//订单编号
                                            // Only the first item of each order is stored. An order
                                            // with an empty item_list throws here and is skipped.
                                            orderModel.GoodsID = orderList.order_list_get_response.order_list[j].item_list[0].goods_id.ToString();//商品编号
                                            orderModel.GoodsName = orderList.order_list_get_response.order_list[j].item_list[0].goods_name;//产品名称
                                            orderModel.ShopName = dt.Rows[i]["ShopName"].ToString();//店铺名称
                                            orderModel.Mallid = mall_id;//店铺ID
                                            orderModel.Spec1 = orderList.order_list_get_response.order_list[j].item_list[0].goods_spec;
                                            orderModel.Number = orderList.order_list_get_response.order_list[j].item_list[0].goods_count.ToString();//数量
                                            orderModel.Price = orderList.order_list_get_response.order_list[j].item_list[0].goods_price.ToString();//单价

                                            orderModel.Thumb_url = orderList.order_list_get_response.order_list[j].item_list[0].goods_img;//缩略图

                                            // Platform order_status 1 is stored as local state 2,
                                            // and 2 as 3. Any other value leaves OrderState at the
                                            // model's default.
                                            if (orderList.order_list_get_response.order_list[j].order_status.ToString() == "1")
                                            {
                                                orderModel.OrderState = "2";
                                            }
                                            else if (orderList.order_list_get_response.order_list[j].order_status.ToString() == "2")
                                            {
                                                orderModel.OrderState = "3";
                                            }

                                            // after_sales_status 1 is stored as 0. Every other
                                            // value, including 0, is stored as its own number.
                                            if (orderList.order_list_get_response.order_list[j].after_sales_status.ToString() == "1")
                                            {
                                                orderModel.AfterSaleState = "0";
                                            }
                                            else
                                            {
                                                orderModel.AfterSaleState = orderList.order_list_get_response.order_list[j].after_sales_status.ToString();//售后状态
                                            }

                                            orderModel.AfterSaleNumber = "";//售后编号
                                            orderModel.ReceiverPeople = orderList.order_list_get_response.order_list[j].receiver_name;//收货人

                                            orderModel.ReceiverPhone = orderList.order_list_get_response.order_list[j].receiver_phone;//收货人手机号
                                            // Province, city, town and street address are joined
                                            // by single spaces. A null part concatenates as empty,
                                            // which leaves two spaces next to each other.
                                            orderModel.ReceiverAddress = orderList.order_list_get_response.order_list[j].province + " " + orderList.order_list_get_response.order_list[j].city + " " + orderList.order_list_get_response.order_list[j].town + " " + orderList.order_list_get_response.order_list[j].receiver_address;//收货地址  

                                            orderModel.GoodsNo = orderList.order_list_get_response.order_list[j].item_list[0].outer_goods_id;
                                            // The pay_time text is parsed by Convert.ToDateTime
                                            // under the current culture. GetTimeStamp then turns
                                            // it into UTC+8-based seconds, stored as a decimal
                                            // string.
                                            orderModel.ChengTuanTime = GetTimeStamp(Convert.ToDateTime(orderList.order_list_get_response.order_list[j].pay_time)).ToString();//成交时间

                                            // last_ship_time goes through the same parse and
                                            // conversion as pay_time.
                                            orderModel.FaHuoTime = GetTimeStamp(Convert.ToDateTime(orderList.order_list_get_response.order_list[j].last_ship_time)).ToString();//发货时间

                                            orderModel.PddRemake = orderList.order_list_get_response.order_list[j].remark;//订单备注
                                            orderModel.LocalRemake = "";//本地备注
                                            orderModel.BuyOrderNo = "";//采购订单
                                            orderModel.PurchasingAccount = "";//采购账户
                                            orderModel.PurchasingPrice = "";//采购金额

                                            // The same blank purchase, logistics and spare values
                                            // are built for orders already stored too. They reach
                                            // Up_Order_Info together with the fresh platform data.
                                            orderModel.PurchasingState = "0";//采购状态
                                            orderModel.PurchasingTime = "";//采购时间
                                            orderModel.Shipping_name = "";//物流公司
                                            orderModel.Tracking_number = "";//物流单号
                                            orderModel.Yuliu1 = "";
                                            orderModel.Yuliu2 = "";
                                            orderModel.Yuliu3 = "";
                                            orderModel.Yuliu4 = "";
                                            orderModel.Yuliu5 = "";
                                            // Upsert by order number: no row with this OrderNo
                                            // means insert, otherwise Up_Order_Info receives the
                                            // same model. A second pass over the same window
                                            // therefore goes through the update path.
                                            DataTable orderTable = SQLiteHelper.QueryData("select * from Order_Info where OrderNo = '" + EscapeSql(orderList.order_list_get_response.order_list[j].order_sn) + "' ", Helper.GetValue("Order_Db"));
                                            if (orderTable.Rows.Count == 0)
                                            {
                                                Helper.Ins_Order_Info(orderModel);
                                            }
                                            else
                                            {
                                                Helper.Up_Order_Info(orderModel);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // An order that can't be read (no items, a time that doesn't parse) is
                                            // noted and skipped; the rest of the page and the other shops go on.
                                            errorStr = errorStr + "订单：" + orderList.order_list_get_response.order_list[j].order_sn + "," + ex.Message + "\r\n";
                                        }
                                    }
                                }
                                else
                                {
                                    // Only these two messages stop the shop. Any other empty reply
                                    // goes on to the paging check and then to the next window.
                                    if (listReturn.Contains("access_token已过期"))
                                    {
                                        errorStr = errorStr + "店铺：" + dt.Rows[i]["ShopName"] + ",Tokne已过期\r\n";
                                        break;
                                    }
                                    else if (listReturn.Contains("会话已过期"))
                                    {
                                        errorStr = errorStr + "店铺：" + dt.Rows[i]["ShopName"] + ",店铺已失效\r\n";
                                        break;
                                    }
                                }
                                // A window with more orders than one page holds is asked again for
                                // its next page; the next window starts at page 1.
                                if (orderList.order_list_get_response != null && orderList.order_list_get_response.has_next)
                                {
                                    // l-- cancels the loop's l++, so the same window is asked
                                    // again for the next page. If has_next is true on pages 1 and
                                    // 2 of window 0, pages 1, 2 and 3 are fetched before window 1
                                    // starts.
                                    pageNumber++;
                                    l--;
                                }
                                else
                                {
                                    pageNumber = 1;
                                }
                            }
                        }
                        pageNumber++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only for failures outside the per-order try. Messages gathered before
                // the failure are kept and written together with this one below.
                errorStr = errorStr + ex.Message + "\r\n---------------------------------\r\n" + ex.StackTrace + "\r\n---------------------------------\r\n";
            }
            // Expired shops, skipped orders and what ended the pass go to the error log.
            if (errorStr != "")
            {
                Helper.Write_txt(Directory.GetCurrentDirectory() + "\\ErrorRecordLog.txt", errorStr, 1);
            }
        }

        private List<int> ListArray = new List<int>();
        //获取时间段
        public ArrayList GetlistTime(long time1, long time2)
        {
            // Splits [time1, time2] into windows [t, t+86400], starting at time1 and stepping by
            // 86400 while the start is not past time2. A start equal to time2 still gets a window,
            // so the last window can run past time2. time1=0 and time2=86400 give [0,86400] and
            // [86400,172800]. Each element is a two-item List<long>, read back by index as start
            // and end.
            ArrayList l = new ArrayList();
            try
            {
                while (true)
                {
                    List<long> list1 = new List<long>();
                    if (time1 > time2)
                    {
                        break;
                    }
                    else
                    {
                        list1.Add(time1);
                        list1.Add(time1 + 24 * 60 * 60);
                        l.Add(list1);
                        time1 = time1 + 24 * 60 * 60;
                    }

                }
            }
            catch (Exception ex)
            {
            }
            // Whatever windows were built are returned even if the loop threw, because the catch
            // is empty.
            return l;

        }


        //获取订单信息
        private void GetOrderInfo(int orderType, int afterSaleType)
        {
            // For each shop, pages through the merchant web order list with the shop's Cookie. For
            // every order it fetches the detail and the notes, then upserts the order into
            // Order_Info.
            try
            {
                int newTime = 0;
                int nowTime = 0;
                DataTable dt = SQLiteHelper.QueryData("select * from Dp_Info  ", Helper.GetValue("Dpshop_Db"));
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string mall_id = dt.Rows[i]["ShopId"].ToString();
                        // The first row of a descending sort on ChengTuanTime gives this shop's
                        // newest stored time. That time becomes the start of the window, so only
                        // orders from there onward are requested.
                        DataTable dm = SQLiteHelper.QueryData("select   ChengTuanTime  from Order_Info where Mallid='" + EscapeSql(mall_id) + "'order by ChengTuanTime desc  ", Helper.GetValue("Order_Db"));
                        if (dm.Rows.Count > 0)
                        {
                            // Helper.ShiJianChuoZhuanHuan turns the stored stamp back into a
                            // DateTime, and GetTimeStamp re-stamps it.
                            newTime = GetTimeStamp(Helper.ShiJianChuoZhuanHuan(Convert.ToDouble(dm.Rows[0]["ChengTuanTime"])));
                            nowTime = GetTimeStamp(DateTime.Now);
                        }
                        else
                        {
                            // A shop with no stored orders starts from one day back.
                            DateTime time1 = DateTime.Now.AddDays(-1);
                            DateTime time2 = DateTime.Now;
                            newTime = GetTimeStamp(time1);
                            nowTime = GetTimeStamp(time2);
                        }

                        // Starts at 0 because the loop increments before each request, so the
                        // first request asks for page 1.
                        int pageNumber = 0;//开始页数
                        while (true)
                        {
                            pageNumber++;
                            string url = "https://mms.pinduoduo.com/mars/shop/recentOrderList";
                            // The order type, after-sales type, window and page are placed into a
                            // hand-built JSON body with 50 orders per page. The other fields are
                            // fixed.
                            string data = "{\"orderType\":" + orderType + ",\"afterSaleType\":" + afterSaleType + ",\"remarkStatus\":-1,\"groupStartTime\":" + newTime + ",\"groupEndTime\":" + nowTime + ",\"pageNumber\":" + pageNumber + ",\"pageSize\":50,\"source\":\"MMS\",\"crawlerInfo\":\"0anAfxndgyGoY9dWnFSQ75KYeXHSO2tquu-n3-AwsSOjFKSfuJUkpEUuOlUju_jlEC8RLEIi9lgNjDCXpXXpoX9LwcldDQTTzRKSGv2wNOkTwq2fvS-sjFuFRGknQnmB-zjZ5AsB-nwbBewaDx_KHVU0_K4K0SmO6dJiSPqFQspV8MdPp3VhiHqNr1-5GUcKDwhjq3Yd2SV0A9mbTtISYROaQe4LK6TJzJdfeDhADDFHe5bPwxZNdGDtjK4w_jYzxXJCpz1ApJc-UxPYt_BVpc2kFVHfeLXXpQHBaor2rqOJOcxs0qCYznz-bwJ2-BJrRCo6qRyHXZz6nRqaDGSJIcYtMfcX-fE2MsP8L4fCjuVgFDeMoy3k4rLIj7rh1GpTK_0ksdlu-GiFUxFBX-e663ipnGVwqlkNOvDA-VpRyhN9xeuk1o\"}";
                            string referer = "https://mms.pinduoduo.com/orders/list";
                            // The shop's stored Cookie authenticates this list request and the
                            // detail and note requests for each order.
                            string cookie = dt.Rows[i]["Cookie"].ToString();

                            string dataJson = HttpHelper.HttpPost88(url, data, "", cookie, referer, "");
                            // Waits one second while pumping UI messages before the reply is
                            // parsed.
                            BaseTools.wait(1);
                            ChildForm2.OrderList_Model orderList = JsonConvert.DeserializeObject<ChildForm2.OrderList_Model>(dataJson);
                            // An expired session returns from the whole method, so the shops after
                            // this one are not fetched in this pass.
                            if (dataJson.Contains("会话已过期"))
                            {
                                return;
                            }

                            // The loop ends on an unsuccessful reply or an empty page. There is no
                            // page count, so a full page always leads to another request.
                            if (orderList.success)
                            {
                                if (orderList.result.pageItems.Length == 0)//有时会发生该页码没有数据的情况,无法获取还有没有下一页
                                {
                                    break;
                                }

                                for (int j = 0; j < orderList.result.pageItems.Length; j++)
                                {
                                    Model.OrderModel orderModel = new Model.OrderModel();
                                    orderModel.OrderNo = orderList.result.pageItems[j].order_sn;//订单编号
                                    orderModel.GoodsID = orderList.result.pageItems[j].goods_id.ToString();//商品编号
                                    orderModel.GoodsName = orderList.result.pageItems[j].goods_name;//产品名称
                                    orderModel.ShopName = (dt.Rows[i]["ShopName"]).ToString();//店铺名称
                                    orderModel.Mallid = orderList.result.pageItems[j].mall_id.ToString();//MallID
                                    orderModel.Spec1 = orderList.result.pageItems[j].spec;
                                    orderModel.Number = orderList.result.pageItems[j].goods_number.ToString();//数量
                                    decimal goods_price = Convert.ToDecimal(orderList.result.pageItems[j].goods_price);
                                    int goods_number = orderList.result.pageItems[j].goods_number;
                                    // goods_price is divided by 100 and multiplied by the count in
                                    // decimal: 1990 and 2 give 39.8.
                                    orderModel.Price = ((goods_price / 100) * goods_number).ToString();//单价

                                    orderModel.Thumb_url = orderList.result.pageItems[j].thumb_url;//缩略图

                                    // The platform status number is stored as it comes, unlike the
                                    // mapped codes used by GetOrderInfo3.
                                    orderModel.OrderState = orderList.result.pageItems[j].status.ToString();//订单状态
                                    // A missing after-sales status is stored as 0, and a missing
                                    // after-sales id below as an empty string.
                                    if (orderList.result.pageItems[j].after_sales_status == null)
                                    {
                                        orderModel.AfterSaleState = "0";
                                    }
                                    else
                                    {
                                        orderModel.AfterSaleState = orderList.result.pageItems[j].after_sales_status.ToString();
                                    }

                                    if (orderList.result.pageItems[j].after_sales_id == null)
                                    {
                                        orderModel.AfterSaleNumber = "";
                                    }
                                    else
                                    {
                                        orderModel.AfterSaleNumber = orderList.result.pageItems[j].after_sales_id.ToString();//售后编号
                                    }


                                    orderModel.ReceiverPeople = orderList.result.pageItems[j].receive_name;//收货人



                                    //获取发货信息
                                    string url1 = "https://mms.pinduoduo.com/mars/shop/orderDetail";
                                    string data1 = "{\"orderSn\":\"" + orderList.result.pageItems[j].order_sn + "\",\"source\":\"MMS\"}";
                                    string referer1 = "";

                                    // A second request per order fetches its detail, which holds
                                    // the buyer's phone and address. A reply without result gives
                                    // a masked phone and an empty address instead of failing.
                                    string orderDetail = HttpHelper.HttpPost89(url1, data1, "", cookie, referer1, "");
                                    BaseTools.wait(1);
                                    ChildForm2.OrderDealt_model orderDealt =
                                        JsonConvert.DeserializeObject<ChildForm2.OrderDealt_model>(orderDetail);
                                    if (orderDealt.result != null)
                                    {
                                        orderModel.ReceiverPhone = orderDealt.result.buyer_mobile;//收货人手机号
                                    }
                                    else
                                    {
                                        orderModel.ReceiverPhone = "******";//收货人手机号
                                    }


                                    orderModel.ReceiverAddress = orderDealt.result != null
                                        ? orderDealt.result.province_name + " " + orderDealt.result.city_name + " " + orderDealt.result.district_name + " " + orderDealt.result.shipping_address
                                        : "";//收货地址  

                                    orderModel.GoodsNo = orderList.result.pageItems[j].out_goods_sn;
                                    // pay_time and promise_shipping_time are stored as the reply
                                    // gives them, with no GetTimeStamp conversion.
                                    orderModel.ChengTuanTime = orderList.result.pageItems[j].pay_time.ToString();//成交时间

                                    orderModel.FaHuoTime = orderList.result.pageItems[j].promise_shipping_time.ToString();//发货时间

                                    //获取商品备注
                                    string url2 = "https://mms.pinduoduo.com/mars/shop/getNoteList";
                                    string data2 = "{\"orderSn\":\"" + orderList.result.pageItems[j].order_sn + "\"}";
                                    string referer2 = "https://mms.pinduoduo.com/orders/list";

                                    // A third request per order fetches its notes. No one-second
                                    // wait follows this one.
                                    string remake = HttpHelper.HttpPost88(url2, data2, "", cookie, referer2, "");
                                    ChildForm2.Remake_Model remake_model = JsonConvert.DeserializeObject<ChildForm2.Remake_Model>(remake);
                                    string remake1 = "";
                                    // Notes equal to "--" are dropped and the rest are joined with
                                    // ";", so a, --, b becomes a;b. The trailing ";" is removed
                                    // only when a note was kept.
                                    if (remake_model.result.Length != 0)
                                    {
                                        for (int k = 0; k < remake_model.result.Length; k++)
                                        {
                                            if (remake_model.result[k].note != "--")
                                            {
                                                remake1 = remake1 + remake_model.result[k].note + ";";
                                            }
                                        }
                                        if (remake1 != "")
                                        {
                                            remake1 = remake1.Remove(remake1.LastIndexOf(";"), 1);
                                        }
                                    }


                                    orderModel.PddRemake = remake1;//订单备注
                                    orderModel.LocalRemake = "";//本地备注
                                    orderModel.BuyOrderNo = "";//采购订单
                                    orderModel.PurchasingAccount = "";//采购账户
                                    orderModel.PurchasingPrice = "";//采购金额

                                    orderModel.PurchasingState = "0";//采购状态
                                    orderModel.PurchasingTime = "";//采购时间
                                    orderModel.Shipping_name = "";//物流公司
                                    orderModel.Tracking_number = "";//物流单号
                                    orderModel.Yuliu1 = "";
                                    orderModel.Yuliu2 = "";
                                    orderModel.Yuliu3 = "";
                                    orderModel.Yuliu4 = "";
                                    orderModel.Yuliu5 = "";
                                    // Same upsert by OrderNo as in GetOrderInfo3.
                                    DataTable dt1 = SQLiteHelper.QueryData("select * from Order_Info where OrderNo = '" + EscapeSql(orderList.result.pageItems[j].order_sn) + "' ", Helper.GetValue("Order_Db"));
                                    if (dt1.Rows.Count == 0)
                                    {
                                        Helper.Ins_Order_Info(orderModel);
                                    }
                                    else
                                    {
                                        Helper.Up_Order_Info(orderModel);
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Helper.Write_txt(Directory.GetCurrentDirectory() + "\\ErrorRecordLog.txt", ex.Message + "\r\n---------------------------------\r\n" + ex.StackTrace + "\r\n---------------------------------\r\n", 1);
            }

        }


        //获取未成团订单
        private void GetWeiChengTuanOrderInfo()
        {
            // For each shop, fetches with the shop's Cookie the paid orders still waiting for
            // their group and upserts them with OrderState 9.
            try
            {
                DataTable dt = SQLiteHelper.QueryData("select * from Dp_Info  ", Helper.GetValue("Dpshop_Db"));
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string mall_id = dt.Rows[i]["ShopId"].ToString();
                        DataTable dm = SQLiteHelper.QueryData("select   ChengTuanTime  from Order_Info where Mallid='" + EscapeSql(mall_id) + "'order by ChengTuanTime desc  ", Helper.GetValue("Order_Db"));


                        string cookie = dt.Rows[i]["Cookie"].ToString();
                        string url = "https://mms.pinduoduo.com/mars/shop/queryMallWaitGroupOrders";
                        // Only page 1 with 20 entries, sorted asc, is requested, so at most 20
                        // waiting orders per shop are read in one pass.
                        string data = "{\"pageNo\":1,\"pageSize\":20,\"sort\":\"asc\"}";
                        string dataJson = HttpHelper.HttpPost89(url, data, "", cookie, "", "");
                        ChildForm2.Wkt_Model wkt = JsonConvert.DeserializeObject<ChildForm2.Wkt_Model>(dataJson);

                        // A reply without result or orderList skips the shop. A reply that fails
                        // to parse, or parses to null, throws into the catch and ends the pass for
                        // the remaining shops.
                        if (wkt.result != null)
                        {
                            if (wkt.result.orderList != null)
                            {
                                for (int j = 0; j < wkt.result.orderList.Length; j++)
                                {
                                    Model.OrderModel orderModel = new Model.OrderModel();
                                    orderModel.OrderNo = wkt.result.orderList[j].orderSn;
                                    orderModel.GoodsID = wkt.result.orderList[j].goodsId;
                                    orderModel.GoodsName = wkt.result.orderList[j].goodsName;
                                    orderModel.ShopName = (dt.Rows[i]["ShopName"]).ToString();//店铺名称
                                    orderModel.Mallid = (dt.Rows[i]["ShopId"]).ToString();//MallID
                                    // groupAmount is divided by 100 with a fixed count of 1, so
                                    // 990 gives 9.9.
                                    decimal goods_price = Convert.ToDecimal(wkt.result.orderList[j].groupAmount);
                                    int goods_number = 1;
                                    orderModel.Price = ((goods_price / 100) * goods_number).ToString();//单价

                                    orderModel.Thumb_url = wkt.result.orderList[j].thumbUrl;//缩略图

                                    // Every order from this list is stored with state 9. Spec,
                                    // receiver and remark fields are left at the model's defaults.
                                    orderModel.OrderState = "9";
                                    // payTime and dueTime are stored unconverted, as in
                                    // GetOrderInfo.
                                    orderModel.ChengTuanTime = wkt.result.orderList[j].payTime.ToString();//成交时间

                                    orderModel.FaHuoTime = wkt.result.orderList[j].dueTime.ToString();//发货时间

                                    // An order that is already stored, for instance by
                                    // GetOrderInfo3, is updated from this model, which carries
                                    // state 9.
                                    DataTable dt1 = SQLiteHelper.QueryData("select * from Order_Info where OrderNo = '" + EscapeSql(wkt.result.orderList[j].orderSn) + "' ", Helper.GetValue("Order_Db"));
                                    if (dt1.Rows.Count == 0)
                                    {
                                        Helper.Ins_Order_Info(orderModel);
                                    }
                                    else
                                    {
                                        Helper.Up_Order_Info(orderModel);
                                    }
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Helper.Write_txt(Directory.GetCurrentDirectory() + "\\ErrorRecordLog.txt", ex.Message + "\r\n---------------------------------\r\n" + ex.StackTrace + "\r\n---------------------------------\r\n", 1);
            }

        }
        //获取售后信息
        private void GetAfterOrderInfo()
        {
            // For each shop, reads one page of after-sales records and writes their status and id
            // onto the matching orders.
            try
            {
                int newTime = 0;
                int nowTime = 0;
                DataTable dt = SQLiteHelper.QueryData("select * from Dp_Info  ", Helper.GetValue("Dpshop_Db"));
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {

                        string mall_id = dt.Rows[i]["ShopId"].ToString();
                        string cookie = dt.Rows[i]["Cookie"].ToString();


                        // The window starts at this shop's newest stored ChengTuanTime, or 30 days
                        // back when none is stored, and ends now.
                        DataTable dm = SQLiteHelper.QueryData("select   ChengTuanTime  from Order_Info where Mallid='" + EscapeSql(mall_id) + "'order by ChengTuanTime desc  ", Helper.GetValue("Order_Db"));
                        if (dm.Rows.Count > 0)
                        {
                            newTime = GetTimeStamp(Helper.ShiJianChuoZhuanHuan(Convert.ToDouble(dm.Rows[0]["ChengTuanTime"])));
                            nowTime = GetTimeStamp(DateTime.Now);
                        }
                        else
                        {
                            DateTime time1 = DateTime.Now.AddDays(-30);
                            DateTime time2 = DateTime.Now;

                            newTime = GetTimeStamp(time1);
                            nowTime = GetTimeStamp(time2);
                        }
                        string url2 = "https://mms.pinduoduo.com/mercury/afterSales/list";
                        // mallId goes in unquoted, as a JSON number. One request asks for 50
                        // records from offset 0 ordered by recreated_at with orderAsc 0, so
                        // records beyond the first 50 are not read.
                        string data2 = "{\"mallId\":" + mall_id + ",\"beginTime\":" + newTime + ",\"endTime\":" + nowTime + ",\"pageSize\":50,\"offset\":0,\"orderByClause\":\"recreated_at\",\"orderAsc\":0,\"speedRefundFlag\":false,\"disputeRefundFlag\":false}";
 

                        string dataJson = HttpHelper.HttpPost88(url2, data2, "", cookie, "", "");
                        ChildForm2.after_model afterModel = JsonConvert.DeserializeObject<ChildForm2.after_model>(dataJson);

                        // A reply without result moves on to the next shop, and an empty list
                        // writes nothing.
                        if (afterModel.result != null)
                        {
                            if (afterModel.result.afterSalesList.Length != 0)
                            {
                                for (int j = 0; j < afterModel.result.afterSalesList.Length; j++)
                                {
                                    // The model holds only the order number, the after-sales
                                    // status, the after-sales id and an empty Yuliu5.
                                    // Up_Order_Info2 is the only write, and no insert is tried for
                                    // an order number not yet stored.
                                    Model.OrderModel orderModel = new Model.OrderModel();
                                    orderModel.OrderNo = afterModel.result.afterSalesList[j].orderSn;
                                    orderModel.AfterSaleState = afterModel.result.afterSalesList[j].afterSalesStatus.ToString();

                                    orderModel.AfterSaleNumber = afterModel.result.afterSalesList[j].id.ToString();
                                    orderModel.Yuliu5 = "";

                                    Helper.Up_Order_Info2(orderModel);
                                }
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Helper.Write_txt(Directory.GetCurrentDirectory() + "\\ErrorRecordLog.txt", ex.Message + "\r\n---------------------------------\r\n" + ex.StackTrace + "\r\n---------------------------------\r\n", 1);
            }

        }


        #region 拼多多订单信息实体

        /// <summary>
        /// 订单信息
        /// </summary>
        public class OrderInfo
        {
            /// <summary>
            /// Mirrors the JSON reply of GetChengTuanOrder for Newtonsoft: property names match the
            /// JSON keys. A key missing from a reply leaves its property at the default (0, false
            /// or null).
            /// </summary>
            public Order_List_Get_Response order_list_get_response { get; set; }

            /// <summary>
            /// 订单列表
            /// </summary>
            public class Order_List_Get_Response
            {
                public int total_count
                {
                    get;
                    set;
                }

                /// <summary>
                /// Drives paging in GetOrderInfo3: true re-requests the same window with the next
                /// page, false resets to page 1.
                /// </summary>
                public bool has_next { get; set; }

                /// <summary>
                /// When null or empty, GetOrderInfo3 skips the mapping and checks the raw reply for
                /// the expiry messages.
                /// </summary>
                public Order_List[] order_list { get; set; }

                public string request_id { get; set; }
            }

            /// <summary>
            /// 订单信息
            /// </summary>
            public class Order_List
            {
                public int support_nationwide_warranty { get; set; }

                public string country { get; set; }

                public int group_status { get; set; }

                public int free_sf { get; set; }

                public float discount_amount { get; set; }

                public float platform_discount { get; set; }

                public int return_freight_payer { get; set; }

                /// <summary>
                /// GetOrderInfo3 maps 1 to local state 2 and 2 to local state 3, and leaves other
                /// values unmapped.
                /// </summary>
                public int order_status { get; set; }

                public string id_card_num { get; set; }

                public int risk_control_status { get; set; }

                public string province { get; set; }

                public int town_id { get; set; }

                public Item_List[] item_list { get; set; }

                public string pay_no { get; set; }

                /// <summary>
                /// Kept as text, as is pay_time. GetOrderInfo3 parses both with Convert.ToDateTime.
                /// </summary>
                public string last_ship_time { get; set; }

                public string created_time { get; set; }

                public object[] card_info_list { get; set; }

                public object store_info { get; set; }

                public int refund_status { get; set; }

                public string town { get; set; }

                public int is_stock_out { get; set; }

                public object delivery_install_value { get; set; }

                public string receive_time { get; set; }

                public string pay_time { get; set; }

                public float capital_free_discount { get; set; }

                public object step_order_info { get; set; }

                public int country_id { get; set; }

                public int city_id { get; set; }

                public int invoice_status { get; set; }

                public object home_install_value { get; set; }

                public object order_depot_info { get; set; }

                public string city { get; set; }

                public int is_lucky_flag { get; set; }

                public string remark { get; set; }

                public string pre_sale_time { get; set; }

                public string inner_transaction_id { get; set; }

                public int logistics_id { get; set; }

                public int only_support_replace { get; set; }

                public object delivery_home_value { get; set; }

                public string updated_at { get; set; }

                public string street { get; set; }

                public string receiver_name { get; set; }

                public string tracking_number { get; set; }

                public string pay_type { get; set; }

                public string buyer_memo { get; set; }

                public int is_pre_sale { get; set; }

                public string shipping_time { get; set; }

                public int home_delivery_type { get; set; }

                public int after_sales_status { get; set; }

                public string address { get; set; }

                public string id_card_name { get; set; }

                public float goods_amount { get; set; }

                public int self_contained { get; set; }

                public float pay_amount { get; set; }

                public float seller_discount { get; set; }

                public int confirm_status { get; set; }

                public string confirm_time { get; set; }

                public int stock_out_handle_status { get; set; }

                public object extension_info { get; set; }

                public float postage { get; set; }

                public int province_id { get; set; }

                public int cat_id_3 { get; set; }

                public int cat_id_4 { get; set; }

                public int cat_id_1 { get; set; }

                public int trade_type { get; set; }

                public string receiver_address { get; set; }

                public int cat_id_2 { get; set; }

                public string receiver_phone { get; set; }

                public string order_sn { get; set; }
            }

            /// <summary>
            /// GetOrderInfo3 reads only the first entry of each order's item array.
            /// </summary>
            public class Item_List
            {
                public string goods_name { get; set; }

                public string outer_goods_id { get; set; }

                /// <summary>
                /// Stored through float's ToString as it comes, with no division by 100, unlike the
                /// web-list prices.
                /// </summary>
                public float goods_price { get; set; }

                public long goods_id { get; set; }

                public long sku_id { get; set; }

                public int goods_count { get; set; }

                public string goods_spec { get; set; }

                public string outer_id { get; set; }

                public string goods_img { get; set; }
            }
        }

        #endregion
    }
}
