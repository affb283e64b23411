// 替身：产品库 PluginInterface 的登录相关对话框（原库不在本仓库）：修改密码、风险协议、结算单。
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using HttpTrade.Zenvovel.MEBS.Lib;
using ToolsLibrary;

namespace PluginInterface
{
    /// <summary>
    /// 两个按钮的简单对话框
    /// </summary>
    public class SimpleDialog : Form
    {
        protected readonly Button m_btOk = new Button();
        protected readonly Button m_btCancel = new Button();

        public SimpleDialog(string title, string okText, string cancelText)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(380, 300);
            m_btOk.Text = okText;
            m_btCancel.Text = cancelText;
            m_btOk.SetBounds(190, 265, 80, 26);
            m_btCancel.SetBounds(285, 265, 80, 26);
            m_btCancel.DialogResult = DialogResult.No;
            Controls.Add(m_btOk);
            Controls.Add(m_btCancel);
            CancelButton = m_btCancel;
        }

        /// <summary>
        /// 只读多行文本
        /// </summary>
        protected TextBox AddText(string text)
        {
            TextBox tbText = new TextBox();
            tbText.Multiline = true;
            tbText.ReadOnly = true;
            tbText.ScrollBars = ScrollBars.Vertical;
            tbText.SetBounds(10, 10, 360, 245);
            tbText.Text = text;
            Controls.Add(tbText);
            return tbText;
        }
    }

    /// <summary>
    /// 修改登录密码
    /// </summary>
    public class ChangePW : SimpleDialog
    {
        private readonly IPlugin m_oPlugin;
        private readonly TextBox m_tbOld = new TextBox();
        private readonly TextBox m_tbNew = new TextBox();
        private readonly TextBox m_tbConfirm = new TextBox();

        /// <param name="forceChange">强制修改时不能关窗，只能修改或放弃（放弃即注销）</param>
        public ChangePW(IPlugin plugin, bool forceChange)
            : base("修改密码", "确定", "取消")
        {
            m_oPlugin = plugin;
            ClientSize = new Size(300, 170);
            ControlBox = !forceChange;
            string[] aszLabel = { "原密码", "新密码", "确认新密码" };
            TextBox[] atbInput = { m_tbOld, m_tbNew, m_tbConfirm };
            for (int i = 0; i < atbInput.Length; i++)
            {
                Label lbText = new Label();
                lbText.Text = aszLabel[i];
                lbText.SetBounds(20, 20 + i * 35, 80, 20);
                atbInput[i].SetBounds(110, 18 + i * 35, 160, 22);
                atbInput[i].PasswordChar = '*';
                Controls.Add(lbText);
                Controls.Add(atbInput[i]);
            }
            m_btOk.SetBounds(110, 130, 75, 26);
            m_btCancel.SetBounds(195, 130, 75, 26);
            AcceptButton = m_btOk;
            m_btOk.Click += OnOk;
        }

        private void OnOk(object sender, EventArgs e)
        {
            string szMessage = CheckInput(m_tbOld.Text, m_tbNew.Text, m_tbConfirm.Text);
            if (szMessage.Length == 0 && TradeLibrary.GetInstance().ChangePassword(m_oPlugin.Host.SysLogonInfo.TraderID, m_tbOld.Text, m_tbNew.Text, out szMessage))
            {
                m_oPlugin.Host.SysLogonInfo.Password = m_tbNew.Text;
                m_oPlugin.Host.SysLogonInfo.ChgPWD = "0";
                MessageBox.Show("密码修改成功！", "修改密码", MessageBoxButtons.OK, MessageBoxIcon.Information);
                DialogResult = DialogResult.OK;
                return;
            }
            MessageBox.Show(szMessage, "修改密码", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// 输入检查，通过时返回空串
        /// </summary>
        public static string CheckInput(string oldPassword, string newPassword, string confirmPassword)
        {
            if (oldPassword.Length == 0)
            {
                return "请输入原密码！";
            }
            if (newPassword.Length < 6)
            {
                return "新密码至少6位！";
            }
            if (newPassword != confirmPassword)
            {
                return "两次输入的新密码不一致！";
            }
            if (newPassword == oldPassword)
            {
                return "新密码不能与原密码相同！";
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// 风险协议：显示服务器上的协议，同意为 Yes，不同意为 No
    /// </summary>
    public class CommitForm : SimpleDialog
    {
        public CommitForm()
            : base("风险揭示协议", "同意", "不同意")
        {
            string szError;
            XmlElement xeBody = TradeLibrary.GetInstance().Request("get_agreement", null, out szError);
            AddText(xeBody == null ? szError : xeBody.InnerText);
            m_btOk.DialogResult = DialogResult.Yes;
            m_btOk.Enabled = xeBody != null;
        }
    }

    /// <summary>
    /// 结算单：显示报表页面的文字，确认为 Yes，取消为 No
    /// </summary>
    public class BalanceForm : SimpleDialog
    {
        private readonly TextBox m_tbText;

        public BalanceForm()
            : base("结算单", "确认", "取消")
        {
            m_tbText = AddText(string.Empty);
            m_btOk.DialogResult = DialogResult.Yes;
        }

        /// <summary>
        /// 报表页面地址，设置时读取页面文字
        /// </summary>
        public Uri Url
        {
            set
            {
                try
                {
                    using (WebClient oClient = new WebClient())
                    {
                        oClient.Proxy = GlobalInfo.g_oWebProxy;
                        oClient.Encoding = Encoding.UTF8;
                        string szPage = oClient.DownloadString(value);
                        m_tbText.Text = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(szPage, "<br\\s*/?>|</p>|</tr>", "\r\n"), "<[^>]+>", string.Empty)).Trim();
                    }
                }
                catch (Exception ex)
                {
                    m_tbText.Text = "结算单获取失败：" + ex.Message;
                    m_btOk.Enabled = false;
                }
            }
        }
    }
}
