/*
 * Measures how quickly each configured trade server answers a version request and picks the server
 * to use. BeginTest queues one GetVersion call per MultiServerSource entry on the thread pool.
 * Each successful call records its elapsed time in LinkTime under oLinkTimeLock. BeginTest polls
 * until every server has reported or the wait ends, then calls DicSort to re-add the entries in
 * ascending time order. ChooseLink then picks the server number, which is passed to
 * SetCurrentServerNo and stored in GlobalInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using HttpTrade.Zenvovel.MEBS.Lib;
using ToolsLibrary;
using BizComm;

namespace SysFrame
{
    /// <summary>
    /// 交易链路测试
    /// </summary>
    class AutoTestLinks
    {
        TradeLibrary oTradeLibrary = TradeLibrary.GetInstance();
        /// <summary>
        /// Keyed by server index, this holds the response time of each server whose version call
        /// succeeded; failed servers never get an entry.
        /// </summary>
        Dictionary<int, TimeSpan> LinkTime = new Dictionary<int, TimeSpan>();        
        object oLinkTimeLock = new object();

        private void GetVersion(object state)
        {            
            try
            {
                // The state is the ServerIndex queued by BeginTest, and it is also the key used to
                // look up the server in MultiServerSource.
                int indexSerial = (int)state;
                DateTime timeBegin = DateTime.Now;
                TimeSpan DifferenceTime;
                DifferenceTime = new TimeSpan();
                SerialCommunication oSerial = new SerialCommunication();
                bool bRst = oSerial.GetVersion(oTradeLibrary.MultiServerSource[indexSerial].CommunityUrl);

                // Only a successful call is timed and stored; a false result or an exception
                // leaves no entry, so that server cannot be chosen.
                if (bRst)
                {
                    DifferenceTime = DateTime.Now - timeBegin;
                    lock (oLinkTimeLock)
                    {
                        // Keeps the first measurement if the same index is tested twice; Add would
                        // throw on a duplicate key.
                        if (!LinkTime.ContainsKey(indexSerial))
                        {
                            LinkTime.Add(indexSerial, DifferenceTime);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.Error, "链路测试getversion失败！" + ex.Message);
            }            
        }

        /// <summary>
        /// Method:BeginTest
        /// FullName:SysFrame.AutoTestLinks.BeginTest
        /// Access:public
        /// Returns:void
        /// Qualifier:
        /// Parameter:无
        /// Summary:测试开始
        /// </summary>
        public void BeginTest()
        {            
            try
            {
                int defaultLinkNumber = 0;
                WaitCallback testThread;
                foreach (var item in oTradeLibrary.MultiServerSource)
                {
                    testThread = new WaitCallback(GetVersion);
                    ThreadPool.QueueUserWorkItem(testThread, item.Value.ServerIndex);
                }

                DateTime timeBegin = DateTime.Now;
                TimeSpan DifferenceTime;
                DifferenceTime = new TimeSpan();
                // Polls every 50 ms until every server has an entry or the Seconds component of
                // the elapsed time reaches 2.
                while (LinkTime.Count != oTradeLibrary.MultiServerSource.Count)
                {
                    Thread.Sleep(50);
                    DifferenceTime = DateTime.Now - timeBegin;
                    if (DifferenceTime.Seconds >= 2)
                        break;
                }

                // No server answered in time, so this falls back to server 0 and skips sorting and
                // choosing; GlobalInfo is not updated on this path.
                if (LinkTime.Count == 0)
                {
                    oTradeLibrary.SetCurrentServerNo(0);
                    Logger.wirte(MsgType.Error, "测试全部失败，本次选择的链路序号！" + defaultLinkNumber.ToString());
                    return;
                }
                // Sorting must come before ChooseLink, which takes the first key enumerated.
                DicSort();
                defaultLinkNumber = ChooseLink();
                oTradeLibrary.SetCurrentServerNo(defaultLinkNumber);
                GlobalInfo.g_iTradeSelServerIndex = defaultLinkNumber;                
                //保存当前选择的链路
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.Error, "链路测试错误！" + ex.Message);
            }           
        }

        /// <summary>
        /// Method:DicSort
        /// FullName:SysFrame.AutoTestLinks.DicSort
        /// Access:private
        /// Returns:void
        /// Qualifier:
        /// Parameter:无
        /// Summary:按时间排序
        /// </summary>
        private void DicSort()
        {            
            try
            {
                lock (oLinkTimeLock)
                {
                    // Copies the pairs so the dictionary can be cleared and refilled by increasing
                    // response time, e.g. {2:80ms, 0:120ms, 1:30ms} is re-added as 1, 2, 0.
                    List<KeyValuePair<int, TimeSpan>> LinkList = new List<KeyValuePair<int, TimeSpan>>(LinkTime);
                    LinkList.Sort(delegate(KeyValuePair<int, TimeSpan> s1, KeyValuePair<int, TimeSpan> s2)
                    {
                        return s1.Value.CompareTo(s2.Value);
                    });

                    LinkTime.Clear();
                    foreach (KeyValuePair<int, TimeSpan> kvp in LinkList)
                    {
                        if (!LinkTime.ContainsKey(kvp.Key))
                        {
                            LinkTime.Add(kvp.Key, kvp.Value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.Error, "排序错误！" + ex.Message);
            }
        }


        private int ChooseLink()
        {            
            int IDNum = 0;
            try
            {
                // 迟到的测试结果在线程池中加入 LinkTime，枚举时同样加锁
                lock (oLinkTimeLock)
                {
                    // Server 0 is preferred whenever it answered within 50 ms, even if another
                    // server was faster; e.g. 0 at 40 ms wins over 3 at 10 ms.
                    if (LinkTime.ContainsKey(0))
                    {
                        if (LinkTime[0].TotalMilliseconds <= 50)
                            return IDNum;
                    }
                    // Otherwise this takes the first key the enumeration yields, following the
                    // order in which DicSort re-added the entries.
                    foreach (int iIndex in LinkTime.Keys)
                    {
                        IDNum = iIndex;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.wirte(MsgType.Error, "选择链路错误！" + ex.Message);
                // On error the default server 0 is returned.
                IDNum = 0;
            }
            return IDNum;
        }
    }
}
