/*
 * Base form that, on load, enables its accept button only if GetAuthory returns true.
 */
using System;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Utility.DefaultEditor
{
    public class FormBase : Form
    {
        protected override void OnLoad(EventArgs e)
        {
            if (AcceptButton != null)
            {
                Button b = AcceptButton as Button;
                b.Enabled = GetAuthory();
            }

            base.OnLoad(e);
        }
        /// <summary>
        /// Subclasses override this to decide the accept button's state; the default asks
        /// FunctionAuthoryService with argument 2.
        /// </summary>
        public virtual bool GetAuthory()
        {
            return FunctionAuthoryService.Instance.GetAuthory(2);
        }

    }
}
