using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PTTools.Model;
using TianMaoTaoBao_WholePage.common;

namespace TianMaoTaoBao_WholePage
{
    static class Program
    {
        public static AppInfo appInfo = AppInfo.Load();
        public static int chushihua = 0;
        public static List<string> args_list = new List<string>();
        public static string yearVip = "";//会员状态
        public static string sy_state = "";//剩余状态
        public static string logincode = "";
        public static string youxiaoqi = "";
        public static string kefuQQ = "";
        public static string banben = "";
        public static string wangzhi = "";
        public static string usertoken = "";
        public static string sid = "";
        public static string bdtype = "";
        public static string local = "";
        public static string limit = "";
        public static System.Drawing.Icon icoimg = TianMaoTaoBao_WholePage.Properties.Resources.xiapi__2_;
        public static double Expiration;
        public static double Servertime;

        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // SendUrl is reset to "0" on every start, unlike the flags below, which are written
            // only when empty.
            INIhelp.SetValue("SendUrl", "0");
            // These two flags are checked in MarinConfig.ini under the current directory and, when
            // blank, written to both Helper and INIhelp so the two stores agree.
            if (string.IsNullOrWhiteSpace(INIhelp.GetValue("IsDiaoXianTiShi", Directory.GetCurrentDirectory() + "\\MarinConfig.ini")))
            {
                Helper.SaveValue("IsDiaoXianTiShi", "1");
                INIhelp.SetValue("IsDiaoXianTiShi", "1");
            }
            if (string.IsNullOrWhiteSpace(INIhelp.GetValue("IsWeiDuTiShi", Directory.GetCurrentDirectory() + "\\MarinConfig.ini")))
            {
                Helper.SaveValue("IsWeiDuTiShi", "1");
                INIhelp.SetValue("IsWeiDuTiShi", "1");
            }

            if (string.IsNullOrWhiteSpace(Helper.GetValue("PlatFormModel")))
            {
                Helper.SaveValue("PlatFormModel", "0");
                INIhelp.SetValue("PlatFormModel", "0");
            }


            // With no arguments, running copies under either process name are ended before startup
            // continues.
            if (args.Length == 0)//设计模式
            {
                Helper.KillProcess("TianMaoTaoBao_WholePage");
                Helper.KillProcess("面兜兜快卖助手虾皮版");
            }
            string str = "";
            foreach (string aa in args)
            {
                str += aa + "|";
            }
            // Each argument is joined and split on '|', so an argument containing '|' shifts every
            // later field, and the trailing '|' adds one empty element at the end.
            string[] str_list = str.Split('|');
            // Needs at least 11 fields: fewer throws IndexOutOfRangeException, and a non-numeric
            // first or second field throws FormatException before any window opens.
            Expiration = Convert.ToDouble(str_list[0]);
            Servertime = Convert.ToDouble(str_list[1]);
            logincode = str_list[2];
            // Field 3 is kefuQQ and field 4 is youxiaoqi, so the order here differs from the
            // assignment order.
            youxiaoqi = str_list[4];
            kefuQQ = str_list[3];
            banben = str_list[5];
            wangzhi = str_list[6];
            usertoken = str_list[7];
            sid = str_list[8];
            bdtype = str_list[9];
            local = str_list[10];
            // limit is always "15" and is not taken from the arguments.
            limit = "15";

            if (string.IsNullOrWhiteSpace(Helper.GetValue("AutoEnabled")))
            {
                Helper.SaveValue("AutoEnabled", "1");
                INIhelp.SetValue("AutoEnabled", "1");
            }
            if (string.IsNullOrWhiteSpace(Helper.GetValue("IsDiaoXianTiShi")))
            {
                Helper.SaveValue("IsDiaoXianTiShi", "1");
            }
            if (string.IsNullOrWhiteSpace(Helper.GetValue("IsWeiDuTiShi")))
            {
                Helper.SaveValue("IsWeiDuTiShi", "1");
            }
            if (string.IsNullOrWhiteSpace(INIhelp.GetValue("DefaultMessage", Directory.GetCurrentDirectory() + "\\MarinConfig.ini")))
            {
                INIhelp.SetValue("DefaultMessage", "您好，如果没有回复可能是咨询的人数太多，请您稍等一会，谢谢！");
            }
            // Defaults are written only when the stored value is blank, so user-changed settings
            // survive restarts.
            if (string.IsNullOrWhiteSpace(Helper.GetValue("UpdateOrderTime")))
            {
                Helper.SaveValue("UpdateOrderTime", "5");
            }
            if (string.IsNullOrWhiteSpace(Helper.GetValue("UpdateFaHuoTime")))
            {
                Helper.SaveValue("UpdateFaHuoTime", "15");
            }
            if (string.IsNullOrWhiteSpace(Helper.GetValue("AutoUpdateOrder")))
            {
                Helper.SaveValue("AutoUpdateOrder", "1");
            }
            if (string.IsNullOrWhiteSpace(Helper.GetValue("AutoFaHuo")))
            {
                Helper.SaveValue("AutoFaHuo", "1");
            }
            // The database is created before MainForm1 so the form can use it as soon as it runs.
            SQLiteHelper.CreateDataBase();
            Application.Run(new MainForm1());
        }
    }
}
