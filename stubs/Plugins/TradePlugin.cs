// 替身：交易插件与电话交易插件（原插件不在本仓库）。
// 交易插件按配置载入服务器、登录、显示交易员数据，并轮询服务器为该会话排队的事件，调用宿主登记的回调。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using HttpTrade.Zenvovel.MEBS.Lib;
using PluginInterface;
using ToolsLibrary;

namespace StubPlugins
{
    /// <summary>
    /// 交易
    /// </summary>
    public class TradePlugin : PluginBase
    {
        private Thread m_thPoll;
        private volatile bool m_bPolling;
        private SynchronizationContext m_oUiContext;

        public override string Name { get { return "Trade"; } }
        protected override string Title { get { return "交易"; } }
        protected override string DataFunction { get { return "get_trader_data"; } }

        public override bool IsNeedLoad
        {
            get { return true; }
        }

        /// <summary>
        /// 按当前环境、运行模式和所选服务器载入服务器列表
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            Hashtable htConfig = Host.getSection("Systems");
            string szEnvironment = Convert.ToString(htConfig["CurEnvironmentKey"]);
            int iServerNo = 0;
            string szServerNo = Convert.ToString(htConfig["CurTelComServerNo"]);
            string[] aszServerNo = szServerNo.Split(':');
            if (aszServerNo.Length == 2 && aszServerNo[0] == szEnvironment)
            {
                iServerNo = Tools.ObjToInt(aszServerNo[1]);
            }
            RunMode enRunMode = Tools.ObjToInt(htConfig["RunMode"]) == (int)RunMode.compatible ? RunMode.compatible : RunMode.normal;
            if (ConfigXml != null)
            {
                TradeLibrary.GetInstance().LoadServers(ConfigXml, szEnvironment, enRunMode, iServerNo);
            }
            // 不查询服务器版本时，环境配置中带“:2”的为新协议，其余为旧协议
            if (!GlobalInfo.g_oAnalyzeVersion.IsGetVersion)
            {
                bool bNew = false;
                foreach (string szItem in Convert.ToString(htConfig["Envrionment"]).Split('|'))
                {
                    string[] aszItem = szItem.Split(':');
                    if (aszItem.Length > 2 && aszItem[1] == szEnvironment)
                    {
                        bNew = aszItem[2] == "2";
                    }
                }
                GlobalInfo.g_oServerVersion = new ServerProtocolVersion();
                GlobalInfo.g_oServerVersion.enumVersion = bNew ? emServerProtocolVersion.New : emServerProtocolVersion.Old;
            }
        }

        /// <summary>
        /// 登录，成功后把会话、身份、权限、是否需改密码和上次登录信息记入宿主
        /// </summary>
        public override bool Logon(ref string respMsg)
        {
            LogonInfo oInfo = Host.SysLogonInfo;
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            dicParam["user_id"] = oInfo.TraderID;
            dicParam["password"] = oInfo.Password;
            dicParam["verify_code"] = oInfo.m_szVeridCode;
            dicParam["verify_uuid"] = oInfo.m_szVeridUUID ?? string.Empty;
            dicParam["version"] = oInfo.VersionInfo;
            XmlElement xeBody = TradeLibrary.GetInstance().Request("logon", dicParam, out respMsg);
            if (xeBody == null)
            {
                return false;
            }
            GlobalInfo.g_szSessionID = xeBody.GetAttribute("session_id");
            Host.IdentityType = xeBody.GetAttribute("identity");
            LoadPluginConfigInfo(Host.IdentityType);
            GlobalInfo.g_enMemberCompetence = (enMemberCompetence)Enum.Parse(typeof(enMemberCompetence), xeBody.GetAttribute("competence"));
            oInfo.ChgPWD = xeBody.GetAttribute("chg_pwd");
            oInfo.LastTime = xeBody.GetAttribute("last_time");
            oInfo.LastIP = xeBody.GetAttribute("last_ip");
            return true;
        }

        /// <summary>
        /// 交易主界面，数据在登记进度回调后载入；已载入时宿主再次取界面，返回同一界面
        /// </summary>
        public override Form GetForm(bool isLogin, ref string info)
        {
            if (IsLoad && m_oForm != null)
            {
                return m_oForm;
            }
            CloseForm();
            IsLoad = false;
            m_oForm = CreateForm("TMainForm");
            m_oUiContext = SynchronizationContext.Current;
            return m_oForm;
        }

