/*
 * Buffers application and error log entries in two static queues and writes them to daily text
 * files from two writer threads; it also offers a direct, synchronous writer for named logs. Log
 * and ErrLog only enqueue, stamping each entry with the call time. Nothing reaches disk until
 * StartUp has started the threads, which wake once a second, drain their queue and close the file.
 * AboutThread clears IsRun, and each loop ends at its next check. File locations come from the
 * AppLogPath setting, with [StartupPath] replaced by the program folder.
 */
using System;
using System.Threading;
using System.IO;
using System.Windows.Forms;
using System.Configuration;

namespace TalleRa
{
    /// <summary>
    /// 日志信息处理
    /// </summary>
    public class AppLog
    {
        /// <summary>
        /// Stop flag shared by both writer loops; it is true from StartUp until AboutThread.
        /// </summary>
        private static bool IsRun = false;
        /// <summary>
        /// Applicaion界面日志队列
        /// </summary>
        private static LogInfo_Queue applogInfo_Queue = new LogInfo_Queue();
        /// <summary>
        /// 错误日志队列
        /// </summary>
        private static LogInfo_Queue errlogInfo_Queue = new LogInfo_Queue();

        public AppLog()
        {

        }

        /// <summary>
        /// 记录错误日志信息
        /// </summary>
        /// <param name="ErrInfo">错误信息</param>
        public static void ErrLog(string ErrInfo)
        {
            LogInfo li = new LogInfo();
            li.LogTime = DateTime.Now;
            li.Info = ErrInfo;
            // Enqueues under a lock on the queue itself, so concurrent callers do not enqueue at
            // the same moment.
            lock (errlogInfo_Queue)
            {
                errlogInfo_Queue.Enqueue(li);
            }
        }

        /// <summary>
        /// 记录AppLog日志信息
        /// </summary>
        /// <param name="AppInfo">日志信息</param>
        public static void Log(string AppInfo)
        {
            LogInfo li = new LogInfo();
            li.LogTime = DateTime.Now;
            li.Info = AppInfo;
            lock (applogInfo_Queue)
            {
                applogInfo_Queue.Enqueue(li);
            }
        }

        /// <summary>
        /// 根据自己产生的日志信息写日志
        /// </summary>
        /// <param name="fileName1">文件名的一部分</param>
        /// <param name="Info">日志信息</param>
        public static void Log(string fileName1, string Info)
        {
            // Writes at once on the caller's thread, bypassing the queues. It writes only when the
            // IsAppLog setting is yes, in any letter case and with any surrounding spaces.
            string IsAppLog = ConfigurationManager.AppSettings["IsAppLog"].Trim().ToLower();
            if (IsAppLog == "yes")
            {
                bool flag = false;
                string filePath = ConfigurationManager.AppSettings["AppLogPath"];
                filePath = filePath.Replace("[StartupPath]", Application.StartupPath);
                // The folder is AppLogPath plus Year_Month\ with the month not padded. AppLogPath
                // must end with a separator, because the parts are joined by plain concatenation.
                filePath = filePath + System.DateTime.Now.Year + "_" + System.DateTime.Now.Month + "\\";
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }
                // For example, fileName1 Order on day 5 gives AppLog_Order_5.txt.
                filePath += "AppLog_" + fileName1 + "_" + System.DateTime.Now.Day.ToString() + ".txt";
                // Retries every 100 ms until the append succeeds, so the caller blocks for as long
                // as the file stays unwritable.
                do
                {
                    try
                    {
                        flag = false;
                        StreamWriter objSW = new StreamWriter(filePath, true);
                        objSW.WriteLine(DateTime.Now);
                        objSW.WriteLine(Info);
                        objSW.WriteLine();
                        objSW.Close();
                    }
                    catch
                    {
                        flag = true;
                        Thread.Sleep(100);
                    }
                }
                while (flag);
            }
        }

        /// <summary>
        /// 启动程序
        /// </summary>
        public static void StartUp()
        {
            // Each call starts one thread per queue. These are foreground threads, so the process
            // keeps running until AboutThread stops them.
            IsRun = true;
            Thread thread;
            thread = new System.Threading.Thread(new ThreadStart(WriteAppLogThread));
            thread.Start();
            thread = new System.Threading.Thread(new ThreadStart(WriteErrLogThread));
            thread.Start();
        }

