/*
 * Shows the sub-items of one selected office in a tree-list view, either nested or flat, and keeps
 * those rows in step with ModuleManager create, delete, update, alarm, connection and
 * parent-office events. Setting SelectedOffice drives FillTreeListView, which filters the office's
 * items through the TypeSet in m_Filter, rebuilds every row and then calls UpdateTreeListViewItem
 * per row to set its icon and columns. Icons come from an image list built by InitImageList in
 * blocks of FixCount images, one block per overlay state. A second list view shows search results;
 * picking a hit there switches the office and selects the matching row. Event subscriptions are
 * made in the constructor and must be removed through Dispose, since the singletons would
 * otherwise keep this control alive.
 */
namespace TORTAVIA.NetView.AddIn
{
    using ICSharpCode.Core;
    using ICSharpCode.SharpDevelop;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;
    using TORTAVIA.NetView.Module;
    using TORTAVIA.NetView.Module.Collection;
    using TORTAVIA.NetView.Module.Entity;
    using TORTAVIA.NetView.UI.ListViewSort;
    using TORTAVIA.NetView.Utility;
    using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;

    /// <summary>
    /// 对对象树控件\管理器的说明.
    /// </summary>
    public partial class TreeListViewControl : UserControl, IDisposable
    {

        /// <summary>
        /// Number of base icons, one per type in Office.SubItemTypes; it is the block size of the
        /// image list, so overlay variants sit at multiples of it. With 10 types, index 3 plus the
        /// alarm block gives 3 + 10*2 = 23.
        /// </summary>
        private int FixCount;
        /// <summary>
        /// Composite icon list rebuilt by InitImageList: six blocks of FixCount images (plain, then
        /// five overlay variants), assigned as the tree's SmallImageList.
        /// </summary>
        private ImageList il;

        #region Fields
        private IContainer components;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private TreeListView treeListView;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader8;
        private Panel panel1;
        /// <summary>
        /// Types whose instances are shown; created inline so Filter is usable before the
        /// constructor body runs.
        /// </summary>
        internal TypeSet m_Filter = new TypeSet();
        /// <summary>
        /// When true, every filtered item is a top-level row with no nesting.
        /// </summary>
        private bool m_IsFlatView;
        private Panel panel2;
        private Splitter splitter1;
        private Panel panel4;
        private ListView listView;
        private Button button1;
        private ImageList imageList1;
        private Timer timer1;
        private ToolTip toolTip1;
        /// <summary>
        /// Toolbars built from the add-in tree path; the constructor adds them only when the
        /// service returned a non-null array.
        /// </summary>
        private ToolStrip[] TreeListViewToolBars;
        private ColumnHeader columnHeader9;
        private ColumnHeader columnHeader10;
        /// <summary>
        /// Office whose items fill the tree; null means the tree is empty, and FillTreeListView
        /// refuses to run.
        /// </summary>
        private Office m_SelectedOffice;


        /// <summary>
        /// Raised by the SelectedOffice setter with the new office itself as sender, not this
        /// control.
        /// </summary>
        public event EventHandler<EntityEventArgs<Office>> OfficeSelectChanged;

        /// <summary>
        /// Raised at the start of every FillTreeListView call, before the null-office check.
        /// </summary>
        public event EventHandler<EventArgs> TreeListViewUpdating;

        /// <summary>
        /// Raised from a finally block, so it follows TreeListViewUpdating even when the fill
        /// throws.
        /// </summary>
        public event EventHandler<EventArgs> TreeListViewUpdated;
        #endregion

        /// <summary>
        /// 构造方法，负责对控件的初始化。
        /// </summary>
        public TreeListViewControl()
        {


            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
            // Must follow InitializeComponent because it configures the listView instance created
            // there.
            InitializeSearchResultListView();
            // Builds the overlay icon list that UpdateTreeListViewItem indexes with FixCount
            // offsets.
            InitImageList();
            // Each subscription here has a matching removal in ClearEventHandler, which Dispose
            // calls; a new subscription must be added there too.
            ModuleManager.Instance.ItemCreated += new EventHandler<ItemEventArgs>(Instance_ItemCreated);
            ModuleManager.Instance.ItemDeleted += new EventHandler<ItemEventArgs>(Instance_ItemDeleted);
            ModuleManager.Instance.ItemUpdated += new EventHandler<ItemEventArgs>(Instance_ItemUpdated);
            ModuleManager.Instance.AlarmRaised += new EventHandler<AlarmEventArgs>(Instance_AlarmRaised);
            ModuleManager.Instance.DeviceDisConnected += new EventHandler<ConnectionStateEventArgs>(Instance_DeviceDisConnected);
            ModuleManager.Instance.Logined += new EventHandler<EventArgs>(Instance_Logined);
            ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
            PublicAdminPriseHelper.Instance.PublicPriseChanged += new PublicPriseAdminChangDelegated(Instance_PublicPriseChanged);
            ModuleManager.Instance.ParentOfficeChanged += new EventHandler<EntityEventArgs<IParentOfficeChangeable>>(Instance_ParentOfficeChanged);
            //创建快捷菜单
            this.CreateContextMenuStrip(this.treeListView, "/Zxvnms/Workbench/EntitiesManager/TreeListView/ContextMenu");
            // The toolbar path differs from the context menu path; each resulting strip is added
            // straight to this control's Controls.
            this.TreeListViewToolBars = this.CreateToolBars("/Zxvnms/Workbench/NewEntitiesManager/TreeListView/ToolBars");
            //创建工具栏
            if (this.TreeListViewToolBars != null)
            {
                foreach (ToolStrip ts in this.TreeListViewToolBars)
                {
                    Controls.Add(ts);
                }
            }
            // Rebuilds the filter from saved per-type flags; a type with no stored value defaults
            // to true and so is shown.
            this.Filter.Clear();
            foreach (Type t in Office.SubItemTypes)
            {
                bool b = ModuleManager.Instance.Context.User.PropertyService.Get(t.ToString() + EntityToggleCommand.Prefix, true);
                if (b)
                {
                    this.Filter.Add(t);
                }
            }
            // Attached only after the initial fill, so loading the saved flags does not call
            // FilterFillTreeListView, which would throw while no office is selected.
            this.Filter.Added += new EventHandler<TypeSetEventArgs>(Filter_Added);
            this.Filter.Removed += new EventHandler<TypeSetEventArgs>(Filter_Removed);

            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
            // The search pane starts hidden, with the tree filling the control.
            this.HideSearchResult();
            //读取排序列
            this.treeListView.Comparer.Column = ModuleManager.Instance.Context.User.PropertyService.Get(@"EntitiesManager.TreeListView.Sort.Column", 0);
            // Restores the sort order saved on mouse leave; SortOrder.None when nothing is stored.
            this.treeListView.Comparer.SortOrder = ModuleManager.Instance.Context.User.PropertyService.Get(@"EntitiesManager.TreeListView.Sort.Order", SortOrder.None);
            //初始化搜素结果
            new ListViewSortManager(this.listView, new Type[]                          {
                                             typeof(ListViewTextSort),
                                         typeof(ListViewTextSort),
                                         typeof(ListViewTextSort),
                                           typeof(ListViewTextSort),
                                         typeof(ListViewTextSort),  typeof(ListViewDateSort)});
            // Replaces the designer's fixed Chinese captions with localized strings;
            // ResourceService_LanguageChanged calls it again when the language changes.
            InitText();
        }

