/*
 * Fills the tree through TreeViewHelper when Init runs, starts a copy drag carrying the item's ID
 * when a node tagged with a BaseItem is dragged with the left button, and finds nodes by their Tag
 * when a selection is set from outside.
 */
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility;

namespace FenveRix
{
	/// <summary>
	/// 电子地图的局站设备树：局站下挂设备，设备可以拖到地图上（拖放数据为设备ID文本）
	/// </summary>
	public class TreeViewControl : AbstractTreeViewControl
	{
		public TreeViewControl()
		{
			treeView.ItemDrag += new ItemDragEventHandler(treeView_ItemDrag);
		}

		protected override void Init()
		{
			base.Init();
			TreeViewHelper.FillOldStyleDeviceTree(treeView);
			// Only the first root node is expanded, and an empty tree is left alone.
			if (treeView.Nodes.Count > 0)
			{
				treeView.Nodes[0].Expand();
			}
		}

		void treeView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			TreeNode node = e.Item as TreeNode;
			// Nodes whose Tag is not a BaseItem start no drag.
			BaseItem item = node == null ? null : node.Tag as BaseItem;
			if (item != null && e.Button == MouseButtons.Left)
			{
				treeView.DoDragDrop(item.ID, DragDropEffects.Copy);
			}
		}

		public TreeView TreeView
		{
			get { return treeView; }
		}

		/// <summary>
		/// 选中的局站；设置时选中该局站的节点
		/// </summary>
		public Office SelectedOffice
		{
			// Null when no node is selected or the selected node's Tag is not an Office, such as a
			// device node.
			get { return treeView.SelectedNode == null ? null : treeView.SelectedNode.Tag as Office; }
			set { SelectItem(value); }
		}

		/// <summary>
		/// 选中对象所在的节点
		/// </summary>
		public void SelectItem(object item)
		{
			// A null item or a disposed tree makes this a no-op.
			if (item == null || treeView.IsDisposed)
			{
				return;
			}
			TreeNode node = TreeViewHelper.GetNodeByTag(treeView, item);
			// Selection stays unchanged when no node carries the item or that node is already
			// selected.
			if (node != null && treeView.SelectedNode != node)
			{
				treeView.SelectedNode = node;
			}
		}
	}
}