        /// <summary>
        /// 设置停止标示符
        /// </summary>
        public static void AboutThread()
        {
            // Each loop exits only after its current one-second sleep and drain; entries queued
            // after that stay unwritten.
            IsRun = false;
        }

        /// <summary>
        /// 写界面的日志
        /// </summary>
        private static void WriteAppLogThread()
        {
            // The base path is read once, when the thread starts.
            string appLogPath = ConfigurationManager.AppSettings["AppLogPath"];
            appLogPath = appLogPath.Replace("[StartupPath]", Application.StartupPath);
            while (IsRun)
            {
                #region
                string YearMonth = "";
                string DayFileName = "";
                string filePath = "";
                // Per-batch state: filePath starts empty, so the first entry of every batch opens
                // its file.
                StreamWriter objSW = null;
                Thread.Sleep(1000);
                // Drains the whole queue each second; entries logged while it drains are written
                // in the same pass.
                while (applogInfo_Queue.Count > 0)
                {
                    LogInfo tmpLogInfo = applogInfo_Queue.Dequeue();
                    YearMonth = tmpLogInfo.LogTime.Year + "_" + tmpLogInfo.LogTime.Month + "\\";
                    DayFileName = "AppLog_" + tmpLogInfo.LogTime.Day.ToString() + ".txt";
                    // A new file is opened only when an entry's date differs from the previous
                    // entry's, so a batch that crosses midnight is split between two day files.
                    if (filePath != (appLogPath + YearMonth + DayFileName))
                    {
                        if (!Directory.Exists(appLogPath + YearMonth))
                        {
                            Directory.CreateDirectory(appLogPath + YearMonth);
                        }
                        if (objSW != null)
                        {
                            objSW.Flush();
                            objSW.Close();
                            objSW.Dispose();
                        }
                        filePath = appLogPath + YearMonth + DayFileName;
                        // Opened in append mode, so each batch adds to what earlier batches wrote
                        // that day.
                        objSW = new StreamWriter(filePath, true);
                    }
                    objSW.WriteLine(tmpLogInfo.LogTime);
                    objSW.WriteLine(tmpLogInfo.Info);
                    objSW.WriteLine();
                }
                // The file is closed after every batch, so no handle is held during the sleep.
                if (objSW != null)
                {
                    objSW.Flush();
                    objSW.Close();
                }
                #endregion
            }
        }

        /// <summary>
        /// 写错误的日志
        /// </summary>
        private static void WriteErrLogThread()
        {
            // Same loop as WriteAppLogThread, but over the error queue and into ErrLog_<day>.txt
            // files in the same folders.
            string appLogPath = ConfigurationManager.AppSettings["AppLogPath"];
            appLogPath = appLogPath.Replace("[StartupPath]", Application.StartupPath);
            while (IsRun)
            {
                #region
                string YearMonth = "";
                string DayFileName = "";
                string filePath = "";
                StreamWriter objSW = null;
                Thread.Sleep(1000);
                while (errlogInfo_Queue.Count > 0)
                {
                    LogInfo tmpLogInfo = errlogInfo_Queue.Dequeue();
                    YearMonth = tmpLogInfo.LogTime.Year + "_" + tmpLogInfo.LogTime.Month + "\\";
                    DayFileName = "ErrLog_" + tmpLogInfo.LogTime.Day.ToString() + ".txt";
                    if (filePath != (appLogPath + YearMonth + DayFileName))
                    {
                        if (!Directory.Exists(appLogPath + YearMonth))
                        {
                            Directory.CreateDirectory(appLogPath + YearMonth);
                        }
                        if (objSW != null)
                        {
                            objSW.Flush();
                            objSW.Close();
                            objSW.Dispose();
                        }
                        filePath = appLogPath + YearMonth + DayFileName;
                        objSW = new StreamWriter(filePath, true);
                    }
                    objSW.WriteLine(tmpLogInfo.LogTime);
                    objSW.WriteLine(tmpLogInfo.Info);
                    objSW.WriteLine();
                }
                if (objSW != null)
                {
                    objSW.Flush();
                    objSW.Close();
                }
                #endregion
            }
        }


    }
}
