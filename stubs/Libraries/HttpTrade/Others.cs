// 替身：产品库 BizComm（串行通讯）与 TradeInterface.Zenvovel.DataVO（验证码回应）中本程序用到的类（原库不在本仓库）。
using System.Drawing;
using System.Xml;
using HttpTrade.Zenvovel.MEBS.Lib;

namespace BizComm
{
    /// <summary>
    /// 单台服务器的通讯
    /// </summary>
    public class SerialCommunication
    {
        /// <summary>
        /// 向指定地址查询版本，服务器应答即为 true
        /// </summary>
        public bool GetVersion(string url)
        {
            string szError;
            XmlElement xeReturn = TradeLibrary.Post(url, "get_version", null, out szError);
            return xeReturn != null && xeReturn.SelectSingleNode("head[@result='success']") != null;
        }
    }
}

namespace TradeInterface.Zenvovel.DataVO
{
    /// <summary>
    /// 验证码回应
    /// </summary>
    public class VerificationCodeResponseVO
    {
        public Image m_VerificationCode { get; set; }
        public string VALID_UUID { get; set; }
    }
}
