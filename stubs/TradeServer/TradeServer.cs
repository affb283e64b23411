// 替身：交易系统的交易服务器（原服务器不在本仓库）。
// 用法：mono TradeServer.exe 端口1 端口2 …（监听 127.0.0.1），数据取自同目录的 TradeServer.xml。
// 交易请求 POST /tradeweb/：<request><service function=…/><parameters><parameter 名=值 …/></parameters></request>，
// 回应 <return><head result="success|failure" code=… message=…/><body …/></return>。
// 另有：GET /proclamation（紧急公告）、GET /update/…（程序更新文件）、GET /report/balance（结算单页面）、
// POST /clientupdate（客户端统计，记入控制台）、GET /admin/event?user=…&type=…（为已登录的交易员排队事件）、
// GET /admin/proclamation?text=…（修改公告）。短信验证码打印在控制台，代替短信网关。
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;

namespace TradeServer
{
    public class Program
    {
        public static void Main(string[] args)
        {
            TradeServer oServer = new TradeServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TradeServer.xml"));
            List<int> lstPort = new List<int>();
            foreach (string szArg in args)
            {
                lstPort.Add(int.Parse(szArg));
            }
            if (lstPort.Count == 0)
            {
                lstPort.AddRange(new[] { 18080, 18081, 18082, 18083, 18090, 18091 });
            }
            oServer.Start(lstPort);
            Console.WriteLine("交易服务器已启动：" + string.Join(",", lstPort));
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>
    /// 交易服务器
    /// </summary>
    public class TradeServer
    {
        private readonly object m_oLock = new object();
        private readonly string m_szDataFile;
        private readonly XmlDocument m_xmlData = new XmlDocument();
        private readonly HttpListener m_oListener = new HttpListener();
        private readonly Dictionary<string, string> m_dicSession = new Dictionary<string, string>();
        private readonly Dictionary<string, string> m_dicCaptcha = new Dictionary<string, string>();
        private readonly Dictionary<string, string> m_dicSmsCode = new Dictionary<string, string>();
        private readonly Dictionary<string, Queue<string>> m_dicEvent = new Dictionary<string, Queue<string>>();
        private readonly Random m_oRandom = new Random();
        private string m_szLastLogonUser = string.Empty;

        /// <summary>
        /// 控制台输出（短信验证码、客户端统计），测试可以替换
        /// </summary>
        public TextWriter Output = Console.Out;

        public TradeServer(string dataFile)
        {
            m_szDataFile = dataFile;
            m_xmlData.Load(dataFile);
        }

        public void Start(IEnumerable<int> ports)
        {
            foreach (int iPort in ports)
            {
                m_oListener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", iPort));
            }
            m_oListener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_oListener.Close();
        }

        private void Listen()
        {
            while (m_oListener.IsListening)
            {
                HttpListenerContext oContext;
                try
                {
                    oContext = m_oListener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(delegate { Handle(oContext); });
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string szContentType = "text/xml; charset=UTF-8";
            byte[] abyAnswer;
            try
            {
                string szPath = context.Request.Url.AbsolutePath.TrimEnd('/');
                NameValueCollection oQuery = HttpUtility.ParseQueryString(context.Request.Url.Query, Encoding.UTF8);
                if (szPath.StartsWith("/update/"))
                {
                    string szFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update", Uri.UnescapeDataString(szPath.Substring("/update/".Length)));
                    abyAnswer = File.ReadAllBytes(szFile);
                    szContentType = "application/octet-stream";
                }
                else if (szPath == "/proclamation")
                {
                    abyAnswer = Encoding.UTF8.GetBytes(Data("Proclamation").InnerText);
                    szContentType = "text/plain; charset=UTF-8";
                }
                else if (szPath == "/report/balance")
                {
                    abyAnswer = Encoding.UTF8.GetBytes(BalancePage());
                    szContentType = "text/html; charset=UTF-8";
                }
                else if (szPath == "/admin/event")
                {
                    abyAnswer = Encoding.UTF8.GetBytes(QueueEvent(oQuery["user"], oQuery["type"]));
                    szContentType = "text/plain; charset=UTF-8";
                }
                else if (szPath == "/admin/proclamation")
                {
                    lock (m_oLock)
                    {
                        Data("Proclamation").InnerText = oQuery["text"] ?? string.Empty;
                    }
                    abyAnswer = Encoding.UTF8.GetBytes("ok");
                    szContentType = "text/plain; charset=UTF-8";
                }
                else
                {
                    XmlDocument xmlRequest = new XmlDocument();
                    xmlRequest.XmlResolver = null;
                    xmlRequest.Load(context.Request.InputStream);
                    if (szPath == "/clientupdate")
                    {
                        lock (m_oLock)
                        {
                            Output.WriteLine("客户端统计：" + xmlRequest.OuterXml);
                        }
                        abyAnswer = Encoding.UTF8.GetBytes(Success(string.Empty, string.Empty));
                    }
                    else
                    {
                        abyAnswer = Encoding.UTF8.GetBytes(Dispatch(xmlRequest, context.Request.Url.Port, context.Request.RemoteEndPoint.Address.ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                context.Response.StatusCode = ex is FileNotFoundException || ex is DirectoryNotFoundException ? 404 : 500;
                abyAnswer = Encoding.UTF8.GetBytes(ex.Message);
            }
            context.Response.ContentType = szContentType;
            context.Response.ContentLength64 = abyAnswer.Length;
            context.Response.OutputStream.Write(abyAnswer, 0, abyAnswer.Length);
            context.Response.Close();
        }

        #region 报文
        private XmlElement Data(string path)
        {
            return (XmlElement)m_xmlData.DocumentElement.SelectSingleNode(path);
        }

        private XmlElement Account(string userId)
        {
            foreach (XmlElement xe in m_xmlData.DocumentElement.SelectNodes("Accounts/Account"))
            {
                if (xe.GetAttribute("Id") == userId)
                {
                    return xe;
                }
            }
            return null;
        }

        private static string Attributes(params string[] nameValues)
        {
            StringBuilder sbText = new StringBuilder();
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
            {
                sbText.AppendFormat(" {0}=\"{1}\"", nameValues[i], SecurityElement.Escape(nameValues[i + 1] ?? string.Empty));
            }
            return sbText.ToString();
        }

        private static string Success(string attributes, string inner)
        {
            return string.Format("<?xml version=\"1.0\" encoding=\"UTF-8\"?><return><head result=\"success\" /><body{0}>{1}</body></return>", attributes, inner);
        }

        private static string Failure(string message)
        {
            return string.Format("<?xml version=\"1.0\" encoding=\"UTF-8\"?><return><head result=\"failure\" code=\"-1\" message=\"{0}\" /></return>", SecurityElement.Escape(message));
        }

        /// <summary>
        /// 子元素按属性列成 row
        /// </summary>
        private static string Rows(XmlElement parent, string childName)
        {
            StringBuilder sbRows = new StringBuilder();
            if (parent != null)
            {
                foreach (XmlElement xe in parent.SelectNodes(childName))
                {
                    sbRows.Append("<row");
                    foreach (XmlAttribute xa in xe.Attributes)
                    {
                        sbRows.Append(Attributes(xa.Name, xa.Value));
                    }
                    sbRows.Append(" />");
                }
            }
            return sbRows.ToString();
        }

        private void Save()
        {
            m_xmlData.Save(m_szDataFile);
        }
        #endregion

        /// <summary>
        /// 按功能名处理交易请求
        /// </summary>
        public string Dispatch(XmlDocument request, int port, string clientIp)
        {
            string szFunction = ((XmlElement)request.SelectSingleNode("request/service")).GetAttribute("function");
            Dictionary<string, string> p = new Dictionary<string, string>();
            XmlElement xeParameter = (XmlElement)request.SelectSingleNode("request/parameters/parameter");
            if (xeParameter != null)
            {
                foreach (XmlAttribute xa in xeParameter.Attributes)
                {
                    p[xa.Name] = xa.Value;
                }
            }
            lock (m_oLock)
            {
                string szUser;
                switch (szFunction)
                {
                    case "get_version":
                        return Success(Attributes("version", PortVersion(port)), string.Empty);
                    case "get_captcha":
                        return Captcha();
                    case "get_agreement":
                        return Success(string.Empty, SecurityElement.Escape(Data("Agreement").GetAttribute("Content")));
                    case "logon":
                        return Logon(p, port, clientIp);
                    case "agency_logon":
                        return AgencyLogon(p);
                    case "biz_45002":
                        return SmsCode(p);
                    case "biz_45006":
                        return ResetPassword(p);
                }
                // 以下功能需要有效会话（解绑只带账号）
                if (szFunction == "biz_45004")
                {
                    return Unbind(p);
                }
                if (!p.ContainsKey("session_id") && !p.ContainsKey("SESSION_ID") || !m_dicSession.TryGetValue(p.ContainsKey("session_id") ? p["session_id"] : p["SESSION_ID"], out szUser))
                {
                    return Failure("会话已失效，请重新登录！");
                }
                XmlElement xeAccount = Account(szUser);
                switch (szFunction)
                {
                    case "check_user":
                        return Success(Attributes("user_id", szUser), string.Empty);
                    case "logout":
                        m_dicSession.Remove(p["session_id"]);
                        m_dicEvent.Remove(p["session_id"]);
                        return Success(string.Empty, string.Empty);
                    case "change_password":
                        // 会员以自己的会话为电话交易的客户修改密码
                        if (p["user_id"] != szUser && xeAccount.GetAttribute("Identity") == "1")
                        {
                            xeAccount = Account(p["user_id"]);
                        }
                        if (xeAccount == null)
                        {
                            return Failure("交易代码不存在！");
                        }
                        if (xeAccount.GetAttribute("Password") != p["old_password"])
                        {
                            return Failure("原密码输入有误！");
                        }
                        xeAccount.SetAttribute("Password", p["new_password"]);
                        xeAccount.SetAttribute("ChgPwd", "0");
                        Save();
                        return Success(string.Empty, string.Empty);
                    case "get_trader_data":
                        return Success(Attributes("交易账号", szUser, "姓名", xeAccount.GetAttribute("Name"), "可用资金", xeAccount.GetAttribute("Funds")), Rows(xeAccount, "Position"));
                    case "get_messages":
                        return Success(Attributes("交易账号", szUser), Rows(xeAccount, "Message"));
                    case "get_settle":
                        return Success(Attributes("交易账号", szUser), Rows(xeAccount, "Settle"));
                    case "get_report":
                        return Success(Attributes("交易账号", szUser), Rows(xeAccount, "Report"));
                    case "get_bank":
                        return Success(Attributes("交易账号", szUser), Rows(xeAccount, "Bank"));
                    case "poll_events":
                        return PollEvents(p["session_id"]);
                    case "biz_45003":
                        return Bind(p, xeAccount);
                    case "biz_45007":
                        return Success(Attributes("PHONE", xeAccount.GetAttribute("Phone"), "IF_BIND", xeAccount.GetAttribute("Bound")), string.Empty);
                    case "biz_45008":
                        return Success(Attributes("TITLE", Data("Agreement").GetAttribute("Title"), "CONTENT", Data("Agreement").GetAttribute("Content")), Rows(Data("Agreement"), "Option"));
                    case "biz_45009":
                        xeAccount.SetAttribute("AgreementAction", p["ACTION"]);
                        Save();
                        Output.WriteLine("签约协议：{0} 选择 {1}", szUser, p["ACTION"]);
                        return Success(string.Empty, string.Empty);
                }
                return Failure("不支持的功能：" + szFunction);
            }
        }

        private string PortVersion(int port)
        {
            foreach (XmlElement xe in m_xmlData.DocumentElement.SelectNodes("Ports/Port"))
            {
                if (xe.GetAttribute("Number") == port.ToString())
                {
                    return xe.GetAttribute("Version");
                }
            }
            return "3.0";
        }

        /// <summary>
        /// 4 位数字验证码图片
        /// </summary>
        private string Captcha()
        {
            string szCode = m_oRandom.Next(0, 10000).ToString("0000");
            string szUuid = Guid.NewGuid().ToString("N");
            m_dicCaptcha[szUuid] = szCode;
            using (Bitmap oImage = new Bitmap(80, 28))
            using (Graphics g = Graphics.FromImage(oImage))
            using (Font oFont = new Font(FontFamily.GenericMonospace, 15, FontStyle.Bold))
            using (MemoryStream oStream = new MemoryStream())
            {
                g.Clear(Color.Beige);
                for (int i = 0; i < 40; i++)
                {
                    oImage.SetPixel(m_oRandom.Next(80), m_oRandom.Next(28), Color.Gray);
                }
                g.DrawString(szCode, oFont, Brushes.DarkBlue, 6, 2);
                oImage.Save(oStream, ImageFormat.Png);
                return Success(Attributes("uuid", szUuid), Convert.ToBase64String(oStream.ToArray()));
            }
        }

        /// <summary>
        /// 登录：新协议（2.0 及以上）的服务器校验验证码
        /// </summary>
        private string Logon(Dictionary<string, string> p, int port, string clientIp)
        {
            if (new Version(PortVersion(port)) >= new Version("2.0"))
            {
                string szCode;
                if (!m_dicCaptcha.TryGetValue(p["verify_uuid"], out szCode) || szCode != p["verify_code"])
                {
                    m_dicCaptcha.Remove(p["verify_uuid"]);
                    return Failure("登录失败！验证码输入有误！");
                }
                m_dicCaptcha.Remove(p["verify_uuid"]);
            }
            XmlElement xeAccount = Account(p["user_id"]);
            if (xeAccount == null)
            {
                return Failure("登录失败！交易代码不存在！");
            }
            if (xeAccount.GetAttribute("Password") != p["password"])
            {
                return Failure("登录失败！交易密码输入有误！");
            }
            string szSession = Guid.NewGuid().ToString("N");
            m_dicSession[szSession] = p["user_id"];
            m_szLastLogonUser = p["user_id"];
            string szAnswer = Success(Attributes("session_id", szSession, "identity", xeAccount.GetAttribute("Identity"), "competence", xeAccount.GetAttribute("Competence"),
                "chg_pwd", xeAccount.GetAttribute("ChgPwd"), "last_time", xeAccount.GetAttribute("LastTime"), "last_ip", xeAccount.GetAttribute("LastIP")), string.Empty);
            xeAccount.SetAttribute("LastTime", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
            xeAccount.SetAttribute("LastIP", clientIp);
            Save();
            return szAnswer;
        }

        /// <summary>
        /// 会员（身份 1）为客户登录
        /// </summary>
        private string AgencyLogon(Dictionary<string, string> p)
        {
            string szMember;
            if (!m_dicSession.TryGetValue(p["member_session_id"], out szMember) || Account(szMember).GetAttribute("Identity") != "1")
            {
                return Failure("会员未登录，不能进行电话交易！");
            }
            XmlElement xeAccount = Account(p["user_id"]);
            if (xeAccount == null || xeAccount.GetAttribute("Identity") != "0")
            {
                return Failure("登录失败！交易代码不存在！");
            }
            if (xeAccount.GetAttribute("Password") != p["password"])
            {
                return Failure("登录失败！交易密码输入有误！");
            }
            string szSession = Guid.NewGuid().ToString("N");
            m_dicSession[szSession] = p["user_id"];
            return Success(Attributes("session_id", szSession, "chg_pwd", xeAccount.GetAttribute("ChgPwd")), string.Empty);
        }

        /// <summary>
        /// 短信验证码：类型 1 解绑、2 绑定（发到所填号码），3 重置登录密码（核对证件号），4 重置电话密码（发到已绑定号码）
        /// </summary>
        private string SmsCode(Dictionary<string, string> p)
        {
            XmlElement xeAccount = Account(p["USER_ID"]);
            if (xeAccount == null)
            {
                return Failure("交易账号不存在！");
            }
            string szType = p["TYPE"];
            string szPhone = p["PHONE"];
            if (szType == "3")
            {
                if (xeAccount.GetAttribute("IdCard") != p["PAPERS_CODE"])
                {
                    return Failure("证件号码与交易账号不符！");
                }
                szPhone = xeAccount.GetAttribute("Phone");
            }
            else if (szType == "4" || szType == "1")
            {
                if (xeAccount.GetAttribute("Bound") != "1")
                {
                    return Failure("尚未绑定手机号码！");
                }
                if (szType == "1" && szPhone != xeAccount.GetAttribute("Phone"))
                {
                    return Failure("手机号码与绑定的号码不符！");
                }
                szPhone = xeAccount.GetAttribute("Phone");
            }
            string szCode = m_oRandom.Next(0, 1000000).ToString("000000");
            m_dicSmsCode[p["USER_ID"] + "|" + szType] = szCode;
            Output.WriteLine("短信 {0}：账号 {1} 类型 {2} 验证码 {3}", szPhone, p["USER_ID"], szType, szCode);
            return Success(string.Empty, string.Empty);
        }

        /// <summary>
        /// 核对并作废验证码
        /// </summary>
        private bool CheckSmsCode(string userId, string type, string code)
        {
            string szCode;
            string szKey = userId + "|" + type;
            if (m_dicSmsCode.TryGetValue(szKey, out szCode) && szCode == code)
            {
                m_dicSmsCode.Remove(szKey);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 重置密码：类型 3 的验证码重置登录密码，类型 4 的重置电话密码
        /// </summary>
        private string ResetPassword(Dictionary<string, string> p)
        {
            XmlElement xeAccount = Account(p["USER_ID"]);
            if (xeAccount != null && CheckSmsCode(p["USER_ID"], "3", p["VALID_CODE"]))
            {
                xeAccount.SetAttribute("Password", p["NEW_PWD"]);
            }
            else if (xeAccount != null && CheckSmsCode(p["USER_ID"], "4", p["VALID_CODE"]))
            {
                xeAccount.SetAttribute("PhonePassword", p["NEW_PWD"]);
            }
            else
            {
                return Failure("短信验证码错误！");
            }
            Save();
            return Success(string.Empty, string.Empty);
        }

        private string Bind(Dictionary<string, string> p, XmlElement account)
        {
            if (!CheckSmsCode(p["USER_ID"], "2", p["VALID_CODE"]))
            {
                return Failure("短信验证码错误！");
            }
            account.SetAttribute("Phone", p["PHONE"]);
            account.SetAttribute("Bound", "1");
            Save();
            return Success(string.Empty, string.Empty);
        }

        private string Unbind(Dictionary<string, string> p)
        {
            XmlElement xeAccount = Account(p["USER_ID"]);
            if (xeAccount == null || !CheckSmsCode(p["USER_ID"], "1", p["VALID_CODE"]))
            {
                return Failure("短信验证码错误！");
            }
            xeAccount.SetAttribute("Bound", "0");
            Save();
            return Success(string.Empty, string.Empty);
        }

        /// <summary>
        /// 为已登录的交易员排队事件：logout、daychange、relogon、lock、unlock、message、sysmessage、lockform、agencylogout
        /// </summary>
        public string QueueEvent(string userId, string type)
        {
            lock (m_oLock)
            {
                if (userId == null || type == null || !m_dicSession.ContainsValue(userId))
                {
                    return "交易员未登录：" + userId;
                }
                // 该交易员的每个会话各收到一份
                foreach (KeyValuePair<string, string> kvp in m_dicSession)
                {
                    if (kvp.Value == userId)
                    {
                        Queue<string> oQueue;
                        if (!m_dicEvent.TryGetValue(kvp.Key, out oQueue))
                        {
                            m_dicEvent[kvp.Key] = oQueue = new Queue<string>();
                        }
                        oQueue.Enqueue(type);
                    }
                }
                return "ok";
            }
        }

        private string PollEvents(string sessionId)
        {
            StringBuilder sbEvents = new StringBuilder();
            Queue<string> oQueue;
            if (m_dicEvent.TryGetValue(sessionId, out oQueue))
            {
                while (oQueue.Count > 0)
                {
                    sbEvents.AppendFormat("<event{0} />", Attributes("type", oQueue.Dequeue()));
                }
            }
            return Success(string.Empty, sbEvents.ToString());
        }

        /// <summary>
        /// 最近登录的交易员的结算单页面
        /// </summary>
        private string BalancePage()
        {
            lock (m_oLock)
            {
                XmlElement xeAccount = Account(m_szLastLogonUser);
                StringBuilder sbPage = new StringBuilder("<html><body><p>结算单</p>");
                if (xeAccount != null)
                {
                    sbPage.AppendFormat("<p>交易账号：{0}  姓名：{1}  可用资金：{2}</p>", m_szLastLogonUser, SecurityElement.Escape(xeAccount.GetAttribute("Name")), xeAccount.GetAttribute("Funds"));
                    foreach (XmlElement xe in xeAccount.SelectNodes("Settle"))
                    {
                        sbPage.AppendFormat("<p>{0}  {1}  {2}</p>", xe.GetAttribute("日期"), xe.GetAttribute("商品"), xe.GetAttribute("盈亏"));
                    }
                }
                return sbPage.Append("</body></html>").ToString();
            }
        }
    }
}
