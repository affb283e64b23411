/*
 * Gathers facts about the client machine from WMI, the registry and the network interfaces, and
 * reports them to one configured URL as XML requests sent by HTTP POST. It also sends logon,
 * logout and link-choice notices to that URL. The constructor stores the URL, an enable flag, and
 * the user, version, environment and identity values that the requests reuse. Each of the three
 * Instance methods starts its own background thread, only when the flag is set and at most once
 * per object. SendData handles "logon" and "logout", and SendAutoLink handles the link choice.
 * SendClientSyc fills an EClientInfo through GetAllClientInfo and passes it to AsySendData.
 */
#region Using Directives

using System;
using System.IO;
using System.Text;
using System.Net;
using System.Xml;
using System.Threading;
using System.Windows.Forms;
using System.Management;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.Globalization;
using System.Security;
#endregion

namespace SysFrame
{
    /// <summary>
    /// The thread entry points SendData, SendAutoLink and SendClientSyc each catch every exception
    /// and log its message. The collection helpers mostly rethrow their failures as a new Exception
    /// carrying a fixed text, and GetAllClientInfo catches those.
    /// </summary>
    public class ClientUpdate
    {
        /// <summary>
        /// Target of every POST made by AsySendData, SendData and SendAutoLink.
        /// </summary>
        private string m_szUrl = string.Empty;
        /// <summary>
        /// Gate checked by all three Instance methods. When it is false, no thread starts and
        /// nothing is sent.
        /// </summary>
        private bool m_bEnable = false;
        private string m_userid = string.Empty;
        private string m_clientversion = string.Empty;
        private string m_environment = string.Empty;
        /// <summary>
        /// Sent only in the logon request's serverversion attribute.
        /// </summary>
        private string m_serverversion = string.Empty;
        private string m_identity = string.Empty;

