/*
 * Provides the map view: a splitter with the office and device tree on the left and the map
 * container on the right. Tree selection drives the map. Map selection flows back to the tree. The
 * map can also collapse the tree panel.
 */
using System;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.AddIn;

namespace FenveRix
{
	/// <summary>
	/// 电子地图视图：左边局站设备树，右边地图。树中选中局站时地图显示该局站，选中设备时在地图上定位。
	/// </summary>
	public class MapViewControl : UserControl
	{
		private SplitContainer splitContainer;
		private TreeViewControl treeViewControl;
		private MapContainer mapContainer;

		public MapViewControl()
		{
			this.splitContainer = new SplitContainer();
			this.treeViewControl = new TreeViewControl();
			this.mapContainer = new MapContainer();
			// Layout is suspended while the children are docked and sized, then resumed once with
			// all settings in place.
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer
			// 
			this.splitContainer.Dock = DockStyle.Fill;
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Panel1.Controls.Add(this.treeViewControl);
			this.splitContainer.Panel2.Controls.Add(this.mapContainer);
			this.splitContainer.Size = new System.Drawing.Size(800, 600);
			this.splitContainer.SplitterDistance = 220;
			// 
			// treeViewControl
			// 
			this.treeViewControl.Dock = DockStyle.Fill;
			this.treeViewControl.Name = "treeViewControl";
			// 
			// mapContainer
			// 
			this.mapContainer.Dock = DockStyle.Fill;
			this.mapContainer.Name = "mapContainer";
			// 
			// MapViewControl
			// 
			this.Controls.Add(this.splitContainer);
			this.Name = "MapViewControl";
			this.Size = new System.Drawing.Size(800, 600);
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);

			treeViewControl.TreeView.AfterSelect += new TreeViewEventHandler(TreeView_AfterSelect);
			// Office and device selection on the map share one handler, because both only need the
			// tree to select the item.
			mapContainer.SetOfficeChange += new EventHandler<IDNameEventArgs>(mapContainer_SetItemChange);
			mapContainer.SetDeviceChange += new EventHandler<IDNameEventArgs>(mapContainer_SetItemChange);
			mapContainer.DeviceTreeVisableChanged += new EventHandler(mapContainer_DeviceTreeVisableChanged);
		}

		public MapContainer MapContainer
		{
			get { return mapContainer; }
		}

		public TreeViewControl TreeViewControl
		{
			get { return treeViewControl; }
		}

		/// <summary>
		/// Node tags that are neither an office nor a sub-item are ignored.
		/// </summary>
		void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (e.Node == null)
			{
				return;
			}
			// 编辑状态下 MapContainer 不切换局站
			if (e.Node.Tag is Office)
			{
				mapContainer.Office = e.Node.Tag as Office;
			}
			else if (e.Node.Tag is SubItem)
			{
				mapContainer.GoTo(e.Node.Tag as SubItem);
			}
		}

		void mapContainer_SetItemChange(object sender, IDNameEventArgs e)
		{
			// 地图上的选中只同步到树，不再回头在地图上定位，否则多选只剩一个
			treeViewControl.TreeView.AfterSelect -= new TreeViewEventHandler(TreeView_AfterSelect);
			// AfterSelect is detached only for this call and reattached right after, so later tree
			// clicks still drive the map.
			treeViewControl.SelectItem(e.Item);
			treeViewControl.TreeView.AfterSelect += new TreeViewEventHandler(TreeView_AfterSelect);
		}

		void mapContainer_DeviceTreeVisableChanged(object sender, EventArgs e)
		{
			// The tree panel is collapsed whenever the map reports that the device tree is hidden.
			splitContainer.Panel1Collapsed = !mapContainer.IsDeviceTreeVisable;
		}
	}
}
