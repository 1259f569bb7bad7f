using Mono.Data.Sqlite;
using System.Data;
using System.IO;

namespace TianMaoTaoBao_WholePage.common
{
    /// <summary>
    /// SQLite 数据库操作（Mono.Data.Sqlite），数据库文件的完整路径由调用方给出
    /// </summary>
    public class SQLiteHelper
    {
        /// <summary>
        /// 查询，返回结果表
        /// </summary>
        public static DataTable QueryData(string sql, string dbPath)
        {
            DataTable dt = new DataTable();
            using (SqliteConnection conn = Open(dbPath))
            using (SqliteCommand cmd = new SqliteCommand(sql, conn))
            using (SqliteDataAdapter da = new SqliteDataAdapter(cmd))
            {
                da.Fill(dt);
            }
            return dt;
        }

        /// <summary>
        /// 增删改，values 依次绑定到 @p0、@p1 …，返回受影响的行数
        /// </summary>
        public static int CUDData(string sql, string dbPath, params object[] values)
        {
            using (SqliteConnection conn = Open(dbPath))
            using (SqliteCommand cmd = new SqliteCommand(sql, conn))
            {
                // The SQL must name its parameters @p0, @p1 … in the order of values. With no
                // values, as in CREATE TABLE, the loop adds nothing.
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                }
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 在当前目录建订单库 Order.sqlite（Order_Info）和店铺库 Dpshop.sqlite（Dp_Info），没有时才建，
        /// 并把两个路径存为设置 Order_Db、Dpshop_Db
        /// </summary>
        public static void CreateDataBase()
        {
            // The paths are built with '\' on every platform and saved that way. Open swaps the
            // separator at use, and callers comparing paths must do the same.
            string orderDb = Directory.GetCurrentDirectory() + "\\Order.sqlite";
            string shopDb = Directory.GetCurrentDirectory() + "\\Dpshop.sqlite";
            CUDData(Helper.OrderInfoTableSql, orderDb);
            // IF NOT EXISTS makes repeated starts harmless, and existing shops stay.
            CUDData("CREATE TABLE IF NOT EXISTS Dp_Info (ShopName TEXT, ShopId TEXT, QiTa TEXT, Cookie TEXT)", shopDb);
            // The settings are written only after both CUDData calls return. If creation throws,
            // the saved paths are left unchanged.
            Helper.SaveValue("Order_Db", orderDb);
            Helper.SaveValue("Dpshop_Db", shopDb);
        }

        /// <summary>
        /// Each call gives a new open connection that the caller disposes. A missing file is
        /// created by SQLite on open, which CreateDataBase relies on.
        /// </summary>
        private static SqliteConnection Open(string dbPath)
        {
            // 原生库不认 \ 分隔的路径，在非 Windows 上换成 /
            if (Path.DirectorySeparatorChar != '\\')
            {
                dbPath = dbPath.Replace('\\', Path.DirectorySeparatorChar);
            }
            SqliteConnection conn = new SqliteConnection("Data Source=" + dbPath);
            conn.Open();
            return conn;
        }
    }
}
