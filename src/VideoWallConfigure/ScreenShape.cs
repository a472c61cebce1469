/*
 * Draws one screen box on a video wall canvas and keeps a SingleScreen model in step with it.
 * Dropping an OutputChannel on the box assigns the channel only if no other shape on the same wall
 * uses that port of the same decoder, then rewrites the box text. SetMultiScreen spreads a screen
 * over consecutive ports by filling DecodeChannels. Reading Screen copies the shape's drawn
 * rectangle into the model bounds. The alarm state is shown by swapping the image.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using GraphLib.Shapes;
using GraphLib;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;
namespace VideoWallConfigure
{
	/// <summary>
	/// 电视墙盒子
	/// </summary>
	class ScreenShape : ImageShape
	{
        /// <summary>
        /// Model behind this box; created in the constructor and replaced by the Screen setter and
        /// by ClearScreen.
        /// </summary>
        private SingleScreen screen;
        private WallProcession wall;
        public StringFormat TextFormat
        {
            get { return this.mTextFormat; }
        }

        /// <summary>
        /// Starts with an empty SingleScreen tied to the wall; the cast requires wall.Wall to be a
        /// ScreenWall.
        /// </summary>
        public ScreenShape(WallProcession wall)
        {
            this.wall = wall;
            this.screen = new SingleScreen((ScreenWall)this.wall.Wall);
        }

        /// <summary>
        /// Builds a box with top-left aligned text and blue text and border; data is kept as the
        /// shape's Data.
        /// </summary>
        public static ScreenShape NewScreenShape(string text, object data, WallProcession wall)
        {
            ScreenShape shape = new ScreenShape(wall);
            shape.Text = text;
            shape.TextFormat.Alignment = StringAlignment.Near;
            shape.TextFormat.LineAlignment = StringAlignment.Near;
            shape.TextColor = Color.FromArgb(0, 83, 172);
            shape.BorderPen = new Pen(Color.FromArgb(0, 103, 172), 1);
            shape.TextColor = Color.FromArgb(0, 83, 172);
            shape.Data = data;
            return shape;
        }
        protected internal override void DoDragDrop(System.Windows.Forms.DragEventArgs drgevent)
        {
            base.DoDragDrop(drgevent);

            // Base handling runs first. A drop that carries no OutputChannel changes nothing here,
            // and a rejected channel leaves the old one in place after the message.
            OutputChannel oc = drgevent.Data.GetData(typeof(OutputChannel)) as OutputChannel;
            if (oc != null)
            {
                if (!this.CheckCanUsed(oc))
                {
                    MessageService.ShowMessage(string.Format(ResourceService.GetString("VideoWallConfigure.ChannelUsed"), oc.ID));
                    return;
                }
                this.screen.OutputChannel = oc;
                FormatText(oc);
            }
        }

        /// <summary>
        /// Rebuilds the text from scratch: a leading line break, the decoder name, a blank line,
        /// then the channel ID. For a multi-screen channel the last port is appended; for example,
        /// ID "3" with 4 decode channels gives "....6" plus the count text. A null channel leaves
        /// the text empty.
        /// </summary>
        public void FormatText(OutputChannel oc)
        {
            this.Text = "";
            if (oc != null)
            {
                this.Text += string.Format("\r\n{0}: {1}", ResourceService.GetString("VideoWallConfigure.Decoder"), oc.DecoderDevice.Name);
                this.Text += string.Format("\r\n\r\n{0}: {1}", ResourceService.GetString("VideoWallConfigure.OutputChannel"), oc.ID);
                if (oc.DecodeChannels.Count > 1)
                {
                    this.Text += string.Format("....{0}{1}", Convert.ToInt32(oc.ID) + oc.DecodeChannels.Count - 1,
                        string.Format(ResourceService.GetString("VideoWallConfigure.ChannelCount"), oc.DecodeChannels.Count));
                }
            }
        }
        public SingleScreen Screen
        {
            set
            {
                screen = value;
                FormatText(screen.OutputChannel);
                // The alarm bitmap is shown only when AlarmRect is 1.
                this.Image = screen.AlarmRect == 1 ? ResourceService.GetBitmap("VideoWallConfigure.Alarm") : null;
            }
            // Recreates the model if it is null, then overwrites its bounds with the shape's
            // rectangle cast to int, so every read returns the current geometry.
            get
            {
                if (this.screen == null)
                {
                    this.screen = new SingleScreen((ScreenWall)this.wall.Wall);
                }
                this.screen.Bounds.Bottom = (int)this.Rectangle.Bottom;
                this.screen.Bounds.Top = (int)this.Rectangle.Top;
                this.screen.Bounds.Left = (int)this.Rectangle.Left;
                this.screen.Bounds.Right = (int)this.Rectangle.Right;
                return screen;
            }
        }

        /// <summary>
        /// Extends the current output channel over count consecutive ports starting at its own ID,
        /// and needs a non-null OutputChannel. Every extra port is checked first, so nothing
        /// changes if any of them is taken. For example, ID 2 with count 3 checks ports 3 and 4,
        /// then adds decode channels 2, 3 and 4. A count of 1 or less only clears DecodeChannels.
        /// </summary>
        public bool SetMultiScreen(int count)
        {
            if (this.screen != null)
            {
                int currentIndex = Convert.ToInt32(this.screen.OutputChannel.ID);
                for (int i = currentIndex + 1; i < currentIndex + count; i++)
                {
                    if (!this.CheckCanUsed(i))
                    {
                        MessageService.ShowMessage(string.Format(ResourceService.GetString("VideoWallConfigure.MultiScreenErr"), i));
                        return false;
                    }
                }
                this.screen.OutputChannel.DecodeChannels.Clear();
                if (count > 1)
                {
                    int start = Convert.ToInt32(this.screen.OutputChannel.ID);
                    for (int i = start; i < start + count; i++)
                    {
                        this.screen.OutputChannel.DecodeChannels.Add(new DecodeChannel(this.screen.OutputChannel,i.ToString()));
                    }
                }
                return true;
            }
            return false;
        }

        public bool CheckCanUsed(int index)
        {
            return this.CheckCanUsed(this.screen.OutputChannel, index);
        }
        /// <summary>
        /// A port is rejected if it is above the decoder's OutportCount, or if another shape on the
        /// same decoder uses it as its channel ID or inside its multi-screen range. This shape is
        /// skipped, so checking its own port passes. A null channel is never usable.
        /// </summary>
        public bool CheckCanUsed(OutputChannel channel, int index)
        {
            if (channel == null)
            {
                return false;
            }
            if (index > channel.DecoderDevice.OutportCount)
            {
                return false;
            }

            // Every shape on the wall is treated as a ScreenShape. Reading other.Screen also
            // refreshes that shape's model bounds.
            foreach (ScreenShape other in this.wall.Shapes)
            {
                if (other != this && other.Screen.OutputChannel != null && other.Screen.OutputChannel.DecoderDevice == channel.DecoderDevice)
                {
                    if (other.Screen.OutputChannel.ID == index.ToString())
                    {
                        return false;
                    }
                    if (other.Screen.OutputChannel.DecodeChannels != null && other.Screen.OutputChannel.DecodeChannels.Count > 0)
                    {
                        int start = Convert.ToInt32(other.Screen.OutputChannel.ID);
                        // The range is [start, start + count); for example, another shape at ID 5
                        // with 3 decode channels blocks ports 5, 6 and 7.
                        if (index>=start && index< (start+other.Screen.OutputChannel.DecodeChannels.Count))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the channel's own ID as the port index, so the ID must be numeric text.
        /// </summary>
        public bool CheckCanUsed(OutputChannel channel)
        {
            if (channel == null)
            {
                return false;
            }
            int index = Convert.ToInt32(channel.ID);
            return this.CheckCanUsed(channel,index);
        }

        /// <summary>
        /// Goes through the setter, so the text is cleared and the image follows the new model's
        /// AlarmRect.
        /// </summary>
        public void ClearScreen()
        {
            this.Screen = new SingleScreen((ScreenWall)wall.Wall);
        }

        /// <summary>
        /// Stores the alarm as AlarmRect 1 or 0 and updates the image with the same rule as the
        /// Screen setter.
        /// </summary>
        public void SetAlarm(bool alarm)
        {
            if (alarm)
            {
                this.screen.AlarmRect = 1;
            }
            else
            {
                this.screen.AlarmRect = 0;
            }
            this.Image = this.screen.AlarmRect == 1 ? ResourceService.GetBitmap("VideoWallConfigure.Alarm") : null;
        }

        /// <summary>
        /// Shows the decode configuration dialog modally for this shape.
        /// </summary>
        public void OpenPropertise()
        {
            DecodeConfigForm subForm = new DecodeConfigForm(this);
            subForm.ShowDialog();
        }
    }
}
