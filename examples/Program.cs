using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PTTools;

namespace Example
{
    /// <summary>
    /// Prints what PTTools reads about a product.
    ///   Example &lt;product link&gt;                       every field PTCommonTools.Get_ItemInfo returns
    ///   Example &lt;site&gt; &lt;saved page&gt; [encoding]     what that site's Get_ItemInfo reads from the page
    /// site is a name PTCommonTools.getPT takes (taobao, jd, tianmao, 1688, pdd, weidian, K3, ...);
    /// the page is read as UTF-8 unless an encoding (e.g. gbk) is given. When the environment
    /// variable SITES_PROXY holds the stubs/sites stand-in's address, a link is fetched from it.
    /// </summary>
    class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            Dictionary<string, string> info;
            string sitesProxy = Environment.GetEnvironmentVariable("SITES_PROXY");
            if (!string.IsNullOrEmpty(sitesProxy))
            {
                Sites.StandInProxy.Use(new Uri(sitesProxy));
            }
            try
            {
                if (args.Length == 1)
                {
                    info = new PTCommonTools().Get_ItemInfo(args[0], 0, 1, 1, 1, "");
                }
                else if (args.Length == 2 || args.Length == 3)
                {
                    I_PtTools pt = PTCommonTools.getPT(args[0]);
                    if (pt == null)
                    {
                        Console.Error.WriteLine("unknown site: " + args[0]);
                        return 1;
                    }
                    Encoding enc = args.Length == 3 ? Encoding.GetEncoding(args[2]) : Encoding.UTF8;
                    info = pt.Get_ItemInfo(File.ReadAllText(args[1], enc), 1, 1, 1);
                }
                else
                {
                    Console.Error.WriteLine("usage: Example <product link> | Example <site> <saved page> [encoding]");
                    return 2;
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
            if (info == null)
            {
                Console.WriteLine("(links of this site are refused)");
                return 0;
            }
            // Lists (pictures, SKU rows) are FG2-joined and their fields FG3-joined: one per line.
            foreach (KeyValuePair<string, string> kv in info)
            {
                string v = (kv.Value ?? "").Replace("\r", "").Replace("\n", "");
                if (v.EndsWith("*M*-*FG2*"))
                {
                    v = v.Substring(0, v.Length - 9);
                }
                Console.WriteLine(kv.Key + ": " + v.Replace("*M*-*FG2*", Environment.NewLine + "    ").Replace("*M*-*FG3*", " | "));
            }
            return 0;
        }
    }
}
