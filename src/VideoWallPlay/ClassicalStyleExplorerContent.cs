/*
 * Wraps a ClassicStyleControl as an explorer view. The inner control is returned as the view's
 * Control, and its tree view is returned as the searchable TreeView. Its ItemSelected and
 * ItemDoAction events are raised again from this wrapper, so subscribers receive the wrapper as
 * sender. The relay handlers are attached in the constructor and detached in Dispose, which then
 * disposes the control. SelectItem finds the tree node tagged with a given Device and selects it.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Utility.Base;

namespace VideoWallPlay
{
    class ClassicalStyleExplorerContent:TreeViewSearchable, IExplorerViewContent
    {
        /// <summary>
        /// Single inner control created with the instance; Control and TreeView both hand out this
        /// object or its tree, so this class owns it and disposes it in Dispose.
        /// </summary>
        ClassicStyleControl vc=new ClassicStyleControl();
        public ClassicalStyleExplorerContent()
        {
            // Subscribing here means the relays are active from construction until Dispose removes
            // these same handlers.
            vc.ItemSelected +=new EventHandler<IDNameEventArgs>(vc_ItemSelected);
            vc.ItemDoAction += new EventHandler<IDNameEventArgs>(vc_ItemDoAction);
        }

        void vc_ItemDoAction(object sender, IDNameEventArgs e)
        {
            // Passes this wrapper, not the inner control, as the sender.
            OnItemDoAction(this, e);
        }

        void vc_ItemSelected(object sender, IDNameEventArgs e)
        {
            OnItemSelected(this, e);
        }

        #region IExplorerViewContent 成员

        public System.Windows.Forms.Control Control
        {
            get { return vc; }
        }

        public string TitleName
        {
            // Title is read from the resource service by key, so it follows the loaded language
            // resources.
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DeviceRelation.Classical"); }
        }

        public event EventHandler<IDNameEventArgs> ItemSelected;

        protected virtual void OnItemSelected(object sender, IDNameEventArgs e)
        {
            // Copying the delegate to a local before the null check means a handler removed
            // between check and call cannot leave a null to invoke.
            EventHandler<IDNameEventArgs> handler = ItemSelected;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public event EventHandler<IDNameEventArgs> ItemDoAction;

        protected virtual void OnItemDoAction(object sender, IDNameEventArgs e)
        {
            EventHandler<IDNameEventArgs> handler = ItemDoAction;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public void SelectItem(IIDName item)
        {
            // Only Device items are handled; any other IIDName, including null, fails the is test
            // and is ignored.
            if (item is Device)
            {
                Device dc = item as Device;
                TreeView tv=vc.treeView1;
                // Node is found by matching tags through TreeViewHelper; when no node carries this
                // device, the current selection stays unchanged.
                TreeNode tn = TreeViewHelper.GetNodeByTag(tv, dc);
                if (tn != null)
                {
                    tv.SelectedNode = tn;
                }
            }
        }
        #endregion

        #region ISearchable 成员

        public IIDName TagConvertToItem(object tag)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
            // Removing freshly created delegates works because delegate equality compares target
            // and method, so these match the ones added in the constructor.
            vc.ItemSelected -= new EventHandler<IDNameEventArgs>(vc_ItemSelected);
            vc.ItemDoAction -= new EventHandler<IDNameEventArgs>(vc_ItemDoAction);
            vc.Dispose();
        }

        #endregion

        public override TreeView TreeView
        {
            get { return vc.treeView1; }
        }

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
