/*
 * Shows the provinces as a tree: one root node, with one child per Province, each tagged with its
 * Province. Init loads the nodes, hooks the tree events and starts a 500 ms timer that calls
 * UpdateToolbar; UnInit unhooks them and disposes the timer. Commands create, rename and delete
 * through the static helpers, and the save happens when label editing ends in
 * treeView_AfterLabelEdit. The static m_IsCreated flag links CreateProvince to that handler, and
 * selecting a province node raises ProvinceChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Entity ;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;

namespace LocationConfiguration
{
    public class ProvinceTreeView : AbstractTreeViewControl
    {
        /// <summary>
        /// Static, so all instances share it; CreateProvince sets it and treeView_AfterLabelEdit
        /// clears it once the new province exists.
        /// </summary>
        private static bool m_IsCreated = false;
        private Timer m_Timer;
        #region "ProvinceTreeView"

        /// <summary>
        /// 一旦第一次打开该对象，就需要对一些主要的事件进行处理
        /// </summary>
        protected override void Init()
        {
            base.Init();
            InitProvince();
            InitControls();
            
            // The toolbar refresh is polled every 500 ms rather than tied to tree events; UnInit
            // stops and disposes the timer.
            m_Timer = new Timer();
            m_Timer.Tick += new EventHandler(Timer_Tick);
            m_Timer.Interval = 500;
            m_Timer.Enabled = true;
            m_Timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            UpdateToolbar();
        }

        /// <summary>
        /// 当关闭时释放事件
        /// </summary>
        protected override void UnInit()
        {
            EventHandlerOperation(false);
            if (m_Timer != null)
            {
                m_Timer.Stop();
                // Removing a new delegate instance works because delegates compare equal when
                // their target and method match; the same holds in EventHandlerOperation.
                m_Timer.Tick -= new EventHandler(Timer_Tick);
                m_Timer.Dispose();
                m_Timer = null;
            }
            base.UnInit();
        }

        #endregion

        #region "属性定义"
        /// <summary>
        /// 定义上下文菜单的路径名称
        /// </summary>
        protected override string ContextMenuPath
        {
            get
            {
                return "/Zxvnms/Workbench/LocationConfiguration/Province/ContextMenu";
            }
        }

        /// <summary>
        /// 定义工具栏的路径名称
        /// </summary>
        protected override string ToolBarsPath
        {
            get
            {
                return "/Zxvnms/Workbench/LocationConfiguration/Province/ToolBars";
            }
        }

        #endregion

        #region "初始化"
        /// <summary>
        /// The values are indexes into the ImageList built in InitControls, so the order of the
        /// Images.Add calls must match: the AllProvince bitmap at 0 and the Province bitmap at 1.
        /// </summary>
        private enum ImageType
        {
            AllProvince=0,
            Province=1
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitControls()
        {
            EventHandlerOperation(true);
            ImageList imageList = new ImageList();

            imageList.Images.Add (ResourceService.GetBitmap("TORTAVIA.NetView.Zxvnms.LocationConfiguration.AllProvince"));
            imageList.Images.Add (ResourceService.GetBitmap("TORTAVIA.NetView.Zxvnms.LocationConfiguration.Province"));

            treeView.ImageList = imageList;
            treeView.SelectedNode = null;
        }

        /// <summary>
        /// 一些事件的统一添加和移除操作
        /// </summary>
        /// <param name="isAdd"></param>
        private void EventHandlerOperation(bool isAdd)
        {
            if (isAdd)
            {
                treeView.AfterLabelEdit += new NodeLabelEditEventHandler(treeView_AfterLabelEdit);
                treeView.BeforeSelect +=new TreeViewCancelEventHandler(treeView_BeforeSelect);
                treeView.AfterSelect += new TreeViewEventHandler(TreeView_AfterSelect);
            }
            else
            {
                treeView.AfterLabelEdit -= new NodeLabelEditEventHandler(treeView_AfterLabelEdit);
                treeView.BeforeSelect -= new TreeViewCancelEventHandler(treeView_BeforeSelect);
                treeView.AfterSelect -= new TreeViewEventHandler(TreeView_AfterSelect);

            }

        }

        private void treeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // BeforeSelect runs before the selection changes, so LabelEdit is set for the node
            // about to be selected: on for provinces and off for the root.
            if (e.Node != treeView.Nodes[0])
            {
                treeView.LabelEdit = true;
            }
            else
            {
                treeView.LabelEdit = false;          
            }
        }

        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The root node has no Tag, so selecting it raises no event.
            if (e.Node != null && e.Node.Tag is Province)
            {
                Province province = e.Node.Tag as Province;
                if (province != null)
                {
                    OnProvinceChanged(sender, new ProvinceChangedEventArgs(province));
                }
                
            }
        }

        /// <summary>
        /// 重命名的事件处理
        /// </summary>
        private void treeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            try
            {    
                // Label is null when the edit is cancelled; for a node just added by
                // CreateProvince, the province is still created under the node's current text.
                if (e.Label == null)
                {
                    if (m_IsCreated)
                    {
                        Province province = Province.CreateProvince(e.Node.Text);
                        e.Node.Tag = province;
                        m_IsCreated = false;
                    }
                    
                }
                else
                {
                    // A changed label renames and saves an existing Province, or creates one for a
                    // node that has none yet.
                    if (e.Label != e.Node.Text)
                    {
                        if (e.Node.Tag is Province)
                        {
                            Province province = e.Node.Tag as Province;
                            province.Name = e.Label;
                            province.Save();
                        }
                        else
                        {
                            Province province = Province.CreateProvince(e.Label);//出现异常则没有执行下一行代码
                            e.Node.Tag = province;
                            m_IsCreated = false;   
                        }
                        
                    }
                }
            }
            catch(Exception ex)
            {
                MessageService.ShowError(ex.Message);
                // Cancelling restores the node's previous text. BeginEdit is queued with
                // BeginInvoke so editing restarts after this handler returns, which lets the user
                // correct the name.
                e.CancelEdit = true;
                MethodInvoker method = () =>
                {
                    e.Node.BeginEdit();
                };
                BeginInvoke(method);
            }
            
            //操作后，所选对象为当前操作的节点
            if (e.Label != string.Empty)
            {
                treeView.SelectedNode = e.Node;
                // Called directly so that ProvinceChangedEvent carries the node's Tag as updated
                // above, such as a Province just created.
                TreeView_AfterSelect(sender, new TreeViewEventArgs(e.Node));
            }
        }

        private void InitProvince()
        {
            // The root is always Nodes[0], and the commands and static helpers rely on that
            // position.
            TreeNode tn = treeView.Nodes.Add(LocationConfigurationString.AllProvince);
            tn.ImageIndex = (int)ImageType.AllProvince;
            tn.SelectedImageIndex = tn.ImageIndex;

            // If loading fails, the error is shown, and the root is still expanded along with any
            // nodes added before the failure.
            try
            {    
                IList<Province> provinceList = Province.Provinces;
                foreach (Province province in provinceList)
                {
                    TreeNode tn1 = tn.Nodes.Add(province.Name);
                    tn1.Tag = province;
                    tn1.ImageIndex = (int)ImageType.Province;
                    tn1.SelectedImageIndex = tn1.ImageIndex;
                }
            }
            catch(Exception ex)
            {
                MessageService.ShowError(ex.Message);
            }

            tn.Expand();
        }

        /// <summary>
        /// 创建一个省份
        /// </summary>
        public static void CreateProvince(TreeView tv)
        {
            // BeginEdit throws unless LabelEdit is on, and LabelEdit may be off if the root was
            // last selected.
            tv.LabelEdit = true;

            // New nodes always go under the root, whichever node is selected.
            TreeNode tnRoot = tv.Nodes[0];
            TreeNode tn = tnRoot.Nodes.Add(LocationConfigurationString.NewProvince);
            tv.SelectedNode = tn;
            tn.ImageIndex = (int)ImageType.Province;
            tn.SelectedImageIndex = tn.ImageIndex;
            tn.BeginEdit();

            // Read when the edit ends in treeView_AfterLabelEdit; a cancelled edit still creates
            // the province with the default NewProvince text.
            m_IsCreated = true;
        }

        /// <summary>
        /// 对指定节点重命名
        /// </summary>
        /// <param name="tn"></param>
        public static void RenameProvince(TreeNode tn)
        {
            // Only starts editing; the rename is saved in treeView_AfterLabelEdit, and
            // treeView_BeforeSelect turns LabelEdit on for any non-root node.
            tn.BeginEdit();
        }

        /// <summary>
        /// 删除指定节点
        /// </summary>
        /// <param name="tn">要删除的指定节点</param>
        public static void DeleteProvince(TreeNode tn)
        {
            // Nodes without a Province Tag, such as the root or a node whose creation failed, are
            // ignored.
            if (tn.Tag is Province)
            {
                Province province = tn.Tag as Province;
                // A province that still has cities is refused with a warning instead of being
                // deleted.
                if(province.Citys.Count == 0)
                {
                    try
                    {
                        province.Delete();                        
                    }
                    catch (Exception ex)
                    {
                        MessageService.ShowError(ex.Message);
                    }
                }
                else
                {
                    MessageService.ShowWarning(LocationConfigurationString.CannotDeleteProvince);
                }
            }
        }
        #endregion

        #region "事件订阅"
        /// <summary>
        /// 通知事件委托
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ProvinceChangedHandler(object sender, ProvinceChangedEventArgs e);

        /// <summary>
        /// 通知事件参数
        /// </summary>
        public class ProvinceChangedEventArgs : EventArgs
        {
            private Province m_Province;

            public Province Province
            {
                get { return m_Province; }
                set { m_Province = value; }
            }

            /// <summary>
            /// Carries the Province of the selected node to ProvinceChangedEvent subscribers.
            /// </summary>
            public ProvinceChangedEventArgs(Province province)
            {
                m_Province = province;
            }
        }

        /// <summary>
        /// 通知事件
        /// </summary>
        public event ProvinceChangedHandler ProvinceChangedEvent;

        /// <summary>
        /// 激发通知事件
        /// </summary>
        /// <param name="e">通知事件参数</param>
        private void OnProvinceChanged(object sender, ProvinceChangedEventArgs e)
        {
            // Handlers run synchronously on the calling thread, and nothing happens when none is
            // subscribed.
            if (ProvinceChangedEvent != null)
            {
                ProvinceChangedEvent(sender, e);
            }
        }
        
        protected override void Instance_ItemCreated(object sender, ItemEventArgs e)
        {

        }
    }
        #endregion
}
