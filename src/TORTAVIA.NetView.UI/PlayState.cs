/*
 * Provides a fixed set of playback states, each an ID string with a localized name. The static
 * constructor creates the numbered states 0 to 22 in order, naming each through ResourceService,
 * and adds them to one shared list. It then reads system_message.xml from the application folder
 * and appends a state for every entry with a negative code. GetStateBy turns a number into the
 * matching state and falls back to Other, so it never returns null.
 */
using System;
using System.Text;
using TORTAVIA.NetView.Module;
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;
using System.Xml;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// Instances are created only inside this class, because the only constructor is private.
    /// </summary>
    public class PlayState : IIDName
    {
        /// <summary>
        /// Assigned by the static constructor, which runs before any of these fields can be read,
        /// so outside code never sees the null initializers.
        /// </summary>
        public static PlayState Other = null;
        public static PlayState Ready = null;
        public static PlayState Connecting = null;
        public static PlayState Connected = null;
        public static PlayState Connected_Fail = null;
        public static PlayState Getting_Router = null;
        public static PlayState ReConnecting = null;
        public static PlayState Requesting_Video = null;
        public static PlayState Requested_Fail = null;
        public static PlayState Playing = null;
        public static PlayState Playing_Recording = null;
        public static PlayState Interrupt_Video = null;
        public static PlayState Interrupt_Recording = null;
        public static PlayState Stop = null;
        public static PlayState GettingRouter_Overtime = null;
        public static PlayState Geted_NonRouter = null;
        public static PlayState Requesting_Overtime = null;
        public static PlayState Connecting_Overtime = null;
        public static PlayState User_Halt = null;
        public static PlayState Connect_Error = null;
        public static PlayState PU_OffLine = null;
        public static PlayState Pause_Replay_VideoFile = null;
        public static PlayState COM_INIT_Error = null;

        /// <summary>
        /// Its initializer runs before the static constructor body, so the list exists when the
        /// first Add is made. It holds the built-in states followed by the XML ones.
        /// </summary>
        private static IDNameCollection<PlayState> m_PlayStateList = new IDNameCollection<PlayState>();
        /// <summary>
        /// The number is kept as text, so every lookup compares strings, such as "9" for Playing.
        /// </summary>
        private string m_StateID = "";
        private string m_Name = "";

        static PlayState()
        {
            #region statues define
            // The number passed to each constructor becomes its ID. The string key picks the
            // display name from ResourceService.
            Other = new PlayState(0,
               ResourceService.GetString("TORTAVIA.NetView.ViewPlay.Other"));
            m_PlayStateList.Add(PlayState.Other);
            Ready = new PlayState(1,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.Ready"));
            m_PlayStateList.Add(Ready);
            Connecting = new PlayState(2,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.Connecting"));
            m_PlayStateList.Add(Connecting);
            Connected = new PlayState(3,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.Connected"));
            m_PlayStateList.Add(Connected);
            Connected_Fail = new PlayState(4,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.Connected Failed"));
            m_PlayStateList.Add(Connected_Fail);
            Getting_Router = new PlayState(5,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.GettingRouter"));
            m_PlayStateList.Add(Getting_Router);
            ReConnecting = new PlayState(6,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.ReConnecting"));
            m_PlayStateList.Add(ReConnecting);
            Requesting_Video = new PlayState(7,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.RequestingVideo"));
            m_PlayStateList.Add(Requesting_Video);
            Requested_Fail = new PlayState(8,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.RequestedError"));
            m_PlayStateList.Add(Requested_Fail);
            Playing = new PlayState(9,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.Playing"));
            m_PlayStateList.Add(Playing);
            Playing_Recording = new PlayState(10,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.PlayingAndRecording"));
            m_PlayStateList.Add(Playing_Recording);
            Interrupt_Video = new PlayState(11,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.InterruptVideo"));
            m_PlayStateList.Add(Interrupt_Video);
            Interrupt_Recording = new PlayState(12,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.InterruptAndRecording"));
            m_PlayStateList.Add(Interrupt_Recording);
            Stop = new PlayState(13,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.Stop"));
            m_PlayStateList.Add(Stop);
            GettingRouter_Overtime = new PlayState(14,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.GettingRouterOverTime"));
            m_PlayStateList.Add(GettingRouter_Overtime);
            Geted_NonRouter = new PlayState(15,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.GetedNonRouter"));
            m_PlayStateList.Add(Geted_NonRouter);
            Requesting_Overtime = new PlayState(16,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.RequestingOvertime"));
            m_PlayStateList.Add(Requesting_Overtime);
            Connecting_Overtime = new PlayState(17,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.ConnectedOvertime"));
            m_PlayStateList.Add(Connecting_Overtime);
            User_Halt = new PlayState(18,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.UserHalt"));
            m_PlayStateList.Add(User_Halt);
            Connect_Error = new PlayState(19,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.ConnectedError"));
            m_PlayStateList.Add(Connect_Error);
            PU_OffLine = new PlayState(20,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.EncoderOffLine"));
            m_PlayStateList.Add(PU_OffLine);
            Pause_Replay_VideoFile = new PlayState(21,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.PausePlayBack"));
            m_PlayStateList.Add(Pause_Replay_VideoFile);
            COM_INIT_Error = new PlayState(22,
                ResourceService.GetString("TORTAVIA.NetView.ViewPlay.DecodeError"));
            m_PlayStateList.Add(COM_INIT_Error);
            #endregion

            // Runs last, so the XML states are appended after all 23 built-in ones.
            InitSystemMessage();
        }

        private PlayState(int pstate, string description)
        {
            m_StateID = pstate.ToString();
            m_Name = description;
        }

        /// <summary>
        /// Example: GetStateBy(9) builds "9" and returns Playing. GetStateBy(-4) returns an XML
        /// state only if system_message.xml supplied code -4. GetStateBy(99) matches nothing and
        /// returns Other. The scan is linear over every state.
        /// </summary>
        public static PlayState GetStateBy(int stateNum)
        {
            foreach (PlayState p in m_PlayStateList)
            {
                if (p.ID == stateNum.ToString())
                {
                    return p;
                }
            }
            return Other;
        }

        public string ID
        {
            get
            {
                return m_StateID;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
        }

        /// <summary>
        /// 初始化系统状态值
        /// </summary>
        private static void InitSystemMessage()
        {
            XmlDocument _doc = null;
            try
            {
                //根据配置文件信息加载国际化信息
                String lan = "en_info";

                // The zh_info attribute is read only when the language is exactly "cn-gb"; any
                // other value reads en_info.
                if (ResourceService.Language == "cn-gb")
                {
                    lan = "zh_info";
                }

                if (_doc == null)
                {
                    _doc = new XmlDocument();
                    try
                    {
                        // A failed load is logged and tried once more on a fresh document. If that
                        // also throws, the outer catch logs it and only the built-in states
                        // remain.
                        _doc.Load(Application.StartupPath + "\\system_message.xml");
                    }
                    catch (Exception ex)
                    {
                        LoggingService.Error("Load system_message.xml error:" + ex.Message);
                        _doc = new XmlDocument();
                        _doc.Load(Application.StartupPath + "\\system_message.xml");
                    }
                }

                XmlNode node = _doc.DocumentElement;
                // Entries are taken from the children of the root element's last child, whatever
                // its name.
                XmlNode errorNode = node.LastChild;
                XmlNodeList errorList = errorNode.ChildNodes;
                foreach (XmlNode errorNodes in errorList)
                {
                    try
                    {
                        // A child that is not an element, such as a comment, fails this cast. The
                        // inner catch logs it and the loop moves to the next entry.
                        XmlElement error = (XmlElement)errorNodes;
                        // Only negative codes are added, so IDs 0 to 22 are never shadowed. A
                        // missing or non-numeric code makes int.Parse throw, and that entry is
                        // logged and skipped. Example: code="-3" adds a state with ID "-3", named
                        // by its zh_info or en_info attribute.
                        if (int.Parse(error.GetAttribute("code")) < 0)
                            PlayState.m_PlayStateList.Add(
                                  new PlayState(int.Parse(error.GetAttribute("code")),
                                  error.GetAttribute(lan)));
                    }
                    catch (Exception x)
                    {
                        LoggingService.Error(x.ToString());
                    }
                }//end foreach (XmlNode errorNodes in errorList)

            }//end try
            catch (Exception ex)
            {
                // Reached when loading fails twice or when the root or its last child is missing.
                // Catching everything keeps an XML problem from failing the static constructor, so
                // the type stays usable with its built-in states.
                _doc = null;
                LoggingService.Error(ex.ToString());
            }
        }
    }
}//end namespace 
