/*
 * Option panel with one checkbox for the workbench move effect: on Activated the stored
 * "ShowWorkBenchMove" setting (default false) fills the box, and on OK the box's state is saved
 * back and applied at once.
 */
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;

using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Agency;
using TORTAVIA.NetView.Utility;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;

namespace TORTAVIA.NetView.AddIn
{
    public class ShowWorkBenchMoveControl : AbstractOptionPanel
    {
        CheckBox cbEffect;
        public ShowWorkBenchMoveControl()
        {
            this.InitializeComponent();
        }

        public override bool ReceiveDialogMessage(ICSharpCode.SharpDevelop.DialogMessage message)
        {
            switch (message)
            {
                case ICSharpCode.SharpDevelop.DialogMessage.OK:
                    PropertyService.Set("ShowWorkBenchMove", cbEffect.Checked);
                    // Applies the choice to the running effect service as well as to the stored
                    // setting.
                    WorkBenchEffectService.ShowMoveEffect = cbEffect.Checked;
                    break;
                case ICSharpCode.SharpDevelop.DialogMessage.Activated:
                    cbEffect.Checked = PropertyService.Get<bool>("ShowWorkBenchMove", false);
                    break;
            }
            // Returns true for every message, handled or not.
            return true;
        }

        private void InitializeComponent()
        {
            this.cbEffect = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // cbEffect
            // 
            this.cbEffect.AutoSize = true;
            this.cbEffect.Location = new System.Drawing.Point(14, 21);
            this.cbEffect.Name = "cbEffect";
            this.cbEffect.Size = new System.Drawing.Size(120, 16);
            this.cbEffect.TabIndex = 0;
            this.cbEffect.Text = ResourceService.GetString("Dialog.Options.TreeViewOptions.ISShowEffect");
            this.cbEffect.UseVisualStyleBackColor = true;
            this.Controls.Add(this.cbEffect);
            this.Name = "ShowWorkBenchMoveControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
