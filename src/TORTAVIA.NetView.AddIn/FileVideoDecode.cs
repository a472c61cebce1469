/*
 * Represents one playback job that has a decoder channel play a recorded file taken from an
 * encoder's camera port. The public properties hold the file, its size, progress, speed and
 * playing state, plus the encoder's ID, address and port and the camera. SetDecodeConfig packs
 * these values into a SetDecodeConfig protocol message. On a local login it sends the message
 * straight to the decoder's address; otherwise it goes through the data service by decoder ID,
 * with ProcessError handling the asynchronous reply either way. DecodeInfo turns the playing state
 * into a localized label, and GetPropertyControl shows the object itself in a property grid.
 */
namespace TORTAVIA.NetView.AddIn
{
    using System;
    using System.Windows.Forms;
    using ICSharpCode.Core;
    using TORTAVIA.NetView.Agency;
    using TORTAVIA.NetView.Module;
    using TORTAVIA.NetView.Module.Entity;
    using TORTAVIA.NetView.Proxy;

    /// <summary>
    /// 录像文件回放的解码：解码器从编码器（PUID 或 PUIP:PUPort）取摄像机端口上的录像文件回放。
    /// 播放状态、进度和速度由解码器状态查询（FileVideoDecodeRegister）或播放器的操作更新。
    /// </summary>
    public class FileVideoDecode : AbstractVideoDecode
    {
        /// <summary>
        /// Text fields start empty rather than null, so they can go into protocol nodes and the
        /// status text as they are.
        /// </summary>
        private string m_FileName = string.Empty;
        private string m_FileSize = string.Empty;
        private int m_Progress;
        private int m_PlaySpeed;
        /// <summary>
        /// A new job reports Stopped until a state query or the player changes it.
        /// </summary>
        private FilePlayingState m_PlayingState = FilePlayingState.Stopped;
        private string m_PUID = string.Empty;
        private string m_CameraID = string.Empty;
        private string m_PUIP = string.Empty;
        private int m_PUPort;
        private int m_CameraPort;

        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }

        public string FileSize
        {
            get { return m_FileSize; }
            set { m_FileSize = value; }
        }

        /// <summary>
        /// 回放进度（百分比）
        /// </summary>
        public int Progress
        {
            get { return m_Progress; }
            set { m_Progress = value; }
        }

        public int PlaySpeed
        {
            get { return m_PlaySpeed; }
            set { m_PlaySpeed = value; }
        }

        public FilePlayingState PlayingState
        {
            get { return m_PlayingState; }
            set { m_PlayingState = value; }
        }

        public string PUID
        {
            get { return m_PUID; }
            set { m_PUID = value; }
        }

        public string CameraID
        {
            get { return m_CameraID; }
            set { m_CameraID = value; }
        }

        public string PUIP
        {
            get { return m_PUIP; }
            set { m_PUIP = value; }
        }

        public int PUPort
        {
            get { return m_PUPort; }
            set { m_PUPort = value; }
        }

        public int CameraPort
        {
            get { return m_CameraPort; }
            set { m_CameraPort = value; }
        }

        public override DecodeInformation DecodeInfo
        {
            get
            {
                string state;
                // Playing and Paused each have their own label; Stopped and any other state share
                // the stop label.
                switch (m_PlayingState)
                {
                    case FilePlayingState.Playing:
                        state = ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.Playing");
                        break;
                    case FilePlayingState.Paused:
                        state = ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.Pause");
                        break;
                    default:
                        state = ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.Stop");
                        break;
                }
                // Example: a paused job for a.mp4 yields the file-playback label, a space and
                // a.mp4 as the title, with the pause label as the state.
                return new DecodeInformation(ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.FilePlayback") + " " + m_FileName, state);
            }
        }

        /// <summary>
        /// 发送回放配置：文件名、大小和文件所在的编码器与摄像机端口
        /// </summary>
        public override void SetDecodeConfig()
        {
            ProtocolBuilder protocolBuilder = new ProtocolBuilder("SetDecodeConfig");
            ProtocolNode protocolNode = protocolBuilder.CreateNode("parameters");
            protocolNode.CreateNode("channel").Value = this.DecodeChannel.ID;
            protocolNode.CreateNode("decType").Value = "1";
            protocolNode.CreateNode("puId").Value = m_PUID;
            // The camera port is written as decimal text into the node named videoed.
            protocolNode.CreateNode("videoed").Value = m_CameraPort.ToString();
            // On a local login the message also carries the encoder's address and port. Otherwise
            // it identifies the encoder only by PUID and the camera.
            if (ModuleManager.Instance.IsLocalLogin)
            {
                protocolNode.CreateNode("puIp").Value = m_PUIP;
                protocolNode.CreateNode("puPort").Value = m_PUPort.ToString();
            }
            protocolNode.CreateNode("cameraId").Value = m_CameraID;
            protocolNode.CreateNode("filename").Value = m_FileName;
            protocolNode.CreateNode("fileSize").Value = m_FileSize;
            LoggingService.Info("FileVideoDecode StartPlay/SetDecodeConfig command, channel ID: " + this.DecodeChannel.ID);
            // A local login sends to the decoder device's IP and listen port; any other login
            // routes through DataService by the decoder's ID. Both paths are asynchronous and
            // report through ProcessError.
            if (ModuleManager.Instance.IsLocalLogin)
            {
                // If the decoder has no IP or its listen port is 0, nothing is sent and nothing is
                // reported.
                if (this.DecodeChannel.OutputChannel.DecoderDevice.IP != null && this.DecodeChannel.OutputChannel.DecoderDevice.ListenPort != 0)
                {
                    AgencyService.Proxy.SendAsynMsg(this.DecodeChannel.OutputChannel.DecoderDevice.IP, this.DecodeChannel.OutputChannel.DecoderDevice.ListenPort, protocolBuilder.GetXML(), null, new EventHandler<AsyncProtocolEventArgs>(this.ProcessError));
                }
            }
            else
            {
                DataService.Proxy.AsyncProcess(this.DecodeChannel.OutputChannel.DecoderDevice.ID, protocolBuilder.GetXML(), null, new EventHandler<AsyncProcessCompletedEventArgs>(this.ProcessError));
            }
        }

        public override void GetDecodeConfig()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void SetDecodeState()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// 回放的属性：文件、进度、速度和状态
        /// </summary>
        public override Control GetPropertyControl()
        {
            // The grid lists every public property of this object, including the encoder and
            // camera fields. Edits go through the plain setters, so they change only the fields
            // and send nothing to the decoder.
            PropertyGrid grid = new PropertyGrid();
            grid.SelectedObject = this;
            return grid;
        }
    }
}
