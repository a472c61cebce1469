/*
 * Builds and queries WinForms TreeView contents for the module's object model: office hierarchies
 * with their sub-items, device relation trees, cameras under encoders, item types and categories,
 * with each node carrying its model object in Tag. The fill methods set the 16x16 image list and
 * recurse through offices, relations or categories. Several device fills first build an
 * office-only tree, then walk a snapshot from GetAllNodes to hang devices under each office node.
 * The office fills pass their type set through the static TypeSet field, which the recursive node
 * filler reads, so the field must be set before recursing. Check-box support collects or sets
 * checked tags and wires AfterCheck handlers that push a check down to descendants or up from an
 * encoder's child leaf. Two static dictionaries record which handlers each tree registered, so the
 * handlers can be detached while code changes checks and restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.Base;

namespace TORTAVIA.NetView.Utility
{
    public static class TreeViewHelper
    {
        #region private variable

        /// <summary>
        /// Trees registered for upward check linkage. The true value tells ResumeCheckLinkage to
        /// reattach tv_AfterCheckUpLinkage after a pause. Entries are added in SetCheckLinkage and
        /// removed in StopCheckLinkage when the tree is disposed.
        /// </summary>
        private static IDictionary<TreeView, bool> upLinkageList = new Dictionary<TreeView, bool>();

        /// <summary>
        /// Trees registered for downward check linkage, read by ResumeCheckLinkage the same way as
        /// upLinkageList so that a pause can restore tv_AfterCheckDownLinkage.
        /// </summary>
        private static IDictionary<TreeView, bool> downLinkageList = new Dictionary<TreeView, bool>();

        /// <summary>
        /// Flattens a tree at construction time into TreeNodes in depth-first pre-order, where each
        /// node is followed by all of its descendants before its next sibling.
        /// </summary>
        private class TreeViewItemsHelper
        {
            private void GetNode(TreeNodeCollection tc)
            {
                foreach (TreeNode tn in tc)
                {
                    // Adding the node before recursing gives pre-order. For example, root R with
                    // children A (which has child A1) and B yields R, A, A1, B.
                    TreeNodes.Add(tn);
                    GetNode(tn.Nodes);
                }
            }

            /// <summary>
            /// The flat result is a separate List, so callers may add or remove tree nodes while
            /// enumerating it without changing the enumeration.
            /// </summary>
            public IList<TreeNode> TreeNodes = new List<TreeNode>();

            public TreeViewItemsHelper(TreeView tv)
            {
                // Starts from the top-level collection, so every root and its whole subtree are
                // included, and an empty tree yields an empty list.
                GetNode(tv.Nodes);
            }
        };

        #endregion

        #region 获取一个树所有节点集合

        /// <summary>
        /// 获取一个树所有节点集合
        /// </summary>
        /// <param name="tv"></param>
        /// <returns></returns>
        public static IList<TreeNode> GetAllNodes(TreeView tv)
        {
            // Each call walks the whole tree again. The list reflects the tree only at this moment
            // and does not follow later changes.
            TreeViewItemsHelper tvih = new TreeViewItemsHelper(tv);
            return tvih.TreeNodes;
        }

        #endregion

        #region 从树控件中删除无用节点

        /// <summary>
        /// 从树控件中删除无用节点
        /// </summary>
        /// <param name="tv"></param>
        public static void DeleteNoneEntityNodes(TreeView tv)
        {
            // Works on a snapshot because nodes are removed from the tree inside the loop.
            IList<TreeNode> NodeList = GetAllNodes(tv);
            foreach (TreeNode tn in NodeList)
            {
                // A node qualifies when it is tagged Office and its whole subtree holds only
                // Office-tagged nodes. The TreeView check skips any node that is no longer
                // attached to a tree.
                if (tn.Tag is Office && tn.TreeView != null && IsNoneEntityNode((Office)tn.Tag, tn))
                {
                    // Because the snapshot is in pre-order, an empty office is removed before its
                    // descendants are visited, and its subtree goes with it.
                    tn.TreeView.Nodes.Remove(tn);
                }
            }
        }

        /// <summary>
        /// 节点对应的对象是否为空对象
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static bool IsNoneEntityNode(Office o, TreeNode tn)
        {
            //没有子项直接返回true
            if (tn.Nodes.Count <= 0)
                return true;
            //判断子项是否都是office类型
            foreach (TreeNode tnd in tn.Nodes)
            {
                // A child tagged with anything but an Office, such as a device item, makes this
                // node and every office above it non-empty, so none of them is removed.
                if (!(tnd.Tag is Office))
                {
                    return false;
                }
                //如果子项不为空则返回false
                bool b = IsNoneEntityNode((Office)tnd.Tag, tnd);
                if (b == false)
                    return false;
            }
            // Reached only when the node has no children or every child is an Office whose own
            // subtree is empty. For example, office A > office B > camera returns false for B and
            // therefore for A. Office C whose only child is a leaf office D returns true, so C is
            // removed along with D.
            return true;
        }

        #endregion 从树控件中删除无用节点

        #region 根据节点Tag获取节点

        /// <summary>
        /// 根据节点Tag获取节点
        /// </summary>
        /// <param name="tv"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public static TreeNode GetNodeByTag(TreeView tv, object tag)
        {
            // Tags are compared by reference with ==, so only the very object stored in Tag
            // matches. The first match in pre-order wins, and null is returned when nothing
            // matches.
            IList<TreeNode> NodeList = GetAllNodes(tv);
            foreach (TreeNode tn in NodeList)
            {
                if (tn.Tag == tag)
                {
                    return tn;
                }
            }
            return null;
        }

        #endregion

        #region 填充OfficeTree的部分方法

        #region 填充office树

        /// <summary>
        /// 填充office树
        /// </summary>
        /// <param name="n"></param>
        /// <param name="AOffice">当前局向</param>
        private static void FillOfficeTreeNode(TreeNode n, Office AOffice)
        {

            // The type set comes from the static TypeSet field written by the calling fill method.
            // When it is null, only the office hierarchy is built and no item nodes are added.
            if (TypeSet != null)
            {
                foreach (Type t in TypeSet)
                {
                    // Offices are skipped here because sub-offices are added by the loop below,
                    // each with its own recursion.
                    if (t == typeof(Office))
                        continue;
                    // The image is chosen by the set's type, not the item's runtime type, so an
                    // item of a subclass shows its base type's icon.
                    int iSub = ImageListHelper.GetImageIndex16X16(t);
                    foreach (SubItem item in AOffice.Items)
                    {
                        // An item that matches several types in the set gets one node per matching
                        // type. Item nodes are grouped in the set's enumeration order and come
                        // before all sub-office nodes.
                        if (item.GetType() == t || item.GetType().IsSubclassOf(t))
                        {
                            TreeNode tnSub = n.Nodes.Add(item.Name);
                            tnSub.Tag = item;
                            tnSub.ImageIndex = iSub;
                            tnSub.SelectedImageIndex = tnSub.ImageIndex;
                        }
                    }
                }
            }

            // Tagging here also covers sub-office nodes, because the loop below adds them without
            // a tag and relies on this recursive call to set it.
            n.Tag = AOffice;

            //本局向下的局向节点
            foreach (Office o in AOffice.Items.GetItems<Office>())
            {
                TreeNode tnOffice = n.Nodes.Add(o.Name);
                tnOffice.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                tnOffice.SelectedImageIndex = tnOffice.ImageIndex;
                // Recursion ends at offices that have no Office items.
                FillOfficeTreeNode(tnOffice, o);
            }


        }

        #endregion

        #region 根据给定类型填充office树

        /// <summary>
        /// 根据给定类型填充office树
        /// </summary>
        /// <param name="tv"></param>
        /// <param name="ts"></param>
        public static void FillOfficeTree(TreeView tv, TypeSet ts)
        {
            // Stored before filling because FillOfficeTreeNode reads it. The value stays set after
            // the call until the next fill overwrites it, whichever tree that fill targets.
            TypeSet = ts;
            // BeginUpdate, with EndUpdate in the finally block, suspends repainting while many
            // nodes are added and restores it even if the fill throws.
            tv.BeginUpdate();
            try
            {
                tv.Nodes.Clear();
                tv.ImageList = ImageListHelper.ImageList16X16;
                // The tree gets exactly one top-level node, the root office held by ModuleManager.
                TreeNode n = tv.Nodes.Add(ModuleManager.Instance.RootOffice.Name);
                n.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                n.SelectedImageIndex = n.ImageIndex;
                n.Tag = ModuleManager.Instance.RootOffice;
                FillOfficeTreeNode(n, ModuleManager.Instance.RootOffice);
                // Expands only the root node itself, so its direct children are visible while
                // deeper offices stay collapsed.
                n.Expand();
            }
            finally
            {
                tv.EndUpdate();
            }
        }

        #endregion

        #region 填充包含级联路由局向端的office树

        /// <summary>
        /// 填充包含级联路由局向端的office树
        /// </summary>
        /// <param name="tv"></param>
        /// <param name="ts"></param>
        public static void FillOfficeTreeAndRoute(TreeView tv, TypeSet ts)
        {
            // Unlike the other office fills, this one does not call BeginUpdate, so the tree is
            // not held in update mode while nodes are added.
            TypeSet = ts;
            try
            {
                tv.Nodes.Clear();
                tv.ImageList = ImageListHelper.ImageList16X16;
                TreeNode n = tv.Nodes.Add(ModuleManager.Instance.RootOffice.Name);
                n.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                n.SelectedImageIndex = n.ImageIndex;
                n.Tag = ModuleManager.Instance.RootOffice;
                // Route nodes are added later at the top level, after the root office node, as its
                // siblings.
                FillOfficeTreeNode(n, ModuleManager.Instance.RootOffice);

                //上级路由
                try
                {
                    foreach (Route r in ModuleManager.Instance.LocalRoute.ChildrenRoutes)
                    {
                        // Child routes are listed only when CmsType is not 0. A failure while
                        // reading them is logged, and the neighbour routes below are still added.
                        if (r.CmsType != 0)
                        {
                            TreeNode route = tv.Nodes.Add(r.RouteName);
                            route.ImageIndex = ImageListHelper.GetRouteImageIndex16X16();
                            route.SelectedImageIndex = route.ImageIndex;
                            route.Tag = r;
                        }
                    }
                }
                catch (Exception ex )
                {
                    ICSharpCode.Core.LoggingService.Error(ex.Message);
                }
                //平级路由
                foreach (Route r in ModuleManager.Instance.LocalRoute.NeighborRoutes)
                {
                    // Neighbour routes are listed only when their CmsType equals
                    // CmsRelation.Combile.
                    if (r.CmsType == CmsRelation.Combile)
                    {
                        TreeNode route = tv.Nodes.Add(r.RouteName);
                        route.ImageIndex = ImageListHelper.GetRouteImageIndex16X16();
                        route.SelectedImageIndex = route.ImageIndex;
                        route.Tag = r;
                    }
                }

                // Only the root office is expanded, and route nodes have no children here.
                n.Expand();
            }
            catch (Exception ex)
            {
                // Any other failure is logged by message only and not rethrown, so the caller may
                // be left with a partly filled tree and no exception.
                ICSharpCode.Core.LoggingService.Error(ex.Message);
            }
        }

        #endregion

        #region 填充人工录入管理器中所需要的树

        /// <summary>
        /// 填充人工录入管理器中所需要的树
        /// </summary>
        /// <param name="tv">树控件</param>
        /// <param name="office">office</param>
        /// <param name="ts">类型集合</param>
        public static void FillOfficeTree(TreeView tv, Office office, TypeSet ts)
        {
            // Same contract as the root-office overload: the set is stored in the static field
            // before FillOfficeTreeNode reads it.
            TypeSet = ts;
            tv.BeginUpdate();
            try
            {
                tv.Nodes.Clear();
                tv.ImageList = ImageListHelper.ImageList16X16;
                // The tree is rooted at the given office instead of the module's root office, so
                // only that office and its descendants appear.
                TreeNode n = tv.Nodes.Add(office.Name);
                n.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                n.SelectedImageIndex = n.ImageIndex;
                n.Tag = office;
                FillOfficeTreeNode(n, office);
                n.Expand();
            }
            finally
            {
                tv.EndUpdate();
            }
        }

        #endregion 填充人工录入管理器中所需要的树

        #region 填充设备树

        /// <summary>
        /// 填充设备树
        /// </summary>
        /// <typeparam name="R"></typeparam>
        /// <param name="tv"></param>
        public static void FillDeviceTree<R>(TreeView tv) where R : class,IDeviceRelation
        {
            // The image list is set before anything is cleared. Roots are collected before the
            // tree is touched.
            tv.ImageList = ImageListHelper.ImageList16X16;
            IList<Device> dList = new List<Device>();
            IList<Device> dList2 = ModuleManagerHelper.GetItems<Device>();
            foreach (Device d in dList2)
            {
                ICollection<R> children = d.Children.GetItems<R>();
                ICollection<R> parents = d.Parents.GetItems<R>();
                // A device becomes a root when it has no parent through relation type R and at
                // least one child through it. For example, a device with two R children and no R
                // parents is top-level, a device that is only a child of R appears only under its
                // parent, and a device with neither relation is left out.
                if (parents.Count == 0 && children.Count > 0)
                {
                    dList.Add(d);
                }
            }

            tv.BeginUpdate();
            // The existing nodes are cleared only after the roots are known.
            tv.Nodes.Clear();

            foreach (Device d in dList)
            {
                TreeNode n = tv.Nodes.Add(d.Name);
                n.Tag = d;
                n.ImageIndex = ImageListHelper.GetImageIndex16X16(d.GetType());
                n.SelectedImageIndex = n.ImageIndex;
                FillDeviceTreeNode<R>(n, d);
                // Runs on every pass, but it always expands the first top-level node, so with
                // several roots only that first one ends up expanded.
                tv.Nodes[0].Expand();
            }
            tv.EndUpdate();
        }

        /// <summary>
        /// 填充设备树一个节点
        /// </summary>
        /// <typeparam name="R"></typeparam>
        /// <param name="tn"></param>
        /// <param name="d"></param>
        private static void FillDeviceTreeNode<R>(TreeNode tn, Device d) where R : class,IDeviceRelation
        {
            // Follows relations of type R from this device. Recursion ends at devices that have no
            // R children.
            IEnumerable<R> IR = d.Children.GetItems<R>();
            foreach (R r in IR)
            {
                Device dc = r.ChildDevice;
                TreeNode n = tn.Nodes.Add(dc.Name);
                n.Tag = dc;
                n.ImageIndex = ImageListHelper.GetImageIndex16X16(dc.GetType());
                n.SelectedImageIndex = n.ImageIndex;
                // Encoder devices also list their MasterRelation child devices as leaf nodes,
                // unless R itself is MasterRelation, in which case the recursion already adds
                // those devices.
                if (dc is EncoderDevice && typeof(R) != typeof(MasterRelation))
                {
                    #region 编码工作站 添加主备关系子节点

                    EncoderDevice encoder = dc as EncoderDevice;
                    ICollection<MasterRelation> children = encoder.Children.GetItems<MasterRelation>();
                    foreach (MasterRelation masterBackupRelation in children)
                    {
                        Device masterDevice = masterBackupRelation.ChildDevice;
                        TreeNode mdNode = n.Nodes.Add(masterDevice.Name);
                        mdNode.Tag = masterDevice;
                        mdNode.ImageIndex = ImageListHelper.GetImageIndex16X16(masterDevice.GetType());
                        mdNode.SelectedImageIndex = mdNode.ImageIndex;
                    }

                    #endregion
                }
                // Recursing after the master nodes puts them before the R children of the same
                // device.
                FillDeviceTreeNode<R>(n, dc);
            }
        }

        #endregion 填充设备树

        #region 填充类型书

        /// <summary>
        /// 填充类型书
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
                
                // A fixed-label root groups one node per selected type. Its ImageIndex is set to
                // -1 instead of a type icon.
                TreeNode root = tv.Nodes.Add("所有类型");
                root.ImageIndex = -1;

                // Types are visited in Office.SubItemTypes order, and only those that ts contains
                // are shown. This means ts must not be null here.
                foreach (Type tItem in Office.SubItemTypes)
                {
                    //去除局向节点
                    if (tItem == typeof(Office))
                    {
                        continue;
                    }

                    if (ts.Contains(tItem))
                    {
                        // The visible label is the type name from the UI info, not the CLR type
                        // name.
                        DefaultUIInfo.UIInfo ui = DefaultUIInfo.UIInfo.GetUIInfo(tItem);
                        TreeNode n = root.Nodes.Add(ui.TypeName);
                        n.ImageIndex = ImageListHelper.GetImageIndex16X16(tItem);
                        n.SelectedImageIndex = n.ImageIndex;
                        // The type node carries the Type itself in Tag, not a model object.
                        // Callers that walk the tree must expect Type tags at this level.
                        n.Tag = tItem;

                        // Each type node gets its own copy of the full office hierarchy, filtered
                        // by that type through the three-argument FillOfficeTreeNode. This path
                        // neither reads nor changes the static TypeSet field.
                        TreeNode nRoot = n.Nodes.Add(ModuleManager.Instance.RootOffice.Name);
                        nRoot.Tag = ModuleManager.Instance.RootOffice;
                        nRoot.ImageIndex = ImageListHelper.GetImageIndex16X16(nRoot.Tag.GetType());
                        nRoot.SelectedImageIndex = nRoot.ImageIndex;
                        FillOfficeTreeNode(nRoot, ModuleManager.Instance.RootOffice, tItem);
                    }
                }
                root.Expand(); 
            }
            finally
            {
                tv.EndUpdate();
            }
        }

        #endregion 填充类型书

        /// <summary>
        /// 填充office树的局向节点
        /// </summary>
        /// <param name="n">树节点</param>
        /// <param name="AOffice">当前局向</param>
        private static void FillOfficeTreeNode(TreeNode n, Office AOffice, Type t)
        {
            //当前局下符合类型的子项
            foreach (SubItem item in AOffice.Items)
            {
                // Items whose runtime type is t or derives from t become leaf nodes. Their image
                // comes from their own runtime type.
                if (item.GetType() == t || item.GetType().IsSubclassOf(t))
                {
                    TreeNode tnSub = n.Nodes.Add(item.Name);
                    tnSub.Tag = item;
                    tnSub.ImageIndex = ImageListHelper.GetImageIndex16X16(tnSub.Tag.GetType());
                    tnSub.SelectedImageIndex = tnSub.ImageIndex;
                }
            }


            //当前局下的局向节点
            foreach (Office o in AOffice.Items.GetEnumerator<Office>())
            {
                //递归调用，直到没有局向子项为止
                TreeNode tnOffice = n.Nodes.Add(o.Name);
                // Every sub-office is added whether or not it holds an item of type t, so office
                // branches without matches remain. Sub-offices are read through
                // GetEnumerator<Office>() here.
                tnOffice.Tag = o;
                tnOffice.ImageIndex = ImageListHelper.GetImageIndex16X16(tnOffice.Tag.GetType());
                tnOffice.SelectedImageIndex = tnOffice.ImageIndex;
                FillOfficeTreeNode(tnOffice, o, t);
            }
        }

        #region 填充设备树旧方式

        /// <summary>
        /// 填充设备树
        /// </summary>
        /// <param name="tv">部件树</param>
        public static void FillOldStyleDeviceTree(TreeView tv)
        {
            // Builds an office-only tree first. A null type set leaves the static TypeSet field
            // null, so every node is an office tagged with its Office.
            FillOfficeTree(tv, null);
            tv.BeginUpdate();
            // The snapshot is taken before any device node exists, so the loop visits only office
            // nodes and the as-cast below always yields an Office.
            IList<TreeNode> NodeList = GetAllNodes(tv);
            foreach (TreeNode tn in NodeList)
            {
                Office o = tn.Tag as Office;

                #region 编码工作站

                ICollection<EncoderDevice> encoders = o.Items.GetItems<EncoderDevice>();
                foreach (EncoderDevice encoder in encoders)
                {
                    // Encoder nodes are appended after the office's sub-office nodes.
                    TreeNode encoderNode = tn.Nodes.Add(encoder.Name);
                    encoderNode.Tag = encoder;
                    encoderNode.ImageIndex = ImageListHelper.GetImageIndex16X16(encoder.GetType());
                    encoderNode.SelectedImageIndex = encoderNode.ImageIndex;

                    #region 编码工作站 添加主备关系子节点

                    // Each encoder's MasterRelation child devices become leaf nodes beneath it.
                    ICollection<MasterRelation> children = encoder.Children.GetItems<MasterRelation>();
                    foreach (MasterRelation masterBackupRelation in children)
                    {
                        Device masterDevice = masterBackupRelation.ChildDevice;
                        TreeNode mdNode = encoderNode.Nodes.Add(masterDevice.Name);
                        mdNode.Tag = masterDevice;
                        mdNode.ImageIndex = ImageListHelper.GetImageIndex16X16(masterDevice.GetType());
                        mdNode.SelectedImageIndex = mdNode.ImageIndex;
                    }

                    #endregion
                }

                #endregion
            }
            // The paired BeginUpdate and EndUpdate keep the tree from repainting while all offices
            // receive their device nodes.
            tv.EndUpdate();
        }

        public static void FillOldStyleDeviceTree2(TreeView tv)
        {
            // Uses the same office-only base and snapshot as FillOldStyleDeviceTree, but encoders
            // are added as plain leaves without their master-relation children.
            FillOfficeTree(tv, null);
            tv.BeginUpdate();
            IList<TreeNode> NodeList = GetAllNodes(tv);
            foreach (TreeNode tn in NodeList)
            {
                Office o = tn.Tag as Office;

                #region 编码工作站

                ICollection<EncoderDevice> encoders = o.Items.GetItems<EncoderDevice>();
                foreach (EncoderDevice encoder in encoders)
                {
                    TreeNode encoderNode = tn.Nodes.Add(encoder.Name);
                    encoderNode.Tag = encoder;
                    encoderNode.ImageIndex = ImageListHelper.GetImageIndex16X16(encoder.GetType());
                    encoderNode.SelectedImageIndex = encoderNode.ImageIndex;
                }
                #endregion
            }
            tv.EndUpdate();
        }

        #endregion 填充设备树旧方式

        #region 填充设备树旧方式

        /// <summary>
        /// 填充设备树旧方式
        /// </summary>
        /// <param name="tv">部件树</param>
        /// <param name="office">office</param>
        public static void FillOldStyleDeviceTree(TreeView tv, Office office)
        {
            // Rooted at the given office with the same office-only tree and snapshot. Here
            // CoderDevice items, with their MasterRelation children, are added under each office.
            FillOfficeTree(tv, office, null);
            tv.BeginUpdate();
            IList<TreeNode> NodeList = GetAllNodes(tv);
            foreach (TreeNode tn in NodeList)
            {
                Office o = tn.Tag as Office;

                #region 采集服务器

                ICollection<CoderDevice> coders = o.Items.GetItems<CoderDevice>();
                foreach (CoderDevice coder in coders)
                {
                    TreeNode coderNode = tn.Nodes.Add(coder.Name);
                    coderNode.Tag = coder;
                    coderNode.ImageIndex = ImageListHelper.GetImageIndex16X16(coder.GetType());
                    coderNode.SelectedImageIndex = coderNode.ImageIndex;

                    #region 采集服务器 添加主备关系子节点

                    ICollection<MasterRelation> children = coder.Children.GetItems<MasterRelation>();
                    foreach (MasterRelation masterBackupRelation in children)
                    {
                        Device masterDevice = masterBackupRelation.ChildDevice;
                        TreeNode mdNode = coderNode.Nodes.Add(masterDevice.Name);
                        mdNode.Tag = masterDevice;
                        mdNode.ImageIndex = ImageListHelper.GetImageIndex16X16(masterDevice.GetType());
                        mdNode.SelectedImageIndex = mdNode.ImageIndex;
                    }

                    #endregion
                }

                #endregion 采集服务器
            }
            tv.EndUpdate();
        }

        public static void FillOldStyleDeviceTree(TreeView tv, Office office, bool AnnunciatorAdd)
        {
            // Works like the two-argument overload, then also adds each office's
            // AnnunciatorReceiver items after the coders.
            FillOfficeTree(tv, office, null);
            tv.BeginUpdate();
            IList<TreeNode> NodeList = GetAllNodes(tv);
            foreach (TreeNode tn in NodeList)
            {
                Office o = tn.Tag as Office;

                #region 采集服务器

                ICollection<CoderDevice> coders = o.Items.GetItems<CoderDevice>();
                foreach (CoderDevice coder in coders)
                {
                    TreeNode coderNode = tn.Nodes.Add(coder.Name);
                    coderNode.Tag = coder;
                    coderNode.ImageIndex = ImageListHelper.GetImageIndex16X16(coder.GetType());
                    coderNode.SelectedImageIndex = coderNode.ImageIndex;

                    #region 采集服务器 添加主备关系子节点

                    ICollection<MasterRelation> children = coder.Children.GetItems<MasterRelation>();
                    foreach (MasterRelation masterBackupRelation in children)
                    {
                        Device masterDevice = masterBackupRelation.ChildDevice;
                        TreeNode mdNode = coderNode.Nodes.Add(masterDevice.Name);
                        mdNode.Tag = masterDevice;
                        mdNode.ImageIndex = ImageListHelper.GetImageIndex16X16(masterDevice.GetType());
                        mdNode.SelectedImageIndex = mdNode.ImageIndex;
                    }

                    #endregion
                }

                #endregion 采集服务器

                #region 播音主机

                // Each receiver becomes a three-level branch: receiver, then its AnnunciatorHost
                // children, then each host's Annunciator children.
                ICollection<AnnunciatorReceiver> receivers = o.Items.GetItems<AnnunciatorReceiver>();
                foreach (AnnunciatorReceiver receiver in receivers)
                {
                    TreeNode receiverNode = tn.Nodes.Add(receiver.Name);
                    receiverNode.Tag = receiver;
                    receiverNode.ImageIndex = ImageListHelper.GetImageIndex16X16(receiver.GetType());
                    receiverNode.SelectedImageIndex = receiverNode.ImageIndex;

                    #region 播音主机 子节点

                    foreach (AnnunciatorHost host in receiver.ChildAnnunciatorHost)
                    {
                        TreeNode hostNode = receiverNode.Nodes.Add(host.Name);
                        hostNode.Tag = host;
                        hostNode.ImageIndex = ImageListHelper.GetImageIndex16X16(host.GetType());
                        hostNode.SelectedImageIndex = hostNode.ImageIndex;

                        #region 下属广播席节点

                        // Annunciator nodes are leaves, and nothing is added below them.
                        foreach (Annunciator annunciator in host.ChildAnnunciator)
                        {
                            TreeNode annunciatorNode = hostNode.Nodes.Add(annunciator.Name);
                            annunciatorNode.Tag = annunciator;
                            annunciatorNode.ImageIndex = ImageListHelper.GetImageIndex16X16(annunciator.GetType());
                            annunciatorNode.SelectedImageIndex = annunciatorNode.ImageIndex;
                        }

                        #endregion
                    }

                    #endregion
                }

                #endregion 播音主机

            }
            tv.EndUpdate();
        }

        #endregion

        #region 填充设备树旧方式包含译码、解码、电视墙

        /// <summary>
        /// 老的填充设备树类型方式包含译码、解码、电视墙
        /// </summary>
        /// <param name="tv"></param>
        /// <param name="office"></param>
        public static void FillOldStyleDeviceTreeExtra(TreeView tv, Office office)
        {
            // Uses the same office-only base rooted at the given office. Under each office it
            // adds, in this order, encoders with their master-relation children, DecoderDevice
            // items, ScreenWall items and AnnunciatorReceiver branches.
            FillOfficeTree(tv, office, null);
            tv.BeginUpdate();
            IList<TreeNode> NodeList = GetAllNodes(tv);
            foreach (TreeNode tn in NodeList)
            {
                Office o = tn.Tag as Office;

                #region 编码工作站

                ICollection<EncoderDevice> encoders = o.Items.GetItems<EncoderDevice>();
                foreach (EncoderDevice encoder in encoders)
                {
                    TreeNode encoderNode = tn.Nodes.Add(encoder.Name);
                    encoderNode.Tag = encoder;
                    encoderNode.ImageIndex = ImageListHelper.GetImageIndex16X16(encoder.GetType());
                    encoderNode.SelectedImageIndex = encoderNode.ImageIndex;

                    #region 编码工作站 添加主备关系子节点

                    ICollection<MasterRelation> children = encoder.Children.GetItems<MasterRelation>();
                    foreach (MasterRelation masterBackupRelation in children)
                    {
                        Device masterDevice = masterBackupRelation.ChildDevice;
                        TreeNode mdNode = encoderNode.Nodes.Add(masterDevice.Name);
                        mdNode.Tag = masterDevice;
                        mdNode.ImageIndex = ImageListHelper.GetImageIndex16X16(masterDevice.GetType());
                        mdNode.SelectedImageIndex = mdNode.ImageIndex;
                    }

                    #endregion
                }

                #endregion

                #region 译码器

                ICollection<DecoderDevice> decoders = o.Items.GetItems<DecoderDevice>();
                foreach (DecoderDevice decoder in decoders)
                {
                    TreeNode decoderNode = tn.Nodes.Add(decoder.Name);
                    decoderNode.Tag = decoder;
                    // The image is chosen by the declared type rather than the runtime type, so
                    // every decoder shows the DecoderDevice icon.
                    decoderNode.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(DecoderDevice));
                }

                #endregion 译码器

                #region 电视墙

                ICollection<ScreenWall> screenWalls = o.Items.GetItems<ScreenWall>();
                foreach (ScreenWall screenWall in screenWalls)
                {
                    TreeNode screenWallNode = tn.Nodes.Add(screenWall.Name);
                    screenWallNode.Tag = screenWall;
                    // Like decoders, screen walls are leaves imaged by the ScreenWall type.
                    screenWallNode.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(ScreenWall));
                }

                #endregion 电视墙

                #region 播音主机

                ICollection<AnnunciatorReceiver> receivers = o.Items.GetItems<AnnunciatorReceiver>();
                foreach (AnnunciatorReceiver receiver in receivers)
                {
                    // Receiver, host and annunciator nodes follow the same three-level layout as
                    // in FillOldStyleDeviceTree with the flag.
                    TreeNode receiverNode = tn.Nodes.Add(receiver.Name);
                    receiverNode.Tag = receiver;
                    receiverNode.ImageIndex = ImageListHelper.GetImageIndex16X16(receiver.GetType());

                    #region 播音主机 子节点

                    foreach (AnnunciatorHost host in receiver.ChildAnnunciatorHost)
                    {
                        TreeNode hostNode = receiverNode.Nodes.Add(host.Name);
                        hostNode.Tag = host;
                        hostNode.ImageIndex = ImageListHelper.GetImageIndex16X16(host.GetType());

                        #region 下属广播席节点

                        foreach (Annunciator annunciator in host.ChildAnnunciator)
                        {
                            TreeNode annunciatorNode = hostNode.Nodes.Add(annunciator.Name);
                            annunciatorNode.Tag = annunciator;
                            annunciatorNode.ImageIndex = ImageListHelper.GetImageIndex16X16(annunciator.GetType());
                        }

                        #endregion
                    }
                    #endregion
                }

                #endregion 播音主机
            }
            tv.EndUpdate();
        }

        #endregion 填充设备树旧方式包含译码、解码、电视墙

        #region 填充指挥应用摄像机树

        /// <summary>
        /// 填充摄像机树
        /// </summary>
        /// <param name="tv"></param>
        /// <param name="office"></param>
        public static void FillCameraTree(TreeView tv, Office office)
        {
            tv.BeginUpdate();
            try
            {
                // The tree is not cleared, so the office is added as another top-level node after
                // any existing ones.
                tv.ImageList = ImageListHelper.ImageList16X16;
                TreeNode n = tv.Nodes.Add(office.Name);
                n.Tag = office;
                n.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                n.SelectedImageIndex = n.ImageIndex;
                // FillOfficeNode adds only the sub-offices that have cameras, plus this office's
                // camera encoders.
                FillOfficeNode(n, office);
                n.Expand();
            }
            finally
            {
                tv.EndUpdate();
            }
        }

        #region 填充路由局向下的相应摄像机节点

        /// <summary>
        /// 填充路由局向下的相应摄像机树
        /// </summary>
        /// <param name="routeNode">树节点</param>
        /// <param name="r">路由</param>
        public static void FillSubRouteCameraNode(TreeNode routeNode, Route r)
        {
            // routeNode must already belong to a TreeView, because the update mode is toggled
            // through routeNode.TreeView.
            routeNode.TreeView.BeginUpdate();
            try
            {
                Office o = r.RootOffice;
                // A route without a root office adds nothing, and the route node is left
                // collapsed.
                if (o != null)
                {
                    TreeNode officeNode = routeNode.Nodes.Add(o.Name);
                    officeNode.Tag = o;
                    officeNode.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                    officeNode.SelectedImageIndex = officeNode.ImageIndex;
                    FillOfficeNode(officeNode, o);
                    officeNode.Expand();
                    routeNode.Expand();
                }
            }
            finally
            {
                routeNode.TreeView.EndUpdate();
            }
        }

        #endregion

        private static void FillOfficeNode(TreeNode tn, Office office)
        {
            // Sub-offices are added first, and then this office's encoders that have cameras are
            // added by FillCameraNode, so encoder nodes follow the sub-office nodes.
            ICollection<Office> offices = office.Items.GetItems<Office>();
            foreach (Office o in offices)
            {
                // A null entry ends the loop, so any later sub-offices in the collection are not
                // added.
                if (o == null)
                    break;
                // A sub-office is shown only when GetItems<CameraDevice>(o) returns at least one
                // camera. Otherwise it and its whole branch are skipped.
                if (ModuleManagerHelper.GetItems<CameraDevice>(o).Count > 0)
                {
                    TreeNode oNode = tn.Nodes.Add(o.Name);
                    oNode.Tag = o;
                    oNode.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                    oNode.SelectedImageIndex = oNode.ImageIndex;
                    FillOfficeNode(oNode, o);
                }
            }
            FillCameraNode(tn);
        }

        private static void FillCameraNode(TreeNode officeNode)
        {
            // officeNode.Tag must hold an Office. Each caller in this file tags the node with its
            // office before calling.
            Office o = officeNode.Tag as Office;
            ICollection<EncoderDevice> encoderDevices = o.Items.GetItems<EncoderDevice>();
            foreach (EncoderDevice ed in encoderDevices)
            {
                ICollection<CameraDevice> cameraDevices = ed.GetSubDevices<CameraDevice>();
                // Encoders without camera sub-devices get no node, so every encoder node added
                // here has at least one camera leaf.
                if (cameraDevices.Count > 0)
                {
                    TreeNode edNode = officeNode.Nodes.Add(ed.Name);
                    edNode.Tag = ed;
                    edNode.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(EncoderDevice));
                    edNode.SelectedImageIndex = edNode.ImageIndex;
                    foreach (CameraDevice cd in cameraDevices)
                    {
                        TreeNode cdNode = edNode.Nodes.Add(cd.Name);
                        cdNode.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(CameraDevice));
                        cdNode.SelectedImageIndex = cdNode.ImageIndex;
                        cdNode.Tag = cd;
                    }
                }
            }
        }

        #endregion

        #endregion

        #region 处理树控件节点复选

        #region 获取选中行列表

        /// <summary>
        /// 获取选中的行列表
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <param name="tv">树控件</param>
        /// <param name="list">列表</param>
        public static void GetCheckedNodeList<T1, T2>(TreeView tv, ICollection<T2> list) where T1 : class, T2 where T2 : class
        {
            // An empty tree leaves the list unchanged.
            if (tv.Nodes.Count <= 0)
                return;
            foreach (TreeNode tn in tv.Nodes)
            {
                GetCheckedNodeList<T1, T2>(tn, list);
            }
        }

        /// <summary>
        /// 获取选中的行列表
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <param name="tn"></param>
        /// <param name="list"></param>
        private static void GetCheckedNodeList<T1, T2>(TreeNode tn, ICollection<T2> list) where T1 : class, T2 where T2 : class
        {
            // Tags of checked nodes are added only when they are T1, and they are stored as T2.
            // The walk is in pre-order and the list is never cleared, so results accumulate across
            // calls, and a tag shared by several checked nodes is added once per node unless the
            // collection itself rejects duplicates.
            if (tn.Tag is T1 && tn.Checked)
            {
                list.Add(tn.Tag as T2);
            }
            if (tn.Nodes.Count > 0)
            {
                foreach (TreeNode child in tn.Nodes)
                {
                    GetCheckedNodeList<T1, T2>(child, list);
                }
            }
        }

        #endregion

        #region 设置树的复选状态

        /// <summary>
        /// 设置树的复选状态
        /// </summary>
        /// <param name="tv"></param>
        /// <param name="list"></param>
        public static void SetCheckState<T>(TreeView tv, ICollection<T> list) where T : class
        {
            // Nothing happens for a null or empty tree or list. Checks are only ever set here,
            // never cleared, so nodes that were already checked stay checked.
            if (tv == null || tv.Nodes.Count <= 0 || list == null || list.Count <= 0)
                return;
            // The linkage handlers are detached first because setting Checked in code still raises
            // AfterCheck. Without this, each match would also check its descendants or its parent.
            PauseCheckLinkage(tv);
            tv.BeginUpdate();
            foreach (TreeNode tn in tv.Nodes)
            {
                SetCheckState<T>(tn, list);
            }
            // EnsureVisible on each match expands and scrolls to it, and this final call scrolls
            // back to the first top-level node.
            tv.Nodes[0].EnsureVisible();
            tv.EndUpdate();
            ResumeCheckLinkage(tv);
        }


        private static void SetCheckState<T> (TreeNode tn, ICollection<T> list) where T : class
        {
            object o = tn.Tag;
            // Membership uses the collection's Contains, so matching follows the equality rules of
            // T and of the collection.
            if (o is T && list.Contains(o as T))
            {
                tn.Checked = true;
                tn.EnsureVisible();
            }
            foreach (TreeNode tnChild in tn.Nodes)
            {
                SetCheckState<T>(tnChild, list);
            }
        }

        #endregion

        #region 设置树的复选联动

        /// <summary>
        /// 设置树的复选联动
        /// </summary>
        /// <param name="tv"></param>
        /// <param name="upLinkage"></param>
        /// <param name="downLinkage"></param>
        public static void SetCheckLinkage(TreeView tv, bool upLinkage, bool downLinkage)
        {
            if (downLinkage)
            {
                // Each requested handler is attached and recorded in its dictionary so that a
                // pause can restore it. The dictionaries use Add, so registering the same tree
                // twice with the same flag throws ArgumentException.
                tv.AfterCheck += new TreeViewEventHandler(tv_AfterCheckDownLinkage);
                downLinkageList.Add(tv, true);
            }
            if (upLinkage)
            {
                tv.AfterCheck += new TreeViewEventHandler(tv_AfterCheckUpLinkage);
                upLinkageList.Add(tv, true);
            }
            // On disposal, the handlers and dictionary entries are removed, so the static
            // dictionaries do not keep holding the disposed tree.
            tv.Disposed += new EventHandler(tv_Disposed);

        }

        private static void tv_Disposed(object sender, EventArgs e)
        {
            StopCheckLinkage(sender as TreeView);
        }

        private static void tv_AfterCheckUpLinkage(object sender, TreeViewEventArgs e)
        {
            TreeView tv = sender as TreeView;
            TreeNode tn = e.Node;
            // Only a leaf tagged as EncoderChildrenDevice pushes a check upward. Unchecking never
            // clears the parent.
            if (tn.Tag is EncoderChildrenDevice && tn.Nodes.Count <= 0)
            {
                if (tn.Checked)
                {
                    // Pausing keeps the parent's AfterCheck from running the down linkage, which
                    // would check every sibling. For example, checking camera C1 under encoder E
                    // checks E but leaves sibling C2 unchecked.
                    PauseCheckLinkage(tv);
                    tn.Parent.Checked = true;
                    ResumeCheckLinkage(tv);
                }
            }
        }

        private static void tv_AfterCheckDownLinkage(object sender, TreeViewEventArgs e)
        {
            TreeView tv = sender as TreeView;
            // Only nodes with children cascade. A checked or unchecked leaf causes nothing here.
            if (e.Node.Nodes.Count > 0)
            {
                // Paused so that each child's own AfterCheck re-enters neither this handler nor
                // the up handler. The single recursive pass sets the whole subtree.
                PauseCheckLinkage(tv);
                tv.BeginUpdate();
                DoCheckLinageDown(e.Node);
                tv.EndUpdate();
                ResumeCheckLinkage(tv);
            }
        }

        private static void DoCheckLinageDown(TreeNode tn)
        {
            if (tn.Nodes.Count <= 0)
                return;
            foreach (TreeNode child in tn.Nodes)
            {
                // Every descendant copies the state of the node that changed. For example,
                // unchecking encoder E unchecks all of its cameras, however deep they are.
                child.Checked = tn.Checked;
                DoCheckLinageDown(child);
            }
        }
                
        private static void StopCheckLinkage(TreeView tv)
        {
            // Removing a handler that is not attached does nothing, and Remove on a missing key
            // returns false, so this call is harmless for a tree that was never registered.
            tv.AfterCheck -= tv_AfterCheckUpLinkage;
            tv.AfterCheck -= tv_AfterCheckDownLinkage;
            upLinkageList.Remove(tv);
            downLinkageList.Remove(tv);
        }

        private static void PauseCheckLinkage(TreeView tv)
        {
            // Detaches both handlers without touching the dictionaries, so ResumeCheckLinkage can
            // still tell which ones to reattach.
            tv.AfterCheck -= tv_AfterCheckUpLinkage;
            tv.AfterCheck -= tv_AfterCheckDownLinkage;
        }

        private static void ResumeCheckLinkage(TreeView tv)
        {
            // Reattaches only what SetCheckLinkage registered. Each resume must follow a pause,
            // because calling it while the handlers are still attached would subscribe them a
            // second time.
            if (upLinkageList.ContainsKey(tv))
            {
                bool b = upLinkageList[tv];
                if (b)
                {
                    tv.AfterCheck += tv_AfterCheckUpLinkage;
                }
            }
            if (downLinkageList.ContainsKey(tv))
            {
                bool b = downLinkageList[tv];
                if (b)
                {
                    tv.AfterCheck += tv_AfterCheckDownLinkage;
                }
            }
        }

        #endregion

        #endregion

        #region 填充类别树

        /// <summary>
        /// 填充类别树
        /// </summary>
        /// <param name="tv"></param>
        public static void FillCategoryTree(TreeView tv)
        {
            // A new ImageList holding a single bitmap from ResourceService replaces any previous
            // list. The nodes set no image index of their own.
            tv.ImageList=new ImageList();
            tv.ImageList.Images.Add(ICSharpCode.Core.ResourceService.GetBitmap ("Icons.16x16.HtmlElements.ButtonElement"));
            IDNameCollection<Category> cs = ModuleManager.Instance.Categories;
            // The tree is not cleared. One top-level node is appended per category, and each is
            // filled with its subcategories.
            foreach (Category c in cs)
            {
                TreeNode tn = tv.Nodes.Add(c.Name);
                tn.Tag = c;
                FillCategoryNode(tn);
            }
        }

        private static void FillCategoryNode(TreeNode tn)
        {
            Category c = tn.Tag as Category;
            // Recurses through Categories until a category has none. The node's Tag must be a
            // Category.
            foreach (Category cTmp in c.Categories)
            {
                TreeNode tnTmp = tn.Nodes.Add(cTmp.Name);
                tnTmp.Tag = cTmp;
                FillCategoryNode(tnTmp);
            }
        }

        #endregion

        /// <summary>
        /// Shared by all trees and callers: the office fill methods write it and the two-argument
        /// FillOfficeTreeNode reads it, so the last fill's set stays in place until the next fill
        /// replaces it.
        /// </summary>
        private static TypeSet TypeSet = null;
    }
}
