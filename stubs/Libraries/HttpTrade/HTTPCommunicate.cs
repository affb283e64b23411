// 替身：产品库 HttpTrade.Zenvovel.MEBS 的协议统计（原库不在本仓库）：按功能号计数，SaveFile 写入统计文件。
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace HttpTrade.Zenvovel.MEBS
{
    /// <summary>
    /// 交易协议通讯统计
    /// </summary>
    public static class HTTPCommunicate
    {
        internal static readonly Dictionary<string, int> s_dicCount = new Dictionary<string, int>();

        /// <summary>
        /// 是否统计交易协议
        /// </summary>
        public static bool IsTradeProtocolStatisticContainer { get; set; }

        /// <summary>
        /// 记一次请求
        /// </summary>
        public static void Count(string function)
        {
            if (!IsTradeProtocolStatisticContainer)
            {
                return;
            }
            lock (s_dicCount)
            {
                int iCount;
                s_dicCount.TryGetValue(function, out iCount);
                s_dicCount[function] = iCount + 1;
            }
        }
    }

    /// <summary>
    /// 统计结果的保存
    /// </summary>
    public static class StorageController
    {
        /// <summary>
        /// 统计文件
        /// </summary>
        public const string StatisticFile = "Statistic/TradeProtocolStatistic.xml";

        /// <summary>
        /// 把各功能的请求次数写入统计文件
        /// </summary>
        public static void SaveFile()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement xeRoot = xmlDoc.CreateElement("TradeProtocolStatistic");
            xeRoot.SetAttribute("time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            xmlDoc.AppendChild(xeRoot);
            lock (HTTPCommunicate.s_dicCount)
            {
                foreach (KeyValuePair<string, int> kvp in HTTPCommunicate.s_dicCount)
                {
                    XmlElement xe = xmlDoc.CreateElement("Function");
                    xe.SetAttribute("name", kvp.Key);
                    xe.SetAttribute("count", kvp.Value.ToString());
                    xeRoot.AppendChild(xe);
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(StatisticFile));
            xmlDoc.Save(StatisticFile);
        }
    }
}
