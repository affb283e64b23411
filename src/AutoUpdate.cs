/*
 * Updates program files by comparing the local AutoUpdateList.xml with the copy on the update
 * server. StartCheck recreates an empty Autotempupdate folder under the application directory.
 * CheckFile then reads the server URL and local versions, downloads the server list into that
 * folder, and fills m_NeedUpdateFiles with files that are newer or missing locally. When anything
 * is pending, DownNeedFiles downloads those files, CopyFile installs them and then replaces the
 * local list, and the temp folder is deleted. Each step logs its own errors instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using ToolsLibrary;

namespace SysFrame
{
    public class AutoUpdate
    {
        private string m_szTempUpdatePath = System.String.Empty;
        private string m_updatePath = System.String.Empty;//程序更新服务器路径
        private string m_configName = "AutoUpdateList.xml";
        /// <summary>
        /// Maps file name to a relative folder under the application directory; the same folder is
        /// appended to the server URL when downloading.
        /// </summary>
        private Dictionary<string, string> m_NeedUpdateFiles = new Dictionary<string, string>();

        /// <summary>
        /// 开始程序更新
        /// </summary>
        public void StartCheck()
        {
            // Download folder, cleared first so files from an earlier run cannot pass CopyFile's
            // existence check.
            m_szTempUpdatePath = String.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "Autotempupdate");

            try
            {
                if (Directory.Exists(m_szTempUpdatePath))
                {
                    System.IO.Directory.Delete(m_szTempUpdatePath, true);
                }

                if (!Directory.Exists(m_szTempUpdatePath))
                {
                    Directory.CreateDirectory(m_szTempUpdatePath);

                    File.SetAttributes(m_szTempUpdatePath, FileAttributes.Normal);
                }
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.Error, this.ToString() + "--->StartCheck1() " + ex.Message);
            }

            // If nothing needs updating or the check failed, no files are touched and the temp
            // folder is left in place.
            if (CheckFile())
            {
                DownNeedFiles();

                CopyFile();

                try
                {
                    Directory.Delete(m_szTempUpdatePath, true);
                }
                catch (Exception ex)
                {
                    Logger.wirte(MsgType.Error, this.ToString() + "--->StartCheck2() " + ex.Message);
                }
            }
        }

        /// <summary>
        /// 检测服务器端最新配置文件，确定要自动更新的程序及文件
        /// </summary>
        private bool CheckFile()
        {
            bool isReturn = false;
            Dictionary<string, string> clientList = new Dictionary<string, string>();
            try
            {
                //取得程序当前版本及文件列表
                string szFilename = String.Format("{0}/{1}", AppDomain.CurrentDomain.BaseDirectory, m_configName);
                if (!File.Exists(szFilename))
                    return isReturn;
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(szFilename);
                // The Url node is required: without it SelectSingleNode returns null, and the
                // resulting exception makes CheckFile return false.
                m_updatePath = xmlDoc.SelectSingleNode("AutoUpdate/Url").InnerText;
                XmlNode xNode = xmlDoc.SelectSingleNode("AutoUpdate/Files");
                if (xNode != null)
                {
                    XmlNodeList xList = xNode.ChildNodes;
                    if (xList != null)
                    {
                        for (int i = 0; i < xList.Count; i++)
                        {
                            // Each child must carry Name and Ver attributes; a missing attribute
                            // or a repeated Name throws, and the catch turns that into a false
                            // result.
                            string fileName = xList.Item(i).Attributes["Name"].Value.Trim();
                            string ver = xList.Item(i).Attributes["Ver"].Value.Trim();
                            clientList.Add(fileName, ver);
                        }
                    }
                }

                //取得程序最新版本及文件列表
                if (!NetWork.DownUpdateFile(String.Format("{0}/{1}", m_updatePath, m_configName), String.Format("{0}/{1}", m_szTempUpdatePath, m_configName)))
                {
                    return isReturn;
                }

                string szFilenameTemp = String.Format("{0}/{1}", m_szTempUpdatePath, m_configName);
                if (!File.Exists(szFilenameTemp))
                    return isReturn;
                XmlDocument xmlDocTemp = new XmlDocument();
                xmlDocTemp.XmlResolver = null;
                xmlDocTemp.Load(szFilenameTemp);
                XmlNode xNodeTemp = xmlDocTemp.SelectSingleNode("AutoUpdate/Files");
                if (xNodeTemp != null)
                {
                    XmlNodeList xListTemp = xNodeTemp.ChildNodes;
                    if (xListTemp != null)
                    {
                        for (int i = 0; i < xListTemp.Count; i++)
                        {
                            string fileName = xListTemp.Item(i).Attributes["Name"].Value.Trim();
                            string ver = xListTemp.Item(i).Attributes["Ver"].Value.Trim();
                            string path = xListTemp.Item(i).Attributes["Path"].Value.Trim();
                            // Both the download target and the install target must resolve inside
                            // their folders; an entry whose Name or Path leads outside, such as
                            // ..\x.dll, is logged and skipped.
                            if (!IsUnderFolder(m_szTempUpdatePath, String.Format("{0}/{1}", m_szTempUpdatePath, fileName))
                                || !IsUnderFolder(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.BaseDirectory + path + "\\" + fileName))
                            {
                                Logger.wirte(MsgType.Error, this.ToString() + "--->CheckFile() 文件路径无效: " + path + "\\" + fileName);
                                continue;
                            }
                            if (clientList.ContainsKey(fileName))
                            {
                                // Versions compare as decimal numbers, so 1.2 beats 1.15 and equal
                                // versions are not updated; a non-numeric Ver throws into the
                                // catch, which returns whatever was collected so far.
                                if (Convert.ToDecimal(ver) > Convert.ToDecimal(clientList[fileName]))
                                {
                                    m_NeedUpdateFiles.Add(fileName, path);
                                    isReturn = true;
                                }
                            }
                            else
                            {
                                // A file absent from the local list is always installed.
                                m_NeedUpdateFiles.Add(fileName, path);
                                isReturn = true;
                            }
                        }
                    }
                }
                return isReturn;
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.Error, this.ToString() + "--->CheckFile() " + ex.Message);
                return isReturn;
            }
        }

        /// <summary>
        /// 判断路径是否位于指定目录之内
        /// </summary>
        private static bool IsUnderFolder(string folder, string candidate)
        {
            try
            {
                // The root gets exactly one trailing separator, so the folder C:\app does not
                // match C:\app2\x.dll by prefix alone.
                string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(candidate);
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Paths that GetFullPath rejects count as outside the folder.
                return false;
            }
        }

        /// <summary>
        /// 复制下载到工具文件夹，进行程序更新
        /// </summary>
        private void CopyFile()
        {
            try
            {
                //先判断文件是否被完整下载
                foreach (KeyValuePair<string, string> kvp in m_NeedUpdateFiles)
                {
                    string szFilename = String.Format("{0}\\{1}", m_szTempUpdatePath, kvp.Key);
                    if (!File.Exists(szFilename))
                    {
                        Logger.wirte(MsgType.Error, kvp.Key + "文件缺少"); 
                        return;
                    }
                }

                //复制文件至上级目录，更新程序
                foreach (KeyValuePair<string, string> kvp in m_NeedUpdateFiles)
                {
                    string szFilename = String.Format("{0}\\{1}", m_szTempUpdatePath, kvp.Key);
                    // Overwrites the installed file at base directory + Path + name; if a copy
                    // throws, the remaining files and the list file are not copied, so the local
                    // list keeps the old versions.
                    File.Copy(szFilename, AppDomain.CurrentDomain.BaseDirectory + kvp.Value + "\\" + kvp.Key, true);
                }
                //复制配置文件
                File.Copy(string.Format("{0}/{1}", m_szTempUpdatePath, m_configName), string.Format("{0}/{1}", AppDomain.CurrentDomain.BaseDirectory, m_configName), true);
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.Error, this.ToString() + "--->CopyFile() " + ex.Message);
            }
        }

        /// <summary>
        /// 下载服务器文件
        /// </summary>
        private void DownNeedFiles()
        {
            try
            {
                foreach (KeyValuePair<string, string> kvp in m_NeedUpdateFiles)
                {
                    // The download result is not checked here; CopyFile's existence check handles
                    // files that did not arrive.
                    NetWork.DownUpdateFile(String.Format("{0}/{1}/{2}", m_updatePath, kvp.Value, kvp.Key), String.Format("{0}/{1}", m_szTempUpdatePath, kvp.Key));
                }
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.Error, this.ToString() + "--->DownNeedFiles() " + ex.Message);
            }
        }
    }
}
