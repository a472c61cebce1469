/*
 * Holds the connection settings shared by network devices such as encoders and decoders, and links
 * a device to an InputServer through a parent relation. InternalInitProperties extends the base
 * loader: it copies the row's columns into these properties, then resolves connect_server_id
 * against the module's items, the user's assigned devices and the user's ghost devices. When
 * nothing matches, it creates and registers a ghost server. The InputServer setter keeps both the
 * relation and the "InputServer" validation rule up to date.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Collection;
using ICSharpCode.Core;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace TORTAVIA.NetView.Module.Entity
{
	
	/// <summary>
    /// 定义网络连接类设备(Encoder、Decoder)共用的基本属性和行为。
	/// </summary>
    public class CoderDevice : DisConnectDevice, IAuthorityControl
	{
        public string WebPage { get; set; }

        public string User 
        {
            get { return m_User; }
            set { m_User = value; }
        }
        private string m_User = "admin";

        public string IP { get; set; }

        /// <summary>
        /// Values are clamped to 0..100000: setting 250000 stores 100000 and setting -3 stores 0.
        /// </summary>
        public int DICount
        {
            get { return m_DICount; }

            set 
            { 
                m_DICount = value;
                if ( value > 100000)
                {
                    m_DICount = 100000;
                }
                if (value < 0)
                {
                    m_DICount = 0;
                }
              
            }
        }
        private int m_DICount;

        /// <summary>
        /// Clamped the same way as DICount, to 0..100000.
        /// </summary>
        public int DOCount
        {
            get { return m_DOCount; }

            set 
            { 
                m_DOCount = value;
                if ( value > 100000)
                {
                    m_DOCount = 100000;
                }
                if (value < 0)
                {
                    m_DOCount = 0;
                }
            
            }
        }
        private int m_DOCount;

        public string MacAddress { get; set; }

        public int ListenPort
        {
            get { return m_ListenPort; }
            set {  m_ListenPort = value; }
        }
        private int m_ListenPort;

        /// <summary>
        /// Every read calls Refresh before returning the field, so reads can be costly; the loader
        /// writes the field directly.
        /// </summary>
        public int OutportCount
        {
            get { Refresh(); return m_OutportCount; }
            set { m_OutportCount = value; }
        }
        private int m_OutportCount;

        public string PassWord
        {
            get { return m_PassWord; }
            set
            {
                m_PassWord = value;
               
            }
        }
        private string m_PassWord = "12345";

        internal string InputServerID
        {
            get { return m_InputServerID; }
            set { m_InputServerID = value; }
        }
        private string m_InputServerID;


        public InputServer InputServer
        {
            get
            {
                // Takes the first InputRelation among Parents; returns null when there is none or
                // when its parent is not an InputServer.
                InputRelation input = this.Parents.First<InputRelation>();

                if (input != null)
                {
                    return input.ParentDevice as InputServer;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Null removes any current relation and marks the rule broken. A server different
                // from the linked one replaces the relation and clears the rule. Assigning the
                // server already linked changes nothing, not even the rule.
                string errMsg = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.InputServerNull");
                
                if (value == null)
                {
                    InputRelation currentInput = this.Parents.First<InputRelation>();

                    if (currentInput != null)
                    {
                        currentInput.Remove();                  
                    }
                    this.RuleBroken("InputServer", true, errMsg);
                }
                else
                {
                    InputRelation currentInput = Parents.First<InputRelation>();

                    if (currentInput != null)
                    {
                        if (currentInput.ParentDevice != value)
                        {
                            currentInput.Remove();
                            new InputRelation(value, this);
                            this.RuleBroken("InputServer", false, errMsg);
                        }
                    }
                    else
                    {
                        new InputRelation(value, this);
                        this.RuleBroken("InputServer", false, errMsg);
                    }
                }
            }
        }

        protected override System.Data.DataRow InternalInitProperties()
        {
            DataRow row = base.InternalInitProperties();

            // WebPage and IP are both filled from the ip_address column.
            this.WebPage = row["ip_address"].ToString();
            this.User = row["device_user_name"].ToString();
            this.IP = row["ip_address"].ToString();
            // Convert.ToInt32 throws when a numeric column holds non-numeric or empty text, which
            // stops the whole load.
            this.DICount = Convert.ToInt32(row["di_num"].ToString());
            this.DOCount = Convert.ToInt32(row["do_num"].ToString());
            this.PassWord = row["pswd"].ToString();
            this.ListenPort = Convert.ToInt32(row["listen_port"].ToString());
            this.m_OutportCount = Convert.ToInt32(row["outport_num"].ToString());

            // Trimmed so an ID made only of whitespace counts as empty and skips the lookup.
            InputServerID = row["connect_server_id"].ToString().Trim();

            if (!string.IsNullOrEmpty(InputServerID))
            {
                // The lookup pool joins the module's InputServers with those assigned to the user
                // and the user's ghost devices, so a server outside the visible offices can still
                // match.
                IDNameCollection<InputServer> inputServers = ModuleManager.Instance.GetAllItems<InputServer>();

                inputServers.AppendFrom(ModuleManager.Instance.Context.User.AssignedDevices.GetItems<InputServer>());
                inputServers.AppendFrom(ModuleManager.Instance.Context.User.GhostDevices.GetItems<InputServer>());

                InputServer input = inputServers[InputServerID];
                if (input == null)
                {
                    // No match: a placeholder with this ID is refreshed and added to GhostDevices,
                    // so later devices that name the same ID find it instead of creating another.
                    InputServer newInput = new InputServer();
                    newInput.ID = InputServerID;
                    newInput.Refresh();
                    ModuleManager.Instance.Context.User.GhostDevices.Add(newInput);
                    this.InputServer = newInput;
                }
                else
                {
                    this.InputServer = input;
                }              
            }

            return row;
        }

        public Permission Permission
        {
            get { return GetPermission(); }
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the base class method.
        /// </summary>
        bool IAuthorityControl.GetAuthorityByString(string controlstring)
        {
            return base.GetAuthorityByString(controlstring);

        }
    }
}
