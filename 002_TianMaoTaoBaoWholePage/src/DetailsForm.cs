using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using TianMaoTaoBao_WholePage.common;

namespace TianMaoTaoBao_WholePage
{
    /// <summary>
    /// 订单详情：命令行给出的店铺（Program.dp_bh = Mallid）的订单，所有列，只读
    /// </summary>
    public partial class DetailsForm : Form
    {
        public DetailsForm()
        {
            InitializeComponent();
        }

        private void DetailsForm_Load(object sender, EventArgs e)
        {
            try
            {
                dataGridView1.DataSource = ShopOrders("*");
            }
            catch (Exception ee)
            {
                Helper.Write_txt(Directory.GetCurrentDirectory() + "\\WuLiuErrorRecordLog.txt", ee.Message + "\r\n" + "---------------------------------" + "\r\n" + ee.StackTrace + "\r\n" + "---------------------------------" + "\r\n", 1);
            }
        }

        /// <summary>
        /// 当前目录 Order.sqlite 中命令行给出的店铺（Program.dp_bh = Mallid）的订单，取 columns 列
        /// </summary>
        internal static DataTable ShopOrders(string columns)
        {
            // Mallid is also read as ShopNo, so the filter works whatever columns are asked for.
            // Dropping ShopNo afterwards leaves a requested Mallid column in place.
            DataTable dt = common.SQLiteHelper.QueryData("select " + columns + ",Mallid as ShopNo from Order_Info", Directory.GetCurrentDirectory() + "\\Order.sqlite");
            // Only the given shop's rows are kept.
            foreach (DataRow row in dt.Select())
            {
                if (row["ShopNo"].ToString() != Program.dp_bh)
                {
                    dt.Rows.Remove(row);
                }
            }
            dt.Columns.Remove("ShopNo");
            return dt;
        }
    }
}
