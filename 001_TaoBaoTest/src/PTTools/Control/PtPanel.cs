/*
 * A WinForms Panel that also carries string metadata (ID, Title, Value, VText, Type, SubmitStr), a
 * Required flag and a list of child PtPanel objects. RefreshValue and RefreshSubPanel raise
 * ValueChanged and SubPanelChanged with the panel itself as sender.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PTTools.Control
{
    /// <summary>
    /// 面板控件用于讲信息的分类和统一验证条件处理
    /// </summary>
    public class PtPanel : Panel
    {
        public string ID = "";

        public string Title = "";

        public string Value = "";

        public string VText = "";

        public string Type = "";

        public string SubmitStr = "";

        public Boolean Required = false;

        public List<PtPanel> SubPtPanel = new List<PtPanel>();



        public event EventHandler ValueChanged;
        /// <summary>
        /// Raises ValueChanged only when a handler is attached; with none attached it does nothing.
        /// </summary>
        public void RefreshValue()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, new EventArgs());
            }
        }

        public event EventHandler SubPanelChanged;
        public void RefreshSubPanel()
        {
            if (SubPanelChanged != null)
            {
                SubPanelChanged(this, new EventArgs());
            }
        }
    }
}
