/*
 * Requests the playback state of every decode channel on a screen wall and applies the
 * asynchronous replies to those channels. GetDecodeState sends one GetDecodeState protocol message
 * per channel, passing the channel along as user state. On local login the message goes straight
 * to the decoder's IP and port; otherwise it goes through the data service by decoder ID.
 * AfterGetDecodeState then reads the returned DataSet and replaces or adjusts the channel's
 * VideoDecode. The decode type in a reply selects a register from VideoDecodeRegisters, which is
 * filled from the add-in tree on first use and reused afterwards.
 */
using System;
using System.Data;
using System.ComponentModel;

using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Agency;
using TORTAVIA.NetView.Module.Collection;


namespace TORTAVIA.NetView.AddIn
{
    public static class DecodeService
    {
        /// <summary>
        /// Null until VideoDecodeRegisters is first read; from then on, every reply shares it.
        /// </summary>
        private static IDNameCollection<IVideoDecodeRegister> m_VideoDecodeRegisters;

        /// <summary>
        /// 会启新线程异步取得解码器状态，然后触发解码器状态变化事件通知外界
        /// </summary>
        public static void GetDecodeState(ScreenWall ScreenWall)
        {
            ProtocolBuilder protocolBuilder;
            ProtocolNode parametersNode;
            ProtocolNode channelNode;
            // Screens without an output channel are skipped. Each decode channel gets its own
            // message so that its reply can be matched back through the user state.
            foreach (SingleScreen singleScreen in ScreenWall.Screens)
            {
                if (singleScreen.OutputChannel != null)
                    foreach (DecodeChannel decodeChannel in singleScreen.OutputChannel.DecodeChannels)
                    {
                        protocolBuilder = new ProtocolBuilder("GetDecodeState");
                        parametersNode = protocolBuilder.CreateNode("parameters");
                        channelNode = parametersNode.CreateNode("channel");
                        channelNode.Value = decodeChannel.ID;

                        if (ModuleManager.Instance.IsLocalLogin)
                        {
                            // A decoder with no IP, or with port 0, cannot be addressed. The break
                            // leaves the channel loop, so the remaining channels of that screen
                            // get no request, while later screens are still visited.
                            if (singleScreen.OutputChannel.DecoderDevice.IP == null | singleScreen.OutputChannel.DecoderDevice.ListenPort.ToString() == "0")
                                break;
                            AgencyService.Proxy.SendAsynMsg(singleScreen.OutputChannel.DecoderDevice.IP, singleScreen.OutputChannel.DecoderDevice.ListenPort,
                                protocolBuilder.GetXML(), decodeChannel, AfterGetDecodeState);
                        }
                        else
                        {
                            // Remote login goes through the data service, addressed by decoder
                            // device ID instead of IP and port.
                            DataService.Proxy.AsyncProcess(singleScreen.OutputChannel.DecoderDevice.ID, protocolBuilder.GetXML(), decodeChannel, AfterGetDecodeState);
                        }
                    }
            }
        }

