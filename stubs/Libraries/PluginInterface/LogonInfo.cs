// 替身：产品库 PluginInterface 的登录信息与插件配置（原库不在本仓库）。
using System.Xml;

namespace PluginInterface
{
    /// <summary>
    /// 登录信息
    /// </summary>
    public class LogonInfo
    {
        public LogonInfo()
        {
            TraderID = Password = RegisterWord = VersionInfo = EnvironmentName = string.Empty;
            DateTimeTicks = UserOutPath = ChgPWD = m_szVeridCode = m_szVeridUUID = LastTime = LastIP = string.Empty;
        }

        public string TraderID { get; set; }
        public string Password { get; set; }
        public string RegisterWord { get; set; }
        public string VersionInfo { get; set; }
        public string EnvironmentName { get; set; }
        public string DateTimeTicks { get; set; }
        public string UserOutPath { get; set; }
        /// <summary>
        /// "1" 表示还未修改原始密码
        /// </summary>
        public string ChgPWD { get; set; }
        public string m_szVeridCode { get; set; }
        public string m_szVeridUUID { get; set; }
        public string LastTime { get; set; }
        public string LastIP { get; set; }
    }

    /// <summary>
    /// 插件的配置文件
    /// </summary>
    public class PluginConfigInfo
    {
        public PluginConfigInfo(string path)
        {
            XmlDoc = new XmlDocument();
            XmlDoc.XmlResolver = null;
            XmlDoc.Load(path);
        }

        public XmlDocument XmlDoc { get; private set; }
    }
}