        public ClientUpdate(string szUrl,bool benable,string suserid,string sclientversion,string senvironment,string sserverversion,string sidentity)
        {
            try
            {
                m_bEnable = benable;
                m_szUrl = szUrl;
                m_userid = suserid;
                m_clientversion = sclientversion;
                m_environment = senvironment;
                // Only an empty string is replaced by the fixed fallback value. A null argument is
                // stored unchanged, because null does not equal "".
                if (sserverversion == "")
                {
                    m_serverversion = "ne";
                }
                else
                {
                    m_serverversion = sserverversion;
                }
                m_identity = sidentity;
            }
            catch (Exception ex)
            {
                ToolsLibrary.Logger.wirte(ToolsLibrary.MsgType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// Assigned once and never reset. A second Instance call on the same object starts nothing,
        /// even with a different type such as "logout" after "logon".
        /// </summary>
        private Thread m_thSendData = null;

        /// <summary>
        /// The type string is handed to SendData as the thread argument, and only "logon" and
        /// "logout" (case-sensitive) build a request body there.
        /// </summary>
        public void Instance(string type)
        {
            try
            {
                if (m_bEnable == true)
                {
                    if (m_thSendData == null)
                    {
                        m_thSendData = new Thread(new ParameterizedThreadStart(SendData));
                        // Background threads do not keep the process alive. A send still in
                        // progress when the application exits can be cut off.
                        m_thSendData.IsBackground = true;
                        m_thSendData.Start(type);
                    }
                }
            }
            catch(Exception ex)
            {
                ToolsLibrary.Logger.wirte(ToolsLibrary.MsgType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// Same one-shot rule as m_thSendData: once set, later InstanceAutoLink calls do nothing.
        /// </summary>
        private Thread m_thSendDataAutoLink = null;
        public void InstanceAutoLink()
        {
            try
            {
                if (m_bEnable == true)
                {
                    if (m_thSendDataAutoLink == null)
                    {
                        m_thSendDataAutoLink = new Thread(new ThreadStart(SendAutoLink));
                        m_thSendDataAutoLink.IsBackground = true;
                        m_thSendDataAutoLink.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                ToolsLibrary.Logger.wirte(ToolsLibrary.MsgType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// One-shot like the other thread fields, so the machine details are reported at most once
        /// per ClientUpdate object.
        /// </summary>
        private Thread SendClientInfoThread = null;

        public void InstanceClientInfo()
        {
            try
            {
                if (m_bEnable == true)
                {
                    if (SendClientInfoThread == null)
                    {
                        SendClientInfoThread = new Thread(new ThreadStart(SendClientSyc));
                        SendClientInfoThread.IsBackground = true;
                        SendClientInfoThread.Start();
                    }
                }
            }
            catch(Exception ex)
            {
                ToolsLibrary.Logger.wirte(ToolsLibrary.MsgType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// Builds a WQL query of the form "SELECT * FROM &lt;class&gt;" by plain concatenation, so
        /// spacename must be a valid WMI class name such as Win32_Processor.
        /// </summary>
        public ManagementObjectCollection GetInfo(string spacename)
        {
            ManagementObjectCollection att = null;
            using (ManagementObjectSearcher moSearch = new ManagementObjectSearcher("SELECT * FROM " + spacename + ""))
            {
                att = moSearch.Get();
                moSearch.Dispose();
            }
            // The caller owns the returned collection and disposes it after enumerating, as
            // GetMacAndIP to GetDiskInfo do.
            return att;
        }

        /// <summary>
        /// The order of steps matters. The fields taken from this object and from the global state
        /// are set first, then GetAllClientInfo adds the machine data. Because GetAllClientInfo
        /// logs its own failures instead of throwing, AsySendData still runs with whatever fields
        /// were filled.
        /// </summary>
        public void SendClientSyc()
        {
            try
            {
                EClientInfo entityinfo = new EClientInfo();
                entityinfo.time_id = Global.Plugins.SysLogonInfo.DateTimeTicks;
                entityinfo.user_id = m_userid;
                entityinfo.clientversion = m_clientversion;
                entityinfo.environment = m_environment;
                // The contract version comes from the global protocol analyzer rather than from
                // the constructor arguments.
                entityinfo.clientcontractversion = ToolsLibrary.GlobalInfo.g_oAnalyzeVersion.GetSupportProtocolVersion();
                entityinfo.identity = m_identity;

                GetAllClientInfo(entityinfo);

                AsySendData(entityinfo);
            }
            catch (Exception ex)
            {
                ToolsLibrary.Logger.wirte(ToolsLibrary.MsgType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// 获取客户端信息
        /// </summary>
        /// <param name="infoall"></param>
        public void GetAllClientInfo(EClientInfo infoall)
        {
            try
            {
                // Each step except GetMacAndIP's fallback path rethrows as a new Exception. The
                // first step that fails therefore skips all later steps, and their fields keep
                // whatever EClientInfo held before. GetOSInfo runs after GetMacAndIP, so its
                // CSName replaces any host name that GetMacAndIP's DNS fallback stored in sname.
                GetMacAndIP(infoall);
                GetOSInfo(infoall);
                GetCpuInfo(infoall);
                GetMemoryInfo(infoall);
                GetDiskInfo(infoall);
                GetFrameworkVersion(infoall);
                GetFrameworkRunStatus(infoall);
                GetSetupPath(infoall);
            }
            catch (Exception ex)
            {
                // Logs the fixed text of the step that failed, because each helper's rethrow
                // replaces the original exception message.
                ToolsLibrary.Logger.wirte(ToolsLibrary.MsgType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// 获取MAC地址和IP地址
        /// </summary>
        /// <param name="entityinfo"></param>
        public void GetMacAndIP(EClientInfo entityinfo)
        {
            try
            {
                // Preset to a fixed marker before the WMI scan. If no enabled adapter is found,
                // macadress keeps this non-empty marker, so the empty-MAC fallback in AsySendData
                // does not apply.
                entityinfo.macadress = "飞信对应代码出错";
                ManagementObjectCollection att = GetInfo("Win32_NetworkAdapterConfiguration");
                foreach (ManagementObject mo in att)
                {
                    // Only adapters with IPEnabled true are considered. An adapter whose IPEnabled
                    // value is null is skipped without reading its other properties.
                    if (mo["IPEnabled"] != null && (bool)mo["IPEnabled"])
                    {
                        if (mo["IPAddress"] != null)
                        {
                            // WMI returns IPAddress as a string array, and only its first entry is
                            // kept. An empty array throws here and sends control to the outer
                            // catch fallback.
                            string[] ip = (string[])mo["IPAddress"];
                            entityinfo.ip = ip[0].ToString();
                        }
                        if (mo["MacAddress"] != null)
                        {
                            entityinfo.macadress = mo["MacAddress"].ToString();
                        }
                        else
                        {
                            // An enabled adapter without a MacAddress leads to a second source.
                            // The IP comes from the DNS entry of the local host name, and the MAC
                            // from the .NET interface list.
                            ToolsLibrary.Logger.wirte(ToolsLibrary.MsgType.ERROR, "客户端没有.netFrameWork框架，使用的是飞信框架");
                            try
                            {
                                string Ip = "";
                                string hostName = Dns.GetHostName(); //计算机名
                                IPAddress[] localIP = Dns.GetHostEntry(hostName).AddressList;
                                if (localIP != null)
                                {
                                    // Takes the first resolved address, so a host entry with an
                                    // empty AddressList throws and the inner catch restores the
                                    // marker.
                                    Ip = localIP[0].ToString();
                                }
                                entityinfo.ip = Ip;
                                entityinfo.sname = hostName;

                                List<string> macList = GetMacByNetworkInterface();
                                if (macList != null)
                                {
                                    // Takes the first interface in system order, which may have an
                                    // empty hardware address. The address comes as bare hex
                                    // digits, without the separators that the WMI MacAddress value
                                    // carries.
                                    entityinfo.macadress = macList[0];
                                }
                            }
                            catch (Exception ex)
                            {
                                entityinfo.macadress = "飞信对应代码出错";
                                ToolsLibrary.Logger.wirte(ToolsLibrary.MsgType.ERROR, ex.Message);
                            }
                        }
                        // Stops at the first adapter that yields both values. The test is against
                        // "", so a field still null would also count as filled.
                        if (entityinfo.macadress != "" && entityinfo.ip != "")
                        {
                            break;
                        }
                    }
                }
                att.Dispose();

            }
            catch (Exception ex)
            {
                // Any failure in the WMI path, such as a query error, a failed cast or an index
                // out of range, runs the same DNS and interface fallback. Only when that fallback
                // also fails is the exception rethrown, and that rethrow ends the GetAllClientInfo
                // sequence.
                try
                {
                    entityinfo.macadress = "飞信对应代码出错";
                    string Ip = "";
                    string hostName = Dns.GetHostName(); //计算机名
                    IPAddress[] localIP = Dns.GetHostEntry(hostName).AddressList;
                    if (localIP != null)
                    {
                        Ip = localIP[0].ToString();
                    }
                    entityinfo.ip = Ip;
                    entityinfo.sname = hostName;

                    List<string> macList = GetMacByNetworkInterface();
                    if (macList != null)
                    {
                        entityinfo.macadress = macList[0];
                    }
                }
                catch (Exception ty)
                {
                    entityinfo.macadress = "飞信对应代码出错";
                    // The new exception carries only a fixed message, and the causes from both
                    // failures are dropped.
                    throw new Exception("获取MAC地址和IP地址出错");
                }
            }
        }

        /// <summary>
        /// 获取获取操作系统名，操作系统版本和操作系统版本编号，机器名
        /// </summary>
        /// <param name="entityinfo"></param>
        public void GetOSInfo(EClientInfo entityinfo)
        {
            try
            {

                // Win32_OperatingSystem normally has one instance, so the loop usually runs once.
                ManagementObjectCollection att = GetInfo("Win32_OperatingSystem");
                foreach (ManagementObject mo in att)
                {
                    if (mo["Caption"] != null)
                    {
                        entityinfo.oscaption = mo["Caption"].ToString();
                    }
                    if (mo["CSDVersion"] != null)
                    {
                        // CSDVersion is null when no service pack is installed, and then osversion
                        // keeps its earlier value.
                        entityinfo.osversion = mo["CSDVersion"].ToString();
                    }
                    if (mo["Version"] != null)
                    {
                        entityinfo.osversionnumber = mo["Version"].ToString();
                    }
                    if (mo["CSName"] != null)
                    {
                        entityinfo.sname = mo["CSName"].ToString();
                    }

                    // Ends the loop once all four fields are non-empty. Otherwise later instances
                    // may overwrite earlier values.
                    if (entityinfo.oscaption != "" && entityinfo.osversion != "" && entityinfo.osversionnumber != "" && entityinfo.sname != "")
                    {
                        break;
                    }
                }

                att.Dispose();
            }
            catch (Exception ex)
            {
                // A failure here skips the CPU, memory, disk, framework and setup-path steps in
                // GetAllClientInfo.
                throw new Exception("获取获取操作系统名，操作系统版本和操作系统版本编号，机器名出错");
            }
        }

        /// <summary>
        /// 获取cpu系统架构，cpu名，cpu可用率
        /// </summary>
        /// <param name="entityinfo"></param>
        public void GetCpuInfo(EClientInfo entityinfo)
        {
            try
            {
                //处理器分为32位和64位
                ManagementObjectCollection att = GetInfo("Win32_Processor");
                // On machines with several processors, the loop takes values from the first
                // processor that fills all three fields. Until then, later processors overwrite
                // the name and width.
                foreach (ManagementObject mo in att)
                {
                    if (mo["Name"] != null)
                    {
                        entityinfo.cpuname = mo["Name"].ToString();//处理器名字
                    }
                    if (mo["AddressWidth"] != null)
                    {
                        // AddressWidth is stored as its number in text, for example "64".
                        entityinfo.osarchitecture = mo["AddressWidth"].ToString();//系统架构
                    }
                    if (mo["LoadPercentage"] != null)//cpu可用利用率
                    {
                        // Turns load into free capacity. For example, a LoadPercentage of 37 gives
                        // 100 - 37 = 63, stored as "63%".
                        int useRate = 100 - int.Parse(mo["LoadPercentage"].ToString());
                        entityinfo.cpuavailablerate = useRate.ToString() + "%";
                    }

                    // cpuavailablerate is only set when LoadPercentage is present. If it stays
                    // empty on every processor, the loop runs to the end and the last processor's
                    // name and width remain.
                    if (entityinfo.cpuname != "" && entityinfo.osarchitecture != "" && entityinfo.cpuavailablerate != "")
                    {
                        break;
                    }
                }
                att.Dispose();
            }
            catch (Exception ex)
            {
                throw new Exception("获取cpu系统架构，cpu名，cpu可用率出错");
            }

        }

        /// <summary>
        /// 获取内存大小和内存可用大小
        /// </summary>
        /// <param name="entityinfo"></param>
        public void GetMemoryInfo(EClientInfo entityinfo)
        {
            try
            {
                //内存
                double TotalPhysicalMemory = 0;
                // Holds MB values summed from the performance counter class, which already reports
                // in megabytes.
                double FreePhysicalMemory = 0;
                string MemoryAvailabler = string.Empty;
                ManagementObjectCollection att = GetInfo("Win32_ComputerSystem");
                {
                    foreach (ManagementObject mo in att)
                    {
                        if (mo["TotalPhysicalMemory"] != null)
                        {
                            // Converts bytes to MB and sums over all instances, rounding to one
                            // decimal after each addition. For example, 8589934592 bytes / 1024 /
                            // 1024 = 8192, reported as "8192MB".
                            TotalPhysicalMemory += System.Convert.ToDouble(mo["TotalPhysicalMemory"].ToString()) / 1024 / 1024;
                            TotalPhysicalMemory = Math.Round(TotalPhysicalMemory, 1);
                        }
                    }
                    att.Dispose();

                    // string.Format uses the current culture, so a fractional total may use a
                    // comma as the decimal separator in some locales.
                    MemoryAvailabler = string.Format("{0}MB", TotalPhysicalMemory);
                    entityinfo.memorysize = MemoryAvailabler;
                }

                //第二种方式计算物理内存
                ManagementObjectCollection att2 = GetInfo("Win32_PerfRawData_PerfOS_Memory");
                {
                    foreach (ManagementObject mo in att2)
                    {
                        if (mo["AvailableMBytes"] != null)
                        {
                            // AvailableMBytes is already in megabytes, so it is summed without
                            // scaling or rounding.
                            FreePhysicalMemory += System.Convert.ToDouble(mo["AvailableMBytes"].ToString());//MB
                        }
                    }
                    att2.Dispose();

                    MemoryAvailabler = string.Format("{0}MB", FreePhysicalMemory);
                    att.Dispose();
                    // Free memory is reported in the same "<number>MB" form as the total.
                    entityinfo.memoryavailablesize = MemoryAvailabler;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("获取内存大小和内存可用大小出错");
            }
        }

        /// <summary>
        /// 获取磁盘大小和磁盘可用大小和客户端安装盘大小
        /// </summary>
        /// <param name="entityinfo"></param>
        public void GetDiskInfo(EClientInfo entityinfo)
        {
            try
            {
                long qudao = 0;
                long keyong = 0;
                // The setup drive is the first two characters of the application base directory.
                // For example, "C:\App\" gives "C:", which is compared with each disk's DeviceID.
                string yuan = AppDomain.CurrentDomain.BaseDirectory;
                // A path shorter than two characters throws here. A UNC base path gives two
                // backslashes, which match no DeviceID, so setupdiskremainsize keeps its earlier
                // value.
                string setupDrive = yuan.Substring(0, 2);
                ManagementObjectCollection att = GetInfo("win32_logicalDisk");
                foreach (ManagementObject mo in att)
                {
                    // DriveType 3 is the WMI code for a local fixed disk. Removable, network and
                    // optical drives are left out of both totals. A null DriveType throws here and
                    // leads to the rethrow.
                    if (mo["DriveType"].ToString() == "3")
                    {
                        if (mo["Size"] != null)
                        {
                            // Sizes are summed as long values, because the byte totals of several
                            // disks can exceed the int range.
                            qudao += long.Parse(mo["Size"].ToString());
                        }
                        if (mo["FreeSpace"] != null)
                        {
                            keyong += long.Parse(mo["FreeSpace"].ToString());
                        }

                        if (mo["DeviceID"] != null && mo["FreeSpace"] != null && mo["DeviceID"].ToString() == setupDrive)
                        {
                            // Free space on the setup drive in GiB with one decimal. For example,
                            // 5905580032 / 1024^3 = 5.5, reported as "5.5G".
                            double setupDiskRemain = Math.Round(double.Parse(mo["FreeSpace"].ToString()) / 1024 / 1024 / 1024, 1);
                            entityinfo.setupdiskremainsize = setupDiskRemain.ToString() + "G";//客户端安装盘大小
                        }
                    }
                }
                att.Dispose();

                // Integer division truncates toward zero. For example, 500107862016 bytes /
                // 1073741824 = 465.76, reported as "465G". The int cast happens only after
                // dividing down to GiB.
                int qudao1 = (int)(qudao / 1024 / 1024 / 1024);
                int keyong1 = (int)(keyong / 1024 / 1024 / 1024);
                entityinfo.disksize = qudao1.ToString() + "G";
                entityinfo.diskavailablesize = keyong1.ToString() + "G";
            }
            catch (Exception ex)
            {
                throw new Exception("获取磁盘大小和磁盘可用大小和客户端安装盘大小出错");
            }
        }

        /// <summary>
        /// 获取.NetFrameWork版本
        /// </summary>
        /// <param name="entityinfo"></param>
        public void GetFrameworkVersion(EClientInfo entityinfo)
        {
            try
            {
                //获取框架版本
                entityinfo.frameworkversion = "";
                // Reused as the out target by each check. Every GetRegistryValue call overwrites
                // it, and it becomes 0 when a read fails.
                int registryValue = 0;
                if (GetRegistryValue<int>(RegistryHive.LocalMachine, @"Software\Microsoft\NET Framework Setup\NDP\v2.0.50727", "Install", RegistryValueKind.DWord, out registryValue) &&
                    registryValue == 1)
                {
                    // Builds a comma-joined list in a fixed order. With all three versions
                    // installed the result is "2.0,3.0,3.5". When 2.0 is absent the list starts
                    // with a comma, for example ",3.5".
                    entityinfo.frameworkversion = "2.0";
                }
                // Version 3.0 is detected through a different subkey and value name
                // (Setup\InstallSuccess) than 2.0 and 3.5, which use Install.
                if (GetRegistryValue<int>(RegistryHive.LocalMachine, @"Software\Microsoft\NET Framework Setup\NDP\v3.0\Setup", "InstallSuccess", RegistryValueKind.DWord, out registryValue) &&
                  registryValue == 1)
                {
                    entityinfo.frameworkversion = entityinfo.frameworkversion + ",3.0";
                }
                if (GetRegistryValue<int>(RegistryHive.LocalMachine, @"Software\Microsoft\NET Framework Setup\NDP\v3.5", "Install", RegistryValueKind.DWord, out registryValue) &&
                  registryValue == 1)
                {
                    entityinfo.frameworkversion = entityinfo.frameworkversion + ",3.5";
                }
            }
            catch (Exception ex)
            {
                throw new Exception("获取.NetFrameWork版本出错");
            }
        }

        /// <summary>
        /// 获取框架运行情况
        /// </summary>
        /// <param name="entityinfo"></param>
        public void GetFrameworkRunStatus(EClientInfo entityinfo)
        {
            try
            {
                // Always sets an empty string, so the request's frameworkrunstatus attribute is
                // sent empty.
                entityinfo.frameworkrunstatus = "";
            }
            catch (Exception ex)
            {
                throw new Exception("获取框架运行情况出错");
            }
        }

        /// <summary>
        /// 获取客户端安装路径
        /// </summary>
        /// <param name="entityinfo"></param>
        public void GetSetupPath(EClientInfo entityinfo)
        {
            try
            {
                //客户端安装路径
                entityinfo.setuppath = AppDomain.CurrentDomain.BaseDirectory;
            }
            catch (Exception ex)
            {
                throw new Exception("获取客户端安装路径出错");
            }
        }

        /// <summary>
        /// Returns true only when the subkey exists and the value has exactly the requested kind.
        /// The value must also be non-null and convert to T with invariant culture. In every other
        /// case data is default(T), or the converted "0" after an exception.
        /// </summary>
        private static bool GetRegistryValue<T>(RegistryHive hive, string key, string value, RegistryValueKind kind, out T data)
        {
            try
            {
                bool result = false;

                data = default(T);

                // OpenRemoteBaseKey with an empty machine name opens the hive on the local
                // machine.
                using (RegistryKey baseKey = RegistryKey.OpenRemoteBaseKey(hive, string.Empty))
                {
                    if (baseKey != null)
                    {
                        // The subkey is opened read-only. A missing subkey gives null, and the
                        // method then returns false without throwing.
                        using (RegistryKey subKey = baseKey.OpenSubKey(key, RegistryKeyPermissionCheck.ReadSubTree))
                        {
                            if (subKey != null)
                            {
                                RegistryValueKind valueKind = subKey.GetValueKind(value);
                                // A kind mismatch, such as a string where a DWord is expected,
                                // gives false rather than a conversion attempt.
                                if (valueKind == kind)
                                {
                                    object tempValue = subKey.GetValue(value);
                                    if (tempValue != null)
                                    {
                                        data = (T)Convert.ChangeType(tempValue, typeof(T), CultureInfo.InvariantCulture);
                                        result = true;
                                    }
                                }
                            }
                        } // end using
                    }
                    baseKey.Close();
                } // end using
                return result;
            }
            catch (Exception ex)
            {
                // Any exception while reading, including one raised for a missing value, ends
                // here. For T of int, data becomes 0, so a caller testing for the value 1 sees no
                // install.
                data = (T)Convert.ChangeType("0", typeof(T), CultureInfo.InvariantCulture);
                return false;
            }
        } // end method GetRegistryValue  

        /// <summary>
        /// 获得网卡信息的方法1
        /// </summary>
        /// <returns></returns>
        public static NetworkInterface[] NetCardInfo()
        {
            // Thin wrapper that returns the system's interface array directly.
            return NetworkInterface.GetAllNetworkInterfaces();
        }


        /// <summary>
        /// 获得网卡信息的方法2
        /// </summary>
        /// <returns></returns>
        public static List<string> GetMacByNetworkInterface()
        {
            // There is one entry per interface, in system order, and interfaces without a hardware
            // address add an empty string. The result is never null, so the callers' null checks
            // always pass; with no interfaces, their macList[0] throws into their catch.
            List<string> macList = new List<string>();
            NetworkInterface[] fNetCard = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface netCard in fNetCard)
            {
                // PhysicalAddress.ToString gives bare hex digits, for example "001122AABBCC". An
                // interface with no hardware address adds "".
                macList.Add(netCard.GetPhysicalAddress().ToString());
            }
            return macList;
        }




        /// <summary>
        /// Serializes every EClientInfo field as one escaped attribute on a single parameter
        /// element, then posts the whole document to m_szUrl. A failed send is only logged, and
        /// there is no retry.
        /// </summary>
        public void AsySendData(EClientInfo entityinfo)
        {
            try
            {

                // A null or empty MAC, which GetMacAndIP's marker preset usually prevents, is
                // replaced with an all-FF placeholder. In that case the setup path is also
                // refilled and content is cleared.
                if (String.IsNullOrEmpty(entityinfo.macadress))
                {
                    entityinfo.macadress = "FF:FF:FF:FF:FF:FF";
                    entityinfo.setuppath = AppDomain.CurrentDomain.BaseDirectory;
                    entityinfo.content = "";
                }
                StringBuilder strRequest = new StringBuilder();
                strRequest.Append("<?xml version=\"1.0\" encoding=\"GBK\"?>");
                strRequest.Append("<request call_uuid=\"\" >");
                strRequest.Append("<client>");
                strRequest.Append("<remote name=\"\" ip=\"\" date=\"\" />");
                strRequest.Append("</client>");
                strRequest.Append("<security>");
                strRequest.Append("<session id=\"nosecurity\"/>");
                strRequest.Append("</security>");
                strRequest.Append("<service bl=\"net.valtavan.cs.bl.ClientEnvironBL\" function=\"update\"/>");
                strRequest.Append("<parameters>");
                // SecurityElement.Escape replaces <, >, &, " and ' with XML entities, so values
                // cannot close the attribute early. Escape returns null for null input, and string
                // concatenation turns that into an empty attribute value.
                strRequest.Append("<parameter time_id =\"" + SecurityElement.Escape(entityinfo.time_id) + "\" ");
                strRequest.Append("user_id =\"" + SecurityElement.Escape(entityinfo.user_id) + "\" ");
                strRequest.Append("clientversion =\"" + SecurityElement.Escape(entityinfo.clientversion) + "\" ");
                strRequest.Append("environment =\"" + SecurityElement.Escape(entityinfo.environment) + "\" ");
                strRequest.Append("clientcontractversion =\"" + SecurityElement.Escape(entityinfo.clientcontractversion) + "\" ");
                strRequest.Append("identity =\"" + SecurityElement.Escape(entityinfo.identity) + "\" ");
                // The attribute names are the wire format. The sname field goes out as csname, and
                // the names keep their existing spelling, so renaming a C# field does not change
                // the request.
                strRequest.Append("macadress=\"" + SecurityElement.Escape(entityinfo.macadress) + "\" ");
                strRequest.Append("csname=\"" + SecurityElement.Escape(entityinfo.sname) + "\" ");
                strRequest.Append("ip=\"" + SecurityElement.Escape(entityinfo.ip) + "\" ");
                strRequest.Append("oscaption=\"" + SecurityElement.Escape(entityinfo.oscaption) + "\" ");
                strRequest.Append("osversion=\"" + SecurityElement.Escape(entityinfo.osversion) + "\" ");
                strRequest.Append("osarchitecture=\"" + SecurityElement.Escape(entityinfo.osarchitecture) + "\" ");
                strRequest.Append("osversionnumber=\"" + SecurityElement.Escape(entityinfo.osversionnumber) + "\" ");
                strRequest.Append("cpuname=\"" + SecurityElement.Escape(entityinfo.cpuname) + "\" ");
                strRequest.Append("memorysize=\"" + SecurityElement.Escape(entityinfo.memorysize) + "\" ");
                strRequest.Append("disksize=\"" + SecurityElement.Escape(entityinfo.disksize) + "\" ");
                strRequest.Append("cpuavailablerate =\"" + SecurityElement.Escape(entityinfo.cpuavailablerate) + "\" ");
                strRequest.Append("memoryavailablesize=\"" + SecurityElement.Escape(entityinfo.memoryavailablesize) + "\" ");
                strRequest.Append("diskavailablesize=\"" + SecurityElement.Escape(entityinfo.diskavailablesize) + "\" ");
                strRequest.Append("setuppath=\"" + SecurityElement.Escape(entityinfo.setuppath) + "\" ");
                strRequest.Append("setupdiskremainsize=\"" + SecurityElement.Escape(entityinfo.setupdiskremainsize) + "\" ");
                strRequest.Append("frameworkversion=\"" + SecurityElement.Escape(entityinfo.frameworkversion) + "\" ");
                strRequest.Append("frameworkrunstatus=\"" + SecurityElement.Escape(entityinfo.frameworkrunstatus) + "\" ");
                strRequest.Append("content=\"" + SecurityElement.Escape(entityinfo.content) + "\" />");
                strRequest.Append("</parameters>");
                strRequest.Append("</request>");
                string postData = strRequest.ToString();
                string szRet = string.Empty;
                // The out string carries the error text, and it is logged only when the call
                // reports failure.
                bool bRet = CSendHttpPost.GetInstance().AsyncSendHttpWebPost(m_szUrl, postData, out szRet);
                if (!bRet)
                {
                    ToolsLibrary.Logger.wirte(ToolsLibrary.MsgType.ERROR, szRet);
                }
            }
            catch (Exception ex)
            {
                ToolsLibrary.Logger.wirte(ToolsLibrary.MsgType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// The thread argument arrives as object. A null argument makes ToString throw, and that
        /// exception is logged by the catch below.
        /// </summary>
        private void SendData(object type)
        {
            try
            {
                string strRequest = "";
                if (type.ToString().Equals("logon"))
                {
                    // Placeholder order differs from argument order. {0} is the user id, {1} the
                    // client version, {2} the environment, {3} the server version, {4} the
                    // identity, and {5} the logon time ticks, which fill time_id.
                    strRequest = string.Format("<?xml version=\"1.0\" encoding=\"GBK\"?>" +
                                         "<request call_uuid=\"\">" +
                                         "<client><remote name=\"\" ip=\"\" date=\"\" /><route code=\"\" note=\"\" ip=\"\" date=\"\" /></client>" +
                                         "<security><session id=\"nosecurity\"/></security>" +
                                         "<service bl=\"net.valtavan.cs.bl.ClientUpdateBL\" function=\"updateVersion\"/>" +
                                         "<parameters><parameter time_id=\"{5}\" user_id =\"{0}\" clientversion =\"{1}\" environment =\"{2}\"  serverversion =\"{3}\" identity = \"{4}\"/></parameters>" +
                                         "</request>",
                                         SecurityElement.Escape(m_userid), m_clientversion, SecurityElement.Escape(m_environment), m_serverversion, m_identity, Global.Plugins.SysLogonInfo.DateTimeTicks);
                }
                else if (type.ToString().Equals("logout"))
                {
                    // The logout body carries only time_id ({0}, the logon ticks) and user_id
                    // ({1}).
                    strRequest = string.Format("<?xml version=\"1.0\" encoding=\"GBK\"?>" +
                                        "<request call_uuid=\"\">" +
                                        "<client><remote name=\"\" ip=\"\" date=\"\" /><route code=\"\" note=\"\" ip=\"\" date=\"\" /></client>" +
                                        "<security><session id=\"nosecurity\"/></security>" +
                                        "<service bl=\"net.valtavan.cs.bl.ClientUpdateBL\" function=\"logout\"/>" +
                                        "<parameters><parameter time_id=\"{0}\" user_id =\"{1}\" /></parameters>" +
                                        "</request>", Global.Plugins.SysLogonInfo.DateTimeTicks, SecurityElement.Escape(m_userid));
                }
               
                string szRet = string.Empty;
                string szXmlResponse = string.Empty;
               
                // Unlike AsySendData, this call waits for a response and returns the server's XML
                // body in szXmlResponse.
                bool bRet =  CSendHttpPost.GetInstance().SendHttpWebPost(m_szUrl, strRequest, out szXmlResponse, out szRet);
                if (!bRet)
                {
                    ToolsLibrary.Logger.wirte(ToolsLibrary.MsgType.ERROR, szRet);
                }
                else
                {
                    XmlDocument xmldoc = new XmlDocument();
                    // An empty response body is taken as nothing to check, and no parse is
                    // attempted.
                    if (szXmlResponse.Length > 0)
                    {
                        xmldoc.LoadXml(szXmlResponse);
                        // Expects a head element under a root named return. If either is missing,
                        // node is null and the GetAttribute call throws into the catch, which logs
                        // it.
                        XmlNode node = xmldoc.SelectSingleNode("return/head");
                        XmlElement root = (XmlElement)node;
                        string szRet2 = root.GetAttribute("result");
                        // Compares the result attribute case-insensitively through ToLower. Any
                        // value other than "failure", including a missing attribute (""), is
                        // ignored.
                        if (szRet2.ToLower().Equals("failure"))
                        {
                            // This logs the server's failure message from the response head.
                            ToolsLibrary.Logger.wirte(ToolsLibrary.MsgType.ERROR, root.GetAttribute("message"));
                        }
                    }
                }
               
            }
            catch (Exception ex)
            {
                ToolsLibrary.Logger.wirte(ToolsLibrary.MsgType.ERROR, ex.Message);
            }
        }

        private void SendAutoLink()
        {
            try
            {
                string strRequest = "";
              
                // Arguments map as follows. {0} is the escaped user id, {1} the full trade URL of
                // the selected service environment, {2} the global auto-link time, and {3} the
                // logon time ticks.
                strRequest = string.Format("<?xml version=\"1.0\" encoding=\"GBK\"?>" +
                                           "<request call_uuid=\"\">" +
                                           "<client><remote name=\"\" ip=\"\" date=\"\" /><route code=\"\" note=\"\" ip=\"\" date=\"\" /></client>" +
                                           "<security><session id=\"nosecurity\"/></security>" +
                                           "<service bl=\"net.valtavan.cs.bl.ClientChooseLinkBL\" function=\"set_chooselink\"/>" +
                                           "<parameters><parameter user_id =\"{0}\" address =\"{1}\" test_time =\"{2}\"  logon_time =\"{3}\" /></parameters>" +
                                           "</request>", 
                                           SecurityElement.Escape(m_userid),
                                           ToolsLibrary.GlobalInfo.g_oSelServiceEnvrionment.Trade_FullUrl,
                                           ToolsLibrary.GlobalInfo.g_AutoLinkTime,
                                           Global.Plugins.SysLogonInfo.DateTimeTicks
                                           );

                string szRet = string.Empty;
                string szXmlResponse = string.Empty;
               
                //发送信息
                bool bRet = CSendHttpPost.GetInstance().SendHttpWebPost(m_szUrl, strRequest, out szXmlResponse, out szRet);
                // Only a failed send is logged. The response body returned in szXmlResponse is not
                // parsed here.
                if (!bRet)
                {
                    ToolsLibrary.Logger.wirte(ToolsLibrary.MsgType.ERROR, szRet);
                    
                }
            }
            catch (Exception ex)
            {
                ToolsLibrary.Logger.wirte(ToolsLibrary.MsgType.ERROR, ex.Message);
            }
        }

 
 
    }
}
