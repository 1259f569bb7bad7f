using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MoGuJie.common
{
    /// <summary>
    /// 软件设置：一个持久的键值存储（程序目录下的 Setting.ini，每行 key=value），以及字符串工具
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// 多值字段的分隔符（商品主图等用它连接）
        /// </summary>
        public static string split_str1 = "*M*-*FG2*";

        /// <summary>
        /// Guards both reading and the read-modify-write in SaveValue, so two saves in one process
        /// cannot drop each other's key.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// 设置文件路径
        /// </summary>
        public static string SettingFile
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Setting.ini"); }
        }

        /// <summary>
        /// 读取设置，没有该键或读取失败时返回 ""
        /// </summary>
        public static string GetValue(string key)
        {
            try
            {
                string v;
                // A null key is looked up as empty. Load never stores an empty key because it
                // needs '=' after position 0, so such a lookup returns "".
                return Load().TryGetValue(key ?? "", out v) ? v : "";
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        public static void SaveValue(string key, string value)
        {
            // Load takes this lock again. C# lock is re-entrant on the same thread, so this does
            // not deadlock. Every save rewrites the whole file.
            lock (locker)
            {
                Dictionary<string, string> dic = Load();
                dic[key] = value ?? "";
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> kv in dic)
                {
                    // Backslash is escaped first so the escapes added for CR and LF are not
                    // doubled. '=' is not escaped, and Load splits at the first '=', so a key
                    // containing '=' does not read back as written, while a value may contain it.
                    sb.Append(Escape(kv.Key)).Append('=').Append(Escape(kv.Value)).Append("\r\n");
                }
                File.WriteAllText(SettingFile, sb.ToString(), Encoding.UTF8);
            }
        }

        /// <summary>
        /// 按分隔符拆分文本
        /// </summary>
        public static string[] splitSpecial(string text, string sep, bool removeEmpty)
        {
            // Null text splits like "": one empty entry, or none when removeEmpty is set.
            return (text ?? "").Split(new string[] { sep }, removeEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
        }

        private static Dictionary<string, string> Load()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            lock (locker)
            {
                if (!File.Exists(SettingFile))
                {
                    return dic;
                }
                foreach (string line in File.ReadAllLines(SettingFile, Encoding.UTF8))
                {
                    int i = line.IndexOf('=');
                    // Lines with no '=' or starting with '=' are skipped. A later duplicate key
                    // overwrites an earlier one.
                    if (i > 0)
                    {
                        dic[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
                    }
                }
            }
            return dic;
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    // \r and \n become CR and LF. Any other escaped character, including a
                    // backslash, is kept as it is. A lone trailing backslash is also kept.
                    sb.Append(c == 'r' ? '\r' : c == 'n' ? '\n' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }
    }
}