        /// <summary>
        /// 宿主登记进度回调时载入交易数据并报告进度，载入后开始轮询事件
        /// </summary>
        public override void SetProgressEvent(EventInitData h)
        {
            base.SetProgressEvent(h);
            string szError;
            h("正在载入交易员信息...", 30);
            XmlElement xeBody = TradeLibrary.GetInstance().Request(DataFunction, SessionParameters(), out szError);
            h("正在载入持仓信息...", 70);
            if (xeBody == null || m_oForm == null)
            {
                LoadErrorInfo = "载入交易数据" + szError;
                return;
            }
            // 界面尚未显示（没有句柄）时可直接填数据
            MethodInvoker oShow = delegate { ShowData(xeBody); };
            if (m_oForm.IsHandleCreated)
            {
                m_oForm.Invoke(oShow);
            }
            else
            {
                oShow();
            }
            h("载入完成", 100);
            IsLoad = true;
            StartPolling();
        }

        private void StartPolling()
        {
            KillThread();
            m_bPolling = true;
            m_thPoll = new Thread(Poll);
            m_thPoll.IsBackground = true;
            m_thPoll.Start();
        }

        private void Poll()
        {
            while (m_bPolling)
            {
                string szError;
                XmlElement xeBody = TradeLibrary.GetInstance().Request("poll_events", SessionParameters(), out szError);
                if (xeBody != null && m_bPolling)
                {
                    foreach (XmlElement xeEvent in xeBody.SelectNodes("event"))
                    {
                        Dispatch(xeEvent.GetAttribute("type"));
                    }
                }
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// 按事件类型调用宿主的回调
        /// </summary>
        private void Dispatch(string type)
        {
            // 回调在界面线程执行
            Form oForm = m_oForm;
            if (oForm != null && oForm.IsHandleCreated)
            {
                oForm.BeginInvoke(new MethodInvoker(delegate { Raise(type); }));
            }
            else if (oForm != null && m_oUiContext != null)
            {
                // 宿主没有挂上界面（代理权限的会员）时经取界面时的界面线程上下文回调
                m_oUiContext.Post(delegate { Raise(type); }, null);
            }
        }

        private void Raise(string type)
        {
            switch (type)
            {
                case "logout": m_evLogOut(); break;
                case "daychange": m_evReLoad(); break;
                case "relogon": m_evReLogon(); break;
                case "lock": m_evLockTree(false); break;
                case "unlock": m_evLockTree(true); break;
                case "message": m_evPlayMessage(); break;
                case "sysmessage": m_evMessage(this, EventArgs.Empty); break;
                case "lockform": Host.SendPluginCommunicateInfo(this, new PluginCommunicateInfo(PluginInfoType.LockTradeSplitterDistance, "LockTradeForm")); break;
                case "agencylogout": m_evAgencyLogOut(); break;
            }
        }

        public override void KillThread()
        {
            m_bPolling = false;
            m_thPoll = null;
        }

        /// <summary>
        /// 关闭时退出登录
        /// </summary>
        public override void Dispose()
        {
            KillThread();
            if (GlobalInfo.g_szSessionID.Length > 0)
            {
                string szError;
                TradeLibrary.GetInstance().Request("logout", SessionParameters(), out szError);
                GlobalInfo.g_szSessionID = string.Empty;
            }
            base.Dispose();
        }
    }

    /// <summary>
    /// 电话交易：会员为客户登录，显示该客户的数据
    /// </summary>
    public class AgencyTradePlugin : PluginBase
    {
        private string m_szCustomerId = string.Empty;
        private string m_szCustomerSession = string.Empty;

        public override string Name { get { return "AgencyTrade"; } }
        protected override string Title { get { return "电话交易"; } }
        protected override string DataFunction { get { return "get_trader_data"; } }

        public override bool IsNeedLoad
        {
            get { return true; }
        }

        /// <summary>
        /// 以会员的会话为客户登录，不校验验证码
        /// </summary>
        public override bool Logon(ref string respMsg)
        {
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            dicParam["member_session_id"] = GlobalInfo.g_szSessionID;
            dicParam["user_id"] = Host.SysLogonInfo.TraderID;
            dicParam["password"] = Host.SysLogonInfo.Password;
            XmlElement xeBody = TradeLibrary.GetInstance().Request("agency_logon", dicParam, out respMsg);
            if (xeBody == null)
            {
                return false;
            }
            m_szCustomerId = Host.SysLogonInfo.TraderID;
            m_szCustomerSession = xeBody.GetAttribute("session_id");
            Host.SysLogonInfo.ChgPWD = xeBody.GetAttribute("chg_pwd");
            return true;
        }

        protected override Dictionary<string, string> SessionParameters()
        {
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            dicParam["user_id"] = m_szCustomerId;
            dicParam["session_id"] = m_szCustomerSession;
            return dicParam;
        }

        /// <summary>
        /// 注销当前客户
        /// </summary>
        public override void Dispose()
        {
            if (m_szCustomerSession.Length > 0)
            {
                string szError;
                TradeLibrary.GetInstance().Request("logout", SessionParameters(), out szError);
                m_szCustomerSession = string.Empty;
            }
            base.Dispose();
        }
    }
}
