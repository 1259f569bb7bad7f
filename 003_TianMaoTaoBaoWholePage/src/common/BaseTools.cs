using System;
using System.Windows.Forms;

namespace TianMaoTaoBao_WholePage.common
{
    public class BaseTools : PTTools.BaseTools
    {
        private static DateTime dt = DateTime.MinValue;

        /// <summary>
        /// 等待，
        /// </summary>
        /// <param name="sec"></param>
        public static void wait(int sec)
        {
            dt = DateTime.Now;
            // Spins until sec seconds pass, pumping messages so the UI stays live. Event handlers
            // may run during the wait.
            while (dt.AddSeconds(sec) > DateTime.Now)
            {
                Application.DoEvents();
            }
        }
    }
}
