// 替身：产品库 ToolsLibrary 的全局信息类（原库不在本仓库），只含本程序用到的成员。
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Resources;
using System.Xml;

namespace ToolsLibrary
{
    /// <summary>
    /// 系统全局信息
    /// </summary>
    public static class GlobalInfo
    {
        /// <summary>
        /// 业务消息的回应委托
        /// </summary>
        public delegate void Del_MessageResponse(MessageStruct msg);

        public static IntPtr g_intptr = IntPtr.Zero;
        public static IWebProxy g_oWebProxy = null;
        public static AnalyzeVersion g_oAnalyzeVersion = new AnalyzeVersion();
        public static ServerProtocolVersion g_oServerVersion = new ServerProtocolVersion();
        public static ServiceEnvironment g_oSelServiceEnvrionment = new ServiceEnvironment();
        public static ResourceManager g_oMELNOTORResourceManager = new ResourceManager("ToolsLibrary.Resources.MELNOTOR", typeof(GlobalInfo).Assembly);
        public static ResourceManager g_oTPMEResourceManager = new ResourceManager("ToolsLibrary.Resources.TPME", typeof(GlobalInfo).Assembly);
        public static string g_szSystemVersion = string.Empty;
        public static enMemberCompetence g_enMemberCompetence = enMemberCompetence.FullCompetence;
        public static enEncryptType g_enIsEncrypt = enEncryptType.None;
        public static string IdentityType = string.Empty;
        public static bool g_AutoLink = false;
        public static bool g_IsShowAutoLink = false;
        public static string g_AutoLinkTime = string.Empty;
        public static bool g_bIsBroker = false;
        public static int g_iTradeSelServerIndex = 0;
        public static Color g_YesRepurchaseColor = Color.Red;
        public static Color g_NoRepurchaseColor = Color.Black;
        public static int g_AcctInfoRefreshTime = 0;
        /// <summary>
        /// 消息签名格式：{0} 消息号，{1} 序号，{2} 时间刻度
        /// </summary>
        public static string g_MsgFormat = "{0}|{1}|{2}";
        /// <summary>
        /// 业务服务在消息中转站里的标识
        /// </summary>
        public static string g_szBizServiceIdentity = "BizService";
        public static string g_szSessionID = string.Empty;

        /// <summary>
        /// 代理配置文件
        /// </summary>
        public const string ProxyFile = "Proxy.ini";

        /// <summary>
        /// 读取 Proxy.ini 中配置的代理，未配置或未启用时返回 null
        /// </summary>
        public static IWebProxy GetWebProxy()
        {
            if (!File.Exists(ProxyFile))
            {
                return null;
            }
            Dictionary<string, string> dicValue = ReadProxyFile();
            string szValue;
            if (!dicValue.TryGetValue("Enable", out szValue) || !Tools.StrToBool(szValue) || !dicValue.ContainsKey("Address"))
            {
                return null;
            }
            WebProxy oProxy = new WebProxy(dicValue["Address"], Tools.ObjToInt(dicValue.ContainsKey("Port") ? dicValue["Port"] : null));
            if (dicValue.TryGetValue("User", out szValue) && szValue.Length > 0)
            {
                oProxy.Credentials = new NetworkCredential(szValue, dicValue.ContainsKey("Password") ? dicValue["Password"] : string.Empty);
            }
            return oProxy;
        }

        /// <summary>
        /// Proxy.ini 的“键=值”行，键不区分大小写
        /// </summary>
        internal static Dictionary<string, string> ReadProxyFile()
        {
            Dictionary<string, string> dicValue = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string szLine in File.ReadAllLines(ProxyFile))
            {
                int iPos = szLine.IndexOf('=');
                if (iPos > 0)
                {
                    dicValue[szLine.Substring(0, iPos).Trim()] = szLine.Substring(iPos + 1).Trim();
                }
            }
            return dicValue;
        }

        /// <summary>
        /// 把服务器的 UTC 时间转为本地时间，无法识别时原样返回
        /// </summary>
        public static string TransFromUTCTime(string time)
        {
            DateTime dtTime;
            if (DateTime.TryParse(time, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out dtTime))
            {
                return dtTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
            }
            return time;
        }
    }

    /// <summary>
    /// 当前选择的服务环境
    /// </summary>
    public class ServiceEnvironment
    {
        public string m_szServiceKey = string.Empty;
        public string m_szServiceName = string.Empty;
        /// <summary>
        /// 当前交易服务器地址
        /// </summary>
        public string Trade_FullUrl = string.Empty;
    }

    /// <summary>
    /// 协议版本文件 Config\ProtocolVersion.xml 的解析
    /// </summary>
    public class AnalyzeVersion
    {
        public const string ProtocolVersionFile = "Config/ProtocolVersion.xml";

        private readonly Dictionary<string, emServerProtocolVersion> m_dicVersion = new Dictionary<string, emServerProtocolVersion>();
        private string m_szSupport = string.Empty;

        /// <summary>
        /// 是否先向服务器查询协议版本
        /// </summary>
        public bool IsGetVersion { get; private set; }

        /// <summary>
        /// 读取协议版本文件
        /// </summary>
        public void LoadProtocolVersionInfoFile()
        {
            m_dicVersion.Clear();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(ProtocolVersionFile);
            XmlElement xmlRoot = xmlDoc.DocumentElement;
            IsGetVersion = Tools.StrToBool(xmlRoot.GetAttribute("IsGetVersion"));
            m_szSupport = xmlRoot.GetAttribute("Support");
            foreach (XmlElement xe in xmlRoot.SelectNodes("Version"))
            {
                m_dicVersion[xe.GetAttribute("Value")] = (emServerProtocolVersion)Enum.Parse(typeof(emServerProtocolVersion), xe.GetAttribute("Enum"));
            }
        }

        /// <summary>
        /// 客户端支持的协议版本
        /// </summary>
        public string GetSupportProtocolVersion()
        {
            return m_szSupport;
        }

        /// <summary>
        /// 服务器协议版本号对应的版本类型，未列出的为 None
        /// </summary>
        public emServerProtocolVersion GetVersionType(string version)
        {
            emServerProtocolVersion enVersion;
            return version != null && m_dicVersion.TryGetValue(version, out enVersion) ? enVersion : emServerProtocolVersion.None;
        }
    }
}
