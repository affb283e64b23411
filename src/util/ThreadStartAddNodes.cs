/*
 * Builds a TreeView's nodes from an XML file. Each node gets the loaded plugins it names, and
 * certain nodes are recorded by name in static fields of Frame. LoadNode finds the tree through
 * the collection's first node, so at least one node attached to a TreeView must exist when it is
 * called. It then runs on the UI thread, clears the collection and adds only the nodes flagged to
 * show. Each image path enters the tree's image list once, through CreateDeptImageList.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using PluginInterface;

namespace SysFrame.util
{
    /// <summary>
    /// 按 Config\nodes.xml 载入功能树：每个 node 的 Name、Text、Image 为节点名、文字、图片，
    /// Plugins 为以“,”分隔的插件名（放入 Tag），Show 为 True 的节点登录前就显示，其余登录后由 Frame 按身份加入
    /// </summary>
    public class ThreadStartAddNodes
    {
        private readonly TreeNodeCollection m_oNodes;
        private readonly string m_szXmlPath;

        /// <summary>
        /// 节点双击
        /// </summary>
        public event TreeNodeMouseClickEventHandler NodeMouseDoubleClick;

        /// <param name="nodes">功能树的节点集合，其中已有一个“正在载入..”节点</param>
        public ThreadStartAddNodes(TreeNodeCollection nodes, string xmlPath)
        {
            m_oNodes = nodes;
            m_szXmlPath = xmlPath;
        }

        /// <summary>
        /// 把图片加入图片列表并返回其序号，同一图片只加一次
        /// </summary>
        public static int CreateDeptImageList(ImageList imageList, string imagePath)
        {
            // The image path is the key, so nodes that repeat a path share one entry.
            // Image.FromFile throws for a missing or unreadable file.
            if (!imageList.Images.ContainsKey(imagePath))
            {
                imageList.Images.Add(imagePath, Image.FromFile(imagePath));
            }
            return imageList.Images.IndexOfKey(imagePath);
        }

        /// <summary>
        /// 载入节点；在界面线程之外调用时转到界面线程执行
        /// </summary>
        public void LoadNode()
        {
            // Index 0 must exist or this throws ArgumentOutOfRangeException. That node's TreeView
            // is used both for the thread check and for the image list.
            TreeView oTreeView = m_oNodes[0].TreeView;
            if (oTreeView.InvokeRequired)
            {
                // Invoke blocks the calling thread until LoadNode finishes on the UI thread, and
                // any exception thrown there is passed back to this caller.
                oTreeView.Invoke(new MethodInvoker(LoadNode));
                return;
            }
            if (oTreeView.ImageList == null)
            {
                oTreeView.ImageList = new ImageList();
                oTreeView.ImageList.ColorDepth = ColorDepth.Depth32Bit;
            }
            if (NodeMouseDoubleClick != null)
            {
                // Each call adds another forwarding handler, so after two LoadNode calls a single
                // double-click raises NodeMouseDoubleClick twice.
                oTreeView.NodeMouseDoubleClick += delegate (object sender, TreeNodeMouseClickEventArgs e) { NodeMouseDoubleClick(sender, e); };
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(m_szXmlPath);
            // The collection is cleared only after the XML has loaded, so a file that fails to
            // load leaves the existing nodes in place.
            m_oNodes.Clear();
            foreach (XmlElement xe in xmlDoc.SelectNodes("nodes/node"))
            {
                TreeNode oNode = new TreeNode(xe.GetAttribute("Text"));
                oNode.Name = xe.GetAttribute("Name");
                oNode.ToolTipText = oNode.Text;
                oNode.ImageIndex = oNode.SelectedImageIndex = CreateDeptImageList(oTreeView.ImageList, xe.GetAttribute("Image"));
                List<IPlugin> lstPlugin = new List<IPlugin>();
                // Names are split on commas and trimmed, and names with no loaded plugin are
                // skipped. For example, Plugins="Trade, Bank ,X" with only Trade and Bank loaded
                // gives a Tag list of those two plugins, in that order.
                foreach (string szName in xe.GetAttribute("Plugins").Split(','))
                {
                    Types.AvailablePlugin oPlugin = Global.Plugins.AvailablePlugins.Find(szName.Trim());
                    if (oPlugin != null)
                    {
                        lstPlugin.Add(oPlugin.Instance);
                    }
                }
                oNode.Tag = lstPlugin;
                // A node whose Name matches a case in SetStaticNode is recorded in Frame whether
                // or not it is shown now.
                SetStaticNode(oNode);
                // A node not added here can still be reached only through its Frame field, if
                // SetStaticNode recorded one.
                if (ToolsLibrary.Tools.StrToBool(xe.GetAttribute("Show")))
                {
                    m_oNodes.Add(oNode);
                }
            }
        }

        /// <summary>
        /// 登录后要按身份加入的节点记在 Frame 的静态字段中
        /// </summary>
        private static void SetStaticNode(TreeNode node)
        {
            // Names are compared case-sensitively, and other names are not recorded. A later node
            // with the same name replaces the earlier one in its field.
            switch (node.Name)
            {
                case "timebargin": Frame.TradeTreeNode = node; break;
                case "AgencyTrade": Frame.AgencyTreeNode = node; break;
                case "settle": Frame.SettleTreeNode = node; break;
                case "bank": Frame.BankTreeNode = node; break;
                case "web": Frame.WebTreeNode = node; break;
                case "message": Frame.MessageTreeNode = node; break;
                case "report": Frame.ReportTreeNode = node; break;
            }
        }
    }
}
