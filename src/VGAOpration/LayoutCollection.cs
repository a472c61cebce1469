/*
 * Builds a one-item context submenu for a ScreenWallUnit that starts a whole-wall layout on its
 * decoder. BuildSubmenu stores the owner, sizes an M×N layout from the wall's rows and columns,
 * and puts the layout in the item's Tag. item_Click reads the Tag and the stored unit, then posts
 * a "LayoutChange" request through DataService. ProcessError shows the reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.UI.Base.DefaultEditor;

namespace VGAOpration
{
    class LayoutCollection : ISubmenuBuilder
    {
        /// <summary>
        /// Shared between BuildSubmenu and item_Click; each build overwrites it, so a click acts on
        /// the unit from the latest build.
        /// </summary>
        private ScreenWallUnit unit;
        #region ISubmenuBuilder 成员

        public ToolStripItem[] BuildSubmenu(Codon codon, object owner)
        {
            List<ToolStripItem> list = new List<ToolStripItem>();
            unit = owner as ScreenWallUnit;
            if (unit != null)
            {
                //加载相应的布局信息
                int rowCount = unit.Screen.Owner.Rows;
                int colCount = unit.Screen.Owner.Columns;
                // Scales the wall grid by the square root of the decode channels per output,
                // truncated: 4 channels give 2, so a 2×3 wall asks for a 4×6 layout; 3 channels
                // give 1.
                int inportLayoutCount = (int)Math.Sqrt(unit.Screen.OutputChannel.DecodeChannels.Count);
                rowCount *= inportLayoutCount;
                colCount *= inportLayoutCount;
                // The byte casts wrap any count above 255.
                InternalRegularLayout layout = LayoutMXNService.GetLayout((byte)rowCount, (byte)colCount);
                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Text = "启动上墙";
                item.Tag = layout;
                list.Add(item);
                item.Click += new EventHandler(item_Click);
            }

            // An owner that is not a ScreenWallUnit gets an empty array, so no item appears.
            return list.ToArray();
        }

        void item_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            // The Tag set in BuildSubmenu is read back as AbstractLayoutEngine to get the layout
            // ID.
            AbstractLayoutEngine layout = item.Tag as AbstractLayoutEngine;
            if (unit != null)
            {
                ProtocolBuilder pb = new ProtocolBuilder("LayoutChange");
                ProtocolNode node = pb.CreateNode("parameters");
                node.AddAttribute("channel", unit.OutputChannel);
                node.AddAttribute("layoutid", layout.ID);
                DataService.Proxy.AsyncProcess(unit.DecodeChannel.OutputChannel.DecoderDevice.ID, pb.GetXML(), new object(), ProcessError);
            }
        }

        protected void ProcessError(object sender, AsyncProcessCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageService.ShowMessage(e.Error.Message);
            }
            else
            {
                MessageService.ShowMessage(ResourceService.GetString("VGAOpration.Success"));
            }
        }
        #endregion
    }
}
