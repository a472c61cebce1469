/*
 * Builds a tree of offices and cameras in a TreeListView, keeps three linkage flags per row as
 * text in subitems 1 to 3 (popup window, capture, record; "√" means set, anything else unset), and
 * turns those flags into XML and back. AddListViewSubItems gives rows the three flag cells that
 * every other tree method addresses by index. ReadLinkage gathers camera flags into the shared
 * cameraOperationList, which XMLOperation turns into an XML string; ConvertStringToLinkage parses
 * such a string and DisplayLinkage writes the flags back into the rows. Copy and paste pass flags
 * through the static TickList.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Entity;
using System.Xml;
using TORTAVIA.NetView.Module;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility.Base;

namespace DILinkageNotify
{
    public static partial class TreeListViewOperation
    {
        /// <summary>
        /// Flags saved by CopyAll for StickAll, in column order 1 to 3; static, so one copy is
        /// shared by every tree, and empty until the first copy.
        /// </summary>
        private static IList<bool> TickList = new List<bool>();

        /// <summary>
        /// Filled by ReadLinkage, which only appends and never clears it, so reading twice without
        /// clearing leaves each camera in the list twice.
        /// </summary>
        public static IList<CameraOperation> cameraOperationList = new List<CameraOperation>();

        public static void AddListViewSubItems(TreeListViewItemCollection items)
        {
            // Subitem 0 is the row's own text, so the three blank cells added here become flag
            // columns 1 to 3; a blank reads as unset. The call recurses so rows at every depth get
            // them.
            foreach (TreeListViewItem item in items)
            {
                //增加子项
                for (int i = 1; i <= 3; i++)
                    item.SubItems.Add(" ");

                AddListViewSubItems(item.Items);
            }
        }

        /// <summary>
        /// 填充设备树
        /// </summary>
        public static void FillDeviceTree(TreeListView tv)
        {
            // BeginUpdate holds back repaints while the tree is filled; the finally block runs
            // EndUpdate even if filling throws.
            tv.BeginUpdate();
            try
            {
                tv.SmallImageList = ImageListHelper.ImageList16X16;
                // The root office is always added, even when it has no devices.
                TreeListViewItem item = tv.Items.Add(ModuleManager.Instance.RootOffice.Name);
                item.Tag = ModuleManager.Instance.RootOffice;
                item.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));

                // Child offices are added under the root before the root's own cameras.
                FillOfficeNodeWithSpecialDevice<CameraDevice>(item, ModuleManager.Instance.RootOffice);
                FillDeviceNodeWithSpecialDevice<CameraDevice>(item);
            }
            finally
            {
                tv.EndUpdate();
            }
        }

        public static void FillOfficeNodeWithSpecialDevice<T>(TreeListViewItem tlvi, Office office) where T : Device
        {
            ICollection<Office> offices = office.Items.GetItems<Office>();
            foreach (Office subOffice in offices)
            {
                // A child office for which GetItems<Device>() returns nothing is left out, and its
                // own child offices are then never visited; the test counts any Device, not just
                // T.
                if (subOffice.GetItems<Device>().Count > 0)
                {
                    TreeListViewItem item;
                    item = tlvi.Items.Add(subOffice.Name);
                    item.Tag = subOffice;
                    item.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));

                    FillOfficeNodeWithSpecialDevice<T>(item, subOffice);

                    FillDeviceNodeWithSpecialDevice<T>(item);
                }
            }
        }

        /// <summary>
        /// Depth-first search by reference on Tag: each row is checked before its children, and the
        /// first match is returned, or null when none matches.
        /// </summary>
        public static TreeListViewItem GetItemByTag(TreeListViewItemCollection items, Device device)
        {
            TreeListViewItem item;

            foreach (TreeListViewItem i in items)
            {
                if (i.Tag == device)
                {
                    item = i;
                    return item;
                }
                else
                {
                    item = GetItemByTag(i.Items, device);
                    if (item != null)
                        return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 改变单个联动的行为
        /// </summary>
        public static void ChangeLinkageBehavior(TreeListViewItem item, int Column)
        {
            // Toggles one cell with column 1 (popup window) as the master: clearing column 1
            // clears all three, and setting any column also sets column 1. For example, toggling
            // column 3 on a blank row gives √, blank, √; toggling column 1 then blanks all three.
            if (item == null)
                return;

            if (item.SubItems[Column].Text == "√")
            {
                if (Column == 1)
                {
                    for (int index = 1; index <= 3; index++)
                        item.SubItems[index].Text = " ";
                }
                else
                    item.SubItems[Column].Text = " ";
            }
            else
            {
                item.SubItems[1].Text = "√";
                if(Column != 1)
                    item.SubItems[Column].Text = "√";
            }
        }

        /// <summary>
        /// 指定了value的改变联动行为
        /// </summary>
        public static void ChangeLinkageBehavior(TreeListViewItem item, int Column, bool value)
        {
            // Unlike the toggle, this sets only the given cell and leaves column 1 alone, so
            // SetAll, StickAll and the apply methods can leave capture or record set without popup
            // window.
            if (item == null)
                return;

            if (value == true)
            {
                item.SubItems[Column].Text = "√";
            }
            else
            {
                item.SubItems[Column].Text = " ";
            }
        }

        /// <summary>
        /// 一键全选
        /// </summary>
        public static void SetAll(SelectedTreeListViewItemCollection items, bool value)
        {
            foreach (TreeListViewItem item in items)
            {
                for (int index = 1; index <= 3; index++)
                {
                    ChangeLinkageBehavior(item, index, value);
                }
            }
        }

        public static void CopyAll(TreeListViewItem item)
        {
            // Clearing first keeps the list at exactly three entries, one per column.
            TickList.Clear();
            for (int index = 1; index <= 3; index++)
            {
                TickList.Add(item.SubItems[index].Text == "√");
            }
        }

        public static void StickAll(SelectedTreeListViewItemCollection items)
        {
            if (TickList.Count < 3)
                return;

            foreach (TreeListViewItem item in items)
            {
                for (int index = 1; index <= 3; index++)
                {
                    // Column index 1 to 3 maps to list slot 0 to 2.
                    ChangeLinkageBehavior(item, index, TickList[index - 1]);
                }
            }
        }

        /// <summary>
        /// 应用到上级其父设备
        /// </summary>
        public static void ApplyToUpperDevice<T>(TreeListViewItem item) where T : SubItem
        {
            // The chosen row is kept because item is reused to walk up the tree.
            TreeListViewItem selectedItem = item;
            //向上移动知道找到包含摄像机的设备
            while (!(item.Tag is T))
            {
                // The walk starts at the item itself, so a row whose own Tag is T applies to its
                // own subtree; a T must exist on the path to the root.
                item = item.Parent;
            }
            //将该节点下的所有摄像机的联动行为修改成这个editor的值
            TreeListViewItemCollection items = GetAllSubItems<CameraDevice>(item);
            // The camera list includes the chosen row itself when it is a camera, which just
            // rewrites it with its own flags.
            foreach (TreeListViewItem subItem in items)
            {
                for (int index = 1; index <= 3; index++)
                    ChangeLinkageBehavior(subItem, index, selectedItem.SubItems[index].Text == "√");
            }
        }

        public static void ApplyToAllDevices(TreeListView treeListView, TreeListViewItem item)
        {
            // Items[0] is taken as the single root office that FillDeviceTree adds, so the tree
            // must not be empty.
            TreeListViewItemCollection items = GetAllSubItems<CameraDevice>(treeListView.Items[0]);
            foreach (TreeListViewItem subItem in items)
            {
                for (int index = 1; index <= 3; index++)
                    ChangeLinkageBehavior(subItem, index, item.SubItems[index].Text == "√");
            }
        }

        /// <summary>
        /// 获取item下找到所有符合条件的Item
        /// </summary>
        static TreeListViewItemCollection GetAllSubItems<T>(TreeListViewItem item)
        {
            // Collects in pre-order: the item first if its Tag is a T, then each child's matches
            // in order.
            TreeListViewItemCollection items = new TreeListViewItemCollection();
            if (item.Tag is T)
                items.Add(item);
            foreach (TreeListViewItem subItem in item.Items)
                items.AddRange(GetAllSubItems<T>(subItem));

            return items;
        }

        /// <summary>
        /// 读取联动列表
        /// </summary>
        public static void ReadLinkage(TreeListViewItemCollection items)
        {
            foreach (TreeListViewItem item in items)
            {
                // Non-camera rows are not recorded, but their children are still read below.
                if (item.Tag is CameraDevice)
                {
                    CameraDevice cameraDevice = item.Tag as CameraDevice;
                    CameraOperation cameraOperation = new CameraOperation(cameraDevice.ID);
                    if (cameraOperation != null)
                    {
                        cameraOperation.CameraLinkageNotify.IsPopupWindow = (item.SubItems[1].Text == "√");
                        cameraOperation.CameraLinkageNotify.IsCapture = (item.SubItems[2].Text == "√");
                        cameraOperation.CameraLinkageNotify.IsRecord = (item.SubItems[3].Text == "√");
                        // Only cameras with popup window set are kept: √, √, blank is kept, while
                        // blank, √, √ is dropped.
                        if(cameraOperation.CameraLinkageNotify.IsPopupWindow)
                            cameraOperationList.Add(cameraOperation);   
                    }
                }
                ReadLinkage(item.Items);
            }
        }

        /// <summary>
        /// 刷新设备树中的联动列表
        /// </summary>
        public static void DisplayLinkage(TreeListViewItemCollection items, IList<CameraOperation> cameraOperationList)
        {
            foreach (TreeListViewItem item in items)
            {
                //修改树形结构中摄像机的联动属性（因为图标的显示是相对于摄像机的，因此只修改摄像机的图标将其他相关属性都修改）
                if (item.Tag is CameraDevice)
                {
                    // Each camera row takes the flags of the first list entry with its ID; a
                    // camera with no entry keeps whatever its cells already show.
                    string id = (item.Tag as CameraDevice).ID;
                    foreach (CameraOperation co in cameraOperationList)
                    {
                        if (id == co.CameraID)
                        {
                            item.SubItems[1].Text = (co.CameraLinkageNotify.IsPopupWindow == true) ? "√" : " ";
                            item.SubItems[2].Text = (co.CameraLinkageNotify.IsCapture == true) ? "√" : " ";
                            item.SubItems[3].Text = (co.CameraLinkageNotify.IsRecord == true) ? "√" : " ";
                            break;
                        }
                    }
                }
                DisplayLinkage(item.Items, cameraOperationList);
            }
        }
    }

    /// <summary>
    /// Converts between the camera flag list, an XmlDocument and its string form, in the shape of a
    /// CameraList root holding one Camera element per entry with its ID and three flags as
    /// attributes.
    /// </summary>
    public static class XMLOperation
    {
        /// <summary>
        /// 将字符串转换成xml形式
        /// </summary>
        public static XmlDocument ConvertStringToXML(string xml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            xmlDoc.XmlResolver = null;
            // An empty string gives a document without a root, which ConvertXMLToLinkage turns
            // into an empty list.
            if (xml != string.Empty)
            {
                xmlDoc.LoadXml(xml);
            }
            return xmlDoc;
        }

        /// <summary>
        /// 将Xml转换成字符串
        /// </summary>
        public static string ConvertXMLToString(XmlDocument xmlDoc)
        {
            //XML 转换成字符串
            System.IO.StringWriter stringWriter = new System.IO.StringWriter();
            XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter);
            xmlDoc.WriteTo(xmlTextWriter);
            
            return stringWriter.ToString();//转换成字符串
        }

        /// <summary>
        /// 将联动属性序列化成xml形式
        /// </summary>
        public static XmlDocument ConvertLinkageToXML(IList<CameraOperation> cameraOperationList)
        {
            XmlDocument xmlDoc = new XmlDocument();
            //添加Xml声明节点
            XmlDeclaration declaration = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            XmlElement root = xmlDoc.CreateElement("CameraList");
            // DocumentElement is still null here, so the declaration goes at the end of the empty
            // document, that is, before the root appended next.
            xmlDoc.InsertBefore(declaration, xmlDoc.DocumentElement);//在根节点上增加创建节点
            xmlDoc.AppendChild(root);
            foreach (CameraOperation cameraOperation in cameraOperationList)
            {
                XmlElement cameraElement = xmlDoc.CreateElement("Camera");
                cameraElement.SetAttribute("CameraID", cameraOperation.CameraID);
                // bool.ToString gives "True" or "False", which Convert.ToBoolean reads back in
                // ConvertXMLToLinkage.
                cameraElement.SetAttribute("IsPopupWindow", cameraOperation.CameraLinkageNotify.IsPopupWindow.ToString());
                cameraElement.SetAttribute("IsCapture", cameraOperation.CameraLinkageNotify.IsCapture.ToString());
                cameraElement.SetAttribute("IsRecord", cameraOperation.CameraLinkageNotify.IsRecord.ToString());
                root.AppendChild(cameraElement);
            }
            // Each conversion also writes the document to Cameras.xml, relative to the current
            // working directory, replacing any earlier file.
            xmlDoc.Save("Cameras.xml");
            return xmlDoc;
        }

        public static IList<CameraOperation> ConvertXMLToLinkage(XmlDocument xmlDoc)
        {
            IList<CameraOperation> cameraOperationList = new List<CameraOperation>();
            // The path is relative to the document node, so only Camera elements directly under a
            // CameraList root are read.
            XmlNodeList xmlNodeList = xmlDoc.SelectNodes("CameraList/Camera");
            foreach (XmlElement xmlElement in xmlNodeList)
            {
                string id = xmlElement.GetAttribute("CameraID");
                // Entries without a CameraID are skipped; a missing flag attribute gives an empty
                // string, on which Convert.ToBoolean throws a FormatException.
                if (id != string.Empty)
                {
                    CameraOperation cameraOperation = new CameraOperation(id);
                    cameraOperation.CameraLinkageNotify.IsPopupWindow = Convert.ToBoolean(xmlElement.GetAttribute("IsPopupWindow"));
                    cameraOperation.CameraLinkageNotify.IsCapture = Convert.ToBoolean(xmlElement.GetAttribute("IsCapture"));
                    cameraOperation.CameraLinkageNotify.IsRecord = Convert.ToBoolean(xmlElement.GetAttribute("IsRecord"));
                    cameraOperationList.Add(cameraOperation);
                }
            }
            return cameraOperationList;
        }

        /// <summary>
        /// 将联动属性序列化成string形式一边查看
        /// </summary>
        public static string ConvertLinkageToString(IList<CameraOperation> cameraOperationList)
        {
            // Goes through ConvertLinkageToXML, so it too saves Cameras.xml.
            XmlDocument xmlDoc = ConvertLinkageToXML(cameraOperationList);
            string xml = ConvertXMLToString(xmlDoc);
            return xml;
        }

        public static IList<CameraOperation> ConvertStringToLinkage(string xml)
        {
            // Reverse of ConvertLinkageToString: parses the string and builds a new list, leaving
            // the static cameraOperationList untouched.
            XmlDocument xmlDoc = ConvertStringToXML(xml);
            IList<CameraOperation> cameraOperationList = ConvertXMLToLinkage(xmlDoc);
            return cameraOperationList;
        }
    }
}
