// 替身：产品库 HttpTrade.Zenvovel.MEBS.Lib 的交易通讯库（原库不在本仓库）。
// 向交易服务器替身（stubs/TradeServer）发送 XML 请求：<request><service function=…/><parameters><parameter …/></parameters></request>，
// 回应为 <return><head result=… message=…/><body …/></return>。服务器列表来自 Trade 插件配置中当前环境的 ConfigInfo。
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;
using HttpTrade.Zenvovel.MEBS;
using ToolsLibrary;
using TradeInterface.Zenvovel.DataVO;

namespace HttpTrade.Zenvovel.MEBS.Lib
{
    /// <summary>
    /// 运行模式：普通模式走安全地址，兼容模式走普通地址
    /// </summary>
    public enum RunMode
    {
        normal = 0,
        compatible = 1
    }

    /// <summary>
    /// 一台交易服务器的地址
    /// </summary>
    public class ServerSource
    {
        public int ServerIndex;
        public string ServerName;
        public string IpAddress;
        public string Port;
        public string CommunityUrl;
        public string SafeCommunityUrl;
    }

    /// <summary>
    /// 网络设置中测速用的服务器
    /// </summary>
    public class MultiServerForTest
    {
        public int ServerIndex;
        public string ServerName;
        /// <summary>
        /// "true" 启用，"false" 不启用
        /// </summary>
        public string IsEnalbe;
    }

    /// <summary>
    /// 交易通讯库
    /// </summary>
    public class TradeLibrary
    {
        private static readonly TradeLibrary s_oInstance = new TradeLibrary();
        private RunMode m_enRunMode = RunMode.normal;
        private int m_iCurrentServerNo;

        public static TradeLibrary GetInstance()
        {
            return s_oInstance;
        }

        public Dictionary<int, ServerSource> MultiServerSource { get; private set; }
        public Dictionary<int, MultiServerForTest> MultiServerForTest { get; private set; }

        private TradeLibrary()
        {
            MultiServerSource = new Dictionary<int, ServerSource>();
            MultiServerForTest = new Dictionary<int, MultiServerForTest>();
        }

        /// <summary>
        /// 按插件配置载入某环境的服务器：Root/环境/ConfigInfo/AllTelecomServer/*
        /// </summary>
        public void LoadServers(XmlDocument pluginXml, string environmentKey, RunMode runMode, int currentServerNo)
        {
            Dictionary<int, ServerSource> dicSource = new Dictionary<int, ServerSource>();
            Dictionary<int, MultiServerForTest> dicTest = new Dictionary<int, MultiServerForTest>();
            XmlNode xnServers = pluginXml.SelectSingleNode("Root/" + environmentKey + "/ConfigInfo/AllTelecomServer");
            if (xnServers != null)
            {
                int iIndex = 0;
                foreach (XmlNode xn in xnServers.ChildNodes)
                {
                    XmlElement xe = xn as XmlElement;
                    if (xe == null)
                    {
                        continue;
                    }
                    ServerSource oSource = new ServerSource();
                    oSource.ServerIndex = iIndex;
                    oSource.ServerName = xe.GetAttribute("Name");
                    oSource.IpAddress = xe.SelectSingleNode("IPAddress").InnerText.Trim();
                    oSource.Port = xe.SelectSingleNode("Port").InnerText.Trim();
                    oSource.CommunityUrl = string.Format("http://{0}:{1}/tradeweb/", oSource.IpAddress, oSource.Port);
                    oSource.SafeCommunityUrl = string.Format("http://{0}:{1}/tradeweb/", oSource.IpAddress, xe.SelectSingleNode("SafePort").InnerText.Trim());
                    dicSource.Add(iIndex, oSource);
                    MultiServerForTest oTest = new MultiServerForTest();
                    oTest.ServerIndex = iIndex;
                    oTest.ServerName = oSource.ServerName;
                    oTest.IsEnalbe = xe.GetAttribute("IsEnable") == "false" ? "false" : "true";
                    dicTest.Add(iIndex, oTest);
                    iIndex++;
                }
            }
            MultiServerSource = dicSource;
            MultiServerForTest = dicTest;
            m_enRunMode = runMode;
            SetCurrentServerNo(currentServerNo);
        }

        /// <summary>
        /// 选择当前服务器，超出范围时取第一台
        /// </summary>
        public void SetCurrentServerNo(int index)
        {
            m_iCurrentServerNo = MultiServerSource.ContainsKey(index) ? index : 0;
            GlobalInfo.g_oSelServiceEnvrionment.Trade_FullUrl = CurrentUrl;
        }

        /// <summary>
        /// 当前服务器
        /// </summary>
        public ServerSource CurrentServer
        {
            get
            {
                ServerSource oSource;
                MultiServerSource.TryGetValue(m_iCurrentServerNo, out oSource);
                return oSource;
            }
        }

