/*
 * Builds a tree of offices and their local decoder devices, and creates, edits and deletes
 * decoders through it. The root office is chosen once at construction. InitTree binds a tree view
 * and fills it recursively. The create, edit and delete methods then change the model and patch
 * the matching tree nodes. Each decoder node gets one child per output port, tagged with a newly
 * built OutputChannel. Until InitTree runs, CreateDecoder still opens the editor but touches no
 * tree, and DeleteDecoder and EditDecoder do nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility.NetControl;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace VideoWallConfigure
{
    internal class DecoderProcession
    {
        /// <summary>
        /// Set by InitTree; the delete and edit methods act on its selected node.
        /// </summary>
        private MultiSelectTreeview tree = null;
        private Office office = null;

        /// <summary>
        /// Uses the route's root office when a database route is set, otherwise the module
        /// manager's root office.
        /// </summary>
        public DecoderProcession()
        {
            if (ModuleManager.Instance.DBRoute != null)
            {
                office = (ModuleManager.Instance.DBRoute as Route).RootOffice;
            }
            else
            {
                office = ModuleManager.Instance.RootOffice;
            }
        }

        /// <summary>
        /// A new decoder starts under the root office, but the editor may move it, so its node goes
        /// under the tree node tagged with its ParentOffice. Returns null if the editor is
        /// cancelled, and returns the decoder even when no matching node is found.
        /// </summary>
        public LocalDecoderDevice CreateDecoder()
        {
            LocalDecoderDevice decoder = new LocalDecoderDevice(office);
            if (DefaultItemEditor.Show(decoder) == DialogResult.OK)
            {
                if (tree != null)
                {
                    TreeNode node = FindNodeByTag(tree.Nodes, decoder.ParentOffice);
                    if (node != null)
                    {
                        node.Nodes.Add(CreateDecoderNode(decoder));
                    }
                }
                return decoder;
            }
            return null;
        }

        public void DeleteDecoder()
        {
            try
            {
                // Only decoder nodes qualify; office and output channel nodes are ignored.
                if (tree != null && tree.SelectedNode != null && (tree.SelectedNode.Tag is LocalDecoderDevice))
                {
                    string name = (tree.SelectedNode.Tag as LocalDecoderDevice).Name;
                    bool answer = MessageService.AskQuestion(ResourceService.GetString("VideoWallConfigure.AskDeleteDecoder") + "<" + name + ">?");
                    if (answer)
                    {
                        (tree.SelectedNode.Tag as LocalDecoderDevice).Delete();
                        // Delete runs first, so if it throws, the node stays in the tree and the
                        // error is shown and logged.
                        tree.SelectedNode.Remove();
                    }
                }
            }
            catch (Exception e)
            {
                MessageService.ShowError(e.Message);
                LoggingService.Error(e);
            }
        }
        public void EditDecoder()
        {
            try
            {
                if (tree != null && tree.SelectedNode != null && tree.SelectedNode.Tag is LocalDecoderDevice)
                {
                    LocalDecoderDevice device = tree.SelectedNode.Tag as LocalDecoderDevice;
                    if (DefaultItemEditor.Show(device) == DialogResult.OK)
                    {
                        // The node's text and channel children come from the device, so the node
                        // is rebuilt and put back at the same index under the same parent, which
                        // is an office node in this tree.
                        TreeNode parent = tree.SelectedNode.Parent;
                        int index = tree.SelectedNode.Index;
                        tree.SelectedNode.Remove();
                        TreeNode node = this.CreateDecoderNode(device);
                        parent.Nodes.Insert(index, node);
                        node.Expand();
                        tree.SelectedNode = node;
                        MessageService.ShowMessage(ResourceService.GetString("VideoWallConfigure.EditedMessage"));
                    }
                }
            }
            catch (Exception e2)
            {
                MessageService.ShowError(e2.Message);
                LoggingService.Error(e2);
            }
        }
        /// <summary>
        /// Depth-first pre-order search that returns the first node whose Tag equals o, or null.
        /// </summary>
        private TreeNode FindNodeByTag(TreeNodeCollection nodes, object o)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag.Equals(o))
                {
                    return node;
                }
                TreeNode fn = FindNodeByTag(node.Nodes, o);
                if (fn != null)
                {
                    return fn;
                }
            }
            return null;
        }
        public void InitTree(MultiSelectTreeview tv)
        {
            tree = tv;
            tv.Nodes.Clear();
            tv.ImageList = ImageListHelperEx.ImageList16X16;
            CreateOfficeNode(office, tv.Nodes);
        }
        /// <summary>
        /// Adds the office node, then its child offices recursively, then its decoders, and expands
        /// each office node.
        /// </summary>
        private void CreateOfficeNode(Office office, TreeNodeCollection nodes)
        {
            TreeNode node = new TreeNode(office.Name);
            node.Tag = office;
            Int32 index = ImageListHelperEx.GetImageIndex16X16(typeof(Office));
            node.ImageIndex = index;
            node.SelectedImageIndex = index;
            nodes.Add(node);
            var items = office.Items.GetItems<Office>();
            foreach (Office child in items)
            {
                CreateOfficeNode(child, node.Nodes);
            }
            var decs = office.Items.GetItems<LocalDecoderDevice>();
            foreach (LocalDecoderDevice dec in decs)
            {
                node.Nodes.Add(CreateDecoderNode(dec));
            }
            node.Expand();

        }

        private TreeNode CreateDecoderNode(LocalDecoderDevice decoder)
        {
            string channel = ResourceService.GetString("VideoWallConfigure.OutputChannel");
            TreeNode decNode = new TreeNode(decoder.Name);
            // Channels are numbered from 1 to OutportCount. For OutportCount 3 this gives nodes
            // suffixed 1, 2 and 3; a count of zero gives none.
            for (int i = 1; i < decoder.OutportCount + 1; i++)
            {
                TreeNode parent = new TreeNode(channel + i.ToString());
                OutputChannel oc = new OutputChannel(decoder, i.ToString());
                // Each rebuilt output channel gets exactly one decode channel.
                oc.DecodeChannels.Add(new DecodeChannel(oc, oc.ID));
                parent.Tag = oc;
                decNode.Nodes.Add(parent);
            }
            Int32 index = ImageListHelperEx.GetImageIndex16X16(typeof(DecoderDevice));
            decNode.ImageIndex = index;
            decNode.SelectedImageIndex = index;
            decNode.Tag = decoder;
            return decNode;
        }
    }
}
