// Stand-in for ICSharpCode.Core.Properties (SharpDevelop's property bag), written from the callers in this
// repository: an ordered bag of keys whose values are strings or nested Properties, kept as XML files.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Xml;

namespace ICSharpCode.Core
{
    public class Properties
    {
        readonly List<string> keys = new List<string>();
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public string[] Elements
        {
            get { lock (values) return keys.ToArray(); }
        }

        public string this[string key]
        {
            get { return Get<string>(key, ""); }
            set { Set(key, value); }
        }

        public object Get(string key)
        {
            object o;
            lock (values) return values.TryGetValue(key, out o) ? o : null;
        }

        public T Get<T>(string key, T defaultValue)
        {
            object o = Get(key);
            if (o == null) return defaultValue;
            if (o is T) return (T)o;
            try
            {
                TypeConverter c = TypeDescriptor.GetConverter(typeof(T));
                return (T)c.ConvertFromInvariantString(o.ToString());
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Values other than strings and nested Properties are stored here as invariant-culture
        /// strings, and no PropertyChanged event is raised. ICSharpCode.Core keeps the object
        /// itself and raises PropertyChanged after each Set.
        /// </summary>
        public void Set<T>(string key, T value)
        {
            object stored = value;
            if (value != null && !(value is Properties) && !(value is string))
                stored = TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
            lock (values)
            {
                if (stored == null) { keys.Remove(key); values.Remove(key); return; }
                if (!values.ContainsKey(key)) keys.Add(key);
                values[key] = stored;
            }
        }

        public bool Contains(string key)
        {
            lock (values) return values.ContainsKey(key);
        }

        public void Remove(string key)
        {
            lock (values) { keys.Remove(key); values.Remove(key); }
        }

        /// <summary>Reads &lt;Property key value/&gt; and nested &lt;Properties name&gt; elements up to the end of endElement.</summary>
        public void ReadProperties(XmlReader reader, string endElement)
        {
            if (reader.IsEmptyElement) return;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == endElement) return;
                if (reader.NodeType != XmlNodeType.Element) continue;
                if (reader.LocalName == "Property")
                    Set(reader.GetAttribute("key"), reader.GetAttribute("value"));
                else if (reader.LocalName == "Properties")
                {
                    Properties child = new Properties();
                    string name = reader.GetAttribute("name");
                    child.ReadProperties(reader, "Properties");
                    Set(name, child);
                }
            }
        }

        public void WriteProperties(XmlWriter writer)
        {
            foreach (string key in Elements)
            {
                object o = Get(key);
                Properties p = o as Properties;
                if (p != null)
                {
                    writer.WriteStartElement("Properties");
                    writer.WriteAttributeString("name", key);
                    p.WriteProperties(writer);
                    writer.WriteEndElement();
                }
                else
                {
                    writer.WriteStartElement("Property");
                    writer.WriteAttributeString("key", key);
                    writer.WriteAttributeString("value", Convert.ToString(o, CultureInfo.InvariantCulture));
                    writer.WriteEndElement();
                }
            }
        }

        public void Save(string fileName)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(fileName));
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            XmlWriterSettings s = new XmlWriterSettings();
            s.Indent = true;
            using (XmlWriter w = XmlWriter.Create(fileName, s))
            {
                w.WriteStartElement("Properties");
                WriteProperties(w);
                w.WriteEndElement();
            }
        }

        /// <summary>Null when the file does not exist.</summary>
        public static Properties Load(string fileName)
        {
            if (!File.Exists(fileName)) return null;
            using (XmlTextReader reader = new XmlTextReader(fileName))
            {
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    if (reader.IsStartElement())
                    {
                        Properties p = new Properties();
                        p.ReadProperties(reader, reader.LocalName);
                        return p;
                    }
                }
            }
            return null;
        }
    }

    public interface IMementoCapable
    {
        Properties CreateMemento();
        void SetMemento(Properties memento);
    }
}
