/*
 * Two commands that start a VGA wall layout on a decoder. StartLayoutCommand serves a
 * ScreenWallUnit owner and sends through DataService. StartLayoutLocalCommand serves the shape
 * under the pointer in a GraphControl and sends straight to the decoder's IP and listen port
 * through AgencyService. Both size a row×col layout from the decoder's outport count and a
 * sub-unit count. Both also send a LayoutDescription string that lists, port by port, how many
 * decode channels each wall screen on that device spans. The request is logged, and ProcessError
 * shows the reply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using ICSharpCode.Core;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.UI.Base.DefaultEditor;
using TORTAVIA.NetView.Proxy;
using System.Windows.Forms;
using GraphLib.UI;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Agency;
using VideoWallPlay;

namespace VGAOpration
{
    class StartLayoutCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            ScreenWallUnit unit = Owner as ScreenWallUnit;
            int inportCount = unit.DecodeChannel.OutputChannel.DecoderDevice.OutportCount;
            if (unit != null)
            {
                int row = 1;
                int col = inportCount;
                int subUnitCount = 1;
                // The sub-unit count is the truncated square root of the SubPlayers count of the
                // grandparent unit: 4 sub-players give 2. Without such a grandparent it stays 1.
                if (unit.Parent.Parent is ScreenWallUnit)
                {
                    subUnitCount = (int)Math.Sqrt((unit.Parent.Parent as ScreenWallUnit).SubPlayers.Count);
                }
                // Example: with 8 outports and 2 sub-units, row = 2 and col = 8/2/2*2 = 4, giving
                // a 2×4 layout. With 6 outports, integer division gives col = 2. With 1 sub-unit,
                // the layout is 1 × outport count.
                row *= subUnitCount;
                col = col / subUnitCount / subUnitCount * subUnitCount;
                ProtocolBuilder pb = new ProtocolBuilder("LayoutChange");
                ProtocolNode node = pb.CreateNode("parameters");
                node.AddAttribute("channel", unit.OutputChannel);
                node.AddAttribute("layoutid", LayoutMXNService.GetLayout((byte)row, (byte)col).ID);
                // The split factor is sent alongside the layout id.
                node.AddAttribute("SubUnitCount", subUnitCount);
                node.AddAttribute("LayoutDescription", GetLayoutDescription(unit));
                DataService.Proxy.AsyncProcess(unit.DecodeChannel.OutputChannel.DecoderDevice.ID, pb.GetXML(), new object(), ProcessError);
                LoggingService.Info("User StartLayoutCommand for VGA TV wall");
            }
        }

        /// <summary>
        /// Maps the first decode channel ID of each wall screen on this device to its channel
        /// count. It then walks outports 1..OutportCount: where a screen starts, it emits that
        /// count and skips that many ports; elsewhere it emits 0 and moves one port.
        /// </summary>
        private string GetLayoutDescription(ScreenWallUnit unit)
        {
            DecoderDevice device = unit.DecodeChannel.OutputChannel.DecoderDevice;
            System.Collections.Generic.ICollection<SingleScreen> wall = unit.Screen.Owner.Screens;
            IDictionary<int, int> outputChannels = new Dictionary<int, int>();
            foreach (SingleScreen screen in wall)
            {
                // Screens with no output channel or device, or wired to another decoder, are left
                // out.
                if (screen.OutputChannel != null && screen.OutputChannel.DecoderDevice != null && screen.OutputChannel.DecoderDevice.ID == device.ID)
                {
                    //获取开窗对应输出端口
                    int outportId = Convert.ToInt32(screen.OutputChannel.DecodeChannels[0].ID);
                    int subUnitCount = screen.OutputChannel.DecodeChannels.Count;
                    // Dictionary.Add throws if two screens share the same first decode channel ID.
                    outputChannels.Add(outportId, subUnitCount);
                }
            }
            List<int> result = new List<int>();
            // Example: 6 outports and map {1:4, 5:1} give i=1→4, i=5→1, i=6→0, so the result is
            // [4,1,0].
            for (int i = 1; i <= device.OutportCount; )
            {
                if (outputChannels.ContainsKey(i))
                {
                    int subUnitCountChild = outputChannels[i];
                    result.Add(subUnitCountChild);
                    // A count that runs past the last port ends the loop early.
                    i += subUnitCountChild;
                }
                else
                {
                    result.Add(0);
                    i++;
                }
            }
            // The format is the entry count, a dash, then each value followed by a comma; the
            // example above gives "3-4,1,0,".
            string changeindex = result.Count.ToString() + "-";
            foreach (int i in result)
            {
                changeindex += i.ToString() + ",";
            }
            LoggingService.Debug("Layout description: " + changeindex);
            return changeindex;
        }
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

    /// <summary>
    /// Local variant: the hit shape replaces the ScreenWallUnit, and the message always goes
    /// straight to the decoder.
    /// </summary>
    class StartLayoutLocalCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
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
                if (shape != null)
                {
                    int inportCount = shape.DecodeChannel.OutputChannel.DecoderDevice.OutportCount;
                    int row = 1;
                    int col = inportCount;
                    int subUnitCount = 1;
                    // Uses the truncated square root of the shape's child screen count; with no
                    // children the count stays 1.
                    if (shape.ChildScreens.Count > 0)
                    {
                        subUnitCount = (int)Math.Sqrt(shape.ChildScreens.Count);
                    }
                    row *= subUnitCount;
                    // Same integer arithmetic as the wall-unit command: 8 outports and 2 sub-units
                    // give a 2×4 layout.
                    col = col / subUnitCount / subUnitCount * subUnitCount;
                    ProtocolBuilder pb = new ProtocolBuilder("LayoutChange");
                    ProtocolNode node = pb.CreateNode("parameters");
                    node.AddAttribute("channel", shape.DecodeChannel.OutputChannel.ID);
                    node.AddAttribute("layoutid", LayoutMXNService.GetLayout((byte)row, (byte)col).ID);
                    node.AddAttribute("SubUnitCount", subUnitCount);
                    node.AddAttribute("LayoutDescription", GetLayoutDescription(shape));
                    // Goes direct by IP and port with no local-login check, unlike the escape
                    // command.
                    AgencyService.Proxy.SendAsynMsg(shape.DecodeChannel.OutputChannel.DecoderDevice.IP, shape.DecodeChannel.OutputChannel.DecoderDevice.ListenPort, pb.GetXML(), null, ProcessError);
                    LoggingService.Info("User StartLayoutCommand for VGA TV wall");
                }
            }
            
        }

        /// <summary>
        /// Same port walk and string format as the wall-unit version, starting from the shape's
        /// screen and decoder.
        /// </summary>
        private string GetLayoutDescription(ScreenShape unit)
        {
            DecoderDevice device = unit.DecodeChannel.OutputChannel.DecoderDevice;
            System.Collections.Generic.ICollection<SingleScreen> wall = unit.Screen.Owner.Screens;
            IDictionary<int, int> outputChannels = new Dictionary<int, int>();
            foreach (SingleScreen screen in wall)
            {
                if (screen.OutputChannel != null && screen.OutputChannel.DecoderDevice != null && screen.OutputChannel.DecoderDevice.ID == device.ID)
                {
                    //获取开窗对应输出端口
                    int outportId = Convert.ToInt32(screen.OutputChannel.DecodeChannels[0].ID);
                    int subUnitCount = screen.OutputChannel.DecodeChannels.Count;
                    outputChannels.Add(outportId, subUnitCount);
                }
            }
            List<int> result = new List<int>();
            for (int i = 1; i <= device.OutportCount; )
            {
                if (outputChannels.ContainsKey(i))
                {
                    int subUnitCountChild = outputChannels[i];
                    result.Add(subUnitCountChild);
                    i += subUnitCountChild;
                }
                else
                {
                    result.Add(0);
                    i++;
                }
            }
            string changeindex = result.Count.ToString() + "-";
            foreach (int i in result)
            {
                changeindex += i.ToString() + ",";
            }
            LoggingService.Debug("Layout description: " + changeindex);
            return changeindex;
        }
        /// <summary>
        /// Takes AsyncCompletedEventArgs to match the AgencyService callback; it shows the error
        /// text or the success string.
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
