using System.Collections.Generic;

namespace SysFrame.Types
{
    /// <summary>
    /// 已加载的插件
    /// </summary>
    public class AvailablePlugin
    {
        public PluginInterface.IPlugin Instance;
    }

    /// <summary>
    /// 已加载插件的集合
    /// </summary>
    public class AvailablePlugins : List<AvailablePlugin>
    {
        /// <summary>
        /// 按插件名查找，找不到时返回 null
        /// </summary>
        public AvailablePlugin Find(string pluginName)
        {
            return Find(p => p.Instance.Name.Equals(pluginName));
        }
    }
}
