/*
 * Models a decode wall device and its screen layout. The layout holds row and column counts and
 * one SingleScreen per result row, each with its bounds and an OutputChannel naming a decoder
 * output with consecutive DecodeChannels. It is read from the server the first time Screens is
 * used and again whenever RefreshScreens runs, and each read also fetches the wall's alarm time
 * span. SaveScreens sends the current layout back and then saves the alarm time span, while
 * InternalSave and InternalDelete store or remove the wall's device record. DecodeChannel links an
 * IVideoDecode back to itself and raises events for decode changes and failures.
 */
using System;
using System.Collections.Generic;
using TORTAVIA.NetView.Proxy;
using System.Data;
using TORTAVIA.NetView.Module.Collection;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Collections;
using AxNETVIEWPLAYERADVLib;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility;
using System.Xml.Serialization;


namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 屏墙设备
    /// </summary>
    [PropertyBag("/PropertyBags/ScreenWall")]
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.ScreenWallUIInfo")]
    public class ScreenWall : Device
    {
        /// <summary>
        /// Row and column counts default to 1 and are overwritten by every layout row, so the last
        /// row's values are kept.
        /// </summary>
        private int m_Rows = 1;

        private int m_Columns = 1;

        /// <summary>
        /// Alarm time span read from the server; it keeps its previous value, 0 at first, when the
        /// query fails.
        /// </summary>
        private int m_AlarmTime;

        /// <summary>
        /// Null until the layout is first loaded; Screens relies on that to load on demand.
        /// </summary>
        protected EditableCollection<SingleScreen> m_Screens;

        public ScreenWall()
        {
            base.DeviceKind = (int)Module.DeviceKind.DecodeWall;
        }

        /// <summary>
        /// Collects the decoders used by the screens, each once, in screen order. Screens without
        /// an output channel are skipped, and reading this property loads the layout if needed.
        /// </summary>
        public IList<DecoderDevice> DecoderDevices
        {
            get
            {
                IList<DecoderDevice> decDevs = new List<DecoderDevice>();
                foreach (SingleScreen ss in this.Screens)
                {
                    if (ss.OutputChannel != null
                        && !decDevs.Contains(ss.OutputChannel.DecoderDevice))
                    {
                        decDevs.Add(ss.OutputChannel.DecoderDevice);
                    }
                }
                return decDevs;
            }
        }

        /// <summary>
        /// 获取屏设备的信息：行数、列数，屏信息
        /// </summary>
        public EditableCollection<SingleScreen> Screens
        {
            get
            {
                // After one load the collection is never null again, even when the reply was
                // empty, so later reads do not query the server until RefreshScreens is called.
                if (m_Screens == null)
                {
                    GetScreenConfig();
                }
                return m_Screens;
            }
        }

        public void RefreshScreens()
        {
            GetScreenConfig();
        }

        /// <summary>
        /// Replaces m_Screens with a new collection on every call, so references to the old
        /// collection no longer follow the wall. The alarm time span is loaded afterwards even when
        /// the layout reply is null. A non-numeric row, column, bound, output or count value throws
        /// out of this method.
        /// </summary>
        protected virtual void GetScreenConfig()
        {
            ProtocolBuilder protocol = new ProtocolBuilder(ProtocolType.IE_SCREENWALL_RECT_QUERY);
            ProtocolNode node = protocol.CreateNode("IE_SCREENWALL_RECT_QUERY");
            node.AddAttribute("device_id", this.ID);
            LoggingService.Debug(protocol.GetXML());
            DataSet ds = DataService.Proxy.ProcessToDataSet(protocol.GetXML());
            m_Screens = new EditableCollection<SingleScreen>();
            if (ds != null)
            {
                DataTable dt = ds.Tables["IE_SCREENWALL_RECT_QUERY_RES"];
                if (dt != null)
                {
                    SingleScreen ss;
                    string ouputID;
                    IDNameCollection<DecoderDevice> decDevices;
                    DecoderDevice decoder;
                    int start, total;
                    foreach (DataRow dr in dt.Rows)
                    {
                        m_Rows = Convert.ToInt32(dr["row"].ToString());
                        m_Columns = Convert.ToInt32(dr["col"].ToString());

                        ss = new SingleScreen(this);
                        // The screen is added before its bounds are set; it is the same object, so
                        // the later assignments are visible through the collection.
                        m_Screens.Add(ss);
                        ss.Bounds.Left = Convert.ToInt32(dr["x1"].ToString());
                        ss.Bounds.Top = Convert.ToInt32(dr["y1"].ToString());
                        ss.Bounds.Right = Convert.ToInt32(dr["x2"].ToString());
                        ss.Bounds.Bottom = Convert.ToInt32(dr["y2"].ToString());

                        if (dt.Columns.Contains("is_alarmrect"))
                        {
                            // An empty is_alarmrect counts as 0; without the column AlarmRect
                            // keeps its default of 0.
                            ss.AlarmRect = Convert.ToInt32(dr["is_alarmrect"].ToString() == "" ? "0" : dr["is_alarmrect"].ToString());
                        }

                        ouputID = dr["output_num"].ToString();

                        decDevices = ModuleManager.Instance.GetAllItems<DecoderDevice>();
                        // Decoders are matched by the trimmed decoder_id; with no match the screen
                        // keeps a null OutputChannel.
                        decoder = decDevices[dr["decoder_id"].ToString().Trim()];
                        if (decoder != null)
                        {
                            ss.OutputChannel = new OutputChannel(decoder, ouputID);
                            // Decode channels are numbered upward from output_num, nos of them:
                            // output_num 3 with nos 4 gives channels 3, 4, 5 and 6.
                            start = int.Parse(ouputID);

                            total = Convert.ToInt32(dr["nos"].ToString());
                            for (int i = start; i < start + total; i++)
                            {
                                DecodeChannel dc = new DecodeChannel(ss.OutputChannel, i.ToString());
                                ss.OutputChannel.DecodeChannels.Add(dc);
                            }
                        }
                    }
                }
            }

            LoadAlarmTimeConfig();
        }

        /// <summary>
        /// Reads time_span from the first row of the reply. Any failure, including an empty table
        /// or a server that rejects the request, is logged at debug level and leaves m_AlarmTime
        /// unchanged.
        /// </summary>
        private void LoadAlarmTimeConfig()
        {
            try
            {
                ProtocolBuilder protocol = new ProtocolBuilder(ProtocolType.IE_SCREENWALL_ALARM_SPAN_QUERY);
                ProtocolNode node = protocol.CreateNode("IE_SCREENWALL_ALARM_SPAN_QUERY");
                node.AddAttribute("device_id", this.ID);
                LoggingService.Debug(protocol.GetXML());
                DataSet ds = DataService.Proxy.ProcessToDataSet(protocol.GetXML());
                if (ds != null)
                {
                    DataTable dt = ds.Tables["IE_SCREENWALL_ALARM_SPAN_QUERY_RES"];
                    if (dt != null)
                    {
                        this.m_AlarmTime = Convert.ToInt32(dt.Rows[0]["time_span"].ToString());
                    }
                }
            }
            catch( Exception ex)
            {
                LoggingService.Debug("55653协议不支持"+ex.ToString());
            }
            
        }

        /// <summary>
        /// Sends the current AlarmTime. Unlike the load, failures are not caught here and reach the
        /// caller of SaveScreens.
        /// </summary>
        private void SaveAlarmTimeConfig()
        {
            ProtocolBuilder protocol = new ProtocolBuilder(ProtocolType.IE_SCREENWALL_ALARM_SPAN_SAVE);
            ProtocolNode node = protocol.CreateNode("IE_SCREENWALL_ALARM_SPAN_SAVE");
            node.AddAttribute("device_id", this.ID);
            node.AddAttribute("time_span", this.AlarmTime);
            LoggingService.Debug(protocol.GetXML());
            DataService.Proxy.ProcessToDataSet(protocol.GetXML());
        }

        public int Rows
        {
            get
            {
                return m_Rows;
            }
            set
            {
                m_Rows = value;
            }
        }

        public int Columns
        {
            get
            {
                return m_Columns;
            }
            set
            {
                m_Columns = value;
            }
        }

        public int AlarmTime
        {
            get
            {
                return m_AlarmTime;
            }
            set
            {
                m_AlarmTime = value;
            }
        }

        /// <summary>
        /// Works on m_Screens directly, so Screens or RefreshScreens must have run first. The
        /// wall's Rows go in attribute x and Columns in y. Screens without an output channel are
        /// sent with bounds only, and is_alarmrect is sent only alongside a decoder. The alarm span
        /// save comes after the layout request, so it is skipped if that request throws.
        /// </summary>
        public virtual void SaveScreens()
        {
            ProtocolBuilder protocol = new ProtocolBuilder(ProtocolType.IE_SCREENWALL_RECT_SAVE);
            ProtocolNode node = protocol.CreateNode("IE_SCREENWALL_RECT_SAVE");

            node.AddAttribute("device_id", this.ID);

            node.AddAttribute("x", Rows);
            node.AddAttribute("y", Columns);

            ProtocolNode childNode;
            foreach (SingleScreen ss in m_Screens)
            {
                childNode = node.CreateNode("SCREENWALL_RECT");

                childNode.AddAttribute("x1", ss.Bounds.Left);
                childNode.AddAttribute("y1", ss.Bounds.Top);
                childNode.AddAttribute("x2", ss.Bounds.Right);
                childNode.AddAttribute("y2", ss.Bounds.Bottom);

                if (ss.OutputChannel != null)
                {
                    childNode.AddAttribute("decoder_id", ss.OutputChannel.DecoderDevice.ID);
                    childNode.AddAttribute("output_num", ss.OutputChannel.ID);
                    // nos is the number of decode channels, matching how the load builds them
                    // upward from output_num.
                    childNode.AddAttribute("nos", ss.OutputChannel.DecodeChannels.Count);
                    childNode.AddAttribute("is_alarmrect", ss.AlarmRect);
                }
            }

            LoggingService.Debug(protocol.GetXML());
            DataService.Proxy.ProcessToDataSet(protocol.GetXML());
            SaveAlarmTimeConfig();
        }

        protected override DataRow InternalInitProperties()
        {
            DataRow drInfo = base.InternalInitProperties();
            return drInfo;
        }

        /// <summary>
        /// The wall record is deleted on the server first, and then the base class runs its own
        /// delete.
        /// </summary>
        protected internal override void InternalDelete()
        {
            ProtocolBuilder protocol = new ProtocolBuilder("55639");
            ProtocolNode node = protocol.CreateNode("IE_SCREENWALL_DEV_DEL");
            node.AddAttribute("device_id", ID);
            DataService.Proxy.ProcessToDataSet(protocol.GetXML());
            base.InternalDelete();
        }

        protected internal override void InternalRename(string name)
        {
            base.InternalRename(name);
        }

        /// <summary>
        /// Sends the full device record. When no ParentOffice object is set, the stored
        /// ParentOfficeID is used instead, and dates go out as yyyy-MM-dd. The server's device_id
        /// from the first result row is returned when the reply has the result table; otherwise the
        /// current ID is returned.
        /// </summary>
        protected internal override string InternalSave()
        {
            ProtocolBuilder protocol = new ProtocolBuilder("55637");
            ProtocolNode node = protocol.CreateNode("IE_SCREENWALL_DEV_SAVE");
            node.AddAttribute("device_id", this.ID);
            node.AddAttribute("device_name", this.Name);
            if (ParentOffice == null)
            {
                node.AddAttribute("office_id", ParentOfficeID);
            }
            else
            {
                node.AddAttribute("office_id", ParentOffice.ID);
            }
            node.AddAttribute("device_kind", this.DeviceKind);
            node.AddAttribute("device_type", (int)DeviceType.UserDevice);
            node.AddAttribute("device_use_state", Convert.ToInt32(DeviceUseState));
            node.AddAttribute("connect_mode", Convert.ToInt32(ConnectMode));
            node.AddAttribute("device_model", DeviceModel);
            node.AddAttribute("manufacture_id", Manufacture.ID);
            node.AddAttribute("purchase_time", PurchaseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("use_time", UseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("use_years", UseYears);
            node.AddAttribute("install_site", InstallSite);
            node.AddAttribute("device_principal", Principal);
            node.AddAttribute("principal_tel", PrincipalPhone);
            node.AddAttribute("principal_email", PrincipalEmail);
            node.AddAttribute("x", Location.X);
            node.AddAttribute("y", Location.Y);
            DataSet ds = DataService.Proxy.ProcessToDataSet(protocol.GetXML());
            if (ds != null)
            {
                DataTable dt = ds.Tables["IE_SCREENWALL_DEV_SAVE_RES"];
                if (dt != null)
                {
                    return dt.Rows[0]["device_id"].ToString();
                }
            }

            return ID;
        }
    }

    /// <summary>
    /// 单个屏墙
    /// </summary>
    public class SingleScreen
    {
        /// <summary>
        /// Wall that owns this screen, fixed at construction.
        /// </summary>
        private ScreenWall m_Owner;
        public ScreenWall Owner
        {
            get { return m_Owner; }
        }

        public SingleScreen(ScreenWall sw)
        {
            m_Owner = sw;
        }

        /// <summary>
        /// Defaults to an empty string; the layout load does not set it.
        /// </summary>
        private string id = "";
        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        private OutputChannel m_OutputChannel;
        public OutputChannel OutputChannel
        {
            get { return m_OutputChannel; }
            set { m_OutputChannel = value; }
        }

        private ScreenBounds m_Bounds = new ScreenBounds();
        public ScreenBounds Bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }

        /// <summary>
        /// Integer read from is_alarmrect; 0 when the column is missing or empty.
        /// </summary>
        private int m_AlarmRect;
        public int AlarmRect
        {
            get { return m_AlarmRect; }
            set { m_AlarmRect = value; }
        }
    }

    /// <summary>
    /// 屏墙信息
    /// </summary>
    public class ScreenBounds : EditableObject
    {
        /// <summary>
        /// Edges as read from x1, y1, x2 and y2: Left and Top are the first corner, and Right and
        /// Bottom the second.
        /// </summary>
        private int m_Top;
        private int m_Bottom;
        private int m_Left;
        private int m_Right;
        public int Top
        {
            get
            {
                return m_Top;
            }
            set
            {
                m_Top = value;
            }
        }
        public int Bottom
        {
            get
            {
                return m_Bottom;
            }
            set
            {
                m_Bottom = value;
            }
        }
        public int Left
        {
            get
            {
                return m_Left;
            }
            set
            {
                m_Left = value;
            }
        }
        public int Right
        {
            get
            {
                return m_Right;
            }
            set
            {
                m_Right = value;
            }
        }
    }

    /// <summary>
    /// 子屏个数=解码通道个数
    /// </summary>
    public class OutputChannel : IIDName
    {
        /// <summary>
        /// Decoder that provides this output and the output number as a string, both fixed at
        /// construction.
        /// </summary>
        private DecoderDevice m_Decoder;
        private string m_ID;

        private List<DecodeChannel> m_DecodeChannels;

        public List<DecodeChannel> DecodeChannels
        {
            // Created on first access, so callers always get a list they can add to.
            get { if (m_DecodeChannels == null) m_DecodeChannels = new List<DecodeChannel>(); return m_DecodeChannels; }
        }

        public DecoderDevice DecoderDevice
        {
            get { return m_Decoder; }
        }

        public OutputChannel(DecoderDevice decoder, string id)
        {
            m_Decoder = decoder;
            m_ID = id;
        }

        #region IIDName 成员

        public string ID
        {
            get { return m_ID; }
        }

        public string Name
        {
            // For example, an ID of 3 gives the name OutputChannel 3.
            get { return "OutputChannel " + m_ID; }
        }

        #endregion
    }

    /// <summary>
    /// 多路解码
    /// </summary>
    public class DecodeChannel
    {
        private OutputChannel m_OutputChannel;
        private string m_ID;
        /// <summary>
        /// Decoder currently assigned to this channel, set through VideoDecode.
        /// </summary>
        private IVideoDecode m_VideoDecode;

        public OutputChannel OutputChannel
        {
            get { return m_OutputChannel; }
        }

        public DecodeChannel(OutputChannel oc, string id)
        {
            m_OutputChannel = oc;
            m_ID = id;
        }

        public string ID
        {
            get { return m_ID; }
        }

        public IVideoDecode VideoDecode
        {
            get { return m_VideoDecode; }
            // A non-null new decoder is pointed back at this channel before the event fires. The
            // event fires on every assignment, including null or the same value.
            set
            {
                m_VideoDecode = value;
                if (m_VideoDecode != null)
                {
                    m_VideoDecode.DecodeChannel = this;
                }
                OnVideoDecodeChanged();
            }
        }

        public event EventHandler VideoDecodeChanged;
        private void OnVideoDecodeChanged()
        {
            if (VideoDecodeChanged != null)
            {
                // Handlers receive this channel as sender and null event arguments.
                VideoDecodeChanged(this, null);
            }
        }

        public event EventHandler<DecodeExceptionEventArgs> GetDecodeStateFailed;

        /// <summary>
        /// Public, so any caller can raise the failure event; with no subscribers the call does
        /// nothing.
        /// </summary>
        public void OnGetDecodeStateFailed(DecodeExceptionEventArgs e)
        {
            if (GetDecodeStateFailed != null)
            {
                GetDecodeStateFailed(this, e);
            }
        }
    }
}
