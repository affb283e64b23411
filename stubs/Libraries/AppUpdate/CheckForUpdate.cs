// 替身：产品库 AppUpdate 的程序更新检查（原库不在本仓库）。
// 本地 UpdateList.xml（AutoUpdater/Application/Version、AutoUpdater/Files/File@Name@Path）与
// UpdateListConfig.xml（UpdateConfig/Url）给出的服务器上的 UpdateList.xml 比较版本；
// 服务器列表的 AutoUpdater/Application/ForceUpdate 为 True 时强制更新。
using System;
using System.IO;
using System.Xml;
using ToolsLibrary;

namespace AppUpdate
{
    /// <summary>
    /// 程序更新检查
    /// </summary>
    public class CheckForUpdate
    {
        private readonly string m_szUpdateListFile;
        private readonly string m_szUpdateListConfigFile;
        private readonly string m_szTempPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateTemp");
        private string m_szUrl = string.Empty;
        private XmlDocument m_xmlServerList;

        /// <summary>
        /// 服务器要求强制更新
        /// </summary>
        public bool m_bIsForceUpdate { get; private set; }

        public CheckForUpdate(string updateListFile, string updateListConfigFile)
        {
            m_szUpdateListFile = updateListFile;
            m_szUpdateListConfigFile = updateListConfigFile;
        }

        private static XmlDocument LoadXml(string path)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(path);
            return xmlDoc;
        }

        /// <summary>
        /// 检查更新：1 有新版本，0 没有，-1 出错（info 为原因）
        /// </summary>
        public int StartCheck(ref string info)
        {
            try
            {
                Version oLocal = new Version(LoadXml(m_szUpdateListFile).SelectSingleNode("AutoUpdater/Application/Version").InnerText.Trim());
                m_szUrl = LoadXml(m_szUpdateListConfigFile).SelectSingleNode("UpdateConfig/Url").InnerText.Trim().TrimEnd('/');
                string szServerList = Path.Combine(m_szTempPath, "UpdateList.xml");
                if (!NetWork.DownUpdateFile(m_szUrl + "/UpdateList.xml", szServerList))
                {
                    info = "无法连接更新服务器，请稍后再试！";
                    return -1;
                }
                m_xmlServerList = LoadXml(szServerList);
                Version oServer = new Version(m_xmlServerList.SelectSingleNode("AutoUpdater/Application/Version").InnerText.Trim());
                XmlNode xnForce = m_xmlServerList.SelectSingleNode("AutoUpdater/Application/ForceUpdate");
                m_bIsForceUpdate = xnForce != null && Tools.StrToBool(xnForce.InnerText);
                return oServer > oLocal ? 1 : 0;
            }
            catch (Exception ex)
            {
                info = "检查更新失败：" + ex.Message;
                Logger.wirte(MsgType.ERROR, info);
                return -1;
            }
        }

        /// <summary>
        /// 下载服务器列表中的文件并放到程序目录，最后以服务器列表替换本地列表
        /// </summary>
        public bool StartUpdate(ref string info)
        {
            try
            {
                string szBase = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
                foreach (XmlElement xe in m_xmlServerList.SelectNodes("AutoUpdater/Files/File"))
                {
                    string szRelative = Path.Combine(xe.GetAttribute("Path"), xe.GetAttribute("Name"));
                    string szTarget = Path.GetFullPath(Path.Combine(szBase, szRelative));
                    if (!szTarget.StartsWith(szBase, StringComparison.Ordinal))
                    {
                        Logger.wirte(MsgType.ERROR, "更新文件路径无效：" + szRelative);
                        continue;
                    }
                    string szTemp = Path.Combine(m_szTempPath, "files", szRelative);
                    if (!NetWork.DownUpdateFile(m_szUrl + "/" + szRelative.Replace('\\', '/'), szTemp))
                    {
                        info = "下载更新文件失败：" + szRelative;
                        return false;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(szTarget));
                    File.Copy(szTemp, szTarget, true);
                }
                File.Copy(Path.Combine(m_szTempPath, "UpdateList.xml"), m_szUpdateListFile, true);
                return true;
            }
            catch (Exception ex)
            {
                info = "程序更新失败：" + ex.Message;
                Logger.wirte(MsgType.ERROR, info);
                return false;
            }
        }

        /// <summary>
        /// 删除临时下载目录
        /// </summary>
        public void DeleteTempFile()
        {
            if (Directory.Exists(m_szTempPath))
            {
                Directory.Delete(m_szTempPath, true);
            }
        }
    }
}
