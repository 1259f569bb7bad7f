using System;
using System.Net;
using System.Windows.Forms;
using PTTools;

namespace TaobaoForm
{
    /// <summary>
    /// 账号密码登录未完成时，由用户完成淘宝登录：粘贴已登录淘宝页面的Cookie串（k1=v1; k2=v2），
    /// 确定后这些Cookie加入共享的BaseToolsCls.container，之后带Cookie的请求即为已登录状态。
    /// </summary>
    public partial class FrmUrlLogin : Form
    {
        public FrmUrlLogin()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                int n = 0;
                // Line breaks are dropped before splitting, so a cookie string pasted across
                // several lines still parses as one k1=v1; k2=v2 list.
                foreach (string part in txtCookie.Text.Replace("\r", "").Replace("\n", "").Split(';'))
                {
                    int i = part.IndexOf('=');
                    // Parts with no '=' or with nothing before it are skipped. The value keeps
                    // everything after the first '=', so values that contain '=' stay whole.
                    if (i <= 0)
                    {
                        continue;
                    }
                    string name = part.Substring(0, i).Trim();
                    string value = part.Substring(i + 1).Trim();
                    if (name == "")
                    {
                        continue;
                    }
                    // The ".taobao.com" domain with path "/" sends each cookie to every taobao
                    // subdomain. If the Cookie constructor throws, cookies already added stay in
                    // the shared container.
                    BaseToolsCls.container.Add(new Cookie(name, value, "/", ".taobao.com"));
                    n++;
                }
                // When nothing usable was parsed, the dialog stays open instead of returning OK.
                if (n == 0)
                {
                    MessageBox.Show("请粘贴已登录淘宝页面的Cookie，格式：k1=v1; k2=v2");
                    return;
                }
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cookie格式错误：" + ex.Message);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