        private static void AfterGetDecodeState(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                LoggingService.Debug("获取一次电视墙面板的状态, AfterGetDecodeState.");
                // Replies without a DecodeChannel user state cannot be matched to a channel and
                // are dropped.
                if (e.UserState == null || !(e.UserState is DecodeChannel))
                    return;
                DecodeChannel decodeChannel = e.UserState as DecodeChannel;
                if (e.Error != null)
                {
                    LoggingService.Error("AfterGetDecodeState protocol error happens.\r\n" + e.Error);
                    decodeChannel.OnGetDecodeStateFailed(new DecodeExceptionEventArgs(e.Error));
                    return;
                }
                DataSet dataSet = null;
                // The two send paths deliver different event argument types, and both carry the
                // reply DataSet.
                if (e is AsyncProtocolEventArgs)
                    dataSet = (e as AsyncProtocolEventArgs).DataSet;
                else if (e is AsyncProcessCompletedEventArgs)
                    dataSet = (e as AsyncProcessCompletedEventArgs).DataSet;
                if (dataSet != null)
                {
                    // The value in row 0 of OnWallType is parsed as an integer and cast to the
                    // enum. If the row is missing, the exception lands in the catch below.
                    if (dataSet.Tables.Contains("OnWallType"))
                        decodeChannel.OutputChannel.DecoderDevice.OnWallType = (OnWallType)Convert.ToInt32(dataSet.Tables["OnWallType"].Rows[0]["value"].ToString());

                    DataTable parameters = dataSet.Tables["parameters"];  // 协议返回的参数集合
                    if (parameters != null)
                    {
                        // decType from the first parameters row is trimmed, so padding around it
                        // does not break the register lookup.
                        string t_NewDecodeType = parameters.Rows[0]["decType"].ToString().Trim();
                        // 创建新类
                        IVideoDecodeRegister videoDecodeRegister = VideoDecodeRegisters[t_NewDecodeType];
                        if (videoDecodeRegister != null)
                        {
                            // 修改设备当前类型的值
                            decodeChannel.VideoDecode = videoDecodeRegister.CreateVideoDecodeFromDataSet(dataSet);
                            LoggingService.Info("AfterGetDecodeState protocol normal value, CreateVideoDecodeFromDataSet.");
                        }
                        else
                        {   // 出事倒霉的东西 为什么会没有呢?
                            LoggingService.Error("AfterGetDecodeState protocol abnormal value, videoDecodeRegister wrong.");
                        }
                    }
                    else if (decodeChannel.VideoDecode != null)
                    {   // 协议没有参数 注意，这可不是什么异常情况，说明解码器不是通用型实时解码器，需要保持现状
                        // With no parameters table but an existing decode, the decode is kept and
                        // marked as failed or stopped, depending on its kind.
                        if (decodeChannel.VideoDecode is TimingVideoDecode)
                            (decodeChannel.VideoDecode as TimingVideoDecode).State = DecodeState.指定点解码错误;
                        else if (decodeChannel.VideoDecode is FileVideoDecode)
                            (decodeChannel.VideoDecode as FileVideoDecode).PlayingState = FilePlayingState.Stopped;
                        // Assigning the same object back passes the changed decode through the
                        // VideoDecode setter again.
                        decodeChannel.VideoDecode = decodeChannel.VideoDecode;
                        LoggingService.Error("AfterGetDecodeState protocol error, no valid value.");
                    }
                    else
                    {   // 还在储存中
                        decodeChannel.VideoDecode = null;
                        LoggingService.Warn("This TVWall is registered, but no valid play instance.");
                    }
                }
                else
                    LoggingService.Warn("AfterGetDecodeState, null e.DataSet here, perhaps stopped." );
            }
            catch (Exception ex)
            {
                // Any exception raised while handling a reply is logged here and not passed back
                // to the async caller.
                LoggingService.Error("AfterGetDecodeStat function process error.\r\n" + ex.ToString());
            }
        }

        /// <summary>
        /// 获取解码器状态对应的字符串
        /// </summary>
        public static string GetDecodeStateString(DecodeState state)
        {
            // States other than the four listed map to an empty string.
            switch (state)
            {
                case DecodeState.解码中:
                    return "正在播放";
                case DecodeState.连接服务器失败:
                    return "连接服务器失败";
                case DecodeState.视频中断:
                    return "视频中断";
                case DecodeState.上墙中:
                    return "正在申请视频";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 本地登录时相应地视频解码器
        /// </summary>
        public static IDNameCollection<IVideoDecodeRegister> VideoDecodeRegisters
        {
            get
            {
                // Built on first read from the items under the add-in tree path. Later reads
                // return the same collection, so registers added to the tree afterwards are not
                // picked up.
                if (m_VideoDecodeRegisters == null)
                {
                    m_VideoDecodeRegisters = new IDNameCollection<IVideoDecodeRegister>();
                    foreach (IVideoDecodeRegister videoDecodeRegister in AddInTree.BuildItems("/Zxvnms/ScreenWallVideoDecode/Register", new object(), false))
                    {
                        m_VideoDecodeRegisters.Add(videoDecodeRegister);
                        LoggingService.Debug("loaded IVideoDecodeRegister:" + videoDecodeRegister.ID);
                    }
                }
                return m_VideoDecodeRegisters;
            }
        }
    }
}
