// 替身：产品库 ToolsLibrary 的加载旋转控件（原库不在本仓库）：一圈辐条，颜色由深到浅依次转动。
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ToolsLibrary
{
    /// <summary>
    /// 加载中旋转图标
    /// </summary>
    public class LoadingCircle : Control
    {
        /// <summary>
        /// 预设样式
        /// </summary>
        public enum StylePresets
        {
            MacOSX,
            Standard
        }

        private readonly Timer m_oTimer = new Timer();
        private int m_iProgress;
        private int m_iNumberSpoke = 12;
        private StylePresets m_enStylePreset = StylePresets.MacOSX;

        public LoadingCircle()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            Color = Color.DarkGray;
            InnerCircleRadius = 5;
            OuterCircleRadius = 11;
            SpokeThickness = 2;
            RotationSpeed = 100;
            m_oTimer.Tick += delegate
            {
                m_iProgress = (m_iProgress + 1) % m_iNumberSpoke;
                Invalidate();
            };
        }

        public Color Color { get; set; }
        public int InnerCircleRadius { get; set; }
        public int OuterCircleRadius { get; set; }
        public int SpokeThickness { get; set; }

        public int NumberSpoke
        {
            get { return m_iNumberSpoke; }
            set { m_iNumberSpoke = Math.Max(1, value); }
        }

        /// <summary>
        /// 每转一格的毫秒数
        /// </summary>
        public int RotationSpeed
        {
            get { return m_oTimer.Interval; }
            set { m_oTimer.Interval = Math.Max(1, value); }
        }

        /// <summary>
        /// 是否转动
        /// </summary>
        public bool Active
        {
            get { return m_oTimer.Enabled; }
            set
            {
                m_oTimer.Enabled = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 预设样式，设置后覆盖辐条的数量、粗细与半径
        /// </summary>
        public StylePresets StylePreset
        {
            get { return m_enStylePreset; }
            set
            {
                m_enStylePreset = value;
                if (value == StylePresets.MacOSX)
                {
                    NumberSpoke = 12;
                    SpokeThickness = 2;
                    InnerCircleRadius = 5;
                    OuterCircleRadius = 11;
                }
                else
                {
                    NumberSpoke = 10;
                    SpokeThickness = 4;
                    InnerCircleRadius = 6;
                    OuterCircleRadius = 12;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            PointF oCenter = new PointF(Width / 2f, Height / 2f);
            for (int i = 0; i < m_iNumberSpoke; i++)
            {
                // 当前格最深，往后逐格变浅
                int iAge = (m_iProgress - i + m_iNumberSpoke) % m_iNumberSpoke;
                int iAlpha = Active ? 255 - iAge * 200 / m_iNumberSpoke : 80;
                double dAngle = 2 * Math.PI * i / m_iNumberSpoke;
                using (Pen oPen = new Pen(Color.FromArgb(iAlpha, Color), SpokeThickness))
                {
                    oPen.StartCap = LineCap.Round;
                    oPen.EndCap = LineCap.Round;
                    e.Graphics.DrawLine(oPen,
                        (float)(oCenter.X + InnerCircleRadius * Math.Cos(dAngle)), (float)(oCenter.Y + InnerCircleRadius * Math.Sin(dAngle)),
                        (float)(oCenter.X + OuterCircleRadius * Math.Cos(dAngle)), (float)(oCenter.Y + OuterCircleRadius * Math.Sin(dAngle)));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_oTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
