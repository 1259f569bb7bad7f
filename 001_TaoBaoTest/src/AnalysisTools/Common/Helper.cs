using System.Text.RegularExpressions;

namespace AnalysisTools.Common
{
    /// <summary>
    /// 图片地址处理
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// 缩略图地址转成原图地址：
        /// xxx.jpg_60x60q90.jpg / xxx.png_220x220.jpg（淘宝、天猫）→ xxx.jpg / xxx.png；
        /// xxx.60x60.jpg（1688）→ xxx.jpg；
        /// xxx.jpeg?imageMogr2/thumbnail/...（拼多多）→ xxx.jpeg。
        /// 其它地址原样返回（协议头不变）。
        /// </summary>
        public static string HandleXiaoTu(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return url;
            }
            // The query is cut first so that the two suffix patterns below, which are anchored at
            // the end, can match a path ending in the image extension.
            url = Regex.Replace(url, @"\?(imageMogr2|imageView2)/.*$", "");
            url = Regex.Replace(url, @"(?i)(\.(jpe?g|png|gif|webp))_(\d+x\d+|sum)[^/]*$", "$1");
            // Only a size directly before the final extension is removed, so xxx.60x60.jpg becomes
            // xxx.jpg.
            url = Regex.Replace(url, @"(?i)\.\d+x\d+(\.(jpe?g|png|gif|webp))$", "$1");
            return url;
        }
    }
}
