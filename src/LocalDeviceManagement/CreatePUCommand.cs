/*
 * Adds a new LocalEncoder below the selected office after checking a cap on how many encoder
 * devices exist. The cap is read from the PropertyService key MaxEncoderCount as an encrypted
 * string, decrypted with PassWordEncrypt and parsed, with 100 as the default. When the
 * EncoderDevice items known to ModuleManagerHelper already reach the cap, an error message is
 * shown and nothing is created. Otherwise LocalEncderForm edits the encoder, and on OK a tagged
 * child node is added and the office node expanded.
 */
using System;
using System.Text;
using TORTAVIA.NetView.AddIn;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI.Base;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Utility.Base;
using ICSharpCode.Core;

namespace LocalDeviceManagement
{
    public class CreatePUCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            TreeView tree = this.Owner as TreeView;
            if (tree != null)
            {
                TreeNode node = tree.SelectedNode;
                Office ofc = node.Tag as Office;

                LocalEncoder pu = new LocalEncoder(ofc);                

                // 多接入限制
                // Falls back to a limit of 100 when the value cannot be encrypted (DES refuses
                // the all-zero key as weak), decrypted or parsed. The error is logged.
                int EncoderCount = 100;
                try
                {
                    string NewIntAndEncode = PassWordEncrypt.Encrypting("100");
                    //写入配置文件
                    PropertyService.Get("MaxEncoderCount", NewIntAndEncode);
                    // The encrypted form of 100 is only Get's default, so a value already stored
                    // under the key overrides it once it is decrypted and parsed.
                    EncoderCount = int.Parse(PassWordEncrypt.Decrypting(PropertyService.Get("MaxEncoderCount", NewIntAndEncode)));
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex.ToString());
                }
                //遍历全部编码器个数
                if (ModuleManagerHelper.GetItems<TORTAVIA.NetView.Module.Entity.EncoderDevice>().Count >= EncoderCount)
                {
                    MessageService.ShowError(ResourceService.GetString("LocalDeviceManagement.MaxCount"));                 
                    return;
                }
  

                LocalEncderForm frm = new LocalEncderForm(pu);
                
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    TreeNode puNode = node.Nodes.Add(pu.Name);
                    puNode.Tag = pu;
                    puNode.ImageIndex = ImageListHelper.GetImageIndex16X16(pu.GetType());
                    puNode.SelectedImageIndex = puNode.ImageIndex;
                    node.Expand();
                }                
            }
            
        }
    }
}
