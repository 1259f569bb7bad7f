using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TianMaoTaoBao_WholePage.common
{
    /// <summary>
    /// 配置文件读写：当前目录下的 MarinConfig.ini，一个 [Config] 节，每行 key=value
    /// </summary>
    public class INIhelp
    {
        private const string Section = "[Config]";
        /// <summary>
        /// The lock serializes reads and writes within this process only.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// 默认配置文件（当前目录下的 MarinConfig.ini）
        /// </summary>
        public static string IniFile
        {
            get { return Path.Combine(Directory.GetCurrentDirectory(), "MarinConfig.ini"); }
        }

        /// <summary>
        /// 读取配置，没有该键或文件时返回 ""
        /// </summary>
        public static string GetValue(string key, string path)
        {
            lock (locker)
            {
                if (!File.Exists(path))
                {
                    return "";
                }
                foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    int i = line.IndexOf('=');
                    // Keys match in any section, and the first matching line wins. The value is
                    // trimmed, so "UpdateTotal = 1" reads as "1".
                    if (i > 0 && line.Substring(0, i).Trim() == key)
                    {
                        return line.Substring(i + 1).Trim();
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// 写入配置（当前目录下的 MarinConfig.ini），已有的键改值，没有的追加
        /// </summary>
        public static void SetValue(string key, string value)
        {
            lock (locker)
            {
                List<string> lines = File.Exists(IniFile) ? new List<string>(File.ReadAllLines(IniFile, Encoding.UTF8)) : new List<string>();
                if (lines.Count == 0)
                {
                    // The section header is written only when the file is new or empty.
                    lines.Add(Section);
                }
                int index = lines.FindIndex(l => l.IndexOf('=') > 0 && l.Substring(0, l.IndexOf('=')).Trim() == key);
                // Line breaks are removed so a value cannot spill into extra lines.
                string line = key + "=" + (value ?? "").Replace("\r", "").Replace("\n", "");
                if (index >= 0)
                {
                    lines[index] = line;
                }
                else
                {
                    lines.Add(line);
                }
                // The file is written as UTF-8 without a BOM. Reading it with Encoding.UTF8 works
                // either way.
                File.WriteAllLines(IniFile, lines, new UTF8Encoding(false));
            }
        }
    }
}
