/*
 * Static Windows desktop helpers: console allocation through kernel32, deleting a folder's files,
 * starting a process, moving ListView selections and escaping quotes in input text.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace TalleRa
{
    /// <summary>
    /// WindowsCommon 公共操作类
    /// </summary>
    public class WindowsCommon
    {
        [DllImport("kernel32.dll")]
        public static extern bool AllocConsole();

        [DllImport("kernel32.dll")]
        public static extern bool FreeConsole();
        public WindowsCommon()
        {
        }

        /// <summary>
        /// 删除path目录下的所有文件
        /// </summary>
        /// <param name="path"></param>
        public static void DelAllFile(string path)
        {
            // A missing folder is ignored. Only files directly in path are deleted, subfolders
            // stay, and a file that cannot be deleted is silently skipped.
            if (Directory.Exists(path))
            {
                string[] fileList = Directory.GetFiles(path);
                foreach (string absPath in fileList)
                {
                    try
                    {
                        File.Delete(absPath);
                    }
                    catch { }
                }
            }
            
        }

        public static void StartProc(string ProcName, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = ProcName;
            psi.Arguments = args;
            try
            {
                // The Process object is disposed at once, without waiting for the program. Only
                // Win32Exception, raised for example when the file is not found, is logged; other
                // exceptions reach the caller.
                using (Process p = Process.Start(psi)) { }
            }
            catch (System.ComponentModel.Win32Exception e1)
            {
                AppLog.ErrLog("系统找不到指定的程序文件。" + e1.ToString());
            }
        }


        /// <summary>
        /// 移动选中的值
        /// </summary>
        /// <param name="lvSource">当前显示的listview名称,需要被移出</param>
        /// <param name="lvObj">需要被目标添加所选项listview名称</param>
        public static void ListViewItemMoveTo(ListView lvSource, ListView lvObj)
        {
            // Runs backwards because each Remove shrinks SelectedItems, and adds clones because
            // one ListViewItem cannot belong to two ListViews. Items reach the target in reverse
            // selection order.
            for (int i = lvSource.SelectedItems.Count - 1; i >= 0; i--)
            {
                lvObj.Items.Add((ListViewItem)lvSource.SelectedItems[i].Clone());
                lvSource.Items.Remove(lvSource.SelectedItems[i]);
            }
        }

        /// <summary>
        /// 检测输入内容并且过滤非法字符
        /// </summary>
        /// <param name="var">输入的要被检测的字符串</param>
        /// <returns>过滤后的字符串</returns>
        public static string CheckInput(string var)
        {
            // Trims the text and replaces every ' with '+char(39)+', so it's becomes
            // it'+char(39)+'s.
            return var.Trim().Replace("'", "'+char(39)+'"); 
        }
       
    }
}
