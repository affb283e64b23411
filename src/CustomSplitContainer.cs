using System.Windows.Forms;

namespace SysFrame
{
    /// <summary>
    /// 双缓冲的分割容器，锁定交易界面时 Panel2 上画的标签不闪烁
    /// </summary>
    public class CustomSplitContainer : SplitContainer
    {
        public CustomSplitContainer()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
        }
    }
}
