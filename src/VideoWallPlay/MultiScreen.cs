/*
 * Splits a wall screen shape into a grid of child screens, one cell for each decoder channel.
 * SetMultiScreen and UnSetMultiScreen only send an asynchronous BindPuChannels or UnBindPuChannel
 * message to the decoder device. The layout changes later, in BindCallBack, which reads the count
 * carried as user state: a positive count builds the grid and sets the ViewPlay split, and zero
 * removes them. The screen given to the constructor is the state that every method reads and
 * resizes. Child shapes are kept in its ChildScreens and point back to it through ParentShape.
 */
using System;
using System.Collections.Generic;
using GraphLib.Shapes;
using TORTAVIA.NetView.Agency;
using TORTAVIA.NetView.Proxy;

namespace VideoWallPlay
{
    /// <summary>
    /// 多画面显示类，向解码设备发送多画面协议。
    /// </summary>
    public class MultiScreen
    {
        /// <summary>
        /// The shape being split; once bound it becomes the top-left cell and keeps decode channel
        /// 0.
        /// </summary>
        private ScreenShape screen;

        /// <summary>
        /// 初始化多画面显示类实例。
        /// </summary>
        /// <param name="screen">显示矩形。</param>
        public MultiScreen(ScreenShape screen)
        {
            this.screen = screen;
        }

        /// <summary>
        /// 设置多画面。
        /// </summary>
        /// <param name="count">数量。</param>
        public void SetMultiScreen(int count)
        {
            // Only sends the request; the grid is built in BindCallBack after the decoder answers
            // without error.
            this.SendBindProtocol(count);
        }

        /// <summary>
        /// 取消多画面。
        /// </summary>
        public void UnSetMultiScreen()
        {
            // The layout is restored only in BindCallBack, which receives user state 0.
            this.SendUnBindProtocol();
        }

        /// <summary>
        /// 绑定多个通道到指定的多画面显示。
        /// </summary>
        /// <param name="count">通道数量。</param>
        /// <returns>操作返回值。</returns>
        public bool ViewBind(int count)
        {
            // Needs more than one cell and no more cells than the output channel has decode
            // channels; otherwise nothing changes and false is returned.
            if (this.screen != null && count <= this.screen.Screen.OutputChannel.DecodeChannels.Count && count > 1)
            {
                GraphLib.UI.GraphControl owner = this.screen.Site as GraphLib.UI.GraphControl;
                this.screen.ChildScreens.Clear();

                // Rows is the truncated square root and cols the integer quotient: count 4 gives 2
                // by 2, count 6 gives 2 by 3, and count 5 also gives 2 by 2, so only rows times
                // cols cells are made.
                int rows = (int)Math.Sqrt((double)count);
                int cols = count / rows;

                int width = (int)(this.screen.Size.Width / cols);
                int height = (int)(this.screen.Size.Height / rows);
                // The parent shrinks to one cell, so 800 by 600 split 2 by 2 becomes 400 by 300,
                // and every child reuses this size.
                this.screen.Size = new System.Drawing.SizeF(width, height);

                int id = Convert.ToInt32(this.screen.Screen.OutputChannel.ID);
                for (int row = 0; row < rows; row++)
                {
                    for (int col = 0; col < cols; col++)
                    {
                        // Cell (0,0) is the parent itself, so new shapes are created only for the
                        // other cells.
                        if (row != 0 || col != 0)
                        {
                            ScreenShape child = ScreenShape.NewScreenShape("", null, this.screen.wall);
                            // Child IDs continue from the parent's ID in row-major order: parent
                            // ID 5 in a 2 by 3 grid gives cell (1,2) the ID 10, while its decode
                            // channel uses index 5, without the offset.
                            child.Screen.OutputChannel = new TORTAVIA.NetView.Module.Entity.OutputChannel(this.screen.Screen.OutputChannel.DecoderDevice, (row * cols + col + id).ToString());
                            child.DecodeChannel = this.screen.Screen.OutputChannel.DecodeChannels[row * cols + col];
                            owner.AddShape(child, new System.Drawing.PointF(this.screen.Location.X + col * width, this.screen.Location.Y + row * height), this.screen.Size);

                            this.screen.ChildScreens.Add(child);
                            child.Screen.OutputChannel.DecodeChannels.Add(child.DecodeChannel);
                            child.ParentShape = this.screen;
                            child.FormatText();
                        }
                    }
                }

                this.screen.Invalidate();
                return true;
            }

            return false;
        }

