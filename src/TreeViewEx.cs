/*
 * Draws a tree view whose rows, when the control is disabled, are painted by hand: light gray
 * connector lines, a plus or minus box for nodes with children, a SteelBlue text band with light
 * gray text, and the node's image. The constructor turns on full owner drawing so every row
 * reaches OnDrawNode. Enabled rows only get their bounds refilled with BackColor and then fall
 * back to default drawing. Custom rows, and OnPaint when it is raised, are drawn into an
 * off-screen bitmap first and copied to the screen in one call. The static helpers answer
 * questions about the selection and a node's subtree from TreeNode state alone.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SysFrame
{
    /// <summary>
    /// 提供自定义外观功能 的 TreeViewEx。
    /// </summary>
    public class TreeViewEx : TreeView
    {
        /// <summary>
        /// OwnerDrawAll hands the whole row, lines and expander included, to OnDrawNode; setting
        /// e.DrawDefault there still lets the control draw a row the standard way.
        /// </summary>
        public TreeViewEx()
        {
            //设置自绘模式
            this.DrawMode = TreeViewDrawMode.OwnerDrawAll;
        }

        /// <summary>
        /// A node whose ImageIndex equals this value has no image of its own, so OnDrawNode uses
        /// the tree-wide ImageIndex instead.
        /// </summary>
        public const int NOIMAGE = -1;


        /// <summary>
        /// 打开绘制多缓冲
        /// </summary>
        /// <param name="pe">绘制参数</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Only the dirty area is buffered: the bitmap matches the clip size and is copied back
            // at the clip's top-left corner, so the screen changes in one DrawImage call.
            Rectangle rc = e.ClipRectangle;
            // 空的重绘区域无法创建缓冲位图
            if (rc.Width == 0 || rc.Height == 0)
            {
                return;
            }

            //创建绘制缓冲的GDI对象
            Bitmap memberimage = new Bitmap(rc.Width, e.ClipRectangle.Height);
            Graphics dc = Graphics.FromImage(memberimage);

            //告诉控件内部需要绘什么,怎么绘制这些数据.
            PaintEventArgs newpe = new PaintEventArgs(dc, e.ClipRectangle);

            //执行绘制
            base.OnPaint(newpe);

            indeximage++;

            //绘制图形，和直接绘出无界面闪烁
            e.Graphics.DrawImage(memberimage, e.ClipRectangle.X, e.ClipRectangle.Y);
            dc.Dispose();
            memberimage.Dispose();
        }

        int indeximage = 0;

        /// <summary>
        /// 重写背景
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);
        }

        /// <summary>
        /// Called once per visible row. Custom drawing happens only when the control is disabled.
        /// The row is drawn into a bitmap the size of e.Bounds, using coordinates where (0,0) is
        /// the row's top-left corner, and the bitmap is copied to e.Bounds.X, e.Bounds.Y at the
        /// end.
        /// </summary>
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            // Mono fills the node's bounds with white before raising OnDrawNode; repaint them
            // with the tree's back color so the default-drawn text stays readable.
            using (SolidBrush back = new SolidBrush(this.BackColor))
                e.Graphics.FillRectangle(back, e.Node.Bounds);

            if (this.Enabled == true)
            {
                // Enabled trees draw the row the standard way over the refilled bounds, and
                // nothing below runs.
                e.DrawDefault = true;
                return;
            }

            // Rows with empty bounds return before any bitmap is allocated, because a Bitmap can't
            // have a zero dimension.
            if (e.Node.Bounds.Width == 0 || e.Node.Bounds.Height == 0)
                return;

            Bitmap memberimage = new Bitmap(e.Bounds.Width, e.Bounds.Height);
            Graphics gc = Graphics.FromImage(memberimage);

            Graphics dc = e.Graphics;

            TreeViewEx tv = this;

            // Hidden nodes release the buffer and draw nothing.
            if (e.Node.IsVisible == false)
            {
                gc.Dispose();
                memberimage.Dispose();
                return;
            }

            //缩进 一层缩进
            int Indent = tv.Indent + 10;

            //层次
            int Depth = e.Node.Level + 1;

            //左标记
            int LeftMarker;

            // Each level adds Indent pixels, which is the tree's Indent plus 10. With a tree
            // Indent of 20 (so 30 here), a root gets LeftMarker 30, and a level-2 node gets 30*3-3
            // = 87.
            if (e.Node.Level != 0)
                LeftMarker = Indent * Depth - 3;
            else
                LeftMarker = Indent * Depth;

            /**********************************************/
            //绘制中的计算
            /**********************************************/

            int ImageWidth = 0;
            // ImageWidth stays 0 without an ImageList, so text starts right after LeftMarker. With
            // LeftMarker 87 and 16-pixel images, the text area starts at x = -1+87+16 = 102 and
            // the band at 87+2+16 = 105.
            if (tv.ImageList != null)
                ImageWidth = tv.ImageList.ImageSize.Width;

            //节点文本绘制区
            Rectangle textBoundsDepart = new Rectangle
                (
                -1 + LeftMarker + ImageWidth,
                0,
                e.Bounds.Width - (LeftMarker + ImageWidth),
                e.Bounds.Height
                );

            //背景区域
            Rectangle bounds = e.Node.Bounds;

            // The band is as wide as the node's own bounds plus 4 and one pixel shorter than the
            // row, which keeps an outline drawn on it inside the row bitmap.
            Rectangle textBounds = new Rectangle
                (
                LeftMarker + 2 + ImageWidth,
                0,
                bounds.Width + 4,
                bounds.Height - 1
                );

            bounds = new Rectangle
                (
                textBounds.X,
                textBounds.Y,
                bounds.Width + 4,
                bounds.Height
                );

            /**********************************************/
            //绘制中的计算--完成
            /**********************************************/

            //背景绘制
            if (e.Node.IsSelected == true)
            {

                if (this.Enabled)
                {
                    using (Brush b = new SolidBrush(Color.FromArgb(49, 106, 197)))
                    {
                        gc.FillRectangle(b, textBounds);
                    }

                    using (Pen p = new Pen(Color.FromArgb(0, 0, 0), 1))
                    {
                        gc.DrawRectangle(p, textBounds);
                    }
                }
                else
                {
                    gc.FillRectangle(Brushes.SteelBlue, textBounds);
                }
            }
            else
            {
                //制作一个缺省的背景
                gc.FillRectangle(Brushes.SteelBlue, textBounds);
            }

            //绘制文本
            if (this.Enabled)
            {
                TextRenderer.DrawText(gc, e.Node.Text, this.Font, textBoundsDepart, Color.White, Color.Transparent, TextFormatFlags.VerticalCenter | TextFormatFlags.NoClipping);
            }
            else
            {
                // Disabled text uses light gray and a font 0.25 points smaller, which is disposed
                // after drawing. VerticalCenter centers the text in the row, and NoClipping lets
                // long text run past textBoundsDepart.
                using (Font lowerFont = new Font(this.Font.FontFamily, this.Font.Size - 0.25F))
                    TextRenderer.DrawText(gc, e.Node.Text, lowerFont, textBoundsDepart, Color.LightGray, Color.Transparent, TextFormatFlags.VerticalCenter | TextFormatFlags.NoClipping);
            }

            //点的大小
            int dotImageSize = 9;

            /**********************************************/
            //绘制树型结构里面的点，“+” “-“ 号
            /**********************************************/

            //背景图像
            Rectangle bounds1 = new Rectangle
                (
                -5 + LeftMarker - (Indent >> 1) + (dotImageSize >> 1) * (-1),
                -1 + (tv.ItemHeight >> 1) + (dotImageSize >> 1) * (-1),
                dotImageSize + 3,
                dotImageSize + 2
                );

            // bounds1, the expander box, sits half an Indent left of LeftMarker. With Indent 30,
            // LeftMarker 30 and ItemHeight 20 it is 12 by 11 at x = -5+30-15-4 = 6 and y = -1+10-4
            // = 5; boundsOfRe is one pixel taller for the outline.
            Rectangle boundsOfRe;

            //判断它的直接子节点是否大于0
            if (e.Node.Nodes.Count > 0)
            {
                //背景点
                boundsOfRe = new Rectangle(bounds1.X, bounds1.Y, bounds1.Width, bounds1.Height + 1);

                //判断节点是否展开
                if (true == e.Node.IsExpanded)
                {
                    // Horizontal connector from half an Indent to a full Indent at mid-row, plus a
                    // vertical one from the row top to mid-row; both x positions come from Indent
                    // alone.
                    Point point1 = new Point(-3 + (Indent >> 1), 1 + (e.Bounds.Height >> 1));
                    Point point2 = new Point(-3 + Indent, 1 + (e.Bounds.Height >> 1));

                    gc.DrawLine(Pens.LightGray, point1, point2);

                    point1 = new Point(-3 + (Indent >> 1), 0);
                    point2 = new Point(-3 + (Indent >> 1), 1 + (e.Bounds.Height >> 1));
                    gc.DrawLine(Pens.LightGray, point1, point2);

                    gc.FillRectangle(Brushes.SteelBlue, bounds1);

                    gc.DrawRectangle(Pens.LightGray, boundsOfRe);

                    using (Brush fillBrush = new SolidBrush(Color.LightGray))
                    {
                        // One horizontal bar, dotImageSize pixels wide and one pixel high, draws
                        // the minus sign; it is drawn after the box fill so it stays on top.
                        gc.FillRectangle(fillBrush, bounds1.Left + 2, 1 + (e.Bounds.Height >> 1), dotImageSize, 1);
                    }
                }
                else
                {
                    Point point1 = new Point(-3 + (Indent >> 1), 1 + (e.Bounds.Height >> 1));
                    Point point2 = new Point(-3 + Indent, 1 + (e.Bounds.Height >> 1));

                    gc.DrawLine(Pens.LightGray, point1, point2);

                    point1 = new Point(-3 + (Indent >> 1), 0);
                    point2 = new Point(-3 + (Indent >> 1), 1 + (e.Bounds.Height >> 1));
                    gc.DrawLine(Pens.LightGray, point1, point2);

                    gc.FillRectangle(Brushes.SteelBlue, bounds1);

                    gc.DrawRectangle(Pens.LightGray, boundsOfRe);

                    using (Brush fillBrush = new SolidBrush(Color.LightGray))
                    {
                        gc.FillRectangle(fillBrush, bounds1.Left + 2, 1 + (e.Bounds.Height >> 1), dotImageSize, 1);

                        // The extra vertical bar through the box's center, at x = Left+2+4, turns
                        // the minus into a plus for collapsed nodes.
                        gc.FillRectangle(fillBrush, bounds1.Left + 2 + (dotImageSize >> 1), e.Bounds.Height / 2 - 3, 1, dotImageSize);
                    }
                }
            }
            else
            {
                //绘制两条线
                Point Pt1;
                Point Pt2;
                Point pt1;
                Point pt2;

                // Leaf rows choose connector shapes by position. The first root node gets a line
                // from mid-row down to the bottom. A lone root node is both first and last, and
                // this case is checked first, so it wins.
                if (e.Node.Index == 0 && e.Node.Level == 0)
                {
                    Pt1 = new Point(-3 + (Indent >> 1), -1 + (e.Bounds.Height >> 1));
                    Pt2 = new Point(-3 + Indent, -1 + (e.Bounds.Height >> 1));

                    pt1 = new Point(-3 + (Indent >> 1), -1 + (e.Bounds.Height >> 1));
                    pt2 = new Point(-3 + (Indent >> 1), -1 + (e.Bounds.Height));
                }
                else if (e.Node.Index == Nodes.Count - 1 && e.Node.Level == 0)
                {
                    // Last root node in this tree's root collection: the vertical line runs only
                    // from the top to mid-row.
                    Pt1 = new Point(-3 + (Indent >> 1), -1 + (e.Bounds.Height >> 1));
                    Pt2 = new Point(-3 + Indent, 1 + (e.Bounds.Height >> 1));

                    pt1 = new Point(-3 + (Indent >> 1), 0);
                    pt2 = new Point(-3 + (Indent >> 1), 1 + (e.Bounds.Height >> 1));
                }
                else if (e.Node.Level != 0 && e.Node.Index >= 0 &&
                    (e.Node.NextNode != null))
                {
                    // Child with a next sibling: the vertical line spans the full row so it joins
                    // the row below. Its x moves right by half an image width per level, e.g.
                    // -3+30+8*2 = 43 for level 2 with 16-pixel images and Indent 30.
                    Pt1 = new Point(-3 + Indent + (ImageWidth >> 1) * e.Node.Level, 1 + (e.Bounds.Height >> 1));
                    Pt2 = new Point(1 + Indent + ImageWidth * e.Node.Level, 1 + (e.Bounds.Height >> 1));

                    pt1 = new Point(-3 + Indent + (ImageWidth >> 1) * e.Node.Level, 0);
                    pt2 = new Point(-3 + Indent + (ImageWidth >> 1) * e.Node.Level, 1 + e.Bounds.Height);
                }
                else if (e.Node.Level != 0 && e.Node.NextNode == null)
                {
                    // Last child: the same horizontal line, but the vertical one stops just below
                    // mid-row.
                    Pt1 = new Point(-3 + Indent + (ImageWidth >> 1) * e.Node.Level, 1 + (e.Bounds.Height >> 1));
                    Pt2 = new Point(1 + Indent + ImageWidth * e.Node.Level, 1 + (e.Bounds.Height >> 1));

                    pt1 = new Point(-3 + Indent + (ImageWidth >> 1) * e.Node.Level, 0);
                    pt2 = new Point(-3 + Indent + (ImageWidth >> 1) * e.Node.Level, 1 + (e.Bounds.Height >> 1));
                }
                else
                {
                    Pt1 = new Point(-3 + (Indent >> 1), 1 + (e.Bounds.Height >> 1));
                    Pt2 = new Point(-3 + Indent, 1 + (e.Bounds.Height >> 1));

                    pt1 = new Point(-3 + (Indent >> 1), 0);
                    pt2 = new Point(-3 + (Indent >> 1), 1 + e.Bounds.Height);
                }

                gc.DrawLine(Pens.LightGray, Pt1, Pt2);
                gc.DrawLine(Pens.LightGray, pt1, pt2);
            }
            /**********************************************/
            //绘制树型结构里面的点--完成
            /**********************************************/

            //绘制图标
            if (tv.ImageList != null)
            {
                Image img = null;

                //绘制节点图标
                int imageindex = tv.ImageIndex;

                // A node's own ImageIndex overrides the tree's ImageIndex unless it is NOIMAGE.
                if (e.Node.ImageIndex != NOIMAGE)
                    imageindex = e.Node.ImageIndex;

                if ((tv.ImageList != null) && (tv.ImageList.Images.Count > 0))
                {
                    // A negative index, even after that fallback, draws no image. Instead it fills
                    // the icon area at LeftMarker, vertically centered on the row, with BackColor.
                    if (imageindex < 0)
                    {
                        img = null;
                        //设置图标绘制区为背景色
                        Rectangle boundRect = new Rectangle
                            (
                            LeftMarker,
                            (e.Bounds.Height >> 1) - (tv.ImageList.ImageSize.Height >> 1),
                            tv.ImageList.ImageSize.Width,
                            tv.ImageList.ImageSize.Height
                            );

                        using (Brush fillBrush = new SolidBrush(this.BackColor))
                        {
                            gc.FillRectangle(fillBrush, boundRect);
                        }
                    }
                    else
                    {
                        img = tv.ImageList.Images[imageindex];
                        // DrawImageUnscaled keeps the image's own size. The image is placed 3
                        // pixels left of LeftMarker and centered on the row height.
                        gc.DrawImageUnscaled(
                            img,
                            LeftMarker - 3,
                            (e.Bounds.Height >> 1) - (img.Height >> 1)
                            );
                    }


                }



            }

            // The finished row is copied to the screen in one call at the row's position, then the
            // buffer is released.
            dc.DrawImage(memberimage, e.Bounds.X, e.Bounds.Y);
            gc.Dispose();
            memberimage.Dispose();

        }

        /// <summary>
        /// Returns the selected node's Index, its position among its siblings, not its level.
        /// </summary>
        private static int SelectionDepth(TreeView tv)
        {
            return tv.SelectedNode.Index;
        }

        /// <summary>
        /// Starts at the selected node and steps into the last child while the current node is
        /// expanded, which reaches the bottom visible row of the selected subtree. The result is
        /// true only if that row is node. With no selection it returns false, and a selected leaf
        /// is its own last row.
        /// </summary>
        private static bool IsLastChildOfSelection(TreeNode node)
        {

            TreeNode aux = node.TreeView.SelectedNode;

            if (aux == null)
            {
                return false;
            }

            while (aux.LastNode != null && aux.IsExpanded)
            {
                aux = aux.LastNode;
            }

            if (aux == node)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Walks parent links upward and returns true if any ancestor is selected. The node's own
        /// selection is not checked, so a root node is always false.
        /// </summary>
        private static bool IsChildOfSelection(TreeNode node)
        {
            if (node.Parent == null)
                return false;

            if (node.Parent.IsSelected)
                return true;

            return IsChildOfSelection(node.Parent);//递归
        }

        private static bool IsSelected(TreeNode node)
        {
            if (node.IsSelected)
                return true;
            return false;
        }

        /// <summary>
        /// Returns a strip as wide as the control, from the node's top to the bottom of its last
        /// visible descendant, following only the last child at each level. A collapsed node or a
        /// leaf gives just its own row. Example: a node with top 40 whose expanded last child ends
        /// at 120 yields height 80.
        /// </summary>
        private static Rectangle GetAllBounds(TreeNode treeNode)
        {
            if (treeNode.IsExpanded == false || treeNode.LastNode == null)
            {
                return new Rectangle(0, treeNode.Bounds.Top, treeNode.TreeView.Width, treeNode.Bounds.Height);
            }

            Rectangle lastRect = GetAllBounds(treeNode.LastNode);

            int height = lastRect.Bottom - treeNode.Bounds.Top;

            Rectangle retrect = new Rectangle(0, treeNode.Bounds.Top, treeNode.TreeView.Width, height);

            return retrect;
        }




    }
}
