using System;
using System.IO;
using System.Windows.Forms;
using TianMaoTaoBao_WholePage.common;

namespace TianMaoTaoBao_WholePage
{
    /// <summary>
    /// 主窗口：订单列表（Order_Info）、更新订单和定时更新
    /// </summary>
    public partial class MainForm1 : Form
    {
        public MainForm1()
        {
            InitializeComponent();
        }

        private void MainForm1_Load(object sender, EventArgs e)
        {
            this.Icon = Program.icoimg;
            LoadOrders();
            // 自动更新订单：每 UpdateOrderTime 分钟一次
            int minutes;
            // A missing, non-numeric or sub-1 setting falls back to 5 minutes, so timer2.Interval
            // becomes 5 * 60 * 1000 = 300000 ms.
            if (!int.TryParse(Helper.GetValue("UpdateOrderTime"), out minutes) || minutes < 1)
            {
                minutes = 5;
            }
            timer2.Interval = minutes * 60 * 1000;
            timer2.Enabled = true;
            timer1.Enabled = true;
        }

        //加载订单列表
        public void LoadOrders()
        {
            dataGridView1.DataSource = SQLiteHelper.QueryData("select * from Order_Info order by ChengTuanTime desc", Helper.GetValue("Order_Db"));
            // AllowUserToAddRows is false, so no placeholder row is counted.
            label1.Text = "订单数：" + dataGridView1.Rows.Count;
        }

        //更新订单
        public void UpdateOrders()
        {
            button1.Enabled = false;
            label1.Text = "正在更新订单…";
            try
            {
                // If GetOrder throws, the label keeps the "updating" text. The exception goes to
                // the button or timer handler, and finally still re-enables the button.
                new AutoUpOrder().GetOrder();
                LoadOrders();
            }
            finally
            {
                button1.Enabled = true;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            UpdateOrders();
        }

        // 订单更新完成（UpdateTotal）或物流信息获取完成（wuliushuaxin）时刷新列表，并把标记置回 0
        private void timer1_Tick(object sender, EventArgs e)
        {
            // This is the same file INIhelp.SetValue writes. Each flag is reset to 0 so that it
            // triggers only one reload, and both keys are checked even after the first one has set
            // reload.
            string ini = Directory.GetCurrentDirectory() + "\\MarinConfig.ini";
            bool reload = false;
            foreach (string key in new string[] { "UpdateTotal", "wuliushuaxin" })
            {
                if (INIhelp.GetValue(key, ini) == "1")
                {
                    INIhelp.SetValue(key, "0");
                    reload = true;
                }
            }
            if (reload)
            {
                LoadOrders();
            }
        }

        private void timer2_Tick(object sender, EventArgs e)
        {
            // A disabled button marks an update in progress, so that tick is skipped.
            if (Helper.GetValue("AutoUpdateOrder") == "1" && button1.Enabled)
            {
                UpdateOrders();
            }
        }
    }
}
