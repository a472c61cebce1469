/*
 * Shows network devices as a lazily filled tree in a SharpDevelop tree-view pad. Init fills the
 * office tree first. SetDisplayRelationType can later rebuild the tree for either the classic
 * office/device layout (null) or one relation type (MasterRelation, InputRelation, DispachRelation
 * or StoreRelation). Route nodes stay empty until the user selects them. treeView_AfterSelect then
 * loads them with the method for the mode stored in m_DisplayedRelationType, so that field must
 * always match what the tree currently shows. Selecting a device raises DeviceSelectChanged, and
 * selecting an office asks the parent TopoGraphicControl to show that office's relations.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;
using Device = TORTAVIA.NetView.Module.Entity.Device;
using BaseItem = TORTAVIA.NetView.Module.Entity.BaseItem;
using Office = TORTAVIA.NetView.Module.Entity.Office;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Utility.Base;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 设备浏览器 
    /// </summary>
    class DevicesExplorer : AbstractTreeViewControl
    {
        /// <summary>
        /// Relation type the tree was last built for, or null for classic mode.
        /// SetDisplayRelationType compares against it to skip rebuilds, and treeView_AfterSelect
        /// reads it to pick the loader for a route node being expanded.
        /// </summary>
        private Type m_DisplayedRelationType;

        /// <summary>
        /// Hooks selection and double-click handlers, then selects the first root node if nodes
        /// already exist by this point; with an empty tree nothing is selected.
        /// </summary>
        public DevicesExplorer()
        {
            treeView.SelectedNode = null;
            treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
            treeView.DoubleClick += new System.EventHandler(treeView_DoubleClick);

            if (treeView.SelectedNode == null && treeView.Nodes.Count > 0)
            {
                treeView.SelectedNode = treeView.Nodes[0];
            }
        }

        /// <summary>
        /// Opens the item editor only for leaf nodes, so double-clicking an office, encoder or
        /// route that has children does nothing. A leaf whose Tag is not a BaseItem passes null to
        /// the editor.
        /// </summary>
        void treeView_DoubleClick(object sender, EventArgs e)
        {
            if (treeView.SelectedNode != null && treeView.SelectedNode.Nodes.Count <= 0)
            {
                DefaultItemEditor.Show(treeView.SelectedNode.Tag as BaseItem);
            }
        }

        /// <summary>
        /// 获取本最高试图控件中包含的 TreeView 对象。
        /// </summary>
        public TreeView TreeView
        {
            get
            {
                return this.treeView;
            }
        }

        /// <summary>
        /// Base initialisation runs before the office tree is filled.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            // 办公室树
            TreeViewHelper.FillOfficeTree(treeView, null);
        }

        /// <summary>
        /// Adds one root node per child route of the local route, skipping the local route itself.
        /// Each node is tagged with its Route and has no children, so selecting it later triggers
        /// lazy loading in treeView_AfterSelect.
        /// </summary>
        internal static void FillSubDomain(TreeView tv)
        {
            LoggingService.Debug("当前域：" + ModuleManager.Instance.LocalRoute.DomainName);
            Route route = ModuleManager.Instance.LocalRoute;
            TreeNode tn;
            if (route.ChildrenRoutes != null && route.ChildrenRoutes.Count > 0)
            {
                foreach (Route r in route.ChildrenRoutes)
                {
                    if (!r.Equals(ModuleManager.Instance.LocalRoute))
                    {
                        tn = tv.Nodes.Add(r.RouteName);
                        tn.ImageIndex = ImageListHelper.GetRouteImageIndex16X16();
                        tn.SelectedImageIndex = tn.ImageIndex;
                        tn.Tag = r;
                    }
                }
            }
        }


        /// <summary>
        /// 设备浏览器设置显示模式
        /// </summary>
        /// <param name="t">关系的类型，例如：<example>TORTAVIA.NetView.Module.MasterRelation</example></param>
        internal void SetDisplayRelationType(Type t)
        {
            // Rebuilds only when the mode changes. Because the field starts as null, a first call
            // with null leaves the office tree from Init in place instead of switching to the
            // classic device tree.
            if (m_DisplayedRelationType != t)
            {
                treeView.Nodes.Clear();
                // Null means classic mode; the tree is refilled from the root with the old-style
                // layout.
                if (t == null)
                {
                    LoggingService.Info("开始重新显示模式：经典模式.");
                    TreeViewHelper.FillOldStyleDeviceTree(TreeView);
                }
                else
                {
                    LoggingService.Info("开始重新显示模式：" + t.ToString());
                    if (t.Equals(typeof(MasterRelation)))
                    {
                        TreeViewHelper.FillDeviceTree<MasterRelation>(TreeView);
                    }
                    else if (t.Equals(typeof(InputRelation)))
                    {
                        TreeViewHelper.FillDeviceTree<InputRelation>(TreeView);
                    }
                    else if (t.Equals(typeof(DispachRelation)))
                    {
                        TreeViewHelper.FillDeviceTree<DispachRelation>(TreeView);
                    }
                    else if (t.Equals(typeof(StoreRelation)))
                    {
                        TreeViewHelper.FillDeviceTree<StoreRelation>(TreeView);
                    }
                }
                // The mode is stored even for a type none of the branches match, in which case the
                // tree stays cleared and route expansion finds no loader either.
                m_DisplayedRelationType = t;
            }
        }

        /// <summary>
        /// 在经典模式下，展开子域
        /// </summary>
        private void ExpandDomainOldStyle(TreeNode tnDomain)
        {
            // Only loads a route node that has no children yet, so each domain is filled once. A
            // route without a RootOffice adds nothing and is tried again on its next selection.
            if (tnDomain.Tag is Route && tnDomain.Nodes.Count <= 0)
            {
                Route route = tnDomain.Tag as Route;
                LoggingService.Debug("********正准备加载子域信息，在经典模式");
                try
                {
                    // Progress reports 10, 30 and 80 out of 100 as the root office, its device
                    // subtree and the child routes are added; Done in the finally block closes the
                    // task even after an error.
                    StatusBarService.ProgressMonitor.BeginTask("延时加载", 100, true);
                    if (route.RootOffice != null)
                    {
                        StatusBarService.ProgressMonitor.WorkDone = 10;
                        TreeNode tn = tnDomain.Nodes.Add(route.RootOffice.Name);
                        tn.Tag = route.RootOffice;
                        tn.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                        tn.SelectedImageIndex = tn.ImageIndex;
                        StatusBarService.ProgressMonitor.WorkDone = 30;
                        // Builds the whole office and device subtree recursively before expanding
                        // it.
                        FillDeviceTreeNodeOldStyle(tn);
                        tn.Expand();
                        
                        StatusBarService.ProgressMonitor.WorkDone = 80;
                        if (route.ChildrenRoutes != null)
                        {
                            foreach (var r in route.ChildrenRoutes)
                            {
                                // Skips the route itself and any route that shares the local
                                // domain name, so neither the current domain nor this one
                                // reappears as a child; the others become empty, lazily loaded
                                // nodes.
                                if (!r.Equals(route) && !r.DomainName.Equals(ModuleManager.Instance.LocalRoute.DomainName))
                                {
                                    TreeNode tn1 = tnDomain.Nodes.Add(r.RouteName);
                                    tn1.ImageIndex = ImageListHelper.GetRouteImageIndex16X16();
                                    tn1.SelectedImageIndex = tn1.ImageIndex;
                                    tn1.Tag = r;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while loading is logged in full and shown to the user, leaving
                    // whatever nodes were added so far.
                    LoggingService.Error(ex.ToString());
                    MessageService.ShowError(ex.Message);
                }
                finally
                {
                    StatusBarService.ProgressMonitor.Done();
                    LoggingService.Debug("********子域信息加载完成");
                }
            }
        }

        /// <summary>
        /// Recursively adds the classic subtree under an office node whose Tag must be an Office:
        /// qualifying sub-offices first, then encoders with their master-relation children, then
        /// annunciator receivers with their hosts and annunciators.
        /// </summary>
        private void FillDeviceTreeNodeOldStyle(TreeNode tnOffice)
        {
            Office of = tnOffice.Tag as Office;
            foreach (Office o in of.Items.GetItems<Office>())
            {
                // A sub-office appears only if it holds at least one EncoderChildrenDevice or
                // AnnunciateDevice; with both counts 0 it is skipped together with everything
                // below it.
                if (o.GetItems<EncoderChildrenDevice>().Count + o.GetItems<AnnunciateDevice>().Count != 0)
                {
                    TreeNode tn = tnOffice.Nodes.Add(o.Name);
                    tn.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                    tn.SelectedImageIndex = tn.ImageIndex;
                    tn.Tag = o;
                    FillDeviceTreeNodeOldStyle(tn);
                }
            }

            TreeNode tn1;
            ICollection<MasterRelation> relations;
            Device d;
            // Encoders get one extra level: the child device of each MasterRelation among their
            // children, added as leaves.
            ICollection<EncoderDevice> coders = of.Items.GetItems<EncoderDevice>();
            foreach (CoderDevice coder in coders)
            {
                tn1 = tnOffice.Nodes.Add(coder.Name);
                tn1.Tag = coder;
                tn1.ImageIndex = ImageListHelper.GetImageIndex16X16(coder.GetType());
                tn1.SelectedImageIndex = tn1.ImageIndex;
                relations = coder.Children.GetItems<MasterRelation>();
                foreach (MasterRelation cr in relations)
                {
                    d = cr.ChildDevice;
                    TreeNode tn = tn1.Nodes.Add(d.Name);
                    tn.Tag = d;
                    tn.ImageIndex = ImageListHelper.GetImageIndex16X16(d.GetType());
                    tn.SelectedImageIndex = tn.ImageIndex;
                }
            }
            // Receivers are expanded three levels deep: receiver, then each AnnunciatorHost, then
            // each Annunciator of that host.
            ICollection<AnnunciatorReceiver> receivers = of.Items.GetItems<AnnunciatorReceiver>();
            foreach (AnnunciatorReceiver receiver in receivers)
            {
                tn1 = tnOffice.Nodes.Add(receiver.Name);
                tn1.Tag = receiver;
                tn1.ImageIndex = ImageListHelper.GetImageIndex16X16(receiver.GetType());
                foreach (AnnunciatorHost host in receiver.ChildAnnunciatorHost)
                {
                    TreeNode hostNode = tn1.Nodes.Add(host.Name);
                    hostNode.Tag = host;
                    hostNode.ImageIndex = ImageListHelper.GetImageIndex16X16(host.GetType());
                    foreach (Annunciator annunciator in host.ChildAnnunciator)
                    {
                        TreeNode annunciatorNode = hostNode.Nodes.Add(annunciator.Name);
                        annunciatorNode.Tag = annunciator;
                        annunciatorNode.ImageIndex = ImageListHelper.GetImageIndex16X16(annunciator.GetType());
                    }
                }
            }
        }

        /// <summary>
        /// 当不是在经典模式下，展开子域
        /// </summary>
        internal void FillDeviceTree<R>(TreeNode tnDomain) where R : class, IDeviceRelation
        {
            // Relation-mode counterpart of ExpandDomainOldStyle with the same guard, progress task
            // and error handling, but the route's devices are arranged by relations of type R
            // instead of by office.
            if (tnDomain.Tag is Route && tnDomain.Nodes.Count <= 0)
            {
                Route route = tnDomain.Tag as Route;
                LoggingService.Debug("********正准备加载子域信息，在模式：" + typeof(R).ToString());
                try
                {
                    StatusBarService.ProgressMonitor.BeginTask("延时加载", 100, true);
                    if (route.RootOffice != null)
                    {
                        // Two passes: first pick the root devices, then build a subtree under
                        // each. Worked example: if A has an R relation to child B, A has no R
                        // parent and at least one R child, so A is a root, and B is reached only
                        // through A. A device with no R relations at all is not shown.
                        IList<Device> parentDevices = new List<Device>();
                        IList<Device> allDevices = route.RootOffice.GetItems<Device>();
                        ICollection<R> prelations;
                        ICollection<R> crelations;
                        foreach (Device d in allDevices)
                        {
                            prelations = d.Parents.GetItems<R>();
                            crelations = d.Children.GetItems<R>();

                            // 只显示具有子关系的并且没有父关系的设备例
                            if (prelations.Count == 0 && crelations.Count > 0)
                            {
                                parentDevices.Add(d);
                            }
                        }
                        foreach (Device d in parentDevices)
                        {
                            TreeNode tn = tnDomain.Nodes.Add(d.Name);
                            tn.Tag = d;
                            tn.ImageIndex = ImageListHelper.GetImageIndex16X16(d.GetType());
                            tn.SelectedImageIndex = tn.ImageIndex;
                            FillDeviceTreeNode<R>(tn, d);
                            // Expands the first node added to the domain on every pass, so after
                            // the loop the first root device is open and the others stay
                            // collapsed.
                            tnDomain.Nodes[0].Expand();
                        }
                        if (route.ChildrenRoutes != null)
                        {
                            foreach (var r in route.ChildrenRoutes)
                            {
                                // Same child-route filter as in classic mode, giving lazily loaded
                                // nodes after the device roots.
                                if (!r.Equals(route) && !r.DomainName.Equals(ModuleManager.Instance.LocalRoute.DomainName))
                                {
                                    TreeNode tn1 = tnDomain.Nodes.Add(r.RouteName);
                                    tn1.ImageIndex = ImageListHelper.GetRouteImageIndex16X16();
                                    tn1.SelectedImageIndex = tn1.ImageIndex;
                                    tn1.Tag = r;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex.ToString());
                    MessageService.ShowError(ex.Message);
                }
                finally
                {
                    StatusBarService.ProgressMonitor.Done();
                    LoggingService.Debug("********子域信息加载完成");
                }
            }
        }
        /// <summary>
        /// 新模式下递归绘制设备浏览器
        /// </summary>
        /// <typeparam name="R">关系的类型，例如：<example>TORTAVIA.NetView.Module.MasterRelation</example></typeparam>
        /// <param name="tn"></param>
        /// <param name="d"></param>
        private void FillDeviceTreeNode<R>(TreeNode tn, Device d) where R : class, IDeviceRelation
        {
            // Adds one node per R child of d and recurses into it, so the depth follows the R
            // relation chain.
            IEnumerable<R> crelations = d.Children.GetItems<R>();
            foreach (R cr in crelations)
            {
                Device cd = cr.ChildDevice;
                //继续构建树
                TreeNode tn1 = tn.Nodes.Add(cd.Name);
                tn1.Tag = cd;
                tn1.ImageIndex = ImageListHelper.GetImageIndex16X16(cd.GetType());
                tn1.SelectedImageIndex = tn1.ImageIndex;

                // In the non-master modes an encoder's MasterRelation children are not R relations
                // and would not appear. They are added here as an extra level under the encoder,
                // alongside the R children that the recursive call adds next.
                if (cd is EncoderDevice && typeof(R) != typeof(MasterRelation))
                {
                    EncoderDevice coder = cd as EncoderDevice;
                    ICollection<MasterRelation> coderChildRelations = coder.Children.GetItems<MasterRelation>();
                    TreeNode tn2;

                    foreach (MasterRelation coderChildRelation in coderChildRelations)
                    {
                        Device ccdevice = coderChildRelation.ChildDevice;
                        tn2 = tn1.Nodes.Add(ccdevice.Name);
                        tn2.Tag = ccdevice;
                        tn2.ImageIndex = ImageListHelper.GetImageIndex16X16(ccdevice.GetType());
                        tn2.SelectedImageIndex = tn2.ImageIndex;
                    }
                }
                FillDeviceTreeNode<R>(tn1, cd);
            }
        }

        /// <summary>
        /// Add-in tree path from which the base control builds the pad's context menu.
        /// </summary>
        protected override string ContextMenuPath
        {
            get
            {
                return "/Zxvnms/Workbench/TopoGraphic/DeviceExplorer/ContextMenu";
            }
        }
        /// <summary>
        /// Add-in tree path from which the base control builds the pad's toolbars.
        /// </summary>
        protected override string ToolBarsPath
        {
            get
            {
                return "/Zxvnms/Workbench/TopoGraphic/DeviceExplorer/ToolBars";
            }
        }

        /// <summary>
        /// Dispatches on the selected node's Tag: a Device raises DeviceSelectChanged with the
        /// device as sender, an Office is shown by the parent topology control, and a childless
        /// Route is loaded lazily in the current mode.
        /// </summary>
        void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node != null)
            {
                Device d = e.Node.Tag as Device;
                if (d != null)
                {
                    if (DeviceSelectChanged != null)
                    {
                        DeviceSelectChanged(d, new EntityEventArgs<Device>(d));
                    }
                }
                else if (e.Node.Tag is Office)
                {
                    Office office = e.Node.Tag as Office;
                    // Assumes this control sits directly inside a TopoGraphicControl.
                    TopoGraphicControl tc = this.Parent as TopoGraphicControl;
                    tc.ShowOfficeRelation(office);
                }
                else if (e.Node.Tag is Route && e.Node.Nodes.Count <= 0)
                {

                    // Null means the tree was built in classic mode, so the route is filled with
                    // the office layout.
                    if (m_DisplayedRelationType == null)
                    {
                        LoggingService.Debug("用户点击，执行子域的展开，在经典模式.");
                        ExpandDomainOldStyle(e.Node);
                    }
                    else
                    {
                        LoggingService.Debug("用户点击，执行子域的展开：" + m_DisplayedRelationType.ToString());
                        if (m_DisplayedRelationType.Equals(typeof(MasterRelation)))
                        {
                            FillDeviceTree<MasterRelation>(e.Node);
                        }
                        else if (m_DisplayedRelationType.Equals(typeof(InputRelation)))
                        {
                            FillDeviceTree<InputRelation>(e.Node);
                        }
                        else if (m_DisplayedRelationType.Equals(typeof(DispachRelation)))
                        {
                            FillDeviceTree<DispachRelation>(e.Node);
                        }
                        else if (m_DisplayedRelationType.Equals(typeof(StoreRelation)))
                        {
                            FillDeviceTree<StoreRelation>(e.Node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Backing field for SelectedDevice; within this class it changes only through the property
        /// setter, not on tree selection.
        /// </summary>
        private Device m_SelectedDevice;
        /// <summary>
        /// 获取设备浏览器当前选中的设备对象
        /// </summary>
        public Device SelectedDevice
        {
            get
            {
                return m_SelectedDevice;
            }
            set
            {
                m_SelectedDevice = value;
            }
        }

        public event EventHandler<EntityEventArgs<TORTAVIA.NetView.Module.Entity.Device>> DeviceSelectChanged;

        /// <summary>
        /// Only creations of offices and devices are passed to the base handler; other new items do
        /// not reach it.
        /// </summary>
        protected override void Instance_ItemCreated(object sender, ItemEventArgs e)
        {
            if(e.Item is Office || e.Item is Device)
                base.Instance_ItemCreated(sender, e);
        }
    }
}
