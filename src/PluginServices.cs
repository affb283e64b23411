/*
 * Loads plugin classes from the DLLs in a folder, gives each one this object as its host, and
 * keeps the instances in a list that the other methods walk or search by name. It also passes
 * configuration reads on to ConfigurationInfo, relays a plugin's message to every subscriber of
 * PluginCommunicateInfoEvent, and keeps per-plugin settings read from XML files next to the DLLs.
 * The close and thread-stop methods act only on what FindPlugins loaded. The methods aimed at the
 * plugin named AgencyTrade do nothing when no plugin has that name.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using PluginInterface;
using ToolsLibrary;

namespace SysFrame
{
    /// <summary>
    /// 插件加载管理：从插件目录加载插件，并作为插件的宿主
    /// </summary>
    public class PluginServices : IPluginHost
    {
        public delegate void PluginCommunicateInfoEventHander(object sender, PluginCommunicateInfoEventArgs e);

        /// <summary>
        /// 插件之间的通讯
        /// </summary>
        public event PluginCommunicateInfoEventHander PluginCommunicateInfoEvent;

        private readonly ConfigurationInfo m_oConfigurationInfo = new ConfigurationInfo();
        private readonly Types.AvailablePlugins m_oAvailablePlugins = new Types.AvailablePlugins();
        private readonly LogonInfo m_oSysLogonInfo = new LogonInfo();
        private readonly Hashtable m_htConfigInfo = new Hashtable();
        /// <summary>
        /// ResourceManager looks resources up only when one is first requested. A wrong base name
        /// therefore shows up at that point, as a MissingManifestResourceException.
        /// </summary>
        private readonly ResourceManager m_oSysResourceManager = new ResourceManager("SysFrame.Resources.SysResource", typeof(PluginServices).Assembly);

        public PluginServices()
        {
            IdentityType = string.Empty;
        }

        public ConfigurationInfo ConfigurationInfo
        {
            get { return m_oConfigurationInfo; }
        }

        public Types.AvailablePlugins AvailablePlugins
        {
            get { return m_oAvailablePlugins; }
        }

        public LogonInfo SysLogonInfo
        {
            get { return m_oSysLogonInfo; }
        }

        /// <summary>
        /// 登录身份，由插件登录时设置
        /// </summary>
        public string IdentityType { get; set; }

        public ResourceManager SysResourceManager
        {
            get { return m_oSysResourceManager; }
        }

        /// <summary>
        /// 插件名 → 插件配置（PluginConfigInfo）
        /// </summary>
        public Hashtable HtConfigInfo
        {
            get { return m_htConfigInfo; }
        }

        public Icon SystemIcon { get; set; }
        public string SystemText { get; set; }
        public string SystamVersion { get; set; }

        public Hashtable getSection(string section)
        {
            return m_oConfigurationInfo.getSection(section);
        }

        public void SendPluginCommunicateInfo(IPlugin sender, PluginCommunicateInfo info)
        {
            // Copying the delegate into a local before the null check means a handler removed on
            // another thread between the check and the call cannot cause a NullReferenceException.
            PluginCommunicateInfoEventHander handler = PluginCommunicateInfoEvent;
            if (handler != null)
            {
                handler(sender, new PluginCommunicateInfoEventArgs(info));
            }
        }

        /// <summary>
        /// 加载插件目录下每个程序集中实现 IPlugin 的公共类，插件配置为同目录下的 插件名.xml
        /// </summary>
        public void FindPlugins(string pluginDirectory)
        {
            // The plugin list and the config table are emptied first, so a second call replaces
            // the earlier set instead of adding to it. ClosePlugins is the method that shuts
            // plugins down.
            m_oAvailablePlugins.Clear();
            m_htConfigInfo.Clear();
            if (!Directory.Exists(pluginDirectory))
            {
                return;
            }
            foreach (string szFile in Directory.GetFiles(pluginDirectory, "*.dll"))
            {
                // The try covers a whole DLL. An exception from loading it, creating one of its
                // plugins or any Initialize call skips that DLL's remaining types, but plugins
                // already added from it stay in the list, and the next DLL is still tried.
                try
                {
                    foreach (Type t in Assembly.LoadFrom(szFile).GetExportedTypes())
                    {
                        // Only concrete public classes that implement IPlugin qualify.
                        // Activator.CreateInstance also needs a public parameterless constructor;
                        // without one it throws and the catch skips the rest of that DLL.
                        if (!t.IsClass || t.IsAbstract || !typeof(IPlugin).IsAssignableFrom(t))
                        {
                            continue;
                        }
                        IPlugin oPlugin = (IPlugin)Activator.CreateInstance(t);
                        // Host is set and the config file loaded before Initialize runs, so a
                        // plugin can use both while it initializes.
                        oPlugin.Host = this;
                        string szConfig = Path.Combine(pluginDirectory, oPlugin.Name + ".xml");
                        if (File.Exists(szConfig))
                        {
                            // Entries are keyed by the plugin's Name. If two plugins share a name,
                            // the later plugin's config replaces the earlier one.
                            m_htConfigInfo[oPlugin.Name] = new PluginConfigInfo(szConfig);
                        }
                        oPlugin.Initialize();
                        Types.AvailablePlugin oAvailable = new Types.AvailablePlugin();
                        oAvailable.Instance = oPlugin;
                        m_oAvailablePlugins.Add(oAvailable);
                    }
                }
                catch (Exception ex)
                {
                    Logger.wirte(MsgType.ERROR, "加载插件失败：" + szFile + " " + ex.Message);
                }
            }
        }

        /// <summary>
        /// 关闭所有插件
        /// </summary>
        public void ClosePlugins()
        {
            // Each plugin's form is closed before the plugin is disposed. If either call throws,
            // the loop stops there and the list is not cleared.
            foreach (Types.AvailablePlugin oPlugin in m_oAvailablePlugins)
            {
                oPlugin.Instance.CloseForm();
                oPlugin.Instance.Dispose();
            }
            m_oAvailablePlugins.Clear();
        }

        /// <summary>
        /// 停止所有插件的后台线程
        /// </summary>
        public void KillThread()
        {
            foreach (Types.AvailablePlugin oPlugin in m_oAvailablePlugins)
            {
                oPlugin.Instance.KillThread();
            }
        }

        /// <summary>
        /// 停止电话交易插件的后台线程
        /// </summary>
        public void AgencyKillThread()
        {
            // Find compares Name with case-sensitive ordinal equality and returns the first match.
            Types.AvailablePlugin oPlugin = m_oAvailablePlugins.Find("AgencyTrade");
            if (oPlugin != null)
            {
                oPlugin.Instance.KillThread();
            }
        }

        /// <summary>
        /// 关闭电话交易插件（注销当前客户）
        /// </summary>
        public void CloseAgencyPlugins()
        {
            Types.AvailablePlugin oPlugin = m_oAvailablePlugins.Find("AgencyTrade");
            if (oPlugin != null)
            {
                oPlugin.Instance.CloseForm();
                // Unlike ClosePlugins, this leaves the disposed instance in the list, so later
                // Find("AgencyTrade") calls still return it.
                oPlugin.Instance.Dispose();
            }
        }

        /// <summary>
        /// 电话交易客户登录后，让电话交易插件重新载入它的界面
        /// </summary>
        public void ReSetAgencyflag()
        {
            Types.AvailablePlugin oPlugin = m_oAvailablePlugins.Find("AgencyTrade");
            if (oPlugin != null)
            {
                // Only the form is closed. The instance is not disposed and stays in the list.
                oPlugin.Instance.CloseForm();
            }
        }
    }
}
