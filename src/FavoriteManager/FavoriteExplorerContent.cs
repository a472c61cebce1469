/*
 * Wraps a FavoriteExplorerControl as explorer view content and turns its tree view events into
 * IDNameEventArgs events. Selecting a node whose Tag is an IIDName raises ItemSelected with that
 * item. A mouse double-click while a node tagged with a FavoriteLinkItem is selected raises
 * ItemDoAction with the link's Device. Handlers are attached in the constructor and detached in
 * Dispose before the control is disposed.
 */
using System;
using System.Text;
using System.Windows.Forms;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;

namespace FavoriteManager
{
    class FavoriteExplorerContent : IExplorerViewContent
    {
        #region IExplorerViewContent 成员

        public Control Control
        {
            get { return vc; }
        }
        /// <summary>
        /// Created once per instance, so Control and TreeView always refer to the same control.
        /// </summary>
        FavoriteExplorerControl vc = new FavoriteExplorerControl();

        public FavoriteExplorerContent()
        {
            this.TreeView.AfterSelect += new TreeViewEventHandler(TreeView_AfterSelect);
            this.TreeView.DoubleClick += TreeView_DoubleClick;
            this.TreeView.MouseDoubleClick += new MouseEventHandler(TreeView_MouseDoubleClick);
        }

        void TreeView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Reads the selected node, not the node under the cursor, so a double-click with no
            // selection or on a non-link node raises nothing.
            if (this.TreeView.SelectedNode != null && this.TreeView.SelectedNode.Tag is FavoriteLinkItem)
            {
                FavoriteLinkItem link = this.TreeView.SelectedNode.Tag as FavoriteLinkItem;
                if (this.ItemDoAction != null)
                {
                    // The event carries the link's Device rather than the link item itself.
                    IDNameEventArgs args = new IDNameEventArgs(link.Device);
                    this.ItemDoAction(this, args);
                }
            }
        }

        void TreeView_DoubleClick(object sender, EventArgs e)
        {
        }

        void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Any IIDName tag qualifies here, while the double-click path needs a
            // FavoriteLinkItem.
            IIDName item = e.Node.Tag as IIDName;
            if (item != null)
            {
                if (this.ItemSelected != null)
                {
                    IDNameEventArgs args = new IDNameEventArgs(item);
                    this.ItemSelected(this, args);
                }
            }
        }

        /// <summary>
        /// Virtual, and read by both the constructor and Dispose, so an override decides which tree
        /// gets the handlers.
        /// </summary>
        public virtual TreeView TreeView
        {
            get { return vc.TreeView; }
        }

        public string TitleName
        {
            get
            {
                return ResourceService.GetString("TORTAVIA.NetView.AddIns.FavoriteManager.FavoriteGroup");
            }

        }

        public event EventHandler<IDNameEventArgs> ItemSelected;
        public event EventHandler<IDNameEventArgs> ItemDoAction;

        #endregion

        public void SelectItem(IIDName item)
        {
        }

        #region IDisposable 成员

        public void Dispose()
        {
            // Removing with a new delegate works because delegates compare equal by target and
            // method.
            this.TreeView.AfterSelect -= new TreeViewEventHandler(TreeView_AfterSelect);
            this.TreeView.DoubleClick -= TreeView_DoubleClick;
            this.TreeView.MouseDoubleClick -= new MouseEventHandler(TreeView_MouseDoubleClick);
            vc.Dispose();
        }

        #endregion

        #region IExplorerViewContent 成员


        public IIDName TagConvertToItem(object tag)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region ICommand 成员

        public object Owner
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public void Run()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public event EventHandler OwnerChanged;

        #endregion
    }
}