        /// <summary>
        /// Forwards the public enterprise to RemovePublicEnterPrise so its admin row disappears
        /// from the tree.
        /// </summary>
        void Instance_PublicPriseChanged(Enterprise prise)
        {
            this.RemovePublicEnterPrise(prise);
        }

        /// <summary>
        /// Finds the enterprise's row anywhere in the tree and, when the enterprise has an admin
        /// and the row has children, removes the first child row without checking its tag. No row,
        /// no children or no admin leaves the tree unchanged; a null argument is ignored.
        /// </summary>
        private void RemovePublicEnterPrise(Enterprise prise)
        {
            if (prise != null)
            {
                EnterpriseAdmin enterpriseAdmin = prise.EnterpriseAdmin;
                TreeListViewItem tn = this.GetTreeListViewItemByTag(prise);
                if (enterpriseAdmin != null)
                {
                    if ((tn != null) && (tn.Items.Count > 0))
                    {
                        TreeListViewItem tnAdmin = tn.Items[0];
                        if (tnAdmin != null)
                        {
                            tn.Items.Remove(tnAdmin);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops the row of an entity that moved to another office, together with the row of the
        /// enterprise's admin when the entity is an Enterprise. If the new parent is the office on
        /// screen, nothing is removed or added here.
        /// </summary>
        private void Instance_ParentOfficeChanged(object sender, EntityEventArgs<IParentOfficeChangeable> e)
        {
            TreeListViewItem lvi = GetTreeListViewItemByTag(e.Entity);
            // The entity is not displayed, for example because it was filtered out, so there is
            // nothing to remove.
            if (lvi == null) return;

            // Moving into the shown office keeps the existing row.
            if (e.Entity.ParentOffice == SelectedOffice) return;

            // Remove source tree lvi.
            if (lvi.Parent != null)
                lvi.Parent.Items.Remove(lvi);
            else
                this.treeListView.Items.Remove(lvi);
            // The admin row is searched for separately, since it may sit under the enterprise row
            // or at the top level.
            if (e.Entity is Enterprise)
            {
                Enterprise enterprise = (e.Entity as Enterprise);
                EnterpriseAdmin admin = enterprise.EnterpriseAdmin;
                if (admin != null)
                {
                    TreeListViewItem adminLvi = GetTreeListViewItemByTag(admin);
                    if (adminLvi != null)
                    {
                        // Remove source tree adminLvi.
                        if (adminLvi.Parent != null)
                            adminLvi.Parent.Items.Remove(adminLvi);
                        else
                            this.treeListView.Items.Remove(adminLvi);
                    }

                }
            }


        }

        /// <summary>
        /// Only refreshes the device row's icon and columns; the alarm count read in
        /// UpdateTreeListViewItem decides whether the alarm overlay is used.
        /// </summary>
        void Instance_AlarmRaised(object sender, AlarmEventArgs e)
        {
            TreeListViewItem lvi = GetTreeListViewItemByTag(e.Alarm.Device);
            if (lvi != null)
            {
                this.UpdateTreeListViewItem(lvi);
            }
        }

        /// <summary>
        /// Mirrors the constructor's subscriptions. Removal by a freshly built delegate works
        /// because delegates compare equal when target and method match. Called unconditionally
        /// from Dispose(bool).
        /// </summary>
        private void ClearEventHandler()
        {
            ModuleManager.Instance.ItemCreated -= new EventHandler<ItemEventArgs>(Instance_ItemCreated);
            ModuleManager.Instance.ItemDeleted -= new EventHandler<ItemEventArgs>(Instance_ItemDeleted);
            ModuleManager.Instance.ItemUpdated -= new EventHandler<ItemEventArgs>(Instance_ItemUpdated);
            ModuleManager.Instance.DeviceDisConnected -= new EventHandler<ConnectionStateEventArgs>(Instance_DeviceDisConnected);
            ModuleManager.Instance.AlarmRaised -= new EventHandler<AlarmEventArgs>(Instance_AlarmRaised);
            PublicAdminPriseHelper.Instance.PublicPriseChanged -= new PublicPriseAdminChangDelegated(Instance_PublicPriseChanged);
            ModuleManager.Instance.Logined -= new EventHandler<EventArgs>(Instance_Logined);
            ModuleManager.Instance.Logouted -= new EventHandler<EventArgs>(Instance_Logouted);
            ModuleManager.Instance.ParentOfficeChanged -= new EventHandler<EntityEventArgs<IParentOfficeChangeable>>(Instance_ParentOfficeChanged);
            this.Filter.Added -= new EventHandler<TypeSetEventArgs>(Filter_Added);
            this.Filter.Removed -= new EventHandler<TypeSetEventArgs>(Filter_Removed);
            ResourceService.LanguageChanged -= new EventHandler(ResourceService_LanguageChanged);
        }

        /// <summary>
        /// Scans only top-level rows and refreshes the first one whose tag is the disconnected
        /// item, compared by reference; nested rows are not refreshed here.
        /// </summary>
        void Instance_DeviceDisConnected(object sender, ConnectionStateEventArgs e)
        {
            foreach (TreeListViewItem tlvi in this.treeListView.Items)
            {
                IConnectionState item = tlvi.Tag as IConnectionState;
                if (item == e.Item)
                {
                    this.UpdateTreeListViewItem(tlvi);
                    break;
                }
            }
        }

        /// <summary>
        /// Column order is name, ID, type, remark, creator, create time, which is the sub-item
        /// order written by UpdateTreeListViewItem.
        /// </summary>
        private void InitText()
        {
            this.columnHeader5.Text = ResourceService.GetString("Dialog.HighlightingEditor.Properties.Name");
            this.columnHeader6.Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ID");
            this.columnHeader7.Text = ResourceService.GetString("ResourceEditor.ResourceEdit.TypeColumn");
            this.columnHeader8.Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Enterprise.Remark");
            this.columnHeader9.Text = ResourceService.GetString("TORTAVIA.EntitiesManager.Creator");
            this.columnHeader10.Text = ResourceService.GetString("TORTAVIA.EntitiesManager.CreateTime");
        }

        /// <summary>
        /// Re-labels the columns, rebuilds every row so type names come from the new language, and
        /// recreates the context menu with new captions.
        /// </summary>
        private void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
            this.FillTreeListView();
            //重新创建快捷菜单
            this.CreateContextMenuStrip(this.treeListView, "/Zxvnms/Workbench/EntitiesManager/TreeListView/ContextMenu");
        }

        /// <summary>
        /// Opens the filter dialog seeded with the current TypeSet; on OK the set is cleared and
        /// refilled inside BeginUpdate/EndUpdate. Cancel leaves the filter untouched.
        /// </summary>
        internal void SetFilterCommand()
        {
            
            DeviceFilter dc = new DeviceFilter();
            dc.Filter = Filter;
            if (dc.ShowDialog() == DialogResult.OK)
            {
                Filter.BeginUpdate();
                this.m_Filter.Clear();
                foreach (Type item in dc.Filter)
                {
                    this.m_Filter.Add(item);
                }
                Filter.EndUpdate();
            }
            dc.Close();
        }

        /// <summary>
        /// Any change to the filter rebuilds the tree and persists the flags.
        /// </summary>
        private void Filter_Removed(object sender, TypeSetEventArgs e)
        {
            FilterFillTreeListView();
        }

        private void Filter_Added(object sender, TypeSetEventArgs e)
        {
            FilterFillTreeListView();
        }

        /// <summary>
        /// Rebuilds the tree; if the first attempt throws, the rows are cleared and the fill is
        /// tried once more, and a second failure propagates. It then writes every type's visibility
        /// flag under the same keys the constructor reads.
        /// </summary>
        private void FilterFillTreeListView()
        {
            try
            {

                FillTreeListView();
            }
            catch (Exception ex)
            {
                this.treeListView.Items.Clear();
                FillTreeListView();
            }
            
            foreach (Type t in Office.SubItemTypes)
            {
                ModuleManager.Instance.Context.User.PropertyService.Set(t.ToString() + EntityToggleCommand.Prefix, Filter.Contains(t));
            }

        }

        public TypeSet Filter
        {
            get { return this.m_Filter; }
        }

        /// <summary>
        /// Switching modes rebuilds all rows; setting the current value again does nothing.
        /// </summary>
        public bool IsFlatView
        {
            get { return this.m_IsFlatView; }
            set
            {
                if (this.m_IsFlatView != value)
                {
                    this.m_IsFlatView = value;
                    this.FillTreeListView();
                }
            }
        }

        /// <summary>
        /// Unsubscribes the item, connection, login and logout events, saves the filter flags and
        /// empties both lists. Alarm, parent-office, public-enterprise, filter and language
        /// handlers stay attached, and since Logined is removed, a later login does not refill this
        /// control through this handler.
        /// </summary>
        void Instance_Logouted(object sender, EventArgs e)
        {
            ModuleManager.Instance.ItemCreated -= new EventHandler<ItemEventArgs>(Instance_ItemCreated);
            ModuleManager.Instance.ItemDeleted -= new EventHandler<ItemEventArgs>(Instance_ItemDeleted);
            ModuleManager.Instance.ItemUpdated -= new EventHandler<ItemEventArgs>(Instance_ItemUpdated);
            ModuleManager.Instance.DeviceDisConnected -= new EventHandler<ConnectionStateEventArgs>(Instance_DeviceDisConnected);
            ModuleManager.Instance.Logined -= new EventHandler<EventArgs>(Instance_Logined);
            ModuleManager.Instance.Logouted -= new EventHandler<EventArgs>(Instance_Logouted);

            foreach (Type t in Office.SubItemTypes)
            {
                ModuleManager.Instance.Context.User.PropertyService.Set(t.ToString() + EntityToggleCommand.Prefix, Filter.Contains(t));
            }

            this.treeListView.Items.Clear();
            this.listView.Items.Clear();
        }

        /// <summary>
        /// Rebuilds the tree for the office already selected; FillTreeListView throws if none is
        /// set.
        /// </summary>
        void Instance_Logined(object sender, EventArgs e)
        {
            this.FillTreeListView();
        }

        /// <summary>
        /// Finds the row anywhere in the tree; a rename updates the text, selects the row and
        /// scrolls it into view, then the icon and columns are refreshed. Every exception is
        /// swallowed, so a failed refresh leaves the row as it was.
        /// </summary>
        private void Instance_ItemUpdated(object sender, ItemEventArgs e)
        {
            LoggingService.Debug("Instance_ItemUpdated");
            try
            {
                TreeListViewItem lvi = this.GetTreeListViewItemByTag(e.Item);
                if (lvi != null)
                {
                    if (lvi.Text != e.Item.Name)
                    {
                        lvi.Text = e.Item.Name;
                        lvi.Selected = true;
                        lvi.EnsureVisible();
                    }
                    this.UpdateTreeListViewItem(lvi);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Removes the row from its parent's children or from the top level; an item without a row
        /// is ignored. Child rows go with it.
        /// </summary>
        private void Instance_ItemDeleted(object sender, ItemEventArgs e)
        {
            TreeListViewItem lvi = this.GetTreeListViewItemByTag(e.Item);
            if (lvi != null)
            {
                if (lvi.Parent != null)
                    lvi.Parent.Items.Remove(lvi);
                else
                    this.treeListView.Items.Remove(lvi);

            }

        }

        /// <summary>
        /// A new item is shown only if it is a SubItem, its exact runtime type is in the filter and
        /// it belongs to the office on screen; other creations are ignored until the next full
        /// fill.
        /// </summary>
        private void Instance_ItemCreated(object sender, ItemEventArgs e)
        {
            SubItem si = e.Item as SubItem;
            if (si != null)
            {
                if (this.Filter.Contains(si.GetType()))
                {
                    if (si.ParentOffice == SelectedOffice)
                    {
                        if (!this.IsFlatView)
                        {

                            this.AddTreeListViewItem(si);
                        }
                        else
                        {
                            this.AddTreeListViewItemFlatView(si);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Places a new row under the row of its logical parent when that parent row can be found,
        /// otherwise at the top level. Plain types go to the top; a PhysicalCenterServer goes under
        /// the center server; encoder children, AI devices with a parent, enterprise admins,
        /// annunciators and annunciator hosts go under their owners. Parent lookups search only
        /// top-level rows, apart from the annunciator's host lookup.
        /// </summary>
        private void AddTreeListViewItem(SubItem si)
        {
            TreeListViewItem tlvi = null;
            // Matches every type without a special parent rule, including an AIDevice whose
            // ParentDevice is null; the blocks below handle the rest, so each SubItem gets a row.
            if ((!(si is EncoderChildrenDevice)) && (!(si is EnterpriseAdmin)) && (!(si is Annunciator)) && (!(si is AnnunciatorHost)) && (!(si is AIDevice) || ((si as AIDevice).ParentDevice == null)))
            {
                if (si is PhysicalCenterServer)
                {
                    // Looks up the center server row among top-level rows only.
                    TreeListViewItem lvi = this.GetTreeListViewItem(ModuleManager.Instance.CenterServer);
                    if (lvi == null)
                    {
                        tlvi = this.treeListView.Items.Add(si.Name);
                    }
                    else
                    {
                        tlvi = lvi.Items.Add(si.Name);
                    }
                }
                else
                {
                    tlvi = this.treeListView.Items.Add(si.Name);
                }
               
            }
            // The encoder row must be top-level to be found; otherwise the child becomes a
            // top-level row.
            if ((si is EncoderChildrenDevice))
            {
                EncoderChildrenDevice encoderDevice = si as EncoderChildrenDevice;
                TreeListViewItem lvi = this.GetTreeListViewItem(encoderDevice.EncoderDevice);
                if (lvi != null)
                {
                    tlvi = lvi.Items.Add(encoderDevice.Name);
                }
                else
                {
                    tlvi = this.treeListView.Items.Add(encoderDevice.Name);
                }
            }
            // An AI device with a parent device nests under that device's top-level row when one
            // exists.
            if ((si is AIDevice) && ((si as AIDevice).ParentDevice != null))
            {
                AIDevice aIDevice = si as AIDevice;
                TreeListViewItem lvi = this.GetTreeListViewItem(aIDevice.ParentDevice);
                if (lvi != null)
                {
                    tlvi = lvi.Items.Add(aIDevice.Name);
                }
                else
                {
                    tlvi = this.treeListView.Items.Add(aIDevice.Name);
                }
            }

            // The admin goes under its enterprise row; FillTreeListView later removes the public
            // enterprise's first child row again.
            if (si is EnterpriseAdmin)
            {
                EnterpriseAdmin enterpriseAdmin = si as EnterpriseAdmin;
                TreeListViewItem lvi = this.GetTreeListViewItem(enterpriseAdmin.Enterprise);
                if (lvi != null)
                {
                    tlvi = lvi.Items.Add(enterpriseAdmin.Name);
                }
                else
                {
                    tlvi = this.treeListView.Items.Add(enterpriseAdmin.Name);
                }
            }
            // An annunciator is placed under its host. When the receiver row is top-level, the
            // host is searched among the receiver's children; otherwise among top-level rows.
            // Missing host falls back to the receiver row, then to the top level. Example:
            // receiver R at top, host H under R, gives annunciator under H.
            if (si is Annunciator)
            {
                Annunciator annunciator = si as Annunciator;
                TreeListViewItem lviHost = null;
                if (this.GetTreeListViewItem(annunciator.ParentHost.ParentReceiver) != null)
                {
                    lviHost = this.GetTreeListViewItem(annunciator.ParentHost, this.GetTreeListViewItem(annunciator.ParentHost.ParentReceiver));
                }
                else
                {
                    lviHost = this.GetTreeListViewItem(annunciator.ParentHost);
                }
                if (lviHost != null)
                {
                    tlvi = lviHost.Items.Add(annunciator.Name);
                }
                else
                {
                    TreeListViewItem lvi = this.GetTreeListViewItem(annunciator.ParentHost.ParentReceiver);
                    if (lvi != null)
                    {
                        tlvi = lvi.Items.Add(annunciator.Name);
                    }
                    else
                    {
                        tlvi = this.treeListView.Items.Add(annunciator.Name);
                    }
                }
            }
            // A host nests under its receiver's top-level row when present.
            if (si is AnnunciatorHost)
            {
                AnnunciatorHost annunciatorHost = si as AnnunciatorHost;
                TreeListViewItem lvi = this.GetTreeListViewItem(annunciatorHost.ParentReceiver);
                if (lvi != null)
                {
                    tlvi = lvi.Items.Add(annunciatorHost.Name);
                }
                else
                {
                    tlvi = this.treeListView.Items.Add(annunciatorHost.Name);
                }
            }

            // Tag links the row to its entity; all by-tag lookups compare this reference, so it
            // must be the same instance the ModuleManager events carry.
            if (tlvi != null)
            {
                tlvi.Tag = si;
                this.UpdateTreeListViewItem(tlvi);
                tlvi.EnsureVisible();
            }

        }

        /// <summary>
        /// Flat mode ignores parent relations and always appends at the top level.
        /// </summary>
        private void AddTreeListViewItemFlatView(SubItem si)
        {
            TreeListViewItem lvi = this.treeListView.Items.Add(si.Name);
            lvi.Tag = si;
            this.UpdateTreeListViewItem(lvi);
        }

       /// <summary>
       /// Walks the whole tree in pre-order and returns the first row whose tag is the same
       /// reference, or null. Each call builds a new flat list of all rows, so cost grows with the
       /// tree size.
       /// </summary>
       private TreeListViewItem GetTreeListViewItemByTag(object tag)
        {
            IList<TreeListViewItem> items = GetAllTreeListViewItems(this.treeListView);
            foreach (TreeListViewItem item in items)
            {
                if (item.Tag == tag)
                {
                    return item;
                }
            }
            return null;
        }

       /// <summary>
       /// Returns every row of the tree, nested ones included, depth-first with parents before
       /// their children.
       /// </summary>
       public static IList<TreeListViewItem> GetAllTreeListViewItems(TreeListView tv)
       {
           TreeListViewItemsHelper helper = new TreeListViewItemsHelper(tv);
           return helper.TreeListViewItems;
       }


        /// <summary>
        /// Rebuilds all rows for the selected office. Requires SelectedOffice to be non-null, else
        /// it throws after raising TreeListViewUpdating, and the finally block still raises
        /// TreeListViewUpdated. Items are filtered by exact type, the view is cleared and refilled
        /// in the chosen mode, the status bar shows the filtered count and finally the public
        /// enterprise's admin row is removed.
        /// </summary>
        public void FillTreeListView()
        {
            EventHandler<EventArgs> eh = this.TreeListViewUpdating;
            if (eh != null)
            {
                eh(this, EventArgs.Empty);
            }
            try
            {
                if (this.m_SelectedOffice == null)
                {
                    // Thrown before any row is touched, so the old rows stay on screen and the
                    // public-enterprise step below is skipped.
                    throw new NullReferenceException("Office不能为空.");
                }

                // Falls back to the shared image lists only when no list or an empty list is
                // assigned; the list from InitImageList normally stays.
                if (this.treeListView.SmallImageList == null || this.treeListView.SmallImageList.Images.Count == 0)
                {
                    this.treeListView.SmallImageList = ImageListHelper.ImageList16X16;
                    this.treeListView.SmallImageList.ColorDepth = ColorDepth.Depth32Bit;
                    this.treeListView.LargeImageList = ImageListHelper.ImageList32X32;
                }
                // Collects the items whose exact type is in the filter; subclasses of a filtered
                // type are not matched unless listed themselves.
                IDNameCollection<SubItem> sis = new IDNameCollection<SubItem>();
                foreach (SubItem si in this.m_SelectedOffice.Items)
                {
                    if (Filter.Contains(si.GetType()))
                    {
                        sis.Add(si);
                    }
                }

                // Suspends redraw during the rebuild; EndUpdate sits in a finally so redraw
                // resumes even if the fill throws.
                this.treeListView.BeginUpdate();
                try 
	            {	        
                    // Selection is cleared before removal so no selection refers to rows being
                    // discarded.
                    this.treeListView.SelectedItems.Clear();
                    foreach (TreeListViewItem item in this.treeListView.Items)
                    {
                        item.Collapse();
                    }
                    this.treeListView.Items.Clear();
                    // Tree mode nests rows through InternalFillTreeListView; flat mode lists them
                    // all at the top level.
                    if (!IsFlatView)
                    {                        
                        this.InternalFillTreeListView(sis);
                    }
                    else
                    {
                        this.InternalFillTreeListViewFlatView(sis);
                    }
	            } finally
                {
                    this.treeListView.EndUpdate();
                }
                // The count is the number of filtered items, such as 12 when 12 of 20 pass the
                // filter, including rows later removed as the public admin.
                StatusBarService.SetMessage(string.Format(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.AllItems"), sis.Count));
            }
            finally
            {
                EventHandler<EventArgs> eh2 = this.TreeListViewUpdated;
                if (eh2 != null)
                {
                    eh2(this, EventArgs.Empty);
                }
            }
            // Failures while removing the public enterprise's admin are ignored so the fill itself
            // still counts as done.
            try
            {
                // 去掉专有企业对列表显示的影响
                Enterprise publicPrise = PublicAdminPriseHelper.Instance.PublicPrise;
                if (publicPrise != null)
                {
                    RemovePublicEnterPrise(publicPrise);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Adds one top-level row per item and reports progress; WorkDone is set before the
        /// increment, so it goes 0, 1, ... up to Count - 1 before Done.
        /// </summary>
        private void InternalFillTreeListViewFlatView(IDNameCollection<SubItem> sis)
        {
            string message = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Refreshing");
            StatusBarService.ProgressMonitor.BeginTask(message, sis.Count, false);
            int count = 0;
            foreach (SubItem item in sis)
            {
                TreeListViewItem tli = this.treeListView.Items.Add(item.Name);
                tli.Tag = item;
                this.UpdateTreeListViewItem(tli);
                StatusBarService.ProgressMonitor.WorkDone = count++;
                // Pumps queued messages after every row to keep the UI responsive, which also lets
                // other event handlers of this control run in the middle of the fill.
                Application.DoEvents();
            }
            StatusBarService.ProgressMonitor.Done();
        }

        /// <summary>
        /// Returns true when any parent relation of the server has a VirtualF5InputServer as parent
        /// device; false when Parents is null or no parent matches.
        /// </summary>
        private bool CheckVirtualInputVisible(InputServer server)
        {

            if (server.Parents != null)
            {
                foreach (IDeviceRelation ideviceRelation in server.Parents)
                {
                    if (ideviceRelation.ParentDevice is VirtualF5InputServer)//父亲如果是虚拟解码器，则可见
                        return true;
                }
            }
            return false;

        }
        /// <summary>
        /// Sets a row's icon and its five detail columns from the SubItem in its tag; rows with any
        /// other tag are left alone. Icon offsets by block: connected +FixCount, connecting +5F,
        /// not connected with alarms +2F, started +3F, paused +4F. With FixCount 20 and base 7: 27,
        /// 107, 47, 67, 87.
        /// </summary>
        internal void UpdateTreeListViewItem(TreeListViewItem item)
        {
            SubItem subItem = item.Tag as SubItem;
            if (subItem != null)
            {
                // Base icon for the runtime type; the state blocks below add multiples of FixCount
                // to it.
                int imageIndex = ImageListHelper.GetImageIndex16X16(subItem.GetType());

                IConnectionState item2 = subItem as IConnectionState;
                if (item2 != null)
                {
                    if (item2.ConnectionState == ConnectionState.Connected)
                    {
                        item.ImageIndex = imageIndex + FixCount;
                    }
                    else if (item2.ConnectionState == ConnectionState.Connecting)
                    {
                        item.ImageIndex = imageIndex + FixCount * 5;
                    }
                    else
                    {
                        // Any state other than Connected or Connecting uses the plain icon unless
                        // the device has alarms.
                        item.ImageIndex = imageIndex;
                        if (subItem is Device)
                        {
                            if ((subItem as Device).Alarms.Count > 0)
                            {
                                item.ImageIndex = imageIndex + FixCount * 2;
                            }
                        }
                    }
                }
                else
                {
                    item.ImageIndex = imageIndex;
                }
                // Role and enterprise state are checked after connection state, so a started or
                // paused state replaces any connection icon.
                if (subItem is Role)
                {
                    Role role = subItem as Role;

                    if (role.State == State.Started)
                        item.ImageIndex = imageIndex + FixCount * 3;
                    else if (role.State == State.Paused)
                        item.ImageIndex = imageIndex + FixCount * 4;

                }
                // An enterprise shows its admin's started or paused state; an enterprise without
                // an admin keeps the icon set above.
                if (subItem is Enterprise)
                {
                    Enterprise prise = subItem as Enterprise;
                    if (prise.EnterpriseAdmin != null && prise.EnterpriseAdmin.State == State.Started)
                        item.ImageIndex = imageIndex + FixCount * 3;
                    else if (prise.EnterpriseAdmin != null && prise.EnterpriseAdmin.State == State.Paused)
                        item.ImageIndex = imageIndex + FixCount * 4;
                }

                // Each column is added when missing and overwritten otherwise, so repeated
                // refreshes never duplicate sub-items. Index 1 is the ID column.
                if (item.SubItems.Count < 2)
                    item.SubItems.Add(subItem.ID);
                else
                    item.SubItems[1].Text = subItem.ID;
                // Columns 2 to 5 are written only when UIInfo exists for the item; without it the
                // row shows only name and ID.
                UIInfo uiInfo = UIInfo.GetUIInfo(subItem);
                if (uiInfo != null)
                {
                    if (item.SubItems.Count < 3)
                        item.SubItems.Add(uiInfo.TypeName);
                    else
                        item.SubItems[2].Text = uiInfo.TypeName;

                    if (item.SubItems.Count < 4)
                        item.SubItems.Add(subItem.Description);
                    else
                        item.SubItems[3].Text = subItem.Description;
                    // Column 4 takes the creator's name, column 5 the creation time, or an empty
                    // string when CreateTime is null.
                    if (item.SubItems.Count < 5)
                        item.SubItems.Add(subItem.Creator.Name);
                    else
                        item.SubItems[4].Text = subItem.Creator.Name;
                    if (item.SubItems.Count < 6)
                        if (subItem.CreateTime != null)
                            item.SubItems.Add(subItem.CreateTime.ToString());
                        else
                            item.SubItems.Add("");
                    else
                        if (subItem.CreateTime != null)
                            item.SubItems[5].Text = subItem.CreateTime.ToString();
                        else
                            item.SubItems[5].Text = string.Empty;

                }

            }
        }

        /// <summary>
        /// Searches top-level rows only, comparing tags by reference; nested rows are never
        /// returned.
        /// </summary>
        private TreeListViewItem GetTreeListViewItem(SubItem si)
        {
            foreach (TreeListViewItem lv in this.treeListView.Items)
            {
                if (lv.Tag == si)
                    return lv;
            }
            return null;
        }
        /// <summary>
        /// Searches only the direct children of the given row.
        /// </summary>
        private TreeListViewItem GetTreeListViewItem(SubItem si, TreeListViewItem lvi)
        {

            foreach (TreeListViewItem tlv in lvi.Items)
            {
                if (tlv.Tag == si)
                    return tlv;
            }
            return null;
        }
        #region

        /// <summary>
        /// Double-clicking an office row opens that office in the tree. Any other entity opens its
        /// property editor; on OK the tree is rebuilt and the edited entity's row is expanded
        /// fully.
        /// </summary>
        private void treeListView_DoubleClick(object sender, EventArgs e)
        {
            ListView list = sender as ListView;

            if (list.SelectedItems.Count > 0)
            {
                BaseItem item = list.SelectedItems[0].Tag as BaseItem;


                if (item is Office)
                {
                    this.SelectedOffice = item as Office;
                    return;
                }
                //修改对象属性
                if (DefaultItemEditor.Show(item) == DialogResult.OK)
                {
                    this.FillTreeListView();
                    TreeListViewItem lvi = GetTreeListViewItemByTag(item);
                    if (lvi != null)
                    {
                        lvi.ExpandAll();
                    }
                }
            }

        }


        /// <summary>
        /// Changing the office raises OfficeSelectChanged, then either clears the rows for null,
        /// avoiding the exception FillTreeListView would throw, or rebuilds them. Assigning the
        /// current office again does nothing, so it does not refresh.
        /// </summary>
        public Office SelectedOffice
        {
            get { return this.m_SelectedOffice; }
            set
            {
                if (this.m_SelectedOffice != value)
                {
                    this.m_SelectedOffice = value;
                    EventHandler<EntityEventArgs<Office>> eh = this.OfficeSelectChanged;
                    if (eh != null)
                    {
                        eh(this.m_SelectedOffice, new EntityEventArgs<Office>(this.m_SelectedOffice));
                    }
                    if (value == null)
                    {
                        this.treeListView.Items.Clear();
                        return;
                    }
                    this.FillTreeListView();
                }

            }
        }

        /// <summary>
        /// Rebuilds the tree only when the given office is the one on screen; the comparison is by
        /// reference.
        /// </summary>
        public void RefreshOffice(Office office)
        {
            if (SelectedOffice == office)
            {
                this.FillTreeListView();
            }
        }


        #endregion
        #region 内部方法
        /// <summary>
        /// Assigns the menu only when the add-in path exists and the menu has entries; otherwise
        /// the control keeps whatever menu it had.
        /// </summary>
        private void CreateContextMenuStrip(Control c, string path)
        {
            if (AddInTree.ExistsTreeNode(path))
            {
                ContextMenuStrip cms = MenuService.CreateContextMenu(c, path);
                if (cms != null && cms.Items.Count > 0)
                {
                    c.ContextMenuStrip = cms;
                }
            }
        }

        /// <summary>
        /// The tree-list view is passed as the owner, so commands on these toolbars act in its
        /// context.
        /// </summary>
        private ToolStrip[] CreateToolBars(string path)
        {
            ToolStrip[] toolBars = ToolbarService.CreateToolbars(this.treeListView, path);
            return toolBars;
        }

       

        /// <summary>
        /// Refreshes each toolbar's state through ToolbarService and repaints it; called on every
        /// selection change.
        /// </summary>
        internal void UpdateToolbar()
        {
            foreach (ToolStrip item in this.TreeListViewToolBars)
            {
                ToolbarService.UpdateToolbar(item);
                item.Refresh();
            }
        }


        #endregion

        /// <summary>
        /// Toolbar items depend on the selected row, so they are re-evaluated on each change.
        /// </summary>
        private void treeListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            this.UpdateToolbar();
        }

        /// <summary>
        /// The small close button on the search pane hides it again.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            this.HideSearchResult();
        }

        /// <summary>
        /// Hides the search pane and splitter and lets the tree fill the control.
        /// </summary>
        public void HideSearchResult()
        {
            this.panel2.Visible = false;
            this.splitter1.Visible = false;
            this.panel1.Dock = DockStyle.Fill;
        }
        /// <summary>
        /// Docks the tree to the top at its current height, with the splitter and search pane
        /// filling the space below.
        /// </summary>
        public void ShowSearchResult()
        {
            this.panel2.Visible = true;
            this.splitter1.Visible = true;
            this.panel1.Dock = DockStyle.Top;
        }

        /// <summary>
        /// Reads the splitter's visibility, which Show and Hide always toggle together with the
        /// pane.
        /// </summary>
        public bool SearchResultVisible
        {
            get { return this.splitter1.Visible; }
        }

        /// <summary>
        /// Fills the search list with the given items, skipping the public enterprise's admin by
        /// ID, then shows the pane. The finally block shows the pane and ends the list update even
        /// if filling fails.
        /// </summary>
        internal void ShowExpressSearchResult(List<SubItem> ls)
        {
            this.listView.BeginUpdate();
            try
            {
                StatusBarService.ProgressMonitor.BeginTask(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Refreshing"), ls.Count, false);
                this.listView.Items.Clear();
                // Post-increment makes progress go 0 .. Count - 1, as in the flat fill.
                int count = 0;
                // 专有企业的管理员不应在搜索出来的结果中显示
                EnterpriseAdmin publicAdmin = null;

                // If the public enterprise cannot be read, no item is skipped.
                try
                {
                    Enterprise publicPrise = PublicAdminPriseHelper.Instance.PublicPrise;
                    if (publicPrise != null)
                    {
                        publicAdmin = publicPrise.EnterpriseAdmin;
                    }
                }
                catch (Exception)
                {

                }
                foreach (SubItem si in ls)
                {
                    // 去掉专有企业
                    if (publicAdmin != null && si.ID == publicAdmin.ID)
                    {
                        continue;
                    }
                    ListViewItem lvi = this.listView.Items.Add(si.Name);

                    lvi.Text = si.Name;
                    lvi.ImageIndex = ImageListHelper.GetImageIndex16X16(si.GetType());
                    lvi.SubItems.Add(si.ID);
                    // Uses the type overload of GetUIInfo, unlike the tree, which passes the
                    // instance.
                    lvi.SubItems.Add(UIInfo.GetUIInfo(si.GetType()).TypeName);
                    lvi.SubItems.Add(si.Description);
                    // The fifth column, the full path, is added only for items with a parent
                    // office, so other rows have four columns.
                    if (si.ParentOffice != null)
                    {
                        lvi.SubItems.Add(si.GetFullPath());
                    }

                    lvi.Tag = si;
                    StatusBarService.ProgressMonitor.WorkDone = count++;
                    Application.DoEvents();
                }
                // The header shows the total count passed in, skipped admin included, for example
                // the localized name followed by the formatted count of 5 in parentheses.
                this.listView.Columns[0].Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Name") + "(" + string.Format(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.AllItems"), ls.Count) + ")";
                this.listView.Focus();

                StatusBarService.ProgressMonitor.Done();
            }
            finally
            {
                this.ShowSearchResult();
                this.listView.EndUpdate();
            }

        }

        /// <summary>
        /// Adds the search list's five columns in code: name, ID, type, remark, parent office, in
        /// the order ShowExpressSearchResult writes its sub-items. Images come from the shared 16
        /// and 32 pixel lists.
        /// </summary>
        private void InitializeSearchResultListView()
        {
            this.listView.SmallImageList = ImageListHelper.ImageList16X16;
            this.listView.SmallImageList.ColorDepth = ColorDepth.Depth32Bit;
            this.listView.LargeImageList = ImageListHelper.ImageList32X32;
            ColumnHeader ch1 = new ColumnHeader();
            ColumnHeader ch2 = new ColumnHeader();
            ColumnHeader ch3 = new ColumnHeader();
            ColumnHeader ch4 = new ColumnHeader();
            ColumnHeader ch5 = new ColumnHeader();
            this.listView.AllowColumnReorder = true;
            this.listView.Columns.AddRange(new ColumnHeader[]{
            ch1,
             ch2,
            ch3,
            ch4,
            ch5});
            this.listView.Dock = DockStyle.Fill;
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(655, 340);
            this.listView.TabIndex = 15;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = View.Details;
            ch1.Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Name");
            ch1.Width = 144;

            ch2.Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ID");
            ch2.Width = 125;

            ch3.Text = ResourceService.GetString("Dialog.SelectReferenceDialog.TypeHeader");
            ch3.Width = 118;

            ch4.Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Enterprise.Remark");
            ch4.Width = 165;

            ch5.Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ParentOffice");
            ch5.Width = 200;
        }

        /// <summary>
        /// One-shot: the timer fires once after its 3000 ms interval, turns itself off and hides
        /// the balloon shown by listView_SelectedIndexChanged.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            this.timer1.Enabled = false;
            toolTip1.Hide(this.listView);

        }

        private void treeListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {

        }

        /// <summary>
        /// Saves the current sort column and order under the keys the constructor reads; any
        /// failure is ignored so leaving the view never throws.
        /// </summary>
        private void treeListView_MouseLeave(object sender, EventArgs e)
        {
            //保存排序列
            try
            {
                ModuleManager.Instance.Context.User.PropertyService.Set(@"EntitiesManager.TreeListView.Sort.Column", this.treeListView.Comparer.Column);
                ModuleManager.Instance.Context.User.PropertyService.Set(@"EntitiesManager.TreeListView.Sort.Order", this.treeListView.Comparer.SortOrder);
            }
            catch { }
        }

        /// <summary>
        /// Selects and scrolls to the entity's row when it is displayed; otherwise nothing changes,
        /// including the selection.
        /// </summary>
        internal void GoToSubItem(SubItem si)
        {

            TreeListViewItem lvi = this.GetTreeListViewItemByTag(si);
            if (lvi != null)
            {
                this.treeListView.SelectedItems.Clear();
                lvi.Selected = true;
                lvi.EnsureVisible();
                return;
            }
        }


        /// <summary>
        /// Selecting a search hit switches to its parent office (a rebuild only if the office
        /// differs), then selects its row. If the row is missing, for example filtered out, a
        /// balloon appears 65 pixels above the hit and the timer hides it after three seconds. Hits
        /// with no parent office switch to the root office.
        /// </summary>
        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.listView.SelectedItems.Count > 0)
            {
                SubItem item = this.listView.SelectedItems[0].Tag as SubItem;
                if (item != null)
                {
                    if (item.ParentOffice != null)
                    {
                        this.SelectedOffice = item.ParentOffice;
                        TreeListViewItem lvi = this.GetTreeListViewItemByTag(item);
                        if (lvi != null)
                        {
                            lvi.Selected = true;                           
                            lvi.EnsureVisible();
                            return;
                        }
                        // The timer is stopped and the previous balloon hidden first, so a fast
                        // series of selections restarts the three-second countdown.
                        this.timer1.Enabled = false;
                        toolTip1.Hide(this.listView);
                        this.toolTip1.ToolTipTitle = item.Name;
                        this.toolTip1.Show("没有找到对应的显示项,可能被过滤显示了.", this.listView, this.listView.SelectedItems[0].Position.X, this.listView.SelectedItems[0].Position.Y - 65);
                        this.listView.Focus();
                        this.timer1.Enabled = true;
                    }
                    else
                        this.SelectedOffice = ModuleManager.Instance.RootOffice;
                }
            }
        }

        /// <summary>
        /// Opens the editor for the hit; the dialog result is not used and the search list is not
        /// refreshed.
        /// </summary>
        private void listView_DoubleClick(object sender, EventArgs e)
        {
            if (this.listView.SelectedItems.Count > 0)
            {
                SubItem item = this.listView.SelectedItems[0].Tag as SubItem;
                DefaultItemEditor.Show(item);
            }
        }



        /// <summary>
        /// 释放占用的资源。
        /// </summary>
        void IDisposable.Dispose()
        {
            // Forwards to Component.Dispose(), which runs Dispose(true) and so unsubscribes all
            // events.
            this.Dispose();

        }

        #region 重命名方法


        /// <summary>
        /// Commits an in-place rename through SubItem.Rename. LabelEdit is switched off after every
        /// edit, so whoever starts editing must enable it again. If Rename throws, the edit is
        /// cancelled, the old name is restored on both the entity and the row, and the error is
        /// shown.
        /// </summary>
        private void treeListView_AfterLabelEdit(object sender, TreeListViewLabelEditEventArgs e)
        {
            TreeListView lv = this.treeListView;
            if (lv != null)
            {
                lv.LabelEdit = false;
                if (!e.Cancel && lv.SelectedItems.Count > 0)
                {
                    if (lv.SelectedItems[0] != null)
                    {
                        TreeListViewItem lvi = lv.SelectedItems[0];
                        SubItem subItem = lvi.Tag as SubItem;
                        string name = subItem.Name;
                        try
                        {
                            subItem.Rename(e.Label);
                        }
                        catch (Exception ex)
                        {
                            e.Cancel = true;
                            subItem.Name = name;
                            if (lvi.Text != name)
                            {
                                lvi.Text = name;
                            }
                            MessageService.ShowError(ex.Message);
                            lvi.Selected = true;
                        }
                        lvi.EnsureVisible();
                    }
                }

            }

        }



        /// <summary>
        /// A single static switch, CanLabelEdit, gates renaming for every instance of this control.
        /// </summary>
        private void treeListView_BeforeLabelEdit(object sender, TreeListViewBeforeLabelEditEventArgs e)
        {
            if (!CanLabelEdit)
            {
                e.Cancel = true;
                return;
            }
        }


        #endregion
        /// <summary>
        /// 是否允许修改名称....总开关
        /// </summary>
        internal static bool CanLabelEdit;
        /// <summary>
        /// Only rows whose entity can change parent office start a drag; the ListViewItem itself is
        /// the drag data, with Move as the only effect.
        /// </summary>
        private void treeListView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (e.Item is ListViewItem && (e.Item as ListViewItem).Tag is IParentOfficeChangeable)
            {
                this.DoDragDrop(e.Item, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Set while batch mode is on and an item is created; cleared when normal handling is
        /// restored.
        /// </summary>
        public bool BatchCreationExcuted;

        /// <summary>
        /// Starts batch mode: creations no longer add rows and only set BatchCreationExcuted. It
        /// must be paired with AddItemCreatedEventHandler, since calling either twice leaves a
        /// handler subscribed twice.
        /// </summary>
        public void DeleteItemCreatedEventHandler()
        {
            ModuleManager.Instance.ItemCreated -= new EventHandler<ItemEventArgs>(Instance_ItemCreated);

            ModuleManager.Instance.ItemCreated += new EventHandler<ItemEventArgs>(Help_Instance_ItemCreated);
        }

        private void Help_Instance_ItemCreated(object sender, ItemEventArgs e)
        {
            BatchCreationExcuted = true;
        }

        /// <summary>
        /// Ends batch mode by restoring row creation and resetting the flag; rows created during
        /// the batch appear only after a full fill.
        /// </summary>
        public void AddItemCreatedEventHandler()
        {
            ModuleManager.Instance.ItemCreated += new EventHandler<ItemEventArgs>(Instance_ItemCreated);
            ModuleManager.Instance.ItemCreated -= new EventHandler<ItemEventArgs>(Help_Instance_ItemCreated);

            BatchCreationExcuted = false;
        }

        /// <summary>
        /// Builds a new image list: one base icon per type in Office.SubItemTypes, then five blocks
        /// of the same icons with overlays (disconnect and alarm bottom-right, suspend top-left,
        /// lock bottom-left, offline bottom-right). With 10 types it holds 60 images, and block k
        /// starts at k * 10.
        /// </summary>
        private void InitImageList()
        {
            il = new ImageList();
            il.ColorDepth = ColorDepth.Depth32Bit;
            foreach (System.Type type in Office.SubItemTypes)
            {
                il.Images.Add(UIInfo.GetUIInfo(type).Image);
            }
            // FixCount is set before the overlay loops, which copy only the first FixCount base
            // images.
            this.FixCount = il.Images.Count;

            Image img = ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.DeviceDisconnect");
            for (int i = 0; i < FixCount; i++)
            {
                il.Images.Add(ImageService2.BuildImage(il.Images[i], img, ContentAlignment.BottomRight));
            }

            img = ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.Device.Alarm");
            for (int i = 0; i < FixCount; i++)
            {
                il.Images.Add(ImageService2.BuildImage(il.Images[i], img, ContentAlignment.BottomRight));
            }

            img = ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.Suspend");
            for (int i = 0; i < FixCount; i++)
            {
                il.Images.Add(ImageService2.BuildImage(il.Images[i], img, ContentAlignment.TopLeft));
            }
            img = ResourceService.GetBitmap("TORTAVIA.NetView.Lock");
            for (int i = 0; i < FixCount; i++)
            {
                il.Images.Add(ImageService2.BuildImage(il.Images[i], img, ContentAlignment.BottomLeft));
            }
            img = ResourceService.GetBitmap("TORTAVIA.NetView.Offline");
            for (int i = 0; i < FixCount; i++)
            {
                il.Images.Add(ImageService2.BuildImage(il.Images[i], img, ContentAlignment.BottomRight));
            }

            this.treeListView.SmallImageList = il;
        }

        /// <summary>
        /// Each time the control becomes visible, the icon list is rebuilt and reassigned,
        /// replacing the previous one.
        /// </summary>
        private void TreeListViewControl_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible == true)
            {
                InitImageList();
            }

        }

        #region Dispose方法


        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Runs for both disposing and finalizer paths so the singleton events stop referring
            // to this control.
            ClearEventHandler();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer treeListViewItemCollectionComparer1 = new System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer();
            System.ComponentModel.ComponentResourceManager res = new System.ComponentModel.ComponentResourceManager(typeof(TreeListViewControl));
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.treeListView = new System.Windows.Forms.TreeListView();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.listView = new System.Windows.Forms.ListView();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "名称";
            this.columnHeader1.Width = 144;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "ID号";
            this.columnHeader2.Width = 125;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "类型";
            this.columnHeader3.Width = 118;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "备注";
            this.columnHeader4.Width = 165;
            // 
            // treeListView
            // 
            this.treeListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8,
            this.columnHeader9,
            this.columnHeader10});
            treeListViewItemCollectionComparer1.Column = 0;
            treeListViewItemCollectionComparer1.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeListView.Comparer = treeListViewItemCollectionComparer1;
            this.treeListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListView.ExpandMethod = System.Windows.Forms.TreeListViewExpandMethod.EntireItemDbleClick;
            this.treeListView.GridLines = true;
            this.treeListView.HideSelection = false;
            this.treeListView.Location = new System.Drawing.Point(0, 0);
            this.treeListView.MultiSelect = false;
            this.treeListView.Name = "treeListView";
            this.treeListView.Size = new System.Drawing.Size(638, 339);
            this.treeListView.Sorting = System.Windows.Forms.SortOrder.None;
            this.treeListView.TabIndex = 17;
            this.treeListView.UseCompatibleStateImageBehavior = false;
            this.treeListView.AfterLabelEdit += new System.Windows.Forms.TreeListViewLabelEditEventHandler(this.treeListView_AfterLabelEdit);
            this.treeListView.DoubleClick += new System.EventHandler(this.treeListView_DoubleClick);
            this.treeListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.treeListView_ColumnClick);
            this.treeListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.treeListView_ItemSelectionChanged);
            this.treeListView.BeforeLabelEdit += new System.Windows.Forms.TreeListViewBeforeLabelEditEventHandler(this.treeListView_BeforeLabelEdit);
            this.treeListView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeListView_ItemDrag);
            this.treeListView.MouseLeave += new System.EventHandler(this.treeListView_MouseLeave);
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "名称";
            this.columnHeader5.Width = 144;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "ID号";
            this.columnHeader6.Width = 125;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "类型";
            this.columnHeader7.Width = 118;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "备注";
            this.columnHeader8.Width = 228;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "创建者";
            this.columnHeader9.Width = 99;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "创建时间";
            this.columnHeader10.Width = 150;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.treeListView);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(638, 339);
            this.panel1.TabIndex = 18;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel4);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 342);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(638, 19);
            this.panel2.TabIndex = 19;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.button1);
            this.panel4.Controls.Add(this.listView);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(638, 19);
            this.panel4.TabIndex = 1;
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.BackColor = System.Drawing.SystemColors.Control;
            this.button1.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.button1.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.button1.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.ForeColor = System.Drawing.SystemColors.Control;
            this.button1.ImageIndex = 0;
            this.button1.ImageList = this.imageList1;
            this.button1.Location = new System.Drawing.Point(618, 3);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(15, 15);
            this.button1.TabIndex = 19;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // imageList1
            // 
            this.imageList1.Images.Add((System.Drawing.Image)(res.GetObject("x1.bmp")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "x1.bmp");
            // 
            // listView
            // 
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.GridLines = true;
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(638, 19);
            this.listView.TabIndex = 18;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 339);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(638, 3);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // timer1
            // 
            this.timer1.Interval = 3000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            // 
            // TreeListViewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panel1);
            this.Name = "TreeListViewControl";
            this.Size = new System.Drawing.Size(638, 361);
            this.VisibleChanged += new System.EventHandler(this.TreeListViewControl_VisibleChanged);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Flattens a tree-list view into a list of all its rows, each parent before its children.
        /// </summary>
        private class TreeListViewItemsHelper
        {
            public IList<TreeListViewItem> TreeListViewItems = new List<TreeListViewItem>();
            private void GetNode(TreeListViewItemCollection tc)
            {
                foreach (TreeListViewItem la in tc)
                {
                    TreeListViewItems.Add(la);
                    // Recursing before moving to the next sibling gives pre-order, so the first
                    // match in GetTreeListViewItemByTag is the shallowest along that order.
                    this.GetNode(la.Items);
                    
                }
            }

            public TreeListViewItemsHelper(TreeListView tv)
            {
                GetNode(tv.Items);
            }
        }
    }
}
