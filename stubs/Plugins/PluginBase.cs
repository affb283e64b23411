// 替身：交易系统的功能插件（原插件不在本仓库）。每个插件的界面只显示交易服务器替身返回的数据。
// 插件配置为 Plugins\插件名.xml：Root/Enable 为可用的身份（以“,”分隔），交易插件另有各环境的服务器。
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using HttpTrade.Zenvovel.MEBS.Lib;
using PluginInterface;
using ToolsLibrary;

namespace StubPlugins
{
    /// <summary>
    /// 插件的公共部分
    /// </summary>
    public abstract class PluginBase : IPlugin
    {
        protected Form m_oForm;
        protected EventLogOut m_evLogOut;
        protected EventAgencyLogOut m_evAgencyLogOut;
        protected EventInitData m_evInitData;
        protected EventHandler m_evMessage;
        protected EventLockTree m_evLockTree;
        protected EventReLoad m_evReLoad;
        protected EventPlayMessage m_evPlayMessage;
        protected EventReLogon m_evReLogon;

        public IPluginHost Host { get; set; }
        public abstract string Name { get; }

        /// <summary>
        /// 插件界面的标题
        /// </summary>
        protected abstract string Title { get; }

        /// <summary>
        /// 取界面数据的服务器功能名
        /// </summary>
        protected abstract string DataFunction { get; }

        public virtual bool IsNeedLoad
        {
            get { return false; }
        }

        public bool IsLoad { get; protected set; }
        public bool IsEnable { get; protected set; }
        public string LoadErrorInfo { get; protected set; }

        public DisplayTypes DisplayType
        {
            get { return DisplayTypes.Single_Interface; }
        }

        public string IpAddress
        {
            get { return TradeLibrary.GetInstance().CurrentServer.IpAddress; }
        }

        public string Port
        {
            get { return TradeLibrary.GetInstance().CurrentServer.Port; }
        }

        protected XmlDocument ConfigXml
        {
            get
            {
                PluginConfigInfo oInfo = Host.HtConfigInfo[Name] as PluginConfigInfo;
                return oInfo == null ? null : oInfo.XmlDoc;
            }
        }

        public virtual void Initialize()
        {
            IsLoad = false;
            LoadErrorInfo = string.Empty;
        }

        /// <summary>
        /// 按身份决定插件是否可用
        /// </summary>
        public void LoadPluginConfigInfo(string identityType)
        {
            XmlNode xnEnable = ConfigXml == null ? null : ConfigXml.SelectSingleNode("Root/Enable");
            IsEnable = xnEnable != null && Array.IndexOf(xnEnable.InnerText.Split(','), identityType) >= 0;
        }

        public virtual bool Logon(ref string respMsg)
        {
            respMsg = Title + "不需要登录";
            return false;
        }

        /// <summary>
        /// 会话参数
        /// </summary>
        protected virtual Dictionary<string, string> SessionParameters()
        {
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            dicParam["user_id"] = Host.SysLogonInfo.TraderID;
            dicParam["session_id"] = GlobalInfo.g_szSessionID;
            return dicParam;
        }

        /// <summary>
        /// 向服务器确认会话有效
        /// </summary>
        public bool CheckUser(ref string info)
        {
            return TradeLibrary.GetInstance().Request("check_user", SessionParameters(), out info) != null;
        }

        public virtual Form GetForm(bool isLogin, ref string info)
        {
            CloseForm();
            XmlElement xeBody = TradeLibrary.GetInstance().Request(DataFunction, SessionParameters(), out info);
            if (xeBody == null)
            {
                return null;
            }
            m_oForm = CreateForm("PluginForm");
            ShowData(xeBody);
            IsLoad = true;
            return m_oForm;
        }

        /// <summary>
        /// 插件界面：标题加一张表
        /// </summary>
        protected Form CreateForm(string name)
        {
            Form oForm = new Form();
            oForm.Name = name;
            oForm.Text = Title;
            oForm.Icon = SystemIcons.Application;
            Label lbTitle = new Label();
            lbTitle.Name = "lbTitle";
            lbTitle.Text = Title;
            lbTitle.Dock = DockStyle.Top;
            lbTitle.Height = 30;
            lbTitle.Font = new Font(lbTitle.Font.FontFamily, 12, FontStyle.Bold);
            DataGridView dgData = new DataGridView();
            dgData.Name = "dgData";
            dgData.Dock = DockStyle.Fill;
            dgData.ReadOnly = true;
            dgData.AllowUserToAddRows = false;
            dgData.RowHeadersVisible = false;
            dgData.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            oForm.Controls.Add(dgData);
            oForm.Controls.Add(lbTitle);
            return oForm;
        }

