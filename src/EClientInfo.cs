/*
 * Holds one client machine's report as public string fields. Every field starts as an empty
 * string, so a field that was never set reads as empty rather than null.
 */
namespace SysFrame
{
    /// <summary>
    /// 客户端机器信息（上报统计服务器）
    /// </summary>
    public class EClientInfo
    {
        public string time_id = string.Empty;
        public string user_id = string.Empty;
        public string clientversion = string.Empty;
        public string environment = string.Empty;
        public string clientcontractversion = string.Empty;
        public string identity = string.Empty;
        public string macadress = string.Empty;
        public string ip = string.Empty;
        public string sname = string.Empty;
        public string oscaption = string.Empty;
        public string osversion = string.Empty;
        public string osarchitecture = string.Empty;
        public string osversionnumber = string.Empty;
        public string cpuname = string.Empty;
        public string memorysize = string.Empty;
        public string disksize = string.Empty;
        public string cpuavailablerate = string.Empty;
        public string memoryavailablesize = string.Empty;
        public string diskavailablesize = string.Empty;
        public string setuppath = string.Empty;
        public string setupdiskremainsize = string.Empty;
        public string frameworkversion = string.Empty;
        public string frameworkrunstatus = string.Empty;
        public string content = string.Empty;
    }
}
