/*
 * Keeps the mapping from alarm kinds to sound files and exposes it as a settings page.
 * AlarmSoundService holds two static dictionaries, one keyed by fault type and one by DI use kind.
 * It reads them from and writes them to an XML file in the user's config directory, and raises
 * Loaded after each read. SpeechInConfigSetting wraps a SpeechNotifyEditorPanel. InitControl must
 * run first, since it creates the panel and triggers a load, and SetInformation triggers the save.
 * The lookup methods reload the whole file whenever a requested key is absent.
 */
using ICSharpCode.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace SpeechLinkageNotify
{
    /// <summary>
    /// 声牌联动通知配置
    /// </summary>
    public class SpeechInConfigSetting : ISetting, ICommand
    {
        #region ISetting 成员
        private bool m_Inited = false;

        /// <summary>
        /// Reads f_SpeechNotifyEditorPanel, which stays null until InitControl has run, so reading
        /// Control first throws a NullReferenceException.
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get
            {
                f_SpeechNotifyEditorPanel.Control.Location = new Point(5, 10);
                f_SpeechNotifyEditorPanel.Control.BackColor = Color.White;
                return f_SpeechNotifyEditorPanel.Control;
            }
        }

        /// <summary>
        /// Builds the panel on the first call only and sends it Activated, which runs
        /// AlarmSoundService.Load; later calls just return true.
        /// </summary>
        public bool InitControl()
        {
            if (!m_Inited)
            {
                f_SpeechNotifyEditorPanel = new SpeechNotifyEditorPanel();
                f_SpeechNotifyEditorPanel.ReceiveDialogMessage(ICSharpCode.SharpDevelop.DialogMessage.Activated);
                m_Inited = true;
            }
            return m_Inited;
        }

        public string Title
        {
            get
            {
                return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.SpeechNotify");
            }
        }

        /// <summary>
        /// Sends OK to the panel, which runs AlarmSoundService.Save; the panel always answers true.
        /// </summary>
        public bool SetInformation()
        {
           return f_SpeechNotifyEditorPanel.ReceiveDialogMessage(ICSharpCode.SharpDevelop.DialogMessage.OK);
        }
        public bool Inited
        {
            get
            {
                return m_Inited;
            }
        }
        #endregion

        #region ICommand 成员
        public object Owner
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public void Run()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion

        #region 私有不使用成员
        private SpeechNotifyEditorPanel f_SpeechNotifyEditorPanel;
        public event EventHandler OwnerChanged;
        #endregion
    }

    /// <summary>
    /// 告警与声音文件的关系服务
    /// </summary>
    public class AlarmSoundService
    {
        /// <summary>
        /// 告警类型与声音的对应关系
        /// </summary>
        private static IDictionary<FaultType, string> AlarmTypeAndSound = new Dictionary<FaultType, string>();
        /// <summary>
        /// Keyed by DI use kind; Save writes each entry under Alarm.DIAlarm.ID with an extra
        /// DIUseType attribute.
        /// </summary>
        private static IDictionary<IDIKind, string> m_DIUseTypeSound = new Dictionary<IDIKind, string>();
        /// <summary>
        /// 告警类型与声音的对应关系访问只读
        /// </summary>
        /// <returns></returns>
        public static IDictionary<IDIKind, string> DIUseTypeSound
        {
            // Returns the same dictionary that Load fills and Save writes, so callers can change
            // entries in place.
            get { return m_DIUseTypeSound; }
        }

        /// <summary>
        /// 加载声音配置时触发
        /// </summary>
        public static event EventHandler Loaded;

        /// <summary>
        /// ID类型对应 为了兼容以前所以要转换类型
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private static FaultType GetByID(string id)
        {
            // Linear search of Alarm.Faults by ID string that returns the first match or null, so
            // Load drops file entries whose ID matches no known fault.
            foreach (FaultType ft in Alarm.Faults)
            {
                if (ft.ID == id) {
                    return ft;
                }
            }
            return null;
        }

        public static void Load()
        {
            // Both maps are rebuilt from scratch. A repeated fault ID or DIUseType in the file
            // makes Dictionary.Add throw, and an Alarm element without an ID or File attribute
            // fails on the attribute read.
            AlarmTypeAndSound.Clear();
            DIUseTypeSound.Clear();
            XmlDocument XmlDoc = new XmlDocument();
            // A null XmlResolver stops the document from resolving external resources such as DTDs
            // while loading.
            XmlDoc.XmlResolver = null;
            if (File.Exists(FileName))
            {
                XmlDoc.Load(FileName);
                XmlNodeList nodal = XmlDoc.GetElementsByTagName("Alarm");
                string AlarmTypeIDValue;
                string soundValue;
                foreach (XmlNode node in nodal)
                {
                    AlarmTypeIDValue = node.Attributes["ID"].Value.ToString();
                    soundValue = node.Attributes["File"].Value.ToString();
                    // DI entries never fall through to the fault map, and a DI entry whose
                    // DIUseType is missing or blank is skipped.
                    if (AlarmTypeIDValue == Alarm.DIAlarm.ID)
                    {
                        if (node.Attributes["DIUseType"] != null)
                        {
                            string DIUseTypeValue = node.Attributes["DIUseType"].Value.ToString();
                            if (DIUseTypeValue != null && DIUseTypeValue.Trim().Length > 0)
                            {
                                m_DIUseTypeSound.Add(DIKindHelper.GetInstanceByID(DIUseTypeValue), soundValue);
                            }
                        }
                        continue;
                    }
                    FaultType FT = GetByID(AlarmTypeIDValue);
                    if (FT != null) {
                        AlarmTypeAndSound.Add(FT, soundValue);
                    }
                }

                // Every fault except the DI alarm gets an entry, with an empty path when the file
                // had none; the DI map is padded the same way only when IsInRole accepts the given
                // role string.
                foreach (FaultType ft in Alarm.Faults)
                {
                    if (ft.ID == Alarm.DIAlarm.ID)
                    {
                        continue;
                    }
                    if (!AlarmTypeAndSound.ContainsKey(ft))
                    {
                        AlarmTypeAndSound.Add(ft, "");
                    }
                }
                if (ModuleManager.Instance.Context.User.IsInRole("EnterpriseAdmin|CommonCustomer"))
                {
                    foreach (IDIKind idk in DIKindHelper.AllKind)
                    {
                        if (!m_DIUseTypeSound.ContainsKey(idk))
                        {
                            m_DIUseTypeSound.Add(idk, "");
                        }
                    }
                }
            }
            else
            {
                // With no file the fault map holds only empty paths, so three known faults besides
                // the DI alarm give three entries mapped to empty strings, and the DI map stays
                // empty unless the role check passes.
                foreach (FaultType ft in Alarm.Faults)
                {
                    if (ft.ID == Alarm.DIAlarm.ID)
                    {
                        continue;
                    }
                    if (!AlarmTypeAndSound.ContainsKey(ft))
                    {
                        AlarmTypeAndSound.Add(ft, "");
                    }
                }
                if (ModuleManager.Instance.Context.User.IsInRole("EnterpriseAdmin|CommonCustomer"))
                {
                    foreach (IDIKind idk in DIKindHelper.AllKind)
                    {
                        if (!m_DIUseTypeSound.ContainsKey(idk))
                        {
                            m_DIUseTypeSound.Add(idk, "");
                        }
                    }
                }
            }
            // Subscribers get a null sender, and the event fires whether or not the file existed.
            if (Loaded != null)
            {
                Loaded(null,EventArgs.Empty);
            }
            LoggingService.Debug("Load config for SpeechLinkageNotify.AlarmSoundService");
        }

        /// <summary>
        /// 配置文件所在目录
        /// </summary>
        /// <returns></returns>
        public static string FilePath
        {
            // Creates the config directory on each read if it is missing, so callers can write to
            // the returned path directly.
            get
            {
                string path = ModuleManager.Instance.Context.User.PropertyService.ConfigDirectory;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }
        public static string FileName
        {
            get
            {
                return Path.Combine(FilePath, "SondNotify.xml");
            }
        }


        /// <summary>
        /// Overwrites the file with one Alarm element per fault entry and one per DI kind entry, in
        /// the layout Load reads. Entries with empty paths are written too, so the next Load gets
        /// back the same keys.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(FilePath);
            XmlWriterSettings f_Settings = new XmlWriterSettings();
            f_Settings.Indent = true;
            f_Settings.IndentChars = "    ";
            using (XmlWriter writer = XmlWriter.Create(FileName, f_Settings))
            {
                writer.WriteStartElement("SoundNotify");

                foreach(KeyValuePair<FaultType,string> item in AlarmTypeAndSound)
                {
                    writer.WriteStartElement("Alarm");
                    writer.WriteStartAttribute("ID");
                    writer.WriteValue(item.Key.ID);
                    writer.WriteStartAttribute("File");
                    writer.WriteValue(item.Value);
                    writer.WriteEndElement();
                }
                foreach (KeyValuePair<IDIKind, string> item in m_DIUseTypeSound)
                {
                    writer.WriteStartElement("Alarm");
                    writer.WriteStartAttribute("ID");
                    writer.WriteValue(Alarm.DIAlarm.ID);
                    writer.WriteStartAttribute("DIUseType");
                    writer.WriteValue(item.Key.ID);
                    writer.WriteStartAttribute("File");
                    writer.WriteValue(item.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.Flush();
            }
            // The newly written file is parsed once more, and a parse error is only logged, so a
            // failed read-back never reaches the caller.
            try
            {
                XmlDocument XmlDoc = new XmlDocument();
                XmlDoc.XmlResolver = null;
                XmlDoc.Load(FileName);
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }

        }

        /// <summary>
        /// Returns the live dictionary, so edits made through it are what Save writes.
        /// </summary>
        public static IDictionary<FaultType, string> FaultTypeSound
        {
            get
            {
                return AlarmTypeAndSound;
            }
        }

        public static string GetSoundByFaultType(FaultType type)
        {
            // A missing key forces a full reload, which also discards unsaved changes in both
            // maps. Null is returned if the fault is still absent, for example the DI alarm, which
            // Load never adds here.
            if (AlarmTypeAndSound.Count <= 0 || !AlarmTypeAndSound.ContainsKey(type))
            {
                Load();
            }
            if (AlarmTypeAndSound.ContainsKey(type))
            {
                return AlarmTypeAndSound[type];
            }
            
            return null;
        }

        public static string GetDIAlarmSound(IDIKind idk)
        {
            // Uses the same reload rule as GetSoundByFaultType, but an absent kind yields an empty
            // string. When the role check fails and the file lacks the kind, every lookup reloads
            // the file.
            if (m_DIUseTypeSound.Count <= 0 || !m_DIUseTypeSound.ContainsKey(idk))
            {
                Load();
            }
            if (m_DIUseTypeSound.ContainsKey(idk))
            {
                return m_DIUseTypeSound[idk];
            }
            return "";
        }


    }

}
