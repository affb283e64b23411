// 替身：产品库 PluginInterface 的插件接口与宿主接口（原库不在本仓库），只含本程序与替身插件用到的成员。
using System;
using System.Collections;
using System.Windows.Forms;

namespace PluginInterface
{
    public delegate void EventLogOut();
    public delegate void EventAgencyLogOut();
    public delegate void EventInitData(string strInfo, int val);
    public delegate void EventLockTree(bool lockflag);
    public delegate void EventReLoad();
    public delegate void EventPlayMessage();
    public delegate void EventReLogon();

    /// <summary>
    /// 插件窗体的显示方式
    /// </summary>
    public enum DisplayTypes
    {
        Single_Interface,
        Multi_Interface
    }

    /// <summary>
    /// 插件发给宿主的通讯类型
    /// </summary>
    public enum PluginInfoType
    {
        LockTradeSplitterDistance
    }

    /// <summary>
    /// 插件发给宿主的通讯内容
    /// </summary>
    public class PluginCommunicateInfo
    {
        public PluginCommunicateInfo(PluginInfoType infoType, string infoName)
        {
            InfoType = infoType;
            InfoName = infoName;
        }

        public PluginInfoType InfoType { get; private set; }
        public string InfoName { get; private set; }
    }

    public class PluginCommunicateInfoEventArgs : EventArgs
    {
        public PluginCommunicateInfoEventArgs(PluginCommunicateInfo info)
        {
            PluginCommunicateInfo = info;
        }

        public PluginCommunicateInfo PluginCommunicateInfo { get; private set; }
    }

    /// <summary>
    /// 宿主提供给插件的服务
    /// </summary>
    public interface IPluginHost
    {
        /// <summary>
        /// 登录信息
        /// </summary>
        LogonInfo SysLogonInfo { get; }

        /// <summary>
        /// 登录身份："0" 交易员，"1" 会员，"2" 其他
        /// </summary>
        string IdentityType { get; set; }

        /// <summary>
        /// 插件名 → 该插件的配置（PluginConfigInfo）
        /// </summary>
        Hashtable HtConfigInfo { get; }

        /// <summary>
        /// 系统配置节
        /// </summary>
        Hashtable getSection(string section);

        /// <summary>
        /// 插件向宿主发送通讯信息
        /// </summary>
        void SendPluginCommunicateInfo(IPlugin sender, PluginCommunicateInfo info);
    }

    /// <summary>
    /// 插件
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// 宿主，加载插件时设置
        /// </summary>
        IPluginHost Host { get; set; }

        string Name { get; }
        bool IsNeedLoad { get; }
        bool IsLoad { get; }
        bool IsEnable { get; }
        string LoadErrorInfo { get; }
        DisplayTypes DisplayType { get; }
        string IpAddress { get; }
        string Port { get; }

        void Initialize();
        void LoadPluginConfigInfo(string identityType);
        bool Logon(ref string respMsg);
        bool CheckUser(ref string info);
        Form GetForm(bool isLogin, ref string info);
        void CloseForm();
        void Dispose();

        /// <summary>
        /// 停止插件的后台线程
        /// </summary>
        void KillThread();

        void SetLogoutEvent(EventLogOut h);
        void SetAgencyLogoutEvent(EventAgencyLogOut h);
        void SetProgressEvent(EventInitData h);
        void SetMessageEvent(EventHandler h);
        void SetLockTree(EventLockTree h);
        void SetReLoad(EventReLoad h);
        void SetPlayMessage(EventPlayMessage h);
        void SetReLogon(EventReLogon h);
    }
}
