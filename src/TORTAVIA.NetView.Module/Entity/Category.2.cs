/*
 * Keeps a tree of monitor categories in memory through parent links and child collections, and
 * persists them by request/response calls through DataService.Proxy. Setting Parent keeps both
 * sides in step. Save attaches the node to its parent before sending, and an ID of "0" marks a
 * node that takes its ID from the save response. Devices is not stored but rebuilt from
 * ModuleManager's offices on each read.
 */
using System.Collections.Generic;
using System.Text;
using TORTAVIA.NetView.Proxy;
using System.Data;

namespace TORTAVIA.NetView.Module.Entity
{
    public class Category:IIDName
    {
        /// <summary>
        /// Shared placeholder built once by the static constructor; its ID is "0", the same as any
        /// freshly created Category.
        /// </summary>
        private static Category s_Empty;
        static Category()
        {
            s_Empty = new Category();
            s_Empty.ID = "0";
        }

        public static Category Empty
        {
            get { return s_Empty; }
        }

        private IDNameCollection<Category> m_Categories = new IDNameCollection<Category>();
        private string m_ParentCategoryID;
        private string m_ID = "0";

        /// <summary>
        /// 父类别ID
        /// </summary>
        public string ParentCategoryID
        {
            get { return m_ParentCategoryID; }
            internal set { m_ParentCategoryID = value; }
        }
        
        /// <summary>
        /// 父类别
        /// </summary>
        public Category Parent
        {
            get { return m_Parent; }
            internal set
            {
                // Acts only when the new parent differs from the current one, so assigning the
                // same parent again does not add this node to its children twice. The old parent
                // loses this node from its Categories before the new parent gains it.
                if (m_Parent != value)
                {
                    if (m_Parent != null)
                    {
                        // remove from parent's Categories collection
                        m_Parent.Categories.Remove(this);
                    }
                    if (value != null)
                    {
                        // add to parent's Categories collection
                        value.Categories.Add(this);
                    }
                    m_Parent = value;
                }
            }
        }
        private Category m_Parent;

        /// <summary>
        /// 子类别 
        /// </summary>
        public IDNameCollection<Category> Categories
        {
            get { return m_Categories; }
        }


        public void Save(Category parent)
        {
            // Set before the request is built so the parent_id below and both parents' child
            // collections reflect the new parent; null detaches the node and sends "0".
            this.Parent = parent;
            ProtocolBuilder builder = new ProtocolBuilder("50225");
            ProtocolNode parameters = builder.CreateNode("IE_MONITOR_CATEGORY_CREATE");

            parameters.AddAttribute("parent_id", Parent == null ? "0" : Parent.ID);
            parameters.AddAttribute("monitor_category", this.Name);
            parameters.AddAttribute("category_id", this.ID);
            DataSet ds = DataService.Proxy.ProcessToDataSet(builder.GetXML());
            // Only an ID of "0" reads the response: it is replaced by category_id from the first
            // row of the result table. Any other ID is sent as is and the response is not
            // examined.
            if (this.ID == "0")
            {
                DataTable table = ds.Tables["IE_MONITOR_CATEGORY_CREATE_RES"];
                this.ID = table.Rows[0]["category_id"].ToString();
            }
        }

        /// <summary>
        /// Returns false and shows the resource message when the proxy returns no DataSet; any
        /// non-null response counts as success without its content being checked.
        /// </summary>
        public bool Delete()
        {
            ProtocolBuilder builder = new ProtocolBuilder("50227");
            ProtocolNode parameters = builder.CreateNode("IE_MONITOR_CATEGORY_DELETE");
            parameters.AddAttribute("category_id", this.ID);
            DataSet ds = DataService.Proxy.ProcessToDataSet(builder.GetXML());
            if (ds == null)
            {
                MessageService.ShowMessage(ResourceService.GetString("CategorySetting.OccupyByOthers"));
                return false;
            }
            return true;
        }

        public string ID
        {
            get { return m_ID; }
            internal set { m_ID = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        string m_Name;

        /// <summary>
        /// Example: ID "7" and Name "News" give "ID:7" and "Name:News" on separate lines, each
        /// followed by a line break.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("ID:" + this.ID);
            sb.AppendLine("Name:" + this.Name);

            return sb.ToString();
        }

        /// <summary>
        /// Scans every office in ModuleManager.Instance.Offices and keeps the EncoderChildrenDevice
        /// items whose Category is this instance. Each read costs a full scan and returns a new
        /// collection, so adding to the result does not assign a device to this category.
        /// </summary>
        public IDNameCollection<EncoderChildrenDevice> Devices
        {
            get
            {
                IDNameCollection<EncoderChildrenDevice> devices = new IDNameCollection<EncoderChildrenDevice>();
                foreach (Office office in ModuleManager.Instance.Offices)
                {
                    ICollection<EncoderChildrenDevice> devicesTemp = office.Items.GetItems<EncoderChildrenDevice>();
                    foreach (EncoderChildrenDevice d in devicesTemp)
                    {
                        if (d.Category == this)
                        {
                            devices.Add(d);
                        }
                    }
                }

                return devices;
            }
        }

       
    }
}
