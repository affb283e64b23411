namespace SysFrame.util
{
    /// <summary>
    /// 客户定制的界面属性（Config\CustomProperties.xml）
    /// </summary>
    public class CustomProperties
    {
        /// <summary>
        /// 主界面背景图
        /// </summary>
        public string ImagePath { get; set; }
        /// <summary>
        /// 程序图标
        /// </summary>
        public string IconPath { get; set; }
        /// <summary>
        /// 窗口标题
        /// </summary>
        public string Title { get; set; }
    }
}
