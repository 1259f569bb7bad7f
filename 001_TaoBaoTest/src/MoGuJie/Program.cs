using TalleRa;

namespace MoGuJie
{
    public static class Program
    {
        /// <summary>
        /// 写日志：content 写入以 title 命名的日志文件（TalleRa.AppLog，受 IsAppLog/AppLogPath 设置控制）
        /// </summary>
        public static void WriteLog(string title, string content)
        {
            AppLog.Log(title, content);
        }
    }
}
