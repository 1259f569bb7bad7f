/*
 * The entry point picks the first form from the command line. With arguments, the first two are
 * kept as dp_bh and dp_zh and the third selects the form: "0", "1" and "2" all open
 * CaigouXiangqing, and any other value opens DetailsForm. With no arguments the logistics form
 * GetWuLiu opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PTTools.Model;
using TianMaoTaoBao_WholePage.common;
using CefSharp;
using CefSharp.WinForms;

namespace TianMaoTaoBao_WholePage
{
    static class Program
    {
        //1.引用程序运行时的配置类；
        public static AppInfo appInfo = AppInfo.Load();

        /// <summary>
        /// Static so that other code can read the launch values; only args_list, dp_bh, dp_zh and
        /// type are assigned in Main.
        /// </summary>
        public static List<string> args_list = new List<string>();
        public static string yearVip = "";
        public static string sy_state = "";
        public static string dp_zh = "";
        public static string dp_mm = "";
        public static string dp_sjc = "";
        public static string dp_bh = "";
        public static string caigouUrl = "";
        public static string OrderNo = "";
        public static string ShopName = "";
        public static string type = "";
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Resets the SendUrl INI value to "0" on every start, before any form runs.
            INIhelp.SetValue("SendUrl", "0");
            if (args.Length > 0)
            {
                args_list = args.ToList<string>();
                // Indexes 0 to 2 are read unchecked, so one or two arguments throw
                // ArgumentOutOfRangeException before any form opens.
                dp_bh = args_list[0];
                dp_zh = args_list[1];
                type = args_list[2];

                if (type == "0")
                {
                    Application.Run(new CaigouXiangqing());
                }
                else if (type == "1")
                {
                    Application.Run(new CaigouXiangqing());
                }
                else if (type == "2")
                {
                    Application.Run(new CaigouXiangqing());
                }
                else
                {
                    Application.Run(new DetailsForm());
                }
            }
            else
            {
                Application.Run(new GetWuLiu());
            }
        }
    }
}
