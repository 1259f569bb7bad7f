namespace TianMaoTaoBao_WholePage.common
{
    /// <summary>
    /// 商家后台各接口返回的实体（属性名即 JSON 键名）
    /// </summary>
    public class ChildForm2
    {
        /// <summary>
        /// 订单列表 recentOrderList
        /// </summary>
        public class OrderList_Model
        {
            /// <summary>
            /// Properties are filled by JSON key name, so renaming one or changing its case leaves
            /// it unset.
            /// </summary>
            public bool success { get; set; }
            public OrderList_Result result { get; set; }
        }

        public class OrderList_Result
        {
            public PageItem[] pageItems { get; set; }
        }

        public class PageItem
        {
            public string order_sn { get; set; }
            public long goods_id { get; set; }
            public string goods_name { get; set; }
            public long mall_id { get; set; }
            public string spec { get; set; }
            public int goods_number { get; set; }
            /// <summary>
            /// Prices are in fen: goods_price 1990 is 19.90 yuan.
            /// </summary>
            public long goods_price { get; set; }//分
            public string thumb_url { get; set; }
            public int status { get; set; }
            /// <summary>
            /// These are nullable so that an absent or null after-sales field stays distinguishable
            /// from status 0.
            /// </summary>
            public int? after_sales_status { get; set; }
            public long? after_sales_id { get; set; }
            public string receive_name { get; set; }
            public string out_goods_sn { get; set; }
            public long pay_time { get; set; }
            public long promise_shipping_time { get; set; }
        }

        /// <summary>
        /// 订单详情 orderDetail
        /// </summary>
        public class OrderDealt_model
        {
            public OrderDealt_Result result { get; set; }
        }

        public class OrderDealt_Result
        {
            public string buyer_mobile { get; set; }
            public string province_name { get; set; }
            public string city_name { get; set; }
            public string district_name { get; set; }
            public string shipping_address { get; set; }
        }

        /// <summary>
        /// 订单备注 getNoteList
        /// </summary>
        public class Remake_Model
        {
            public Note[] result { get; set; }
        }

        public class Note
        {
            public string note { get; set; }
        }

        /// <summary>
        /// 未成团订单 queryMallWaitGroupOrders
        /// </summary>
        public class Wkt_Model
        {
            public Wkt_Result result { get; set; }
        }

        public class Wkt_Result
        {
            public WaitGroupOrder[] orderList { get; set; }
        }

        public class WaitGroupOrder
        {
            public string orderSn { get; set; }
            /// <summary>
            /// Here goodsId is a string, while PageItem.goods_id is a long. Code that merges the
            /// two lists has to convert between them.
            /// </summary>
            public string goodsId { get; set; }
            public string goodsName { get; set; }
            /// <summary>
            /// groupAmount is in fen, the same unit as PageItem.goods_price.
            /// </summary>
            public long groupAmount { get; set; }//分
            public string thumbUrl { get; set; }
            public long payTime { get; set; }
            public long dueTime { get; set; }
        }

        /// <summary>
        /// 售后列表 afterSales/list
        /// </summary>
        public class after_model
        {
            public After_Result result { get; set; }
        }

        public class After_Result
        {
            public AfterSales[] afterSalesList { get; set; }
        }

        public class AfterSales
        {
            public string orderSn { get; set; }
            /// <summary>
            /// Up_Order_Info2 writes this status and id per orderSn. Up_Order_Info never overwrites
            /// AfterSaleNumber.
            /// </summary>
            public int afterSalesStatus { get; set; }
            public long id { get; set; }
        }
    }
}