        /// <summary>
        /// 当前服务器地址（按运行模式）
        /// </summary>
        public string CurrentUrl
        {
            get
            {
                ServerSource oSource = CurrentServer;
                if (oSource == null)
                {
                    return string.Empty;
                }
                return m_enRunMode == RunMode.compatible ? oSource.CommunityUrl : oSource.SafeCommunityUrl;
            }
        }

        /// <summary>
        /// 组织请求报文
        /// </summary>
        public static string BuildRequest(string function, IDictionary<string, string> parameters)
        {
            StringBuilder sbRequest = new StringBuilder();
            sbRequest.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?><request>");
            sbRequest.AppendFormat("<service function=\"{0}\"/><parameters><parameter", SecurityElement.Escape(function));
            if (parameters != null)
            {
                foreach (KeyValuePair<string, string> kvp in parameters)
                {
                    sbRequest.AppendFormat(" {0}=\"{1}\"", kvp.Key, SecurityElement.Escape(kvp.Value ?? string.Empty));
                }
            }
            sbRequest.Append(" /></parameters></request>");
            return sbRequest.ToString();
        }

        /// <summary>
        /// 向指定地址发送请求，返回回应的 return 元素；网络或格式错误时返回 null 并给出 error
        /// </summary>
        public static XmlElement Post(string url, string function, IDictionary<string, string> parameters, out string error)
        {
            error = string.Empty;
            HTTPCommunicate.Count(function);
            try
            {
                byte[] abyData = Encoding.UTF8.GetBytes(BuildRequest(function, parameters));
                HttpWebRequest oRequest = (HttpWebRequest)WebRequest.Create(url);
                oRequest.Method = "POST";
                oRequest.ContentType = "text/xml; charset=UTF-8";
                oRequest.Timeout = 5000;
                oRequest.Proxy = GlobalInfo.g_oWebProxy;
                using (Stream oStream = oRequest.GetRequestStream())
                {
                    oStream.Write(abyData, 0, abyData.Length);
                }
                using (HttpWebResponse oResponse = (HttpWebResponse)oRequest.GetResponse())
                using (StreamReader oReader = new StreamReader(oResponse.GetResponseStream(), Encoding.UTF8))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(oReader.ReadToEnd());
                    return xmlDoc.DocumentElement;
                }
            }
            catch (Exception ex)
            {
                error = "连接服务器失败：" + ex.Message;
                Logger.wirte(MsgType.ERROR, url + " " + function + " " + error);
                return null;
            }
        }

        /// <summary>
        /// 向当前服务器发送请求；成功返回 body 元素，失败返回 null 并给出服务器或网络的错误信息
        /// </summary>
        public XmlElement Request(string function, IDictionary<string, string> parameters, out string error)
        {
            XmlElement xeReturn = Post(CurrentUrl, function, parameters, out error);
            if (xeReturn == null)
            {
                return null;
            }
            XmlElement xeHead = (XmlElement)xeReturn.SelectSingleNode("head");
            if (xeHead == null || xeHead.GetAttribute("result") != "success")
            {
                error = xeHead == null ? "服务器回应格式有误！" : xeHead.GetAttribute("message");
                return null;
            }
            XmlElement xeBody = (XmlElement)xeReturn.SelectSingleNode("body");
            return xeBody ?? xeReturn.OwnerDocument.CreateElement("body");
        }

        /// <summary>
        /// 查询服务器协议版本，写入 GlobalInfo.g_oServerVersion
        /// </summary>
        public void GetProtocolVersion(ref string message)
        {
            string szError;
            XmlElement xeBody = Request("get_version", null, out szError);
            ServerProtocolVersion oVersion = new ServerProtocolVersion();
            if (xeBody == null)
            {
                message = szError;
            }
            else
            {
                oVersion.Version = xeBody.GetAttribute("version");
                oVersion.enumVersion = GlobalInfo.g_oAnalyzeVersion.GetVersionType(oVersion.Version);
                if (oVersion.enumVersion == emServerProtocolVersion.None)
                {
                    message = "不支持的服务器协议版本：" + oVersion.Version;
                }
            }
            GlobalInfo.g_oServerVersion = oVersion;
        }

        /// <summary>
        /// 取服务器的验证码图片，失败时返回 null
        /// </summary>
        public VerificationCodeResponseVO GetVerificationCode()
        {
            string szError;
            XmlElement xeBody = Request("get_captcha", null, out szError);
            if (xeBody == null)
            {
                return null;
            }
            VerificationCodeResponseVO oVO = new VerificationCodeResponseVO();
            oVO.VALID_UUID = xeBody.GetAttribute("uuid");
            oVO.m_VerificationCode = Image.FromStream(new MemoryStream(Convert.FromBase64String(xeBody.InnerText)));
            return oVO;
        }

        /// <summary>
        /// 修改登录密码
        /// </summary>
        public bool ChangePassword(string traderId, string oldPassword, string newPassword, out string message)
        {
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            dicParam["user_id"] = traderId;
            dicParam["session_id"] = GlobalInfo.g_szSessionID;
            dicParam["old_password"] = oldPassword;
            dicParam["new_password"] = newPassword;
            return Request("change_password", dicParam, out message) != null;
        }
    }
}
