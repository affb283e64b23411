/*
 * Exercises host pieces directly, without a main window: custom configuration layered over the
 * base file, plugin discovery from a folder, and loading the function tree from Config\nodes.xml.
 * Each test starts from TestEnv.Reset and checks results through public members and Frame's static
 * node fields.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PluginInterface;
using Xunit;

namespace SysFrame.Tests
{
    /// <summary>
    /// 主窗体依赖的规则：配置的覆盖、插件的发现、功能树的载入
    /// </summary>
    public class HostTests
    {
        /// <summary>
        /// Updates go into the custom layer. getSection returns base values overlaid with them, a
        /// repeated key keeps its last value ("2"), and a key that was never updated, such as
        /// RunMode, still comes from the base. The base file's text must stay unchanged.
        /// </summary>
        [Fact]
        public void CustomSettingsOverrideTheBaseWithoutChangingIt()
        {
            TestEnv.Reset();
            string szBase = File.ReadAllText(ConfigurationInfo.BaseFile);
            ConfigurationInfo oConfig = new ConfigurationInfo();
            Hashtable ht = oConfig.getSection("Systems");
            Assert.Equal("Real", ht["CurEnvironmentKey"]);
            Assert.False(ht.ContainsKey("CurServer"));

            oConfig.updateValue("Systems", "CurEnvironmentKey", "Test");
            oConfig.updateValue("Systems", "CurServer", "1");
            oConfig.updateValue("Systems", "CurServer", "2");
            ht = oConfig.getSection("Systems");
            Assert.Equal("Test", ht["CurEnvironmentKey"]);
            Assert.Equal("2", ht["CurServer"]);
            Assert.Equal("0", ht["RunMode"]);
            Assert.Equal(szBase, File.ReadAllText(ConfigurationInfo.BaseFile));
        }

        /// <summary>
        /// Discovery in the Plugins folder loads seven plugins, gives the Trade plugin this host as
        /// its Host, and keeps its XML config in HtConfigInfo. Find returns null for an unknown
        /// name. Scanning a folder without plugins, or a missing folder, leaves the list empty
        /// without throwing.
        /// </summary>
        [Fact]
        public void FindPluginsLoadsEveryPluginWithItsConfigAndClosePluginsEmptiesTheList()
        {
            TestEnv.Reset();
            PluginServices oHost = new PluginServices();
            oHost.FindPlugins(Path.Combine(TestEnv.Dir, "Plugins"));
            Assert.Equal(new[] { "AgencyTrade", "Bank", "Message", "Report", "Settle", "Trade", "Web" }, oHost.AvailablePlugins.Select(p => p.Instance.Name).OrderBy(n => n).ToArray());
            Types.AvailablePlugin oTrade = oHost.AvailablePlugins.Find("Trade");
            Assert.Same(oHost, oTrade.Instance.Host);
            Assert.NotNull(((PluginConfigInfo)oHost.HtConfigInfo["Trade"]).XmlDoc.SelectSingleNode("Root/Real/ConfigInfo/AllTelecomServer"));
            Assert.Null(oHost.AvailablePlugins.Find("None"));

            oHost.ClosePlugins();
            Assert.Empty(oHost.AvailablePlugins);
            oHost.FindPlugins(Path.Combine(TestEnv.Dir, "Config"));
            Assert.Empty(oHost.AvailablePlugins);
            oHost.FindPlugins(Path.Combine(TestEnv.Dir, "NoSuchFolder"));
            Assert.Empty(oHost.AvailablePlugins);
        }

        /// <summary>
        /// LoadNode replaces the loading placeholder with only web and the trade node. The other
        /// nodes are kept in Frame's static fields, detached from any tree (TreeView is null), for
        /// the frame to add after login.
        /// </summary>
        [Fact]
        public void LoadNodeShowsOnlyThePreLoginNodesAndKeepsTheOthersForLater()
        {
            TestEnv.Reset();
            TreeView tvTree = new TreeView();
            tvTree.Nodes.Add(new TreeNode("正在载入.."));
            new util.ThreadStartAddNodes(tvTree.Nodes, "Config\\nodes.xml").LoadNode();
            Assert.Equal(new[] { "web", "timebargin" }, tvTree.Nodes.Cast<TreeNode>().Select(n => n.Name).ToArray());
            Assert.Same(Frame.TradeTreeNode, tvTree.Nodes[1]);
            Assert.Equal("Message", ((List<IPlugin>)Frame.MessageTreeNode.Tag)[0].Name);
            Assert.Equal("AgencyTrade", ((List<IPlugin>)Frame.AgencyTreeNode.Tag)[0].Name);
            Assert.Null(Frame.MessageTreeNode.TreeView);
            Assert.NotNull(Frame.SettleTreeNode);
            Assert.NotNull(Frame.ReportTreeNode);
            Assert.NotNull(Frame.BankTreeNode);

            // CreateDeptImageList adds each image path only once: the second call returns the same
            // index, and the list grows by exactly one.
            int iCount = tvTree.ImageList.Images.Count;
            int iIndex = util.ThreadStartAddNodes.CreateDeptImageList(tvTree.ImageList, "images/t_hy.bmp");
            Assert.Equal(iIndex, util.ThreadStartAddNodes.CreateDeptImageList(tvTree.ImageList, "images/t_hy.bmp"));
            Assert.Equal(iCount + 1, tvTree.ImageList.Images.Count);
        }
    }
}
