/*
 * Sends an "escape" action for the decode channel of the selected wall screen, using a
 * "LayoutChange" request that carries no layout id. The channel is found from a ScreenWallUnit
 * owner, or from the shape under the pointer in a GraphControl (the owner itself or its parent
 * control). When the login is local, the XML goes straight to the decoder's IP and listen port
 * through AgencyService. Otherwise it goes through DataService, addressed by device ID. Either
 * reply goes to ProcessError.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Entity;
using System.Windows.Forms;
using GraphLib.UI;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Agency;
using System.ComponentModel;
using VideoWallPlay;

namespace VGAOpration
{
    class EscapeMultiCommand : CatchedExceptionCommand
    {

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
                    Control c = Owner as Control;
                    gc = c.Parent as GraphControl;
                }
                if (gc != null)
                {
                    ScreenShape shape = gc.HitShape as ScreenShape;
                    channel = shape.DecodeChannel;
                }
            }
            if (channel != null)
            {

                ProtocolBuilder pb = new ProtocolBuilder("LayoutChange");
                ProtocolNode node = pb.CreateNode("parameters");
                node.AddAttribute("channel", channel.OutputChannel.ID);
                // The "action" attribute takes the place of the "layoutid" attribute that the
                // layout commands send.
                node.AddAttribute("action", "escape");
                // Chooses the transport: a local login talks to the decoder directly, and any
                // other login routes through the data service.
                if (ModuleManager.Instance.IsLocalLogin)
                {
                    AgencyService.Proxy.SendAsynMsg(channel.OutputChannel.DecoderDevice.IP, channel.OutputChannel.DecoderDevice.ListenPort, pb.GetXML(), null, ProcessError);
                }
                else
                {
                    DataService.Proxy.AsyncProcess(channel.OutputChannel.DecoderDevice.ID, pb.GetXML(), new object(), ProcessError);
                }
                // Logged right after dispatch, before any reply, so it records the request and not
                // whether it succeeded.
                LoggingService.Info("User EscapeMultiCommand for VGA TV wall");
            }

        }

        /// <summary>
        /// The same callback is passed to both transports; it reads only Error.
        /// </summary>
        protected void ProcessError(object sender, AsyncCompletedEventArgs e)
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
