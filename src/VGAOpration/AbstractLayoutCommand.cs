/*
 * Sends a "LayoutChange" request that switches the decoder behind a selected wall screen to a
 * layout chosen by a subclass. InternalRun finds the decode channel from a ScreenWallUnit owner,
 * or from the shape under the pointer in a GraphControl (the owner itself or the owner's parent
 * control). It then writes the channel's output ID and GetLayoutID() into the request and posts it
 * asynchronously through DataService, addressed by decoder device ID. ProcessError reports the
 * reply to the user.
 */
using System.Text;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using System.Windows.Forms;
using TORTAVIA.NetView.UI.Base.DefaultEditor;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module;
using GraphLib.UI;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Agency;
using VideoWallPlay;

namespace VGAOpration
{
    public abstract class AbstractLayoutCommand : CatchedExceptionCommand
    {
        /// <summary>
        /// Each subclass supplies the value written into the "layoutid" attribute of the request.
        /// </summary>
        public abstract string GetLayoutID();

        protected override void InternalRun()
        {
            DecodeChannel channel = null;
            if (Owner is ScreenWallUnit)
            {
                ScreenWallUnit unit = Owner as ScreenWallUnit;
                channel = unit.DecodeChannel;
            }
            else if (Owner is GraphLib.UI.GraphControl || (Owner is Control && ((Control)Owner).Parent is GraphControl))
            {
                GraphControl gc = Owner as GraphControl;
                if (gc == null)
                {
                    // The owner is a child control here, so the GraphControl is taken from its
                    // parent.
                    Control c = Owner as Control;
                    gc = c.Parent as GraphControl;
                }
                if (gc != null)
                {
                    ScreenShape shape = gc.HitShape as ScreenShape;
                    channel = shape.DecodeChannel;
                }
            }
            // If the owner matched neither case, no channel is found, nothing is sent and no
            // message is shown.
            if (channel != null)
            {

                ProtocolBuilder pb = new ProtocolBuilder("LayoutChange");
                ProtocolNode node = pb.CreateNode("parameters");
                node.AddAttribute("channel", channel.OutputChannel.ID);
                node.AddAttribute("layoutid", GetLayoutID());
                DataService.Proxy.AsyncProcess(channel.OutputChannel.DecoderDevice.ID, pb.GetXML(), new object(), ProcessError);
            }
        }

        /// <summary>
        /// Runs on both outcomes despite its name: it shows the error text, or else the localized
        /// success string.
        /// </summary>
        protected void ProcessError(object sender, AsyncProcessCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageService.ShowMessage(e.Error.Message);
            }
            else
            {
                MessageService.ShowMessage(ResourceService.GetString("VGAOpration.Success"));
            }
        }
    }

}
