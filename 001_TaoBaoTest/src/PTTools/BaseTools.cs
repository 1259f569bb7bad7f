using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PTTools
{
    /// <summary>
    /// 文本截取工具：各平台解析类共用
    /// </summary>
    public class BaseTools
    {
        /// <summary>
        /// 截取 startStr 与 endStr 之间的文本（不含两端标记），依次向后查找，互不重叠。
        /// </summary>
        /// <param name="source">源文本</param>
        /// <param name="startStr">开始标记</param>
        /// <param name="endStr">结束标记</param>
        /// <param name="count">1：只取第一个；0：取全部；n：最多取 n 个</param>
        /// <param name="nearest">true：结果中又出现开始标记时，从最后一个开始标记之后截取（取离结束标记最近的开始标记）</param>
        /// <param name="distinct">true：去掉重复结果（保留先出现的）</param>
        /// <param name="trim">true：去掉结果两端空白，并丢弃空结果</param>
        /// <param name="prefix">加在每个结果前</param>
        /// <param name="suffix">加在每个结果后</param>
        /// <param name="oldValue">每个结果中要替换的文本（为空时不替换）</param>
        /// <param name="newValue">替换成的文本</param>
        /// <returns>结果列表，找不到时为空列表，不返回 null</returns>
        public static List<string> str_FindStr(string source, string startStr, string endStr, int count = 0, bool nearest = false, bool distinct = false, bool trim = false, string prefix = "", string suffix = "", string oldValue = "", string newValue = "")
        {
            List<string> result = new List<string>();
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(startStr) || string.IsNullOrEmpty(endStr))
            {
                return result;
            }
            int pos = 0;
            while (pos < source.Length)
            {
                // Ordinal search matches the markers exactly as given, without culture rules.
                int s = source.IndexOf(startStr, pos, StringComparison.Ordinal);
                if (s < 0)
                {
                    break;
                }
                s += startStr.Length;
                // The end marker is searched only after the start marker. With the markers "\""
                // and "\"", quotes therefore pair up one after another.
                int e = source.IndexOf(endStr, s, StringComparison.Ordinal);
                if (e < 0)
                {
                    break;
                }
                // The next search starts after this end marker, so results never overlap. For
                // "a[1]b[2]" with "[" and "]", the results are 1 and 2.
                pos = e + endStr.Length;
                string v = source.Substring(s, e - s);
                if (nearest)
                {
                    // Example: in "<a x<a y>" with "<a" and ">", the raw value " x<a y" becomes "
                    // y".
                    int last = v.LastIndexOf(startStr, StringComparison.Ordinal);
                    if (last >= 0)
                    {
                        v = v.Substring(last + startStr.Length);
                    }
                }
                if (trim)
                {
                    v = v.Trim();
                    if (v == "")
                    {
                        // Skipped results do not count toward count.
                        continue;
                    }
                }
                if (!string.IsNullOrEmpty(oldValue))
                {
                    v = v.Replace(oldValue, newValue ?? "");
                }
                v = prefix + v + suffix;
                // The duplicate check compares the final text, after replace, prefix and suffix
                // have been applied.
                if (distinct && result.Contains(v))
                {
                    continue;
                }
                result.Add(v);
                // A count of 0 or below means no limit.
                if (count > 0 && result.Count >= count)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 把 \uXXXX 转义还原成字符
        /// </summary>
        public static string UnicodeReplace(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str ?? "";
            }
            // Each escape becomes one UTF-16 unit, so a surrogate pair written as two escapes
            // joins back into one character.
            return Regex.Replace(str, @"\\u([0-9a-fA-F]{4})", m => ((char)int.Parse(m.Groups[1].Value, NumberStyles.HexNumber)).ToString());
        }
    }
}