        /// <summary>
        /// 把服务器回应显示到界面：body 的属性为标题行，row 元素为表格行
        /// </summary>
        protected void ShowData(XmlElement xeBody)
        {
            Label lbTitle = (Label)m_oForm.Controls["lbTitle"];
            DataGridView dgData = (DataGridView)m_oForm.Controls["dgData"];
            List<string> lstTitle = new List<string>();
            lstTitle.Add(Title);
            foreach (XmlAttribute xa in xeBody.Attributes)
            {
                lstTitle.Add(xa.Name + "：" + xa.Value);
            }
            lbTitle.Text = string.Join("    ", lstTitle.ToArray());
            dgData.Columns.Clear();
            foreach (XmlElement xeRow in xeBody.SelectNodes("row"))
            {
                foreach (XmlAttribute xa in xeRow.Attributes)
                {
                    if (!dgData.Columns.Contains(xa.Name))
                    {
                        dgData.Columns.Add(xa.Name, xa.Name);
                    }
                }
            }
            foreach (XmlElement xeRow in xeBody.SelectNodes("row"))
            {
                object[] aoValue = new object[dgData.Columns.Count];
                for (int i = 0; i < aoValue.Length; i++)
                {
                    aoValue[i] = xeRow.GetAttribute(dgData.Columns[i].Name);
                }
                dgData.Rows.Add(aoValue);
            }
        }

        public void CloseForm()
        {
            if (m_oForm != null)
            {
                Form oForm = m_oForm;
                m_oForm = null;
                if (oForm.InvokeRequired)
                {
                    oForm.BeginInvoke(new MethodInvoker(oForm.Dispose));
                }
                else
                {
                    oForm.Dispose();
                }
            }
        }

        public virtual void Dispose()
        {
            CloseForm();
            IsLoad = false;
        }

        public virtual void KillThread()
        {
        }

        public void SetLogoutEvent(EventLogOut h) { m_evLogOut = h; }
        public void SetAgencyLogoutEvent(EventAgencyLogOut h) { m_evAgencyLogOut = h; }
        public virtual void SetProgressEvent(EventInitData h) { m_evInitData = h; }
        public void SetMessageEvent(EventHandler h) { m_evMessage = h; }
        public void SetLockTree(EventLockTree h) { m_evLockTree = h; }
        public void SetReLoad(EventReLoad h) { m_evReLoad = h; }
        public void SetPlayMessage(EventPlayMessage h) { m_evPlayMessage = h; }
        public void SetReLogon(EventReLogon h) { m_evReLogon = h; }
    }

    /// <summary>
    /// 消息
    /// </summary>
    public class MessagePlugin : PluginBase
    {
        public override string Name { get { return "Message"; } }
        protected override string Title { get { return "消息"; } }
        protected override string DataFunction { get { return "get_messages"; } }
    }

    /// <summary>
    /// 结算
    /// </summary>
    public class SettlePlugin : PluginBase
    {
        public override string Name { get { return "Settle"; } }
        protected override string Title { get { return "结算"; } }
        protected override string DataFunction { get { return "get_settle"; } }
    }

    /// <summary>
    /// 报表
    /// </summary>
    public class ReportPlugin : PluginBase
    {
        public override string Name { get { return "Report"; } }
        protected override string Title { get { return "报表"; } }
        protected override string DataFunction { get { return "get_report"; } }
    }

    /// <summary>
    /// 银期转账
    /// </summary>
    public class BankPlugin : PluginBase
    {
        public override string Name { get { return "Bank"; } }
        protected override string Title { get { return "银期转账"; } }
        protected override string DataFunction { get { return "get_bank"; } }
    }

    /// <summary>
    /// 网上服务：主窗体不为它加载界面
    /// </summary>
    public class WebPlugin : PluginBase
    {
        public override string Name { get { return "Web"; } }
        protected override string Title { get { return "网上服务"; } }
        protected override string DataFunction { get { return "get_web"; } }
    }
}
