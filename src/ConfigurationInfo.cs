/*
 * Reads and writes XML settings in two files whose paths are relative to the current directory.
 * getSection fills one hashtable from the base file's CONFIG/<section> children and then from the
 * custom file's CONFIG/COMPONENT children, so a key found in both takes the custom value.
 * updateValue writes only to the custom file and creates the file and its elements when they are
 * absent.
 */
using System.Collections;
using System.IO;
using System.Xml;

namespace SysFrame
{
    /// <summary>
    /// 系统配置：Config/SysSetting.xml 的 CONFIG/节 为基础配置，
    /// Config/SetNetWork.xml 的 CONFIG/COMPONENT 为客户自定义配置，同名键以自定义为准
    /// </summary>
    public class ConfigurationInfo
    {
        public const string BaseFile = "Config/SysSetting.xml";
        public const string CustomFile = "Config/SetNetWork.xml";

        /// <summary>
        /// 取配置节，值均为字符串
        /// </summary>
        public Hashtable getSection(string section)
        {
            Hashtable ht = new Hashtable();
            ReadChildren(BaseFile, "CONFIG/" + section, ht);
            // Custom values are read from COMPONENT whatever the section is, so every section's
            // table gets every custom key. For example, base CONFIG/Trade/Port=80 and custom
            // COMPONENT/Port=81 make getSection("Trade") return Port=81.
            ReadChildren(CustomFile, "CONFIG/COMPONENT", ht);
            return ht;
        }

        private static void ReadChildren(string file, string path, Hashtable ht)
        {
            // A missing file or a missing node adds nothing to the table. A malformed file makes
            // Load throw to the caller.
            if (!File.Exists(file))
            {
                return;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(file);
            XmlNode xmlNode = xmlDoc.SelectSingleNode(path);
            if (xmlNode == null)
            {
                return;
            }
            foreach (XmlNode xn in xmlNode.ChildNodes)
            {
                if (xn is XmlElement)
                {
                    // Only element children are read, so text and comment nodes are skipped. A
                    // repeated element name keeps the last element's text.
                    ht[xn.Name] = xn.InnerText;
                }
            }
        }

        /// <summary>
        /// 写入客户自定义配置
        /// </summary>
        public void updateValue(string section, string key, string value)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            if (File.Exists(CustomFile))
            {
                xmlDoc.Load(CustomFile);
            }
            else
            {
                // A new file gets a CONFIG root, so the CONFIG/COMPONENT lookup below can create
                // COMPONENT under it.
                xmlDoc.AppendChild(xmlDoc.CreateElement("CONFIG"));
            }
            XmlNode xmlComponent = xmlDoc.SelectSingleNode("CONFIG/COMPONENT");
            if (xmlComponent == null)
            {
                xmlComponent = xmlDoc.DocumentElement.AppendChild(xmlDoc.CreateElement("COMPONENT"));
            }
            // key serves both as an XPath for the lookup and as a new element name, so it must be
            // a valid XML name or one of these calls throws.
            XmlNode xmlKey = xmlComponent.SelectSingleNode(key);
            if (xmlKey == null)
            {
                xmlKey = xmlComponent.AppendChild(xmlDoc.CreateElement(key));
            }
            xmlKey.InnerText = value;
            // Save rewrites the whole custom file, and it throws if the Config directory does not
            // exist.
            xmlDoc.Save(CustomFile);
        }
    }
}
