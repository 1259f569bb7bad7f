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
        private string Order_Db = Directory.GetCurrentDirectory() + "\\Order.sqlite";

        public DetailsForm()
        {
            InitializeComponent();
        }

        private void DetailsForm_Load(object sender, EventArgs e)
        {
            try
            {
                DataTable dt = common.SQLiteHelper.QueryData("select * from Order_Info", Order_Db);
                // Only the given shop's rows are kept.
                foreach (DataRow row in dt.Select())
                {
                    if (row["Mallid"].ToString() != Program.dp_bh)
                    {
                        dt.Rows.Remove(row);
                    }
                }
                dataGridView1.DataSource = dt;
            }
            catch (Exception ee)
            {
                Helper.Write_txt(Directory.GetCurrentDirectory() + "\\WuLiuErrorRecordLog.txt", ee.Message + "\r\n" + "---------------------------------" + "\r\n" + ee.StackTrace + "\r\n" + "---------------------------------" + "\r\n", 1);
            }
        }
    }
}
