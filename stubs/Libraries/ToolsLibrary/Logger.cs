// 替身：产品库 ToolsLibrary 的日志类（原库不在本仓库）。日志写入程序目录下 Log\yyyyMMdd.log。
using System;
using System.IO;

namespace ToolsLibrary
{
    /// <summary>
    /// 日志类型
    /// </summary>
    public enum MsgType
    {
        Error,
        ERROR,
        INFOMATION,
        Normal
    }

    /// <summary>
    /// 日志记录
    /// </summary>
    public static class Logger
    {
        private static readonly object s_oLock = new object();

        /// <summary>
        /// 写日志
        /// </summary>
        public static void wirte(MsgType type, string message)
        {
            try
            {
                string szDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                lock (s_oLock)
                {
                    Directory.CreateDirectory(szDir);
                    File.AppendAllText(Path.Combine(szDir, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                        string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, type, message, Environment.NewLine));
                }
            }
            catch
            {
                // 日志写不进去时不影响程序运行
            }
        }

        /// <summary>
        /// 写异常日志
        /// </summary>
        public static void wirte(Exception ex)
        {
            wirte(MsgType.ERROR, ex.ToString());
        }
    }
}
