/*
 * Keeps a per-user map from device ID to sequence number, read from and written to an XML file
 * through one shared instance. Init loads the file into a fresh dictionary and swaps it in only
 * when the whole read succeeds, so a failed read leaves the old map in place. Save writes the
 * given IDs numbered 1, 2, 3 and so on, then replaces the map. GetSeqByID answers from the map,
 * returning the number as text, or an empty string when the ID is unknown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;

namespace TreeViewSorting
{
    /// <summary>
    /// 用户自定义的设备顺序：设备 ID 到序号，保存在用户配置目录的 DeviceSequence.xml 中
    /// （&lt;DeviceSequence&gt;&lt;Device ID="" Seq=""/&gt;...）。
    /// </summary>
    public class DeviceSequence
    {
        private static DeviceSequence s_Instance = new DeviceSequence();
        private Dictionary<string, string> m_Sequence = new Dictionary<string, string>();

        public static DeviceSequence Instance
        {
            get { return s_Instance; }
        }

        private static string FileName
        {
            get
            {
                // The logged-in user's config directory is preferred; with no user or an empty
                // directory the global config directory is used, so the file follows whoever is
                // logged in when the path is read.
                string dir = null;
                if (ModuleManager.Instance.Context.User != null)
                {
                    dir = ModuleManager.Instance.Context.User.PropertyService.ConfigDirectory;
                }
                if (string.IsNullOrEmpty(dir))
                {
                    dir = PropertyService.ConfigDirectory;
                }
                return Path.Combine(dir, "DeviceSequence.xml");
            }
        }

        public bool Init()
        {
            return this.Init(true);
        }

        /// <summary>
        /// 读入保存的顺序（没有文件时为空）。读不出时返回 false，showError 为 true 时提示原因。
        /// </summary>
        public bool Init(bool showError)
        {
            Dictionary<string, string> sequence = new Dictionary<string, string>();
            try
            {
                string file = FileName;
                if (File.Exists(file))
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external references in the file are not fetched while
                    // loading.
                    doc.XmlResolver = null;
                    doc.Load(file);
                    foreach (XmlElement e in doc.SelectNodes("/DeviceSequence/Device"))
                    {
                        // If an ID appears more than once, the last Seq wins; missing attributes
                        // read as empty strings.
                        sequence[e.GetAttribute("ID")] = e.GetAttribute("Seq");
                    }
                }
                this.m_Sequence = sequence;
                return true;
            }
            catch (Exception ex)
            {
                LoggingService.Error("DeviceSequence.Init", ex);
                if (showError)
                {
                    MessageService.ShowError(ex.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// 设备的序号；没有时返回空串。
        /// </summary>
        public string GetSeqByID(string id)
        {
            string seq;
            if (id != null && this.m_Sequence.TryGetValue(id, out seq))
            {
                return seq;
            }
            return string.Empty;
        }

        /// <summary>
        /// 按给出的 ID 顺序重新编号并保存。
        /// </summary>
        public void Save(IList<string> ids)
        {
            Dictionary<string, string> sequence = new Dictionary<string, string>();
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("DeviceSequence");
            doc.AppendChild(root);
            for (int i = 0; i < ids.Count; i++)
            {
                XmlElement e = doc.CreateElement("Device");
                e.SetAttribute("ID", ids[i]);
                e.SetAttribute("Seq", (i + 1).ToString());
                root.AppendChild(e);
                sequence[ids[i]] = (i + 1).ToString();
            }
            string file = FileName;
            // The directory is created if missing so the first save works; if this or doc.Save
            // throws, the exception propagates before m_Sequence is replaced, so the old order
            // stays in memory.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            doc.Save(file);
            this.m_Sequence = sequence;
        }
    }
}
