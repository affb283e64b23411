/*
 * Holds process-wide shared state in public static fields: a plugin manager, a startup-argument
 * Hashtable, a CustomProperties object and a broker name that starts empty, all created once when
 * Global is first used.
 */
using System.Collections;

namespace SysFrame
{
    /// <summary>
    /// 系统全局类用于系统开发过程中全局函数以及变量的存储
    /// </summary>
    public class Global
    {
        #region 系统专用--------------------

        /// <summary>
        /// 插件加载管理库
        /// </summary>
        public static PluginServices Plugins = new PluginServices();

        /// <summary>
        /// 系统启动参数表（比如开发参数）
        /// </summary>
        public static Hashtable htArgs = new Hashtable();

        /// <summary>
        /// A single shared CustomProperties instance that any code can reach through Global.
        /// </summary>
        public static SysFrame.util.CustomProperties cProperties = new SysFrame.util.CustomProperties();
         
        // 交易服务商
        public static string brokerName = string.Empty;

        #endregion 
    }
}
