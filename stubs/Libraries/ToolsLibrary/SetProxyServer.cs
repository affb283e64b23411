// 替身：产品库 ToolsLibrary 的代理服务器设置窗（原库不在本仓库）：编辑 Proxy.ini，GlobalInfo.GetWebProxy 读取它。
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ToolsLibrary
{
    /// <summary>
    /// 代理服务器设置
    /// </summary>
    public class SetProxyServer : Form
    {
        private readonly CheckBox m_cbEnable = new CheckBox();
        private readonly TextBox[] m_atbValue = new TextBox[4];
        private static readonly string[] s_aszKey = { "Address", "Port", "User", "Password" };
        private static readonly string[] s_aszLabel = { "地址", "端口", "用户名", "密码" };

        public SetProxyServer()
        {
            Text = "代理服务器设置";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(290, 220);
            m_cbEnable.Text = "使用代理服务器";
            m_cbEnable.SetBounds(20, 12, 200, 22);
            Controls.Add(m_cbEnable);
            for (int i = 0; i < s_aszKey.Length; i++)
            {
                Label lbText = new Label();
                lbText.Text = s_aszLabel[i];
                lbText.SetBounds(20, 45 + i * 32, 70, 20);
                m_atbValue[i] = new TextBox();
                m_atbValue[i].SetBounds(95, 43 + i * 32, 170, 22);
                Controls.Add(lbText);
                Controls.Add(m_atbValue[i]);
            }
            m_atbValue[3].PasswordChar = '*';
            Button btOk = new Button();
            btOk.Text = "确定";
            btOk.SetBounds(110, 180, 75, 26);
            btOk.Click += OnOk;
            Button btCancel = new Button();
            btCancel.Text = "取消";
            btCancel.SetBounds(190, 180, 75, 26);
            btCancel.DialogResult = DialogResult.Cancel;
            Controls.Add(btOk);
            Controls.Add(btCancel);
            AcceptButton = btOk;
            CancelButton = btCancel;
            ReadFile();
        }

        private void ReadFile()
        {
            if (!File.Exists(GlobalInfo.ProxyFile))
            {
                return;
            }
            System.Collections.Generic.Dictionary<string, string> dicValue = GlobalInfo.ReadProxyFile();
            string szValue;
            if (dicValue.TryGetValue("Enable", out szValue))
            {
                m_cbEnable.Checked = Tools.StrToBool(szValue);
            }
            for (int i = 0; i < s_aszKey.Length; i++)
            {
                if (dicValue.TryGetValue(s_aszKey[i], out szValue))
                {
                    m_atbValue[i].Text = szValue;
                }
            }
        }

        private void OnOk(object sender, EventArgs e)
        {
            if (m_cbEnable.Checked && (m_atbValue[0].Text.Trim().Length == 0 || Tools.ObjToInt(m_atbValue[1].Text) <= 0))
            {
                MessageBox.Show("请输入代理服务器地址和端口！", "代理服务器设置", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            string[] aszLine = new string[s_aszKey.Length + 1];
            aszLine[0] = "Enable=" + m_cbEnable.Checked;
            for (int i = 0; i < s_aszKey.Length; i++)
            {
                aszLine[i + 1] = s_aszKey[i] + "=" + m_atbValue[i].Text.Trim();
            }
            File.WriteAllLines(GlobalInfo.ProxyFile, aszLine);
            DialogResult = DialogResult.OK;
        }
    }
}
