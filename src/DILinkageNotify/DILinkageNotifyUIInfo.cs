/*
 * Supplies the DI linkage editor and icon to the host; each read of DefaultEditor creates a fresh
 * DILinkageNotifyEditorForm.
 */
using System.Drawing;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;

namespace DILinkageNotify
{
    public class DILinkageNotifyUIInfo : LinkageUIInfo
    {
        public override ILinkageNotifyEditor DefaultEditor
        {
            get { return new DILinkageNotifyEditorForm(); }
        }

        public override Image Image
        {
            get { return ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.DI.Icon"); }
        }
    }
}
