// 替身：产品库 ToolsLibrary 的枚举与数据类（原库不在本仓库），只含本程序用到的成员。
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ToolsLibrary
{
    /// <summary>
    /// 服务器协议版本，顺序即新旧
    /// </summary>
    public enum emServerProtocolVersion
    {
        None,
        Old,
        New,
        Version,
        Version20
    }

    /// <summary>
    /// 服务器协议版本
    /// </summary>
    public class ServerProtocolVersion
    {
        public emServerProtocolVersion enumVersion { get; set; }
        public string Version { get; set; }

        public ServerProtocolVersion()
        {
            enumVersion = emServerProtocolVersion.None;
            Version = string.Empty;
        }
    }

    /// <summary>
    /// 会员权限
    /// </summary>
    public enum enMemberCompetence
    {
        FullCompetence,
        TradeCompetence,
        AgentCompetence
    }

    /// <summary>
    /// 加密方式
    /// </summary>
    public enum enEncryptType
    {
        None,
        Encrypt
    }

    /// <summary>
    /// 环境的服务器版本
    /// </summary>
    public enum enServerVersion
    {
        normal,
        Old,
        New
    }

    /// <summary>
    /// 业务消息号
    /// </summary>
    public static class enMessageType
    {
        public const int MsgReportSmsCheck = 45002;
        public const int MsgReportPasswordMod = 45006;
    }

    /// <summary>
    /// 回应消息类型：各窗体比较的“成功”是同一个值
    /// </summary>
    public enum enClientMessageType
    {
        Success = 0,
        Publish = Success,
        CT_RESPONSE = Success,
        Business_Success = Success,
        Failure = 1
    }

    /// <summary>
    /// 业务失败时的回应内容
    /// </summary>
    public class ServiceMsgHead
    {
        public string RetCode { get; set; }
        public string RetMessage { get; set; }
    }

    /// <summary>
    /// 业务成功时的回应内容
    /// </summary>
    public class MyDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>
        /// 按类型取值，没有该键时为默认值
        /// </summary>
        public T GetTypeData<T>(TKey key)
        {
            TValue oValue;
            if (TryGetValue(key, out oValue) && oValue is T)
            {
                return (T)(object)oValue;
            }
            return default(T);
        }
    }

    /// <summary>
    /// 业务消息
    /// </summary>
    public class MessageStruct
    {
        private readonly PMESMessage.MessageDocument m_oMessageDocument;

        public MessageStruct()
        {
            m_oMessageDocument = new PMESMessage.MessageDocument(this);
            Sign = string.Empty;
        }

        /// <summary>
        /// 签名，按 GlobalInfo.g_MsgFormat 写成，首段为消息号
        /// </summary>
        public string Sign { get; set; }
        public string Sender { get; set; }
        public string Receiver { get; set; }
        public enClientMessageType MsgType { get; set; }
        public object Content { get; set; }

        /// <summary>
        /// 消息号，从签名中读出
        /// </summary>
        public int MsgId
        {
            get
            {
                int iId;
                int.TryParse(Sign.Split('|')[0], out iId);
                return iId;
            }
        }

        /// <summary>
        /// 交给中转站的消息文档
        /// </summary>
        public PMESMessage.MessageDocument oMessageDocument
        {
            get { return m_oMessageDocument; }
        }
    }

    /// <summary>
    /// 由位图生成控件区域：与左上角像素同色的部分透明
    /// </summary>
    public class BitmapRegion
    {
        public static void CreateControlRegion(Control control, Bitmap bitmap)
        {
            if (control == null || bitmap == null)
            {
                return;
            }
            control.Width = bitmap.Width;
            control.Height = bitmap.Height;
            Color oTransparent = bitmap.GetPixel(0, 0);
            System.Drawing.Drawing2D.GraphicsPath oPath = new System.Drawing.Drawing2D.GraphicsPath();
            for (int y = 0; y < bitmap.Height; y++)
            {
                int iStart = -1;
                for (int x = 0; x <= bitmap.Width; x++)
                {
                    bool bOpaque = x < bitmap.Width && bitmap.GetPixel(x, y) != oTransparent;
                    if (bOpaque && iStart < 0)
                    {
                        iStart = x;
                    }
                    else if (!bOpaque && iStart >= 0)
                    {
                        oPath.AddRectangle(new Rectangle(iStart, y, x - iStart, 1));
                        iStart = -1;
                    }
                }
            }
            control.Region = new Region(oPath);
            control.BackgroundImage = bitmap;
        }
    }
}
