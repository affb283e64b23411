// 替身：产品库 PMESMessage 的进程内消息中转站（原库不在本仓库）。
// 终端（Terminal）连接到站点，Notify 把消息文档投递给接收者终端；业务服务（BizService）以
// GlobalInfo.g_szBizServiceIdentity 为标识，把业务请求转给交易服务器替身，并把回应发回发送者。
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Xml;
using HttpTrade.Zenvovel.MEBS.Lib;
using ToolsLibrary;

namespace PMESMessage
{
    /// <summary>
    /// 消息文档，Annex 为消息本身（ToolsLibrary.MessageStruct）
    /// </summary>
    public class MessageDocument
    {
        public MessageDocument(object annex)
        {
            Annex = annex;
        }

        public object Annex { get; private set; }
    }

    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(MessageDocument message)
        {
            Message = message;
        }

        public MessageDocument Message { get; private set; }
    }

    /// <summary>
    /// 服务站点：登记已连接的终端并投递消息
    /// </summary>
    public class ServiceSite
    {
        private readonly Dictionary<string, Terminal> m_dicTerminal = new Dictionary<string, Terminal>();

        internal void Register(Terminal terminal)
        {
            lock (m_dicTerminal)
            {
                m_dicTerminal[terminal.Identity] = terminal;
            }
        }

        /// <summary>
        /// 在线程池中投递，接收者不存在时丢弃
        /// </summary>
        internal void Deliver(string receiver, MessageDocument document)
        {
            Terminal oTerminal;
            lock (m_dicTerminal)
            {
                m_dicTerminal.TryGetValue(receiver ?? string.Empty, out oTerminal);
            }
            if (oTerminal == null)
            {
                Logger.wirte(MsgType.ERROR, "消息接收者不存在：" + receiver);
                return;
            }
            ThreadPool.QueueUserWorkItem(delegate { oTerminal.Raise(document); });
        }
    }

    /// <summary>
    /// 中转站
    /// </summary>
    public static class TransferStation
    {
        private static readonly ServiceSite s_oSite = new ServiceSite();
        private static readonly BizService s_oBizService = new BizService(s_oSite);

        public static ServiceSite ServerSite
        {
            get { return s_oSite; }
        }
    }

    /// <summary>
    /// 消息终端
    /// </summary>
    public class Terminal
    {
        public string Identity { get; set; }
        public ServiceSite ServiceSite { get; set; }
        public event EventHandler<MessageEventArgs> MessageReceived;

        public void Connect(ServiceSite site)
        {
            ServiceSite = site;
            site.Register(this);
        }

        public void Notify(string receiver, MessageDocument document)
        {
            ServiceSite.Deliver(receiver, document);
        }

        internal void Raise(MessageDocument document)
        {
            EventHandler<MessageEventArgs> handler = MessageReceived;
            if (handler != null)
            {
                handler(this, new MessageEventArgs(document));
            }
        }
    }

    /// <summary>
    /// 业务服务：消息号即服务器功能名 biz_消息号，参数原样转发
    /// </summary>
    internal class BizService
    {
        private readonly Terminal m_oTerminal = new Terminal();

        public BizService(ServiceSite site)
        {
            m_oTerminal.Identity = GlobalInfo.g_szBizServiceIdentity;
            m_oTerminal.MessageReceived += OnRequest;
            m_oTerminal.Connect(site);
        }

        private void OnRequest(object sender, MessageEventArgs e)
        {
            MessageStruct oRequest = (MessageStruct)e.Message.Annex;
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            IDictionary<string, object> dicContent = oRequest.Content as IDictionary<string, object>;
            if (dicContent != null)
            {
                foreach (KeyValuePair<string, object> kvp in dicContent)
                {
                    dicParam[kvp.Key] = Convert.ToString(kvp.Value);
                }
            }
            string szError;
            XmlElement xeReturn = TradeLibrary.Post(TradeLibrary.GetInstance().CurrentUrl, "biz_" + oRequest.MsgId, dicParam, out szError);
            MessageStruct oReply = new MessageStruct();
            oReply.Sign = oRequest.Sign;
            oReply.Sender = m_oTerminal.Identity;
            oReply.Receiver = oRequest.Sender;
            XmlElement xeHead = xeReturn == null ? null : (XmlElement)xeReturn.SelectSingleNode("head");
            if (xeHead != null && xeHead.GetAttribute("result") == "success")
            {
                oReply.MsgType = enClientMessageType.Success;
                oReply.Content = ReadBody((XmlElement)xeReturn.SelectSingleNode("body"));
            }
            else
            {
                ServiceMsgHead oHead = new ServiceMsgHead();
                oHead.RetCode = xeHead == null ? "-1" : xeHead.GetAttribute("code");
                oHead.RetMessage = xeHead == null ? szError : xeHead.GetAttribute("message");
                oReply.MsgType = enClientMessageType.Failure;
                oReply.Content = oHead;
            }
            m_oTerminal.Notify(oReply.Receiver, oReply.oMessageDocument);
        }

        /// <summary>
        /// body 的属性成为键值，row 子元素成为结果表
        /// </summary>
        private static MyDictionary<string, object> ReadBody(XmlElement xeBody)
        {
            MyDictionary<string, object> dicResult = new MyDictionary<string, object>();
            if (xeBody == null)
            {
                return dicResult;
            }
            foreach (XmlAttribute xa in xeBody.Attributes)
            {
                dicResult[xa.Name] = xa.Value;
            }
            XmlNodeList xnlRow = xeBody.SelectNodes("row");
            if (xnlRow.Count > 0)
            {
                DataTable dtResult = new DataTable();
                foreach (XmlElement xeRow in xnlRow)
                {
                    foreach (XmlAttribute xa in xeRow.Attributes)
                    {
                        if (!dtResult.Columns.Contains(xa.Name))
                        {
                            dtResult.Columns.Add(xa.Name);
                        }
                    }
                }
                foreach (XmlElement xeRow in xnlRow)
                {
                    DataRow drRow = dtResult.NewRow();
                    foreach (XmlAttribute xa in xeRow.Attributes)
                    {
                        drRow[xa.Name] = xa.Value;
                    }
                    dtResult.Rows.Add(drRow);
                }
                dicResult[SystemKey.xml_resp_resultlist] = dtResult;
            }
            return dicResult;
        }
    }
}
