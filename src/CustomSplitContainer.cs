using System.Windows.Forms;

namespace SysFrame
{
    /// <summary>
    /// 主窗体右侧的分割容器：锁定交易界面时 Panel2 只留 10 像素的标签，所以 Panel2 没有最小尺寸；
    /// 双缓冲使标签重绘不闪烁
    /// </summary>
    public class CustomSplitContainer : SplitContainer
    {
        public CustomSplitContainer()
        {
            Panel2MinSize = 0;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
        }
    }
}
