/*
 * Holds one device's descriptive fields and persists them as a single XML element with attributes,
 * one file per device ID, in a folder under the application's startup path. The constructor
 * creates that folder if it is absent, so reading and saving can assume it exists. ReadXml finds
 * the Device element and copies its attributes into fields through ReadValue and SetValue. SaveXml
 * stamps the current time and the module context's user name, then writes all seven fields back.
 * PictureName keeps a path relative to the folder but hands out a full path.
 */
using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;

namespace DeviceView
{
    class DeviceXml
    {
        private string id;
        private string name;
        private string describe;
        private string locality;
        private string updateTime;
        private string updateName;

        private string pictureName;
        /// <summary>
        /// Ends with a backslash so a file name can be appended directly, as ReadXml, SaveXml and
        /// PictureName all do.
        /// </summary>
        private string localDirectory = Application.StartupPath + "\\AddIns\\Misc\\DeviceView\\Devices\\";

        public DeviceXml()
        {
            if(!Directory.Exists(localDirectory))
            {
                Directory.CreateDirectory(localDirectory);
            }
        }

        #region 属性
        public string ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public string Describe
        { 
            get
            {
                return this.describe;
            }
            set
            {
                this.describe = value;
            }
        }
        public string Locality
        { 
            get
            {
                return this.locality;
            }
            set
            {
                this.locality = value;
            }
        }
        public string UpdateTime
        { 
            get
            {
                return this.updateTime;
            }
            set
            {
                this.updateTime = value;
            }
        }
        public string UpdateName
        { 
            get
            {
                return this.updateName;
            }
            set
            {
                this.updateName =value;
            }
        }
        public string PictureName
        { 
            get
            {
                string path = this.pictureName;
                // A stored value that is rooted or already contains the folder is returned
                // unchanged; otherwise the folder is prefixed. Example: a stored "pump.png" comes
                // back as the folder plus "pump.png", while a stored "C:\img\a.png" is rooted and
                // returned as is.
                if(!pictureName.Contains(localDirectory) && !Path.IsPathRooted(pictureName))
                {
                    path = this.localDirectory + this.pictureName;
                }
                return path;
            }
            set
            {
                // Removes the folder wherever it occurs in the value, so a full path inside the
                // folder is kept as a relative name, while a path elsewhere is stored whole.
                if(value.Contains(this.localDirectory))
                {
                    this.pictureName = value.Replace(this.localDirectory,"");
                }
                else
                {
                    this.pictureName = value;
                }
            }
        }
        /// <summary>
        /// Gives the raw stored form, which is the same form SaveXml writes to the file.
        /// </summary>
        public string PicName
        {
            get
            {
                return this.pictureName; 
            }
        }
        #endregion

        #region 操作设备XML
        /// <summary>
        /// 读取设备XML
        /// </summary>
        /// <param name="DeviceID">设备ID</param>
        /// <returns>读取成功后返回真假值</returns>
        public bool ReadXml(string DeviceID)
        {
            // Returns false when this file is missing or contains no Device element.
            string file = this.localDirectory + DeviceID + ".xml";
            if (File.Exists(file) == true)
            {
                using (XmlTextReader reader = new XmlTextReader(file))
                {
                    // With no resolver, external resources such as DTD references are not fetched
                    // while reading.
                    reader.XmlResolver = null;
                    while (reader.Read())
                    {
                        // Only the first Device element is read. Fields with no matching attribute
                        // in the file keep whatever value they held before the call.
                        if (reader.LocalName == "Device")
                        {
                            ReadValue(reader);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 保存设备XML
        /// </summary>
        /// <param name="DeviceID">设备ID</param>
        /// <returns>保存成功后返回真假值</returns>
        public bool SaveXml(string DeviceID)
        {
            // Both values are overwritten on every save, so anything assigned through UpdateTime
            // or UpdateName beforehand is not what gets written.
            this.updateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            this.updateName = ModuleManager.Instance.Context.User.Name;

            string path = this.localDirectory + DeviceID + ".xml";
            // Creates the file or overwrites an existing one. The finally block closes the writer
            // even if writing throws; the exception still propagates, so true is returned only
            // after a complete write.
            XmlTextWriter writer = new XmlTextWriter(path, System.Text.Encoding.UTF8);
            try
            {
                writer.Formatting = System.Xml.Formatting.Indented;
                writer.WriteStartDocument();
                //开始写结点
                writer.WriteStartElement("Device");
                writer.WriteAttributeString("ID",this.id);
                writer.WriteAttributeString("Name",this.name);
                // Writes the relative name rather than the full path the PictureName getter
                // produces.
                writer.WriteAttributeString("PictureName",this.pictureName);
                writer.WriteAttributeString("Describe",this.describe);
                writer.WriteAttributeString("Locality",this.locality);
                writer.WriteAttributeString("UpdateTime",this.updateTime);
                writer.WriteAttributeString("UpdateName",this.updateName);
                writer.WriteEndElement();
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// 读XML里面的值
        /// </summary>
        /// <param name="reader">XMLReader</param>
        private void ReadValue(XmlReader reader)
        {
            for (int i = 0; i < reader.AttributeCount; i++)
            {
                // Positioning on the attribute makes LocalName and Value report that attribute's
                // name and value.
                reader.MoveToAttribute(i);
                SetValue(reader.LocalName, reader.Value);
            }
        }

        /// <summary>
        /// 设置对象的值
        /// </summary>
        /// <param name="localName">XML特性名称</param>
        /// <param name="value">对应的值</param>
        private void SetValue(string localName, string value)
        {
            // Matching is case-sensitive, and any attribute name not listed here is ignored.
            switch (localName)
            {
                case "ID":
                    this.id = value;  //设备的ID
                    break;
                case "Name":
                    this.name = value;  //设备的名称
                    break;
                case "PictureName":
                    this.pictureName = value;  //图形的名称
                    break;
                case "Describe":
                    this.describe = value;  //设备的描述
                    break;
                case "Locality":
                    this.locality = value;  //设备的位置
                    break;
                case "UpdateTime":
                    this.updateTime = value;  //设备的更新时间
                    break;
                case "UpdateName":
                    this.updateName = value;  //设备的修改者
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
