/*
 * Reads the local database settings file once, on first use of any member. The file name, the
 * table scripts and the keyed command templates are then kept in static fields for the rest of the
 * process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.LocalDBService
{
    /// <summary>
    /// 本地数据库的基础服务：数据库文件名、建表脚本和按键名取得的SQL模板。
    /// 模板和脚本都在数据目录下的 LocalDB\Commands.xml 中，模板里的 {0}、{1}… 由调用者用 string.Format 填入。
    /// </summary>
    public static class BasicDBService
    {
        public const string CommandsFile = "Commands.xml";
        public const string CommandsFolder = "LocalDB";

        /// <summary>
        /// Guards the one-time load so that concurrent first callers read the file only once.
        /// </summary>
        static readonly object lockObject = new object();
        static Dictionary<string, string> m_Commands;
        static List<string> m_Schema;
        static string m_FileName;

        /// <summary>
        /// 本地数据库文件名，公共库在数据目录下，用户库在用户的数据目录下，两者同名。
        /// </summary>
        public static string FileName
        {
            get
            {
                Load();
                return m_FileName;
            }
        }

        /// <summary>
        /// 取得键名对应的SQL模板，没有该键时抛出异常。
        /// </summary>
        public static string GetString(string key)
        {
            Load();
            string text;
            // Lookup is by exact key, case included.
            if (!m_Commands.TryGetValue(key, out text))
            {
                throw new KeyNotFoundException("本地数据库没有该命令：" + key);
            }
            return text;
        }

        /// <summary>
        /// 新建数据库文件时依次执行的建表语句。
        /// </summary>
        public static IList<string> Schema
        {
            get
            {
                Load();
                return m_Schema;
            }
        }

        static void Load()
        {
            lock (lockObject)
            {
                // m_Commands is assigned last, so it doubles as the loaded flag. If reading the
                // file throws, nothing is marked loaded and the next call tries again.
                if (m_Commands != null)
                {
                    return;
                }
                string path = Path.Combine(Path.Combine(PropertyService.DataDirectory, CommandsFolder), CommandsFile);
                XmlDocument doc = new XmlDocument();
                doc.Load(path);

                Dictionary<string, string> commands = new Dictionary<string, string>();
                List<string> schema = new List<string>();
                XmlElement root = doc.DocumentElement;
                string fileName = root.GetAttribute("FileName");
                // Only direct child elements of the root count. Table elements are appended to the
                // schema in document order, and Command elements add or replace a template by Key.
                // Comments, text and other elements are skipped, and a repeated Key keeps the
                // later text.
                foreach (XmlNode node in root.ChildNodes)
                {
                    XmlElement e = node as XmlElement;
                    if (e == null)
                    {
                        continue;
                    }
                    if (e.Name == "Table")
                    {
                        schema.Add(e.InnerText.Trim());
                    }
                    else if (e.Name == "Command")
                    {
                        commands[e.GetAttribute("Key")] = e.InnerText.Trim();
                    }
                }
                // A missing or empty FileName attribute gives LocalDB.db3.
                m_FileName = string.IsNullOrEmpty(fileName) ? "LocalDB.db3" : fileName;
                m_Schema = schema;
                m_Commands = commands;
                LoggingService.Debug("本地数据库命令已读取：" + path + "，命令数：" + commands.Count);
            }
        }
    }
}
