/*
 * Builds and queries WinForms TreeViews over an organisation model of offices, devices, routes and
 * categories, with each node's Tag holding the model object it shows. Every loader adds nodes
 * recursively and sets each node's image from ImageListHelper. The office-tree loaders set the
 * shared TypeSet field first, and FillOfficeTreeNode then reads it to decide which non-office
 * items to attach. The old-style device loaders first build an office-only tree (TypeSet null),
 * take a snapshot of its nodes, and then hang devices under each office node. The query helpers
 * (GetAllNodes, GetNodeByTag, the checked-node and check-state walkers) work on trees built by any
 * of these loaders.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ICSharpCode.Core;

using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;

using TORTAVIA.NetView.Utility.Base;

namespace TORTAVIA.NetView.Utility
{
    /// <summary>
    /// TreeView工具类
    /// </summary>
    public static class TreeViewHelper
    {
        /// <summary>
        /// Set by each FillOfficeTree/FillOfficeTreeAndRoute call just before FillOfficeTreeNode
        /// runs, and read only there. It is static and shared, so the most recent call's type set
        /// decides what the next office fill attaches; null or empty means only office nodes are
        /// built.
        /// </summary>
        private static TypeSet TypeSet;

        /// <summary>
        /// Extension form. It returns a depth-first, parent-before-children snapshot of every node
        /// in the view; nodes added or removed later do not change the returned list.
        /// </summary>
        public static IList<TreeNode> GetAllNodes(this TreeView tv)
        {
            TreeViewItemsHelper helper = new TreeViewItemsHelper(tv);
            return helper.TreeNodes;
        }

        /// <summary>
        /// Same snapshot as the TreeView overload, but it covers only the descendants of tn and
        /// leaves tn itself out.
        /// </summary>
        public static IList<TreeNode> GetAllNodes(TreeNode tn)
        {
            TreeViewItemsHelper helper = new TreeViewItemsHelper(tn);
            return helper.TreeNodes;
        }

        /// <summary>
        /// 删除不存在任何实体对象的节点，比如：一个搜索，搜索出来某个下级单位有二次接收机，这个单位下面的所有节点都会被显示
        /// 但是这个单位本身，并不会包含这个二级接收机。这里将会删除这种节点
        /// </summary>
        /// <param name="tv"></param>
        public static void DeleteNoneEntityNodes(TreeView tv)
        {
            IList<TreeNode> nodes = TreeViewHelper.GetAllNodes(tv);
            DeleteNoneEntityNodes(nodes);
        }

        /// <summary>
        /// Works on the descendants of tn only, so tn itself is never removed by this overload.
        /// </summary>
        public static void DeleteNoneEntityNodes(TreeNode tn)
        {
            IList<TreeNode> nodes = TreeViewHelper.GetAllNodes(tn);
            DeleteNoneEntityNodes(nodes);
        }

        /// <summary>
        /// The list is a pre-order snapshot, so a parent is tested before its children. Once a
        /// parent is removed, its descendants are detached and their TreeView becomes null, and the
        /// TreeView check then skips them instead of touching them again.
        /// </summary>
        private static void DeleteNoneEntityNodes(IList<TreeNode> nodes)
        {
            foreach (TreeNode tn in nodes)
            {
                if ((tn.Tag is Office) && (tn.TreeView != null) && (IsNoneEntityNode(tn.Tag as Office, tn)))
                {
                    tn.TreeView.Nodes.Remove(tn);
                }
            }
        }

        /// <summary>
        /// Returns true when the subtree under tn holds only Office-tagged nodes. The first child
        /// whose Tag is not an Office returns false right away. Example: office A whose only child
        /// is office B with no children gives true, but if B had a camera node under it, the
        /// recursion into B would return false and so would A.
        /// </summary>
        private static bool IsNoneEntityNode(Office o, TreeNode tn)
        {
            // A leaf office (no child nodes) counts as empty.
            if (tn.Nodes.Count <= 0)
            { 
                return true; 
            }

            bool b;
            foreach (TreeNode tn1 in tn.Nodes)
            {
                if (!(tn1.Tag is Office))
                { 
                    return false; 
                }
                b = IsNoneEntityNode(tn1.Tag as Office, tn1);
                if (!b)
                { 
                    return false; 
                }
            }

            return true;
        }

        /// <summary>
        /// 获得某个Tag的节点
        /// </summary>
        /// <param name="tv"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public static TreeNode GetNodeByTag(TreeView tv, object tag)
        {
            IList<TreeNode> nodes = TreeViewHelper.GetAllNodes(tv);
            foreach (TreeNode tn in nodes)
            {
                if (tn.Tag == tag) 
                { 
                    return tn; 
                }
            }
            return null;
        }

        /// <summary>
        /// 获得tag的node
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="tag"></param>
        /// <param name="includeSub"></param>
        /// <returns></returns>
        public static TreeNode GetNodeByTag(TreeNode owner, object tag, bool includeSub)
        {
            // With no children there is nothing to search, so the method falls through to null.
            if (owner.Nodes.Count > 0)
            {
                TreeNode findNode;
                foreach (TreeNode node in owner.Nodes)
                {
                    if (node.Tag == tag)
                    {
                        return node;
                    }
                    if (includeSub)
                    {
                        findNode = GetNodeByTag(node, tag, true);
                        if (findNode != null)
                        {
                            return findNode;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 填充单位Node，递归填充
        /// </summary>
        /// <param name="n"></param>
        /// <param name="AOffice"></param>
        private static void FillOfficeTreeNode(TreeNode n, Office AOffice)
        {
            n.Tag = AOffice;
            foreach (Office SubOffice in AOffice.Items.GetItems<Office>())
            {
                TreeNode SubNode = n.Nodes.Add(SubOffice.Name);
                SubNode.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                SubNode.SelectedImageIndex = SubNode.ImageIndex;
                FillOfficeTreeNode(SubNode, SubOffice);
            }

            //除了单位外，装载类型内的其他类型
            if ((TypeSet != null) && (TypeSet.Count > 0))
            {
                TreeNode newNode;
                // Visits the set's types in iteration order. An item whose runtime type equals or
                // derives from several types in the set gets one node per matching type.
                foreach (Type ts in TypeSet)
                {
                    // Offices are already covered by the recursion above, so they are skipped here
                    // to avoid duplicates.
                    if (ts != typeof(Office))
                    {
                        foreach (SubItem si in AOffice.Items)
                        {
                            if ((si.GetType() == ts) || (si.GetType().IsSubclassOf(ts)))
                            {
                                //指定节点的PU
                                newNode = null;
                                // Child devices are nested under their owning encoder's node when
                                // that node exists. This only works if the owner was attached
                                // earlier, which means the encoder's type must come before the
                                // child types in TypeSet iteration; otherwise the child lands
                                // directly under the office node.
                                if (si is EncoderChildrenDevice || si is AIDevice)
                                {
                                    TreeNode ownerNode = null;
                                    EncoderDevice ownerPU = null;
                                    if (si is EncoderChildrenDevice)
                                    {
                                        ownerPU = (si as EncoderChildrenDevice).EncoderDevice;
                                    }
                                    else if (si is AIDevice)
                                    {
                                        // An AIDevice may have several parent relations; the first
                                        // one whose parent is an EncoderDevice is taken as the
                                        // owner and the rest are ignored.
                                        foreach (IDeviceRelation dr in (si as AIDevice).Parents)
                                        {
                                            if (dr.ParentDevice is EncoderDevice)
                                            {
                                                ownerPU = dr.ParentDevice as EncoderDevice;
                                                break;
                                            }
                                        }
                                    }
                                    if (ownerPU == null)
                                    {
                                        //没有拥有者，直接挂到Office的节里，这种事不正常的情况
                                        LoggingService.Debug("子设备所属PU为空：" + si.Name);
                                        newNode = n.Nodes.Add(si.Name);
                                    }
                                    else
                                    {
                                        //有拥有者，看节点树里是否有这个结点
                                        ownerNode = GetNodeByTag(n, ownerPU, false);
                                        if (ownerNode != null)
                                        {
                                            newNode = ownerNode.Nodes.Add(si.Name);
                                        }
                                        else
                                        {
                                            newNode = n.Nodes.Add(si.Name);
                                        }
                                    }
                                }
                                else
                                {
                                    newNode = n.Nodes.Add(si.Name);
                                }

                                // Every branch above sets newNode, so the tag and image are
                                // applied in one place whichever parent the node ended up under.
                                newNode.Tag = si;
                                newNode.ImageIndex = ImageListHelper.GetImageIndex16X16(si.GetType());
                                newNode.SelectedImageIndex = newNode.ImageIndex;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 装载单位树
        /// </summary>
        /// <param name="tv"></param>
        public static void FillOfficeTree(TreeView tv, TypeSet ts)
        {
            // Must be assigned before FillOfficeTreeNode runs, because that method reads the
            // static field rather than taking a parameter.
            TypeSet = ts;
            tv.BeginUpdate();
            try
            {
                tv.Nodes.Clear();

                tv.ImageList = ImageListHelper.ImageList16X16;
                TreeNode tn = tv.Nodes.Add(ModuleManager.Instance.RootOffice.Name);

                tn.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                tn.SelectedImageIndex = tn.ImageIndex;

                // Already set by FillOfficeTreeNode on entry; assigning it here as well is
                // harmless.
                tn.Tag = ModuleManager.Instance.RootOffice;
                FillOfficeTreeNode(tn, ModuleManager.Instance.RootOffice);

                tn.Expand();
            }
            finally
            {
                tv.EndUpdate();
            }
        }

        /// <summary>
        /// 装载单位树 和 路由节点
        /// </summary>
        /// <param name="tv"></param>
        public static void FillOfficeTreeAndRoute(TreeView tv, TypeSet ts)
        {
            TypeSet = ts;
            try
            {
                tv.Nodes.Clear();
                tv.ImageList = ImageListHelper.ImageList16X16;
                TreeNode tn = tv.Nodes.Add(ModuleManager.Instance.RootOffice.Name);
                tn.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                tn.SelectedImageIndex = tn.ImageIndex;
                tn.Tag = ModuleManager.Instance.RootOffice;
                FillOfficeTreeNode(tn, ModuleManager.Instance.RootOffice);
                // This inner handler lets a failure while listing child routes be logged while the
                // neighbour routes below are still added.
                try
                {
                    foreach (Route r in ModuleManager.Instance.LocalRoute.ChildrenRoutes)	//下级路由作为第三级单位显示, 只是显示地理位置,不做任何连接
                    {
                        // Child routes with CmsType fnone are left out; every other relation kind
                        // gets a node.
                        if (r.CmsType != CmsRelation.fnone)
                        {
                            TreeNode TRoute = tv.Nodes.Add(r.RouteName);
                            TRoute.ImageIndex = ImageListHelper.GetRouteImageIndex16X16();
                            TRoute.SelectedImageIndex = TRoute.ImageIndex;
                            TRoute.Tag = r;
                        }
                    }
                }
                catch (Exception e) { LoggingService.Error(e.Message); }

                foreach (Route r in ModuleManager.Instance.LocalRoute.NeighborRoutes)	//邻居路由作为第三级单位显示, 只是显示地理位置,不做任何连接
                {
                    if (r.CmsType == CmsRelation.Neighbor)	//单位树上只出现级联下的邻居
                    {
                        TreeNode TRoute = tv.Nodes.Add(r.RouteName);
                        TRoute.ImageIndex = ImageListHelper.GetRouteImageIndex16X16();
                        TRoute.SelectedImageIndex = TRoute.ImageIndex;
                        TRoute.Tag = r;
                    }
                }

                tn.Expand();
            }
            catch(Exception e) { LoggingService.Error(e.Message); }
        }

        /// <summary>
        /// 由主调程序注入单位树，此方法主要为了调用以后的单位树的装载
        /// </summary>
        /// <param name="tv"></param>
        public static void FillOfficeTree(TreeView tv, Office office, TypeSet ts)
        {
            TypeSet = ts;
            tv.BeginUpdate();
            try
            {
                tv.Nodes.Clear();

                tv.ImageList = ImageListHelper.ImageList16X16;
                TreeNode tn = tv.Nodes.Add(office.Name);

                tn.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                tn.SelectedImageIndex = tn.ImageIndex;

                tn.Tag = office;
                FillOfficeTreeNode(tn, office);

                tn.Expand();
            }
            finally
            {
                tv.EndUpdate();
            }
        }

        #region 显示设备树
        /// <summary>
        /// 填充装载设备树
        /// </summary>
        /// <param name="tv"></param>
        /// <typeparam name="R"></typeparam>
        public static void FillDeviceTree<R>(TreeView tv) where R : class, IDeviceRelation
        {
            tv.ImageList = ImageListHelper.ImageList16X16;
            IList<Device> roots = new List<Device>();

            IList<Device> allDevice = ModuleManagerHelper.GetItems<Device>();
            ICollection<R> children, parents;

            foreach (Device d in allDevice)
            {
                children = d.Children.GetItems<R>();
                parents = d.Parents.GetItems<R>();

                if((parents.Count == 0) && (children.Count > 0))
                {
                    roots.Add(d);
                }
            }

            // EndUpdate below is not in a finally block, so an exception while filling would leave
            // the view with painting suspended.
            tv.BeginUpdate();
            tv.Nodes.Clear();

            TreeNode tn;
            foreach (Device d in roots)
            {
                tn = tv.Nodes.Add(d.Name);
                tn.Tag = d;
                tn.ImageIndex = ImageListHelper.GetImageIndex16X16(d.GetType());
                tn.SelectedImageIndex = tn.ImageIndex;

                FillDeviceTreeNode<R>(tn, d);
                // Expands the first root on every pass, so only the first root ends up expanded;
                // with no roots the loop body never runs and Nodes[0] is not touched.
                tv.Nodes[0].Expand();
            }

            tv.EndUpdate();
        }

        /// <summary>
        /// 填充设备节点内容
        /// </summary>
        /// <typeparam name="R"></typeparam>
        /// <param name="tn"></param>
        /// <param name="d"></param>
        private static void FillDeviceTreeNode<R>(TreeNode tn, Device d) where R : class, IDeviceRelation
        {
            ICollection<R> children = d.Children.GetItems<R>();
            foreach (R r in children)
            {
                Device dc = r.ChildDevice;
                TreeNode ctn = tn.Nodes.Add(dc.Name);
                ctn.Tag = dc;
                ctn.ImageIndex = ImageListHelper.GetImageIndex16X16(dc.GetType());
                ctn.SelectedImageIndex = ctn.ImageIndex;

                // When R is itself MasterRelation, the recursion already shows those links, so the
                // extra slave listing is skipped to avoid listing them twice.
                if ((dc is EncoderDevice) && (typeof(R) != typeof(MasterRelation)))
                {
                    EncoderDevice ec = dc as EncoderDevice;
                    ICollection<MasterRelation> slaves = ec.Children.GetItems<MasterRelation>();
                    foreach (MasterRelation slave in slaves)
                    {
                        Device slavePU = slave.ChildDevice;
                        TreeNode stn = ctn.Nodes.Add(slavePU.Name);
                        stn.Tag = slavePU;
                        stn.ImageIndex = ImageListHelper.GetImageIndex16X16(slavePU.GetType());
                        stn.SelectedImageIndex = stn.ImageIndex;
                    }
                }

                FillDeviceTreeNode<R>(ctn, dc);
            }
        }
        #endregion

        #region 装载类型树
        /// <summary>
        /// 填装类型的数
        /// </summary>
        /// <param name="tv"></param>
        /// <param name="ts"></param>
        public static void FillItemTypeTree(TreeView tv, TypeSet ts)
        {
            tv.BeginUpdate();
            try
            {
                tv.Nodes.Clear();

                tv.ImageList = ImageListHelper.ImageList16X16;
                TreeNode tn = tv.Nodes.Add("所有类型");

                // An index of -1 makes the root node use the TreeView's default ImageIndex rather
                // than a type icon.
                tn.ImageIndex = -1;

                foreach (Type t in Office.SubItemTypes)
                {
                    if ((t != typeof(Office)) && (ts.Contains(t)))
                    {
                        Base.DefaultUIInfo.UIInfo info = Base.DefaultUIInfo.UIInfo.GetUIInfo(t);

                        TreeNode treeNode = tn.Nodes.Add(info.TypeName);
                        treeNode.ImageIndex = ImageListHelper.GetImageIndex16X16(t);
                        treeNode.SelectedImageIndex = treeNode.ImageIndex;

                        treeNode.Tag = t;

                        TreeNode tn1 = treeNode.Nodes.Add(ModuleManager.Instance.RootOffice.Name);
                        tn1.Tag = ModuleManager.Instance.RootOffice;
                        tn1.ImageIndex = ImageListHelper.GetImageIndex16X16(tn1.Tag.GetType());
                        tn1.SelectedImageIndex = tn1.ImageIndex;
                        FillOfficeTreeNode(tn1, ModuleManager.Instance.RootOffice, t);
                    }
                }

                tn.Expand();
            }
            finally
            {
                tv.EndUpdate();
            }
        }

        /// <summary>
        /// Adds matching items first and then recurses into sub-offices, the reverse of the other
        /// FillOfficeTreeNode overload. Offices with no matching items are still added, so every
        /// type node repeats the complete office structure.
        /// </summary>
        private static void FillOfficeTreeNode(TreeNode n, Office AOffice, Type t)
        {
            foreach (SubItem item in AOffice.Items)
            {
                // Matches the exact type or any subclass of it, so choosing a base type also lists
                // its derived item types.
                if ((item.GetType() == t) || (item.GetType().IsSubclassOf(t)))
                {
                    TreeNode tn = n.Nodes.Add(item.Name);
                    tn.Tag = item;
                    tn.ImageIndex = ImageListHelper.GetImageIndex16X16(tn.Tag.GetType());
                    tn.SelectedImageIndex = tn.ImageIndex;
                }
            }

            foreach (Office o in AOffice.Items.GetEnumerator<Office>())
            {
                TreeNode NewOffice = n.Nodes.Add(o.Name);
                NewOffice.Tag = o;
                NewOffice.ImageIndex = ImageListHelper.GetImageIndex16X16(NewOffice.Tag.GetType());
                NewOffice.SelectedImageIndex = NewOffice.ImageIndex;
                FillOfficeTreeNode(NewOffice, o, t);
            }
        }
        #endregion


        /// <summary>
        /// 装载老样式的设备树: 单位下的设备节点直接下挂从设备
        /// </summary>
        /// <param name="tv"></param>
        public static void FillOldStyleDeviceTree(TreeView tv)
        {
            // This also sets the shared TypeSet to null, which affects any later
            // FillOfficeTreeNode call until another loader sets it again.
            FillOfficeTree(tv, null);
            tv.BeginUpdate();
            IList<TreeNode> tns = TreeViewHelper.GetAllNodes(tv);
            Office office;
            ICollection<EncoderDevice> pumessages;
            TreeNode tpu;
            ICollection<MasterRelation> subPUs;
            Device tSubPU;
            TreeNode tnSubPU;
            foreach (TreeNode tn in tns)
            {
                // Every node in the snapshot was made by the office fill with TypeSet null, so the
                // cast yields an Office here.
                office = tn.Tag as Office;
                pumessages = office.Items.GetItems<EncoderDevice>();
                foreach (EncoderDevice pu in pumessages)
                {
                    tpu = tn.Nodes.Add(pu.Name);
                    tpu.Tag = pu;
                    tpu.ImageIndex = ImageListHelper.GetImageIndex16X16(pu.GetType());
                    tpu.SelectedImageIndex = tpu.ImageIndex;
                    subPUs = pu.Children.GetItems<MasterRelation>();
                    foreach (MasterRelation spu in subPUs)
                    {
                        tSubPU = spu.ChildDevice;
                        tnSubPU = tpu.Nodes.Add(tSubPU.Name);
                        tnSubPU.Tag = tSubPU;
                        tnSubPU.ImageIndex = ImageListHelper.GetImageIndex16X16(tSubPU.GetType());
                        tnSubPU.SelectedImageIndex = tnSubPU.ImageIndex;
                    }
                }
            }
            tv.EndUpdate();
        }

        /// <summary>
        /// Same office skeleton as FillOldStyleDeviceTree, but each office gets only its
        /// EncoderDevice nodes, with no slave devices below them.
        /// </summary>
        public static void FillOldStyleDeviceTree2(TreeView tv)
        {
            FillOfficeTree(tv, null);
            tv.BeginUpdate();
            IList<TreeNode> tns = TreeViewHelper.GetAllNodes(tv);
            Office office;
            ICollection<EncoderDevice> pumessages;
            TreeNode tpu;
            foreach (TreeNode tn in tns)
            {
                office = tn.Tag as Office;
                pumessages = office.Items.GetItems<EncoderDevice>();
                foreach (EncoderDevice pu in pumessages)
                {
                    tpu = tn.Nodes.Add(pu.Name);
                    tpu.Tag = pu;
                    tpu.ImageIndex = ImageListHelper.GetImageIndex16X16(pu.GetType());
                    tpu.SelectedImageIndex = tpu.ImageIndex;
                }
            }
            tv.EndUpdate();
        }

        /// <summary>
        /// Rooted at the given office instead of the global root, and lists CoderDevice items (with
        /// their MasterRelation children) rather than EncoderDevice ones.
        /// </summary>
        public static void FillOldStyleDeviceTree(TreeView tv, Office office)
        {
            FillOfficeTree(tv, office, null);
            tv.BeginUpdate();
            IList<TreeNode> tns = TreeViewHelper.GetAllNodes(tv);
            Office tOffice;
            ICollection<CoderDevice> pumessages;
            TreeNode tpu;
            ICollection<MasterRelation> subPUs;
            Device tSubPU;
            TreeNode tnSubPU;
            foreach (TreeNode tn in tns)
            {
                tOffice = tn.Tag as Office;
                pumessages = tOffice.Items.GetItems<CoderDevice>();
                foreach (CoderDevice pu in pumessages)
                {
                    tpu = tn.Nodes.Add(pu.Name);
                    tpu.Tag = pu;
                    tpu.ImageIndex = ImageListHelper.GetImageIndex16X16(pu.GetType());
                    tpu.SelectedImageIndex = tpu.ImageIndex;
                    subPUs = pu.Children.GetItems<MasterRelation>();
                    foreach (MasterRelation spu in subPUs)
                    {
                        tSubPU = spu.ChildDevice;
                        tnSubPU = tpu.Nodes.Add(tSubPU.Name);
                        tnSubPU.Tag = tSubPU;
                        tnSubPU.ImageIndex = ImageListHelper.GetImageIndex16X16(tSubPU.GetType());
                        tnSubPU.SelectedImageIndex = tnSubPU.ImageIndex;
                    }
                }
            }
            tv.EndUpdate();
        }

        /// <summary>
        /// Like the office-rooted old-style tree with encoders and their slaves, and also adds, in
        /// this order under each office, DecoderDevices, ScreenWalls, and AnnunciatorReceivers with
        /// their hosts and each host's annunciators nested two levels deep.
        /// </summary>
        public static void FillOldStyleDeviceTreeExtra(TreeView tv, Office office)
        {
            FillOfficeTree(tv, office, null);
            tv.BeginUpdate();
            IList<TreeNode> tns = TreeViewHelper.GetAllNodes(tv);
            Office tOffice;
            ICollection<EncoderDevice> pumessages;
            TreeNode tpu;
            ICollection<MasterRelation> subPUs;
            Device tSubPU;
            TreeNode tnSubPU;
            foreach (TreeNode tn in tns)
            {
                tOffice = tn.Tag as Office;
                pumessages = tOffice.Items.GetItems<EncoderDevice>();
                foreach (EncoderDevice pu in pumessages)
                {
                    tpu = tn.Nodes.Add(pu.Name);
                    tpu.Tag = pu;
                    tpu.ImageIndex = ImageListHelper.GetImageIndex16X16(pu.GetType());
                    tpu.SelectedImageIndex = tpu.ImageIndex;
                    subPUs = pu.Children.GetItems<MasterRelation>();
                    foreach (MasterRelation spu in subPUs)
                    {
                        tSubPU = spu.ChildDevice;
                        tnSubPU = tpu.Nodes.Add(tSubPU.Name);
                        tnSubPU.Tag = tSubPU;
                        tnSubPU.ImageIndex = ImageListHelper.GetImageIndex16X16(tSubPU.GetType());
                        tnSubPU.SelectedImageIndex = tnSubPU.ImageIndex;
                    }
                }
                ICollection<DecoderDevice> messages = tOffice.Items.GetItems<DecoderDevice>();
                foreach (DecoderDevice pu in messages)
                {
                    tpu = tn.Nodes.Add(pu.Name);
                    tpu.Tag = pu;
                    // The icon comes from the fixed type DecoderDevice, not the runtime type, so
                    // subclasses share one icon; ScreenWall below is handled the same way.
                    tpu.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(DecoderDevice));
                    tpu.SelectedImageIndex = tpu.ImageIndex;
                }
                ICollection<ScreenWall> screens = tOffice.Items.GetItems<ScreenWall>();
                foreach (ScreenWall sw in screens)
                {
                    tpu = tn.Nodes.Add(sw.Name);
                    tpu.Tag = sw;
                    tpu.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(ScreenWall));
                    tpu.SelectedImageIndex = tpu.ImageIndex;
                }
                ICollection<AnnunciatorReceiver> receivers = tOffice.Items.GetItems<AnnunciatorReceiver>();
                foreach (AnnunciatorReceiver ar in receivers)
                {
                    tpu = tn.Nodes.Add(ar.Name);
                    tpu.Tag = ar;
                    tpu.ImageIndex = ImageListHelper.GetImageIndex16X16(ar.GetType());
                    tpu.SelectedImageIndex = tpu.ImageIndex;
                    foreach (AnnunciatorHost ah in ar.ChildAnnunciatorHost)
                    {
                        TreeNode ctpu = tpu.Nodes.Add(ah.Name);
                        ctpu.Tag = ah;
                        ctpu.ImageIndex = ImageListHelper.GetImageIndex16X16(ah.GetType());
                        ctpu.SelectedImageIndex = ctpu.ImageIndex;
                        foreach (Annunciator ae in ah.ChildAnnunciator)
                        {
                            TreeNode cctpu = ctpu.Nodes.Add(ae.Name);
                            cctpu.Tag = ae;
                            cctpu.ImageIndex = ImageListHelper.GetImageIndex16X16(ae.GetType());
                            cctpu.SelectedImageIndex = cctpu.ImageIndex;
                        }
                    }
                }
            }
            tv.EndUpdate();
        }

        /// <summary>
        /// 装载摄像机树
        /// </summary>
        /// <param name="tv"></param>
        public static void FillCameraTree(TreeView tv, Office office)
        {
            tv.BeginUpdate();
            try
            {
                tv.ImageList = ImageListHelper.ImageList16X16;
                TreeNode tn = tv.Nodes.Add(office.Name);
                tn.Tag = office;
                tn.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                tn.SelectedImageIndex = tn.ImageIndex;
                FillOfficeNode(tn, office);
                tn.Expand();
            }
            finally
            {
                tv.EndUpdate();
            }
        }
        /// <summary>
        /// 装载子路由下的摄像机子树
        /// </summary>
        /// <param name="tv"></param>
        public static void FillSubRouteCameraNode(TreeNode routeNode,Route r)
        {
            routeNode.TreeView.BeginUpdate();
            try
            {
                Office office = r.RootOffice;
                if (office != null)
                {
                    TreeNode tn = routeNode.Nodes.Add(office.Name);
                    tn.Tag = office;
                    tn.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                    tn.SelectedImageIndex = tn.ImageIndex;
                    FillOfficeNode(tn, office);
                    tn.Expand();
                    routeNode.Expand();
                }
            }
            finally
            {
                routeNode.TreeView.EndUpdate();
            }
        }

        /// <summary>
        /// 填充单位节点信息
        /// </summary>
        /// <param name="tn"></param>
        /// <param name="office"></param>
        private static void FillOfficeNode(TreeNode tn, Office office)
        {
            ICollection<Office> offices = office.Items.GetItems<Office>();
            foreach (Office o in offices)
            {
                // A null entry ends the loop, so any sub-offices after it are not shown.
                if (o == null)
                {
                    break;
                }
                if (office is LocalOffice || ModuleManagerHelper.GetItems<CameraDevice>(o).Count > 0)
                {
                    TreeNode newNode = tn.Nodes.Add(o.Name);
                    newNode.Tag = o;
                    newNode.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                    newNode.SelectedImageIndex = newNode.ImageIndex;
                    FillOfficeNode(newNode, o);
                }
            }
            FillCameraNode(tn);
        }

        /// <summary>
        /// Expects an Office in the node's Tag. An encoder is listed when it has camera sub-devices
        /// or when its IncludedRoute is a LocalDBRoute; in that second case it can appear with no
        /// camera children.
        /// </summary>
        private static void FillCameraNode(TreeNode officeNode)
        {
            Office office = officeNode.Tag as Office;
            ICollection<EncoderDevice> pus = office.Items.GetItems<EncoderDevice>();
            foreach (EncoderDevice pu in pus)
            {
                ICollection<CameraDevice> cameras = pu.GetSubDevices<CameraDevice>();
                if (cameras.Count > 0 || pu.IncludedRoute is LocalDBRoute)
                {
                    TreeNode puNode = officeNode.Nodes.Add(pu.Name);
                    puNode.Tag = pu;
                    puNode.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(EncoderDevice));
                    puNode.SelectedImageIndex = puNode.ImageIndex;
                    foreach (CameraDevice camera in cameras)
                    {
                        TreeNode cameraNode = puNode.Nodes.Add(camera.Name);
                        cameraNode.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(CameraDevice));
                        cameraNode.SelectedImageIndex = cameraNode.ImageIndex;
                        cameraNode.Tag = camera;
                    }
                }
            }
        }

        /// <summary>
        /// 将已经选中的节点放入ICollection集合里。 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tv"></param>
        /// <param name="list"></param>
        public static void GetCheckedNodeList<T1, T2>(TreeView tv, ICollection<T2> list)
        where T1 : class, T2
        where T2 : class
        {
            if (tv.Nodes.Count <= 0)
            {
                return;
            }

            foreach (TreeNode tn in tv.Nodes)
            {
                GetCheckedNodeList<T1, T2>(tn, list);
            }
        }

        /// <summary>
        /// Checks the node itself before its children, so parents come before descendants in the
        /// result.
        /// </summary>
        private static void GetCheckedNodeList<T1, T2>(TreeNode tn, ICollection<T2> list)
        where T1 : class, T2
        where T2 : class
        {
            if ((tn.Tag is T1) && (tn.Checked))
            {
                list.Add(tn.Tag as T2);
            }

            if (tn.Nodes.Count > 0)
            {
                foreach (TreeNode ctn in tn.Nodes)
                {
                    GetCheckedNodeList<T1, T2>(ctn, list);
                }
            }
        }

        /// <summary>
        /// 设置树上的维修定制标记。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tv"></param>
        /// <param name="list"></param>
        public static void SetCheckState<T>(TreeView tv, ICollection<T> list) where T : class
        {
            if ((tv == null) || (tv.Nodes.Count <= 0) || (list == null) || (list.Count <= 0))
            { 
                return; 
            }
            tv.BeginUpdate();
            foreach (TreeNode tn in tv.Nodes)
            {
                SetCheckState<T>(tn, list);
            }
            // Each match called EnsureVisible, which expands its ancestors and scrolls to it; this
            // final call scrolls back to the first top-level node.
            tv.Nodes[0].EnsureVisible();
            tv.EndUpdate();
        }

        private static void SetCheckState<T>(TreeNode tn, ICollection<T> list) where T : class
        {
            object tag = tn.Tag;
            if ((tag is T) && (list.Contains(tag as T)))
            {
                tn.Checked = true;
                // Expands all ancestors of the matched node so the check mark is visible.
                tn.EnsureVisible();
            }

            foreach (TreeNode ctn in tn.Nodes)
            {
                SetCheckState<T>(ctn, list);
            }
        }

        /// <summary>
        /// 开启联动模式
        /// </summary>
        /// <param name="tv"></param>
        /// <param name="upLinkage"></param>
        /// <param name="downLinkage"></param>
        public static void SetCheckLinkage(TreeView tv, bool upLinkage, bool downLinkage)
        {
            TreeCheckLinkage.SetCheckLinkage(tv, upLinkage, downLinkage);
        }

        /// <summary>
        /// 装载老样式的设备树: 单位下的设备节点直接下挂从设备, 并装载声光电报警设备
        /// </summary>
        /// <param name="tv"></param>
        public static void FillOldStyleDeviceTree(TreeView tv, Office office, bool AnnunciatorAdd)
        {
            FillOfficeTree(tv, office, null);
            tv.BeginUpdate();
            IList<TreeNode> tns = TreeViewHelper.GetAllNodes(tv);
            Office tOffice;
            ICollection<CoderDevice> pumessages;
            TreeNode tpu;
            ICollection<MasterRelation> subPUs;
            Device tSubPU;
            TreeNode tnSubPU;
            foreach (TreeNode tn in tns)
            {
                tOffice = tn.Tag as Office;
                pumessages = tOffice.Items.GetItems<CoderDevice>();
                foreach (CoderDevice pu in pumessages)
                {
                    tpu = tn.Nodes.Add(pu.Name);
                    tpu.Tag = pu;
                    tpu.ImageIndex = ImageListHelper.GetImageIndex16X16(pu.GetType());
                    tpu.SelectedImageIndex = tpu.ImageIndex;
                    subPUs = pu.Children.GetItems<MasterRelation>();
                    foreach (MasterRelation spu in subPUs)
                    {
                        tSubPU = spu.ChildDevice;
                        tnSubPU = tpu.Nodes.Add(tSubPU.Name);
                        tnSubPU.Tag = tSubPU;
                        tnSubPU.ImageIndex = ImageListHelper.GetImageIndex16X16(tSubPU.GetType());
                        tnSubPU.SelectedImageIndex = tnSubPU.ImageIndex;
                    }
                }
                ICollection<AnnunciatorReceiver> receivers = tOffice.Items.GetItems<AnnunciatorReceiver>();
                foreach (AnnunciatorReceiver ar in receivers)
                {
                    TreeNode arTn = tn.Nodes.Add(ar.Name);
                    arTn.Tag = ar;
                    arTn.ImageIndex = ImageListHelper.GetImageIndex16X16(ar.GetType());
                    arTn.SelectedImageIndex = arTn.ImageIndex;
                    foreach (AnnunciatorHost ah in ar.ChildAnnunciatorHost)
                    {
                        TreeNode ahTn = arTn.Nodes.Add(ah.Name);
                        ahTn.Tag = ah;
                        ahTn.ImageIndex = ImageListHelper.GetImageIndex16X16(ah.GetType());
                        ahTn.SelectedImageIndex = ahTn.ImageIndex;
                        foreach (Annunciator ae in ah.ChildAnnunciator)
                        {
                            TreeNode aeTn = ahTn.Nodes.Add(ae.Name);
                            aeTn.Tag = ae;
                            aeTn.ImageIndex = ImageListHelper.GetImageIndex16X16(ae.GetType());
                            aeTn.SelectedImageIndex = aeTn.ImageIndex;
                        }
                    }
                }
            }
            tv.EndUpdate();
        }

        /// <summary>
        /// 装载类型树
        /// </summary>
        /// <param name="tv"></param>
        public static void FillCategoryTree(TreeView tv)
        {
            #region New Installed
            tv.ImageList = new ImageList();
            tv.ImageList.Images.Add(ResourceService.GetBitmap("Icons.16x16.HtmlElements.ButtonElement"));
            #endregion

            IDNameCollection<Category> categories = ModuleManager.Instance.Categories;
            TreeNode tn;
            foreach (Category c in categories)
            {
                tn = tv.Nodes.Add(c.Name);
                tn.Tag = c;
                FillCategoryNode(tn);
            }
        }

        /// <summary>
        /// 装载树节点
        /// </summary>
        /// <param name="tn"></param>
        private static void FillCategoryNode(TreeNode tn)
        {
            Category c = tn.Tag as Category;
            foreach (Category cChild in c.Categories)
            {
                TreeNode tChild = tn.Nodes.Add(cChild.Name);
                tChild.Tag = cChild;
                FillCategoryNode(tChild);
            }
        }

        /// <summary>
        /// Collects nodes in pre-order when constructed: each node is added before its children,
        /// and siblings keep their collection order. Example: root R with children A (which has
        /// child A1) and B gives R, A, A1, B.
        /// </summary>
        private class TreeViewItemsHelper
        {
            /// <summary>
            /// Filled once by the constructor; later changes to the tree are not reflected.
            /// </summary>
            public IList<TreeNode> TreeNodes = new List<TreeNode>();

            public TreeViewItemsHelper(TreeView tv)
            {
                GetNode(tv.Nodes);
            }

            /// <summary>
            /// Starts from tn.Nodes, so the starting node is not in the list, only its descendants.
            /// </summary>
            public TreeViewItemsHelper(TreeNode tn)
            {
                GetNode(tn.Nodes);
            }

            private void GetNode(TreeNodeCollection tc)
            {
                foreach (TreeNode tn in tc)
                {
                    TreeNodes.Add(tn);
                    GetNode(tn.Nodes);
                }
            }
        }
    }
}
