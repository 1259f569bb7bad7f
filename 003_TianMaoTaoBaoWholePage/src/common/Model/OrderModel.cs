namespace TianMaoTaoBao_WholePage.common.Model
{
    /// <summary>
    /// 订单（Order_Info 的一行，属性名即列名）
    /// </summary>
    public class OrderModel
    {
        /// <summary>
        /// Every column is kept as text, counts, prices and times included. The sync in the tests
        /// stores Number "2", Price "39.9", and for ChengTuanTime the AutoUpOrder.GetTimeStamp
        /// value of the pay time.
        /// </summary>
        public string OrderNo { get; set; }//订单编号
        public string GoodsID { get; set; }//商品编号
        public string GoodsName { get; set; }//产品名称
        public string ShopName { get; set; }//店铺名称
        public string Mallid { get; set; }//店铺ID
        public string Spec1 { get; set; }//规格
        public string Number { get; set; }//数量
        public string Price { get; set; }//单价
        public string Thumb_url { get; set; }//缩略图
        public string OrderState { get; set; }//订单状态
        public string AfterSaleState { get; set; }//售后状态
        /// <summary>
        /// The tests show that a second sync keeps a number that was already stored here, and also
        /// keeps BuyOrderNo.
        /// </summary>
        public string AfterSaleNumber { get; set; }//售后编号
        public string ReceiverPeople { get; set; }//收货人
        public string ReceiverPhone { get; set; }//收货人手机号
        public string ReceiverAddress { get; set; }//收货地址
        public string GoodsNo { get; set; }//商品货号
        public string ChengTuanTime { get; set; }//成交时间
        public string FaHuoTime { get; set; }//发货时间
        public string PddRemake { get; set; }//订单备注
        public string LocalRemake { get; set; }//本地备注
        /// <summary>
        /// Purchase fields are filled locally. A later sync of the same OrderNo updates the row but
        /// leaves them as they are.
        /// </summary>
        public string BuyOrderNo { get; set; }//采购订单
        public string PurchasingAccount { get; set; }//采购账户
        public string PurchasingPrice { get; set; }//采购金额
        public string PurchasingState { get; set; }//采购状态
        public string PurchasingTime { get; set; }//采购时间
        public string Shipping_name { get; set; }//物流公司
        public string Tracking_number { get; set; }//物流单号
        public string Yuliu1 { get; set; }//预留1
        public string Yuliu2 { get; set; }//预留2
        public string Yuliu3 { get; set; }//预留3
        public string Yuliu4 { get; set; }//预留4
        public string Yuliu5 { get; set; }//预留5
    }
}
