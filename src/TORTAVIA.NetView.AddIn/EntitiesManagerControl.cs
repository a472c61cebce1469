/*
 * Lays out an office tree on the left, a splitter, and an object list that fills the rest, and
 * keeps the office selected on both sides in step. Each side's OfficeSelectChanged event pushes
 * the chosen office into the other side. A null office in the event is ignored, so clearing one
 * side never clears the other. GoToSubItem selects an object's office on both sides before asking
 * the list to select the object itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 资源管理器控件：左边是网点树（OfficeExplorer），右边是所选网点的对象列表（TreeListViewControl）。
    /// 两边选中的网点保持一致。
    /// </summary>
    public class EntitiesManagerControl : UserControl
    {
        private OfficeExplorer officeExplorer;
        private Splitter splitter;
        private TreeListViewControl treeListViewControl;

        public EntitiesManagerControl()
        {
            this.treeListViewControl = new TreeListViewControl();
            this.splitter = new Splitter();
            this.officeExplorer = new OfficeExplorer();
            this.SuspendLayout();
            this.treeListViewControl.Dock = DockStyle.Fill;
            this.splitter.Dock = DockStyle.Left;
            this.officeExplorer.Dock = DockStyle.Left;
            this.officeExplorer.Width = 220;
            // Docking gives edge space to the controls added last, so the Fill list is added first
            // and the left-docked tree last. This puts the tree at the far left, the splitter
            // beside it and the list in the remaining space.
            this.Controls.Add(this.treeListViewControl);
            this.Controls.Add(this.splitter);
            this.Controls.Add(this.officeExplorer);
            this.ResumeLayout(false);

            this.officeExplorer.OfficeSelectChanged += new EventHandler<EntityEventArgs<Office>>(officeExplorer_OfficeSelectChanged);
            this.treeListViewControl.OfficeSelectChanged += new EventHandler<EntityEventArgs<Office>>(treeListViewControl_OfficeSelectChanged);
            // 网点树在构造时已选中根网点（已登录时），列表跟上。
            if (this.officeExplorer.SelectedOffice != null)
            {
                this.treeListViewControl.SelectedOffice = this.officeExplorer.SelectedOffice;
            }
        }

        private void officeExplorer_OfficeSelectChanged(object sender, EntityEventArgs<Office> e)
        {
            if (e.Entity != null)
            {
                this.treeListViewControl.SelectedOffice = e.Entity;
            }
        }

        private void treeListViewControl_OfficeSelectChanged(object sender, EntityEventArgs<Office> e)
        {
            if (e.Entity != null)
            {
                this.officeExplorer.SelectedOffice = e.Entity;
            }
        }

        /// <summary>
        /// Search results go straight to the list; the office tree's selection is left unchanged.
        /// </summary>
        public void ShowExpressSearchResult(List<SubItem> ls)
        {
            this.treeListViewControl.ShowExpressSearchResult(ls);
        }

        /// <summary>
        /// 转到对象所在的网点，并在列表中选中它。
        /// </summary>
        public void GoToSubItem(SubItem si)
        {
            if (si == null)
            {
                return;
            }
            // An object with no parent office falls back to the root office. If both are null,
            // neither side changes and the list still looks for the object in whatever it
            // currently shows.
            Office office = si.ParentOffice ?? ModuleManager.Instance.RootOffice;
            if (office != null)
            {
                // Both sides are set directly rather than through the events, so the list already
                // shows the right office when GoToSubItem runs on it.
                this.officeExplorer.SelectedOffice = office;
                this.treeListViewControl.SelectedOffice = office;
            }
            this.treeListViewControl.GoToSubItem(si);
        }
    }
}
