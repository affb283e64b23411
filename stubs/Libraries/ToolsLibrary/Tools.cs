// 替身：产品库 ToolsLibrary 的转换工具类与下载工具类（原库不在本仓库）。
using System;
using System.IO;
using System.Net;

namespace ToolsLibrary
{
    /// <summary>
    /// 类型转换
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// 字符串转布尔，无法识别时为 false
        /// </summary>
        public static bool StrToBool(string value)
        {
            return StrToBool(value, false);
        }

        /// <summary>
        /// 字符串转布尔，无法识别时取默认值
        /// </summary>
        public static bool StrToBool(string value, bool defaultValue)
        {
            bool bResult;
            if (value != null && bool.TryParse(value.Trim(), out bResult))
            {
                return bResult;
            }
            return defaultValue;
        }

        /// <summary>
        /// 对象转整数，无法识别时为 0
        /// </summary>
        public static int ObjToInt(object value)
        {
            int iResult;
            if (value != null && int.TryParse(value.ToString().Trim(), out iResult))
            {
                return iResult;
            }
            return 0;
        }
    }

    /// <summary>
    /// 网络下载
    /// </summary>
    public static class NetWork
    {
        /// <summary>
        /// 下载文件到本地，成功返回 true
        /// </summary>
        public static bool DownUpdateFile(string url, string localFile)
        {
            try
            {
                string szDir = Path.GetDirectoryName(Path.GetFullPath(localFile));
                Directory.CreateDirectory(szDir);
                using (WebClient oClient = new WebClient())
                {
                    oClient.Proxy = GlobalInfo.g_oWebProxy;
                    oClient.DownloadFile(url, localFile);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.ERROR, "下载文件失败：" + url + " " + ex.Message);
                return false;
            }
        }
    }
}
