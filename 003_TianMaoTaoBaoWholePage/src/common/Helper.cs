using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace TianMaoTaoBao_WholePage.common
{
    /// <summary>
    /// 软件设置（GetValue/SaveValue 继承自 MoGuJie.common.Helper，同一个存储）、进程、日志、时间戳和 Order_Info 的增改
    /// </summary>
    public class Helper : MoGuJie.common.Helper
    {
        // 与 AutoUpOrder.GetTimeStamp 相同的起点：1970-01-01 08:00（按东八区的本地时间计）
        private static readonly DateTime epoch = new DateTime(1970, 1, 1, 8, 0, 0);

        /// <summary>
        /// The order here is both the table column order and the insert parameter order. Every name
        /// needs a string property of the same name on Model.OrderModel, because Field reads it by
        /// reflection.
        /// </summary>
        private static readonly string[] columns = { "OrderNo", "GoodsID", "GoodsName", "ShopName", "Mallid", "Spec1", "Number", "Price", "Thumb_url", "OrderState", "AfterSaleState", "AfterSaleNumber", "ReceiverPeople", "ReceiverPhone", "ReceiverAddress", "GoodsNo", "ChengTuanTime", "FaHuoTime", "PddRemake", "LocalRemake", "BuyOrderNo", "PurchasingAccount", "PurchasingPrice", "PurchasingState", "PurchasingTime", "Shipping_name", "Tracking_number", "Yuliu1", "Yuliu2", "Yuliu3", "Yuliu4", "Yuliu5" };

        // 平台返回的列；本地备注、采购、物流和预留列由用户和物流窗口填写，售后编号只由 Up_Order_Info2 写入，更新订单时不覆盖
        private static readonly string[] platformColumns = { "GoodsID", "GoodsName", "ShopName", "Mallid", "Spec1", "Number", "Price", "Thumb_url", "OrderState", "AfterSaleState", "ReceiverPeople", "ReceiverPhone", "ReceiverAddress", "GoodsNo", "ChengTuanTime", "FaHuoTime", "PddRemake" };

        /// <summary>
        /// Order_Info 的建表语句（32 列）
        /// </summary>
        public static string OrderInfoTableSql
        {
            // IF NOT EXISTS means that a column added to the list is not added to an existing
            // table.
            get { return "CREATE TABLE IF NOT EXISTS Order_Info (" + string.Join(" TEXT, ", columns) + " TEXT)"; }
        }

        /// <summary>
        /// 结束同名的其它进程（不结束当前进程）
        /// </summary>
        public static void KillProcess(string processName)
        {
            int current = Process.GetCurrentProcess().Id;
            foreach (Process p in Process.GetProcessesByName(processName))
            {
                try
                {
                    // The current process is skipped. A failure on one process, such as one that
                    // has already exited or access being denied, is ignored so the rest are still
                    // killed.
                    if (p.Id != current)
                    {
                        p.Kill();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 写文本文件，type 为 1 时追加，否则覆盖
        /// </summary>
        public static void Write_txt(string path, string text, int type)
        {
            if (type == 1)
            {
                File.AppendAllText(path, text, Encoding.UTF8);
            }
            else
            {
                File.WriteAllText(path, text, Encoding.UTF8);
            }
        }

        /// <summary>
        /// 时间转时间戳（秒）
        /// </summary>
        public static long zhuanhuanUnix(DateTime time)
        {
            return (long)(time - epoch).TotalSeconds;
        }

        /// <summary>
        /// 时间戳（秒）转时间
        /// </summary>
        public static DateTime ShiJianChuoZhuanHuan(double timeStamp)
        {
            return epoch.AddSeconds(timeStamp);
        }

        /// <summary>
        /// 新增订单（32 列）
        /// </summary>
        public static int Ins_Order_Info(Model.OrderModel model)
        {
            List<object> values = new List<object>();
            foreach (string c in columns)
            {
                // Null fields are stored as "" so that every insert fills all 32 columns.
                values.Add(Field(model, c) ?? "");
            }
            // Indexes(3) yields "0","1","2", which gives values (@p0,@p1,@p2).
            string sql = "insert into Order_Info (" + string.Join(",", columns) + ") values (@p" + string.Join(",@p", Indexes(columns.Length)) + ")";
            return SQLiteHelper.CUDData(sql, GetValue("Order_Db"), values.ToArray());
        }

        /// <summary>
        /// 按订单编号更新平台返回的列（为 null 的不改）
        /// </summary>
        public static int Up_Order_Info(Model.OrderModel model)
        {
            List<string> sets = new List<string>();
            List<object> values = new List<object>();
            foreach (string c in platformColumns)
            {
                string v = Field(model, c);
                if (v != null)
                {
                    // The parameter number is the count of values so far. With two non-null fields
                    // this gives GoodsName=@p0,Price=@p1 and OrderNo=@p2.
                    sets.Add(c + "=@p" + values.Count);
                    values.Add(v);
                }
            }
            if (sets.Count == 0)
            {
                // When every platform field is null, nothing is written and the method returns 0,
                // the same result as when no row matches.
                return 0;
            }
            values.Add(model.OrderNo);
            string sql = "update Order_Info set " + string.Join(",", sets) + " where OrderNo=@p" + (values.Count - 1);
            return SQLiteHelper.CUDData(sql, GetValue("Order_Db"), values.ToArray());
        }

        /// <summary>
        /// 按订单编号更新售后状态、售后编号和 Yuliu5
        /// </summary>
        public static int Up_Order_Info2(Model.OrderModel model)
        {
            // Unlike Up_Order_Info, null values here are written as "", so they clear the stored
            // value.
            return SQLiteHelper.CUDData("update Order_Info set AfterSaleState=@p0,AfterSaleNumber=@p1,Yuliu5=@p2 where OrderNo=@p3", GetValue("Order_Db"),
                model.AfterSaleState ?? "", model.AfterSaleNumber ?? "", model.Yuliu5 ?? "", model.OrderNo);
        }

        private static string Field(Model.OrderModel model, string name)
        {
            return (string)typeof(Model.OrderModel).GetProperty(name).GetValue(model, null);
        }

        private static IEnumerable<string> Indexes(int count)
        {
            for (int i = 0; i < count; i++)
            {
                yield return i.ToString();
            }
        }
    }
}