        /// <summary>
        /// 取消绑定多画面的显示。
        /// </summary>
        private void ViewUnBind()
        {
            // A child screen passes the request to its parent, which sends the unbind message for
            // the whole group.
            if (this.screen.ParentShape != null)
            {
                this.screen.ParentShape.MultiScreen.UnSetMultiScreen();
            }
            else
            {
                // Children plus the parent give the cell count, and the same formula as ViewBind
                // recovers the grid: 3 children give 4 cells, 2 by 2, and the parent size is
                // multiplied back up.
                int counts = this.screen.ChildScreens.Count + 1;
                int rows = (int)Math.Sqrt((double)counts);
                int cols = counts / rows;

                this.screen.Size = new System.Drawing.SizeF(this.screen.Size.Width * cols, this.screen.Size.Height * rows);
                int i = 0;
                // i stays 0, so each pass deletes the first child shape and removes it from the
                // list, and the loop ends once the list is empty.
                while (i < this.screen.ChildScreens.Count)
                {
                    this.screen.ChildScreens[i].Delete();
                    this.screen.ChildScreens.Remove(this.screen.ChildScreens[i]);
                }

                this.screen.Invalidate();
            }
        }

        /// <summary>
        /// 发送多画面协议以显示。
        /// </summary>
        /// <param name="no">数量。</param>
        private void SendBindProtocol(int no)
        {
            if (this.screen.Screen.OutputChannel != null)
            {
                ProtocolBuilder builder = new ProtocolBuilder("BindPuChannels");
                ProtocolNode param = builder.CreateNode("parameters");
                param.CreateNode("OutputChannel").Value = this.screen.Screen.OutputChannel.ID;

                // Asks for no consecutive channel numbers starting at the output channel ID: ID 5
                // and no 4 send channels 5, 6, 7 and 8.
                int cid = int.Parse(this.screen.Screen.OutputChannel.ID);
                for (int i = cid; i < cid + no; i++)
                {
                    param.CreateNode("Channel").Value = i.ToString();
                }

                // The count is passed as user state so BindCallBack knows which layout change to
                // apply.
                AgencyService.Proxy.SendAsynMsg(this.screen.Screen.OutputChannel.DecoderDevice.IP, this.screen.Screen.OutputChannel.DecoderDevice.ListenPort, builder.GetXML(), no, this.BindCallBack);
            }
        }

        /// <summary>
        /// 发送取消多画面协议。
        /// </summary>
        private void SendUnBindProtocol()
        {
            if (this.screen.Screen.OutputChannel != null)
            {
                ProtocolBuilder builder = new ProtocolBuilder("UnBindPuChannel");
                ProtocolNode param = builder.CreateNode("parameters");
                param.CreateNode("OutputChannel").Value = this.screen.Screen.OutputChannel.ID;

                // User state 0 sends BindCallBack down the unbind path.
                AgencyService.Proxy.SendAsynMsg(this.screen.Screen.OutputChannel.DecoderDevice.IP, this.screen.Screen.OutputChannel.DecoderDevice.ListenPort, builder.GetXML(), 0, this.BindCallBack);
            }
        }

        /// <summary>
        /// 绑定取消绑定回调函数。
        /// </summary>
        /// <param name="sender">事件发送者。</param>
        /// <param name="e">异步消息接收事件。</param>
        private void BindCallBack(object sender, AsyncProtocolEventArgs e)
        {
            // On error the message is logged and shown, and the layout stays as it was.
            if (e.Error != null)
            {
                ICSharpCode.Core.LoggingService.Error(e.Error);
                ICSharpCode.Core.MessageService.ShowError(e.Error.Message);
            }
            else
            {
                if (e.UserState is int)
                {
                    int count = System.Convert.ToInt32(e.UserState);
                    if (count > 0)
                    {
                        this.ViewBind(count);
                        this.ViewPlaySetMuilti(count);
                    }
                    else
                    {
                        this.ViewUnBind();
                        this.ViewPlayUnSetMuilti();
                    }
                }
            }
        }

        /// <summary>
        /// 设置ViewPlay的多画面。
        /// </summary>
        /// <param name="count"></param>
        private void ViewPlaySetMuilti(int count)
        {
            // Builds a comma-separated list of consecutive IDs: ID 5 and count 3 give "5,6,7". The
            // first ID is also passed on its own as the second argument.
            string channels = this.screen.DecodeChannel.OutputChannel.ID;
            for (int i = 1; i < count; i++)
            {
                channels = channels + ',' + (int.Parse(this.screen.DecodeChannel.OutputChannel.ID) + i);
            }

            this.screen.ViewPlay.SetScreenSplit(channels, int.Parse(this.screen.DecodeChannel.OutputChannel.ID));
        }

        /// <summary>
        /// 取消ViewPlay的多画面显示。
        /// </summary>
        private void ViewPlayUnSetMuilti()
        {
            // Resets the split to this screen's single channel.
            this.screen.ViewPlay.SetScreenSplit(this.screen.DecodeChannel.OutputChannel.ID, int.Parse(this.screen.DecodeChannel.OutputChannel.ID));
        }
    }
}
