// 替身：产品库 TradePlugin 的加载进度控件（原库不在本仓库）：文字加进度条。
using System;
using System.Windows.Forms;

namespace TradePlugin
{
    /// <summary>
    /// 登录加载进度
    /// </summary>
    public class ProgressControl : UserControl
    {
        private readonly Label m_lbInfo = new Label();
        private readonly ProgressBar m_pbProgress = new ProgressBar();

        public ProgressControl()
        {
            m_lbInfo.Dock = DockStyle.Top;
            m_lbInfo.Height = 16;
            m_pbProgress.Dock = DockStyle.Fill;
            Controls.Add(m_pbProgress);
            Controls.Add(m_lbInfo);
        }

        /// <summary>
        /// 进度归零
        /// </summary>
        public void InitProgressCtrl()
        {
            m_lbInfo.Text = string.Empty;
            m_pbProgress.Value = 0;
        }

        /// <summary>
        /// 显示加载信息与百分比
        /// </summary>
        public void SetProgressCtrlInfo(string info, int percent)
        {
            m_lbInfo.Text = info;
            m_pbProgress.Value = Math.Max(m_pbProgress.Minimum, Math.Min(m_pbProgress.Maximum, percent));
        }
    }
}
