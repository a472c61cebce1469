/*
 * Keeps categories in a tree and saves or deletes each one through proxy protocol requests. Each
 * node links to its parent, and the parent's Categories collection is kept in step with that link.
 * A node whose ID is "0" has not been saved yet; Save sends it to the server and takes back the ID
 * the server assigns. Devices does not store devices: on every read it scans all offices for
 * encoder child devices that point at this exact instance.
 */
using System.Collections.Generic;
using System.Text;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module.Entity
{
    public class Category : IIDName
    {
        /// <summary>
        /// Static Empty instance with ID "0", created once in the static constructor. Every read of
        /// Empty returns this same object, so callers can compare against it by reference.
        /// </summary>
        static Category s_Empty;
        static Category()
        {
            s_Empty = new Category();
            s_Empty.ID = "0";
        }
        public static Category Empty
        {
            get
            {
                return s_Empty;
            }
        }

        #region 属性

        /// <summary>
        /// Holds a parent ID on its own, kept apart from the Parent object. Nothing in this class
        /// keeps it in step with Parent.
        /// </summary>
        string m_ParentCategoryID;
        public string ParentCategoryID
        {
            get { return m_ParentCategoryID; }
            internal set { m_ParentCategoryID = value; }
        }

        Category m_Parent;
        /// <summary> 父摄像机分组 </summary>
        public Category Parent
        {
            get { return m_Parent; }
            // Moves the node between parents' child collections. Moving a node from A to B removes
            // it from A.Categories and adds it to B.Categories, and null detaches it. Assigning
            // the parent it already has does nothing, so the node is never added twice.
            internal set
            {
                if (m_Parent != value)
                {
                    if (m_Parent != null)
                        m_Parent.Categories.Remove(this);
                    if (value != null)
                        value.Categories.Add(this);
                    m_Parent = value;
                }
            }
        }

        IDNameCollection<Category> m_Categories = new IDNameCollection<Category>();
        /// <summary> 摄像机分组 </summary>
        public IDNameCollection<Category> Categories
        {
            get { return m_Categories; }
        }

        /// <summary>
        /// Assigns the parent in memory before building the request, so parent_id comes from the
        /// new parent. A root node sends "0". The server's category_id is read from the first
        /// response row only when this node is unsaved (ID "0"); for example, "0" becomes whatever
        /// ID the server returns. Saved nodes keep their ID.
        /// </summary>
        public void Save(Category parent)
        {
            this.Parent = parent;
            TORTAVIA.NetView.Proxy.ProtocolBuilder builder = new TORTAVIA.NetView.Proxy.ProtocolBuilder("50225");
            TORTAVIA.NetView.Proxy.ProtocolNode node = builder.CreateNode("IE_MONITOR_CATEGORY_CREATE");
            node.AddAttribute("parent_id", Parent == null ? "0" : this.Parent.ID);
            node.AddAttribute("monitor_category", Name);
            node.AddAttribute("category_id",ID);
            System.Data.DataSet set = TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(builder.GetXML());
            if (ID == "0")
            {
                System.Data.DataTable table = set.Tables["IE_MONITOR_CATEGORY_CREATE_RES"];
                ID = table.Rows[0]["category_id"].ToString();
            }
        }

        public bool Delete()
        {
            TORTAVIA.NetView.Proxy.ProtocolBuilder builder = new TORTAVIA.NetView.Proxy.ProtocolBuilder("50227");
            TORTAVIA.NetView.Proxy.ProtocolNode node = builder.CreateNode("IE_MONITOR_CATEGORY_DELETE");
            node.AddAttribute("category_id",ID);
            System.Data.DataSet set = TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(builder.GetXML());
            // A null response is treated as the category still being in use elsewhere. The user
            // sees a message and the method returns false. The node stays attached to its Parent
            // either way.
            if (set == null)
            {
                MessageService.ShowMessage(ResourceService.GetString("CategorySetting.OccupyByOthers"));
                return false;
            }            
            return true;
        }

        /// <summary>
        /// "0" marks a category the server has not stored yet; Save uses this value to decide
        /// whether to read back a new ID.
        /// </summary>
        string m_ID = "0";
        public string ID
        {
            get { return m_ID; }
            internal set { m_ID = value; }
        }

        string m_Name;
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.AppendLine("ID:" + ID);
            result.AppendLine("Name:" + Name);
            return result.ToString();
        }

        public IDNameCollection<EncoderChildrenDevice> Devices
        {
            get
            {
                // Builds a new collection on every read by scanning every device in every office.
                // A device is included only if its Category is this very object; a different
                // Category object with the same ID does not match.
                IDNameCollection<EncoderChildrenDevice> result = new IDNameCollection<EncoderChildrenDevice>();
                foreach (Office o in ModuleManager.Instance.Offices)
                {
                    ICollection<EncoderChildrenDevice> all = o.Items.GetItems<EncoderChildrenDevice>();
                    foreach (EncoderChildrenDevice device in all)
                    {
                        if (device.Category == this)
                        {
                            result.Add(device);
                        }
                    }
                }
                return result;
            }
        }

        #endregion


    }
}
