using System;
using System.IO;
using System.Windows.Forms;
using TianMaoTaoBao_WholePage.common;

namespace TianMaoTaoBao_WholePage
{
    /// <summary>
    /// 采购详情：命令行给出的店铺（Program.dp_bh = Mallid）的订单及其采购信息，只读
    /// </summary>
    public partial class CaigouXiangqing : Form
    {
        public CaigouXiangqing()
        {
            InitializeComponent();
        }

        private void CaigouXiangqing_Load(object sender, EventArgs e)
        {
            try
            {
                // The names must be Order_Info columns because they go straight into the select.
                dataGridView1.DataSource = DetailsForm.ShopOrders("OrderNo,GoodsName,BuyOrderNo,PurchasingAccount,PurchasingPrice,PurchasingState,PurchasingTime");
            }
            catch (Exception ee)
            {
                // On failure the error is appended (type 1) to the log in the current directory,
                // and the grid stays empty.
                Helper.Write_txt(Directory.GetCurrentDirectory() + "\\WuLiuErrorRecordLog.txt", ee.Message + "\r\n" + "---------------------------------" + "\r\n" + ee.StackTrace + "\r\n" + "---------------------------------" + "\r\n", 1);
            }
        }
    }
}
