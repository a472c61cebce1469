/*
 * Loads, holds and saves a platform user's view, modify and create permissions for users and for
 * devices, both for the user itself and for each child office. Each call exchanges a numbered
 * protocol request with the data service and reads or writes rows keyed by office.
 * InternalInitialize takes the owner as the user and loads that user's own permissions.
 * RefreshChildOfficeFunction loads the child office permissions, and SetChildOfficeFunction sends
 * them back. A PlatformUserFunction turns each half of a permission set into a three-character
 * '1'/'0' string in view, modify, create order.
 */
using System;
using System.Collections.Generic;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.AddIn
{
    public class FunctionConfigPropertyBag
        : AbstratctPropertyBag
    {
        private PlatformUser m_PlatformUser;
        /// <summary>
        /// Starts with every flag true, so a failed or empty query leaves the user with full
        /// permissions; later refreshes overwrite it in place without resetting it first.
        /// </summary>
        private PlatformUserFunction m_CustomerFunction
            = new PlatformUserFunction(true);
        /// <summary>
        /// Keyed by child office ID; created lazily by the ChildOfficeFunction getter, so read it
        /// through that property rather than the field.
        /// </summary>
        private Dictionary<string, PlatformUserFunction>
            m_ChildOfficeFunction;

        public PlatformUserFunction CustomerFunction
        {
            get
            {
                return this.m_CustomerFunction;
            }
        }

        protected override void InternalInitialize()
        {
            // The owner must be a PlatformUser, because InternalRefresh reads its ID right away.
            this.m_PlatformUser = this.Owner as PlatformUser;
            this.InternalRefresh();
        }

        protected override void InternalRefresh()
        {
            // Queries the user's own quota rows; a null data set or a missing result table returns
            // early and keeps the current flags.
            ProtocolBuilder builder = new ProtocolBuilder(52075);
            ProtocolNode node = builder.CreateNode("IE_USER_QUOTA_QUERY");
            node.AddAttribute("user_id", this.m_PlatformUser.ID);

            System.Data.DataSet dataSet
                = DataService.Proxy.ProcessToDataSet(builder.GetXML());
            if (dataSet == null)
            {
                return;
            }

            System.Data.DataTable dataTable
                = dataSet.Tables["IE_USER_QUOTA_QUERY_RES"];
            if (dataTable == null)
            {
                return;
            }
            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                string functionString = row["privilege_flag"].ToString().Trim();
                string type = row["types"].ToString().Trim();
                // Type "0" applies one string to both halves, "1" only to the user half and "2"
                // only to the device half; any other type is skipped.
                switch (type)
                {
                    case "0":
                        this.m_CustomerFunction.UserFunctionString
                            = functionString;
                        this.m_CustomerFunction.DeviceFunctionString
                            = functionString;
                        break;
                    case "1":
                        this.m_CustomerFunction.UserFunctionString = functionString;
                        break;
                    case "2":
                        this.m_CustomerFunction.DeviceFunctionString = functionString;
                        break;
                    default:
                        break;
                }
            }
        }

        protected override void InternalUpdate()
        {
        }

        public Dictionary<string, PlatformUserFunction> ChildOfficeFunction
        {
            get
            {
                if (this.m_ChildOfficeFunction == null)
                {
                    this.m_ChildOfficeFunction = new Dictionary<string, PlatformUserFunction>();
                }
                return this.m_ChildOfficeFunction;
            }
        }

        /// <summary>
        /// Clears the map, then queries the user's parent office, or the root office when there is
        /// none. On success it seeds every direct child office with all-false permissions and
        /// applies the returned rows on top. If the query fails, the map stays empty, because the
        /// seeding only runs after both null checks pass.
        /// </summary>
        public void RefreshChildOfficeFunction()
        {
            this.ChildOfficeFunction.Clear();
            Office office = this.m_PlatformUser.ParentOffice == null
                ? ModuleManager.Instance.RootOffice : this.m_PlatformUser.ParentOffice;
            ProtocolBuilder builder = new ProtocolBuilder(52073);
            ProtocolNode node = builder.CreateNode("IE_CHILD_OFFICE_QUOTA_QUERY");
            node.AddAttribute("office_id", office.ID);

            System.Data.DataSet dataSet
                = DataService.Proxy.ProcessToDataSet(builder.GetXML());
            if (dataSet == null)
            {
                return;
            }
            System.Data.DataTable dataTable
                = dataSet.Tables["IE_CHILD_OFFICE_QUOTA_QUERY_RES"];
            if (dataTable == null)
            {
                return;
            }
            foreach (Office childOffice in office.Items.GetEnumerator<Office>())
            {
                // Uses the field directly, which is non-null here because the getter call at the
                // top of the method created it; a repeated child ID would make Add throw.
                this.m_ChildOfficeFunction.Add(childOffice.ID, new PlatformUserFunction(false));
            }
            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                string childOfficeId = row["office_id"].ToString().Trim();
                string functionString = row["privilege_flag"].ToString().Trim();
                string type = row["types"].ToString().Trim();

                // Rows for offices that are not direct children of the queried office are ignored.
                if (this.m_ChildOfficeFunction.ContainsKey(childOfficeId))
                {
                    PlatformUserFunction function
                        = this.m_ChildOfficeFunction[childOfficeId];
                    switch (type)
                    {
                        case "0":
                            function.UserFunctionString = functionString;
                            function.DeviceFunctionString = functionString;
                            break;
                        case "1":
                            function.UserFunctionString = functionString;
                            break;
                        case "2":
                            function.DeviceFunctionString = functionString;
                            break;
                        default:
                            break;
                    }
                    // PlatformUserFunction is a struct, so `function` is a copy, and the edits
                    // only reach the map through this write-back.
                    this.m_ChildOfficeFunction[childOfficeId] = function;
                }
            }
        }

        /// <summary>
        /// Sends every entry as two sub-nodes, type 1 with the user string and type 2 with the
        /// device string, so the combined type "0" form is never written. The response is
        /// discarded, and an empty map still sends the save node with no children.
        /// </summary>
        public void SetChildOfficeFunction()
        {
            ProtocolBuilder builder = new ProtocolBuilder(52071);
            ProtocolNode node = builder.CreateNode("IE_CHILD_OFFICE_QUOTA_SAVE");
            foreach (KeyValuePair<string, PlatformUserFunction> kvp
                in this.ChildOfficeFunction)
            {
                ProtocolNode subNode = node.CreateNode("IE_CHILD_OFFICE_QUOTA");
                subNode.AddAttribute("office_id", kvp.Key);
                subNode.AddAttribute("privilege_flag", kvp.Value.UserFunctionString);
                subNode.AddAttribute("types", 1);

                ProtocolNode subNode2 = node.CreateNode("IE_CHILD_OFFICE_QUOTA");
                subNode2.AddAttribute("office_id", kvp.Key);
                subNode2.AddAttribute("privilege_flag", kvp.Value.DeviceFunctionString);
                subNode2.AddAttribute("types", 2);
            }

            DataService.Proxy.ProcessToDataSet(builder.GetXML());
        }
    }

    /// <summary>
    /// A value type: reading it from the property or the dictionary gives a copy, so changed copies
    /// must be stored back to take effect.
    /// </summary>
    public struct PlatformUserFunction
    {
        private bool m_NewDevice;
        private bool m_ModifyDevice;
        private bool m_ViewDevice;
        private bool m_NewUser;
        private bool m_ModifyUser;
        private bool m_ViewUser;

        /// <summary>
        /// Sets all six flags to the same value; true grants everything, and false is used to seed
        /// child offices with nothing granted.
        /// </summary>
        public PlatformUserFunction(bool flag)
        {
            this.m_ViewDevice = flag;
            this.m_ModifyDevice = flag;
            this.m_NewDevice = flag;
            this.m_ViewUser = flag;
            this.m_ModifyUser = flag;
            this.m_NewUser = flag;
        }

        public bool NewDevice
        {
            get
            {
                return m_NewDevice;
            }
            set
            {
                m_NewDevice = value;
            }
        }

        public bool ModifyDevice
        {
            get
            {
                return m_ModifyDevice;
            }
            set
            {
                m_ModifyDevice = value;
            }
        }

        public bool ViewDevice
        {
            get
            {
                return m_ViewDevice;
            }
            set
            {
                m_ViewDevice = value;
            }
        }

        public bool NewUser
        {
            get
            {
                return m_NewUser;
            }
            set
            {
                m_NewUser = value;
            }
        }

        public bool ModifyUser
        {
            get
            {
                return m_ModifyUser;
            }
            set
            {
                m_ModifyUser = value;
            }
        }

        public bool ViewUser
        {
            get
            {
                return m_ViewUser;
            }
            set
            {
                m_ViewUser = value;
            }
        }

        /// <summary>
        /// Encodes the user flags as view, modify, create; for example view on, modify off and
        /// create on give "101".
        /// </summary>
        public string UserFunctionString
        {
            get
            {
                string viewUser = this.m_ViewUser ? "1" : "0";
                string modifyUser = this.m_ModifyUser ? "1" : "0";
                string newUser = this.m_NewUser ? "1" : "0";
                return viewUser + modifyUser + newUser;
            }
            set
            {
                // A string shorter than three characters is ignored and leaves the flags
                // unchanged. Beyond the third character, anything is ignored, and any character
                // other than '1' reads as false, so "1x1" gives view on, modify off and create on.
                if (value.Length < 3)
                {
                    return;
                }

                this.m_ViewUser = value[0] == '1';
                this.m_ModifyUser = value[1] == '1';
                this.m_NewUser = value[2] == '1';
            }
        }

        /// <summary>
        /// Uses the same three-character layout as UserFunctionString, applied to the device flags.
        /// </summary>
        public string DeviceFunctionString
        {
            get
            {
                string viewDevice = this.m_ViewDevice ? "1" : "0";
                string modifyDevice = this.m_ModifyDevice ? "1" : "0";
                string newDevice = this.m_NewDevice ? "1" : "0";
                return viewDevice + modifyDevice + newDevice;
            }
            set
            {
                if (value.Length < 3)
                {
                    return;
                }

                this.m_ViewDevice = value[0] == '1';
                this.m_ModifyDevice = value[1] == '1';
                this.m_NewDevice = value[2] == '1';
            }
        }
    }
}
