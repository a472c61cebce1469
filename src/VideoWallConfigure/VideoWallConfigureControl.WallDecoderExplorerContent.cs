/*
 * Explorer panel content that hosts a WallDecoderExploereControl and republishes its item events.
 * The control's ItemSelected and ItemDoAction events are forwarded unchanged, keeping the control
 * as sender. SelectItem raises ItemSelected itself, with this object as sender. Disposing the
 * content disposes the hosted control.
 */
using System;
using TORTAVIA.NetView.AddIn;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using ICSharpCode.Core;

namespace VideoWallConfigure
{
    internal class WallDecoderExplorerContent : IExplorerViewContent
    {
        /// <summary>
        /// The control field initializer runs before this body, so the control already exists when
        /// its events are hooked.
        /// </summary>
        public WallDecoderExplorerContent()
        {
            control.ItemSelected += new EventHandler<IDNameEventArgs>(control_ItemSelected);
            control.ItemDoAction += new EventHandler<IDNameEventArgs>(control_ItemDoAction);
        }

        private void control_ItemDoAction(object sender, IDNameEventArgs e)
        {
            // Forwarding is skipped when there are no subscribers, so the event then does nothing.
            if (ItemDoAction != null)
            {
                ItemDoAction(sender, e);
            }
        }

        private void control_ItemSelected(object sender, IDNameEventArgs e)
        {
            if (ItemSelected != null)
            {
                ItemSelected(sender, e);
            }
        }

        #region IExplorerViewContent Members
        private WallDecoderExploereControl control = new WallDecoderExploereControl();
        public Control Control
        {
            get { return control; }
        }

        public string TitleName
        {
            // Fixed title literal, not read from the resource service as the other texts in this
            // module are.
            get { return "电视墙设备"; }
        }

        /// <summary>
        /// Does not change the control's selection; it only notifies subscribers with the given
        /// item.
        /// </summary>
        public void SelectItem(IIDName item)
        {
            if (this.ItemSelected != null)
            {
                ItemSelected(this, new IDNameEventArgs(item));
            }
        }

        public event EventHandler<IDNameEventArgs> ItemSelected;

        public event EventHandler<IDNameEventArgs> ItemDoAction;

        public IIDName TagConvertToItem(object tag)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            control.Dispose();
        }

        #endregion

        #region ICommand Members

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
