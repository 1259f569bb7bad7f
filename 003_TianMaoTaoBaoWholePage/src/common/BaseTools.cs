using System;
using System.Windows.Forms;

namespace TianMaoTaoBao_WholePage.common
{
    public class BaseTools : PTTools.BaseTools
    {
        /// <summary>
        /// 等待，
        /// </summary>
        /// <param name="sec"></param>
        public static void wait(int sec)
        {
            DateTime dt = DateTime.Now;
            // Spins until sec seconds pass, pumping messages so the UI stays live. Event handlers
            // may run during the wait, and wait again: each wait keeps its own start.
            while (dt.AddSeconds(sec) > DateTime.Now)
            {
                Application.DoEvents();
            }
        }
    }
}
