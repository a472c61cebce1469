/*
 * Stores configuration items in named sections inside one XML file and converts between Item
 * elements and ConfigurationItem objects, with one attribute per Key. Every load and every save
 * re-reads the whole document. It takes the user's copy in the config directory if that exists,
 * otherwise the copy in the data directory, otherwise an empty Configuration root. Saving always
 * writes the user's copy, so after the first save the data-directory copy is no longer read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ICSharpCode.Core;
using TORTAVIA.NetView.SPLibrary.Data;

namespace TORTAVIA.NetView.SPLibrary.Configuration
{
    /// <summary>
    /// 配置项的字段
    /// </summary>
    public enum Key
    {
        /// <summary>
        /// 配置项的标题
        /// </summary>
        func_title,
        /// <summary>
        /// 配置项的值
        /// </summary>
        func_value
    }

    /// <summary>
    /// 配置存储：按主菜单关键字（如AlarmDelay）分节保存配置项。
    /// 文件为用户配置目录下的Configuration.xml；尚未保存过时读取数据目录下同名的默认配置。
    /// 格式：&lt;Configuration&gt;&lt;Section name=".."&gt;&lt;Item func_title=".." func_value=".."/&gt;&lt;/Section&gt;&lt;/Configuration&gt;
    /// </summary>
    public static class ConfigurationService
    {
        public const string FileName = "Configuration.xml";

        private static string UserFile
        {
            get { return Path.Combine(PropertyService.ConfigDirectory, FileName); }
        }

        private static string DefaultFile
        {
            get { return Path.Combine(PropertyService.DataDirectory, FileName); }
        }

        private static XmlDocument LoadDocument()
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver set, loading does not fetch external DTDs or entities that the file
            // references.
            doc.XmlResolver = null;
            if (File.Exists(UserFile))
            {
                doc.Load(UserFile);
            }
            else if (File.Exists(DefaultFile))
            {
                doc.Load(DefaultFile);
            }
            else
            {
                // When neither file exists the document is an empty root, so LoadItems returns an
                // empty list and SaveItems creates the first section.
                doc.AppendChild(doc.CreateElement("Configuration"));
            }
            return doc;
        }

        /// <summary>
        /// 读取一节的所有配置项，没有这一节时为空表。
        /// </summary>
        public static IList<ConfigurationItem> LoadItems(string section)
        {
            List<ConfigurationItem> items = new List<ConfigurationItem>();
            XmlDocument doc = LoadDocument();
            // Every section with the requested name is read, so duplicated sections contribute
            // their items in document order.
            foreach (XmlElement sectionElement in doc.DocumentElement.GetElementsByTagName("Section"))
            {
                if (sectionElement.GetAttribute("name") != section)
                {
                    continue;
                }
                foreach (XmlElement itemElement in sectionElement.GetElementsByTagName("Item"))
                {
                    ConfigurationItem item = new ConfigurationItem();
                    foreach (Key key in Enum.GetValues(typeof(Key)))
                    {
                        // A missing attribute yields an empty string, so every key of the item
                        // always has a value.
                        item[key] = itemElement.GetAttribute(key.ToString());
                    }
                    items.Add(item);
                }
            }
            return items;
        }

        /// <summary>
        /// 用给出的配置项替换一节的内容并写入用户配置文件，其它节保持不变。
        /// </summary>
        public static void SaveItems(string section, IList<ConfigurationItem> items)
        {
            XmlDocument doc = LoadDocument();
            foreach (XmlElement sectionElement in doc.DocumentElement.GetElementsByTagName("Section"))
            {
                // Only the first section with this name is removed; the loop breaks right away
                // because removing a node changes the list being enumerated.
                if (sectionElement.GetAttribute("name") == section)
                {
                    doc.DocumentElement.RemoveChild(sectionElement);
                    break;
                }
            }
            XmlElement newSection = doc.CreateElement("Section");
            newSection.SetAttribute("name", section);
            foreach (ConfigurationItem item in items)
            {
                XmlElement itemElement = doc.CreateElement("Item");
                foreach (Key key in Enum.GetValues(typeof(Key)))
                {
                    itemElement.SetAttribute(key.ToString(), item[key]);
                }
                newSection.AppendChild(itemElement);
            }
            // The replacement section is appended at the end of the root, so a saved section moves
            // after the others.
            doc.DocumentElement.AppendChild(newSection);
            // Creates the config directory when it is missing, so the following Save has a
            // directory to write into.
            Directory.CreateDirectory(PropertyService.ConfigDirectory);
            doc.Save(UserFile);
        }
    }
}

namespace TORTAVIA.NetView.SPLibrary.Data
{
    using TORTAVIA.NetView.SPLibrary.Configuration;

    /// <summary>
    /// 一个配置项：每个字段一个字符串值。
    /// </summary>
    public class ConfigurationItem
    {
        private Dictionary<Key, string> m_Values = new Dictionary<Key, string>();

        /// <summary>
        /// Reading a key that was never set returns an empty string, and assigning null stores an
        /// empty string, so the indexer never returns null.
        /// </summary>
        public string this[Key key]
        {
            get
            {
                string value;
                return m_Values.TryGetValue(key, out value) ? value : "";
            }
            set { m_Values[key] = value ?? ""; }
        }
    }
}
