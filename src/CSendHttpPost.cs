/*
 * Posts statistics text to a URL over HTTP, encoded as GBK, through the shared proxy in
 * ToolsLibrary.GlobalInfo, and exposes one shared instance through GetInstance. The synchronous
 * send encodes the text, builds the request with CreateRequest, writes the body and then reads the
 * whole reply. The asynchronous send checks only the URL form, then runs the synchronous send on a
 * thread-pool thread and logs any failure there instead of returning it.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace SysFrame
{
    /// <summary>
    /// 以 HTTP POST 发送客户端统计信息，经 GlobalInfo.g_oWebProxy 代理
    /// </summary>
    public class CSendHttpPost
    {
        private static readonly CSendHttpPost s_oInstance = new CSendHttpPost();

        public static CSendHttpPost GetInstance()
        {
            return s_oInstance;
        }

        private static HttpWebRequest CreateRequest(string url, byte[] data)
        {
            HttpWebRequest oRequest = (HttpWebRequest)WebRequest.Create(url);
            oRequest.Method = "POST";
            oRequest.ContentType = "text/xml; charset=GBK";
            // ContentLength must equal the byte count of the GBK body written in SendHttpWebPost,
            // not the string length, because GBK stores each Chinese character in two bytes.
            oRequest.ContentLength = data.Length;
            // The 10000 ms limit applies to both GetRequestStream and GetResponse, so either step
            // can end in a timeout exception.
            oRequest.Timeout = 10000;
            oRequest.Proxy = ToolsLibrary.GlobalInfo.g_oWebProxy;
            return oRequest;
        }

        private static byte[] Encode(string postData)
        {
            return Encoding.GetEncoding("GBK").GetBytes(postData);
        }

        /// <summary>
        /// 同步发送并读取回应
        /// </summary>
        public bool SendHttpWebPost(string url, string postData, out string xmlResponse, out string errorInfo)
        {
            xmlResponse = string.Empty;
            errorInfo = string.Empty;
            try
            {
                byte[] abyData = Encode(postData);
                HttpWebRequest oRequest = CreateRequest(url, abyData);
                using (Stream oStream = oRequest.GetRequestStream())
                {
                    oStream.Write(abyData, 0, abyData.Length);
                }
                using (WebResponse oResponse = oRequest.GetResponse())
                using (StreamReader oReader = new StreamReader(oResponse.GetResponseStream(), Encoding.GetEncoding("GBK")))
                {
                    xmlResponse = oReader.ReadToEnd();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Every failure lands here, including encoding errors, timeouts and HTTP error
                // statuses, which GetResponse raises as WebException. xmlResponse stays empty in
                // that case.
                errorInfo = "发送统计信息失败：" + url + " " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 异步发送，不等待回应
        /// </summary>
        public bool AsyncSendHttpWebPost(string url, string postData, out string errorInfo)
        {
            errorInfo = string.Empty;
            // Only the URL's form is checked before queuing. A send that fails later reaches only
            // the log, so true means the work was queued, not that the post arrived.
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                errorInfo = "发送统计信息失败：地址无效 " + url;
                return false;
            }
            ThreadPool.QueueUserWorkItem(delegate
            {
                string szXml;
                string szError;
                if (!SendHttpWebPost(url, postData, out szXml, out szError))
                {
                    ToolsLibrary.Logger.wirte(ToolsLibrary.MsgType.ERROR, szError);
                }
            });
            return true;
        }
    }
}
