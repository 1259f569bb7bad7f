using System.Drawing;
using System.IO;

namespace TianMaoTaoBao_WholePage.Properties
{
    /// <summary>
    /// 程序的资源（嵌入的图标）
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// 程序图标（空白占位图标 xiapi_2.ico）
        /// </summary>
        internal static Icon xiapi__2_
        {
            get
            {
                // The name is the default namespace, folder and file name joined by dots. A
                // mismatch gives a null stream. Each get returns a new Icon.
                using (Stream s = typeof(Resources).Assembly.GetManifestResourceStream("TianMaoTaoBao_WholePage.Properties.xiapi_2.ico"))
                {
                    return new Icon(s);
                }
            }
        }
    }
}
