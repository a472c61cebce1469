/*
 * Keeps a list of patrol groups in memory and stores them in PatrolConfig.xml in the user's config
 * directory. ReadPatrol fills the list with each group's header only: ID, name, interval, node
 * count, layout and play-window indexes. Each group is marked UnKnow. ReadPatrolGroup later loads
 * one group's cameras and presets and marks it Read. Saving loads the file, edits one element per
 * group according to the group's State, and writes the file back. The list and the document change
 * together.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;

using System.IO;
using ICSharpCode.Core;
using System.Xml.Schema;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.Utility.Base;

namespace PatrolConfig
{
    public class DataManager
    {
        /// <summary>
        /// 保存客户化信息
        /// </summary>
        private string FilePath
        {
            get
            {
                // The directory is created on first access, so later File.Exists, Load and
                // XmlWriter.Create calls on FileName have an existing folder; the lookup and check
                // repeat on every read of this property.
                string FileDir = ModuleManager.Instance.Context.User.PropertyService.ConfigDirectory;
                if (!Directory.Exists(FileDir))
                {
                    Directory.CreateDirectory(FileDir);
                }
                return FileDir;
            }
        }
     
        public string FileName
        {
            get
            {
                // Every read, save and existence check goes through this path, so they all work on
                // the same PatrolConfig.xml.
                return Path.Combine(FilePath, "PatrolConfig.xml");
            }
        }

        /// <summary>
        /// 巡检
        /// </summary>
        private List<PatrolGroup> m_PatrolItems = new List<PatrolGroup>();
        /// <summary>
        /// Returns the list object the manager itself edits, not a copy, so groups added or removed
        /// through it are what the next SavePatrol() walks, and ReadPatrol clears it in place under
        /// any caller still holding it.
        /// </summary>
        public IList<PatrolGroup> PatrolItems
        {
            get
            {
                return m_PatrolItems;
            }
        }

        /// <summary>
        /// 读取巡检队列基本信息：ID，Name，Layout
        /// </summary>
        /// <param name="doc"></param>
        private void ReadPatrolInformation(XmlDocument doc)
        {
            // SelectSingleNode with the root name finds the document element; if the root has
            // another name it returns null and this line throws, which ReadPatrol logs and
            // rethrows. Each direct child of the root is one group.
            XmlNodeList Nodes = doc.SelectSingleNode(ResourceStrings.Patrol).ChildNodes;

            LoggingService.Debug("加载巡检队列基本信息");
            foreach (XmlNode Node in Nodes)
            {
                XmlElement Element = Node as XmlElement;

                // GetAttribute returns an empty string for a missing attribute; for the interval
                // that makes Convert.ToInt32 throw, while an empty node count is mapped to "0"
                // first, so such a group reads with a count of 0.
                PatrolGroup item = new PatrolGroup(Element.GetAttribute(ResourceStrings.Name));
                item.m_GroupID = Element.GetAttribute(ResourceStrings.ID);
                item.PatrolInterval = Convert.ToInt32(Element.GetAttribute(ResourceStrings.Interval));

                string number = Element.GetAttribute(ResourceStrings.PatrolNodeCount);
                item.PatrolNodeCount = Convert.ToInt32(String.IsNullOrEmpty(number) ? "0" : number);
                // UnKnow marks a group whose cameras have not been read yet; ReadPatrolGroup only
                // loads groups in this state, and UpdateNodeAtrribute saves them without touching
                // their camera list.
                item.State = State.UnKnow;
                // The group is added before the layout lookup, so a bad layout still leaves it in
                // the list, just with a null layout.
                m_PatrolItems.Add(item);
                try
                {
                    // A missing LayoutID attribute makes the indexer return null and the Value
                    // access throw; that, or any failure in GetLayoutByID, is caught and treated
                    // as no layout.
                    string LayouApplyID = Node.Attributes[ResourceStrings.LayoutID].Value.ToString();
                    item.CurrentLayout = LayoutServices.GetLayoutByID(LayouApplyID);
                }
                catch
                {
                    item.CurrentLayout = null; 
                }
                // Only the first VideoNOCollection child is read; each of its children must carry
                // an integer ID, added in document order as a play-window index, e.g. IDs "0" and
                // "2" add indexes 0 and 2.
                foreach (XmlNode Subnode in Node.ChildNodes)
                {
                    if (Subnode.Name == ResourceStrings.VideoNOCollection)
                    {
                        foreach (XmlNode PlayItem in Subnode.ChildNodes)
                        {
                            string ViewPlayItems = PlayItem.Attributes[ResourceStrings.ID].Value;
                            item.AddViewPlayItemIndex(Convert.ToInt32(ViewPlayItems));//添加播放窗口
                        }
                        break;
                    }
                }
            }
            LoggingService.Debug("加载巡检队列基本信息完成");
        }

        /// <summary>
        /// 读取所有巡检队列
        /// </summary>
        /// <returns></returns>
        public virtual bool ReadPatrol()
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities referenced by the
            // file.
            doc.XmlResolver = null;
            if (!File.Exists(FileName))
            {
                // The list is cleared when the file is missing, and before every load.
                m_PatrolItems.Clear();//文件不存在
                return false;
            }
            try
            {
                // Load runs before the clear, so an unparsable file leaves the previous list in
                // place; a failure inside ReadPatrolInformation leaves only the groups read before
                // it.
                doc.Load(FileName);
                m_PatrolItems.Clear();
                ReadPatrolInformation(doc);
                return true;
            }
            catch (Exception e)
            {
                LoggingService.Error(e);
                throw e;
            }
        }
    
        /// <summary>
        /// 读取某队列的完整信息
        /// </summary>
        /// <param name="PatrolGroup"></param>
        /// <returns></returns>
        public virtual bool ReadPatrolGroup(BasicPatrolGroup PatrolGroup)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // The state check means details are loaded at most once per group: after success the
            // state becomes Read and later calls return false without opening the file.
            if (File.Exists(FileName) == false  || PatrolGroup.State != State.UnKnow)
            {
                return false;
            }
            // All camera devices are fetched once up front so each camera ID in the file is
            // resolved by a keyed lookup rather than a search per node.
            IDNameCollection<SubItem> CamerasInKB = ModuleManagerHelper.GetItems(typeof(CameraDevice));//形成字典巡检设备列表

            LoggingService.Debug("开始读取队列[" + PatrolGroup.Name + "]的详细信息");
            try
            {
                doc.Load(FileName);
                // GetElementsByTagName searches the whole document; the group is matched by its ID
                // attribute and only the first match is used.
                XmlNodeList PatrolNodes = doc.GetElementsByTagName(ResourceStrings.PatrolInfo);
                foreach (XmlNode Node in PatrolNodes)
                {
                    if (Node.Attributes[ResourceStrings.ID].Value.ToString() == PatrolGroup.ID)
                    {
                        foreach (XmlNode node in Node.ChildNodes)
                        {
                            // Only the first CameraCollection child of the matched element is
                            // read.
                            if (node.Name == ResourceStrings.CameraCollection)
                            {
                                foreach (XmlNode CameraNode in node)
                                {
                                    string CameraKey = CameraNode.Attributes[ResourceStrings.ID].Value.ToString();
                                    // When the lookup yields no CameraDevice the camera is
                                    // skipped, so after a full save through UpdateNode it no
                                    // longer appears in the file.
                                    CameraDevice CameraInKBKey = CamerasInKB[CameraKey] as CameraDevice;//在字典列表中快速查找
                                    if (CameraInKBKey != null)
                                    {
                                        BasicPatrolNode PatrolPoint = new BasicPatrolNode(CameraInKBKey);
                                        // The preset is resolved inside this try, so a camera node
                                        // without the attribute or a failing preset lookup only
                                        // logs and drops that one camera; an empty preset ID adds
                                        // the camera with no preset.
                                        try
                                        {
                                            string PreSetPoint = CameraNode.Attributes[ResourceStrings.PreSetPosition].Value.ToString();
                                            if (PreSetPoint != "")
                                            {
                                                PatrolPoint.PreSetPosition = CameraInKBKey.PreSetPositions[PreSetPoint];
                                            }
                                            PatrolPoint.State = State.Read;
                                            // The point is added only after its preset is set, so
                                            // a failure above never leaves a half-filled point in
                                            // the group.
                                            PatrolGroup.Add(PatrolPoint);
                                        }
                                        catch (Exception e)
                                        {
                                            LoggingService.Error(e);
                                        }
                                    }
                                }
                                break;
                            }
                        }
                        break;
                    }
                }
                // The group becomes Read even when no element with its ID was found, in which case
                // it holds no cameras from the file.
                PatrolGroup.State = State.Read;
                LoggingService.Debug("读取队列[" + PatrolGroup.Name + "]的详细信息完毕");
                return true;
            }
            catch (Exception e)
            {
                LoggingService.Error(e);
                throw e;
            }
        }
     
        /// <summary>
        /// 写进xml节点
        /// </summary>
        private void AddNode(XmlDocument doc, XmlNode Root, PatrolGroup pg)
        {
            // The new element carries the attributes ReadPatrolInformation reads back: ID, Name,
            // node count, interval and, below, the layout ID.
            XmlElement node = doc.CreateElement(ResourceStrings.PatrolInfo);
            node.SetAttribute(ResourceStrings.ID,pg.ID);
            node.SetAttribute(ResourceStrings.Name , pg.Name);
            node.SetAttribute(ResourceStrings.PatrolNodeCount , pg.PatrolNodeCount.ToString());
            node.SetAttribute(ResourceStrings.Interval , pg.PatrolInterval.ToString());
            Root.AppendChild(node);
            // A layout that is null or not an AbstractLayoutEngine is stored as an empty ID, which
            // GetLayoutByID receives on the next read.
            string LayoutID = "";
            if (pg.CurrentLayout is AbstractLayoutEngine)
            {
                AbstractLayoutEngine engine = pg.CurrentLayout as AbstractLayoutEngine;
                LayoutID = engine.ID;
            }
            node.SetAttribute(ResourceStrings.LayoutID, LayoutID);
            // Play-window indexes are written in ViewPlayItems order, each as a VideoNO child
            // whose ID is the index, the shape ReadPatrolInformation parses.
            XmlElement videoElement = doc.CreateElement(ResourceStrings.VideoNOCollection);     
            node.AppendChild(videoElement);
            foreach (var item in pg.ViewPlayItems)
            {
                XmlElement VideoNO = doc.CreateElement(ResourceStrings.VideoNO);
                VideoNO.SetAttribute(ResourceStrings.ID, item.ToString());
                videoElement.AppendChild(VideoNO);
            }
             
            {
                //设备集合
                XmlElement CameraElement = doc.CreateElement(ResourceStrings.CameraCollection);
                node.AppendChild(CameraElement);
                // Every point in Items is written here whatever its State, with an empty
                // PreSetPosition attribute when it has no preset, which ReadPatrolGroup reads as
                // no preset.
                foreach (BasicPatrolNode ab in pg.Items)
                {
                    //对于每一个设备都这样写，避免AtttributeCollection内部结构的问题
                    //所有相关的信息都放在这里面设置，避免AtttributeCollection内部结构的问题
                    XmlElement Camera = doc.CreateElement(ResourceStrings.Camera);
                    Camera.SetAttribute(ResourceStrings.ID, ab.Camera.ID);
                    CameraElement.AppendChild(Camera);
                    //预置位
                    string PreSetPositionID = "";
                    if (ab.PreSetPosition!=null)
                    {
                        PreSetPositionID = ab.PreSetPosition.ID;
                    }
                    Camera.SetAttribute(ResourceStrings.PreSetPosition, PreSetPositionID);
                }

                // The file now holds the group's full data, so it is marked Read and later saves
                // go through UpdateNode.
                pg.State = State.Read;

                //添加的巡检队列不存在，进行添加操作
                if (m_PatrolItems.IndexOf(pg) < 0)
                {
                    m_PatrolItems.Add(pg);
                }
            }
        }
      
        /// <summary>
        /// 更新xml节点信息
        /// </summary>
        private void UpdateNode(XmlDocument doc, XmlNode root, PatrolGroup pg)
        {
            // Groups are matched by the ID attribute; only the first match from the end is handled
            // and the loop then breaks, so removing a child inside the loop does not disturb it.
            for (int i = root.ChildNodes.Count - 1; i >= 0; i--)//对于每一个巡检队列
            {

                XmlNode PatrolPoint = root.ChildNodes[i];
                if (PatrolPoint.Attributes[ResourceStrings.ID].Value == pg.ID)
                {
                    // A group marked Delete is taken out of both the document and the list instead
                    // of being rewritten.
                    if (pg.State == State.Delete)
                    {
                        root.RemoveChild(PatrolPoint);
                        m_PatrolItems.Remove(pg);
                        break;
                    }
                    // Name, interval and layout are overwritten in place, so these attributes must
                    // already exist; a missing one throws, and SavePatrol logs it and leaves the
                    // rest of this group unwritten. PatrolNodeCount is not changed here.
                    PatrolPoint.Attributes[ResourceStrings.Name].Value = pg.Name; //修改
                    PatrolPoint.Attributes[ResourceStrings.Interval].Value = pg.PatrolInterval.ToString();//修改

                    //修改布局
                    string LayoutID = "";
                    if (pg.CurrentLayout is AbstractLayoutEngine)
                    {
                        AbstractLayoutEngine engine = pg.CurrentLayout as AbstractLayoutEngine;
                        LayoutID = engine.ID;
                    }
                    PatrolPoint.Attributes[ResourceStrings.LayoutID].Value = LayoutID;
                    //修改播放窗口集合
                    foreach (XmlNode item in PatrolPoint.ChildNodes)
                    {
                        if (item.Name == ResourceStrings.VideoNOCollection)
                        {
                            // RemoveAll drops the old VideoNO children, and any attributes of the
                            // collection element, so the element then matches ViewPlayItems
                            // exactly.
                            item.RemoveAll();
                            foreach (var item1 in pg.ViewPlayItems)
                            {
                                XmlElement VideoNO = doc.CreateElement(ResourceStrings.VideoNO);
                                VideoNO.SetAttribute(ResourceStrings.ID, item1.ToString());
                                item.AppendChild(VideoNO);
                            }
                            break;
                        }
                    }
                    //巡检点集合
                    foreach (XmlNode item1 in PatrolPoint.ChildNodes)
                    {
                        // This loop has no break, so every CameraCollection child is rebuilt;
                        // points marked Delete are left out, which is how removed points leave the
                        // file.
                        if (item1.Name == ResourceStrings.CameraCollection)
                        {
                            item1.RemoveAll();
                            foreach (BasicPatrolNode patrolPoint in pg.Items)
                            {
                                if (patrolPoint.State != State.Delete)
                                {
                                    XmlElement Camera = doc.CreateElement(ResourceStrings.Camera);
                                    Camera.SetAttribute(ResourceStrings.ID, patrolPoint.Camera.ID);
                                    //预置位
                                    string PreSetPositionID = "";
                                    if (patrolPoint.PreSetPosition != null)
                                    {
                                        PreSetPositionID = patrolPoint.PreSetPosition.ID;
                                    }
                                    Camera.SetAttribute(ResourceStrings.PreSetPosition, PreSetPositionID);
                                    item1.AppendChild(Camera);
                                }
                            }
                        }
                    }

                    // Back to Read: the element now holds the group's full camera list.
                    pg.State = State.Read;
                    break;
                }
            }
        }
        
        /// <summary>
        /// 更新xml节点的属性信息，可以删除，更新，不可以添加已有队列
        /// </summary>
        private void UpdateNodeAtrribute(XmlDocument doc, XmlNode root, PatrolGroup pg)
        {
            // Same matching and Delete handling as UpdateNode, but the camera collection is left
            // as it stands in the file, since a group in UnKnow has not had its cameras loaded by
            // ReadPatrolGroup.
            for (int i = root.ChildNodes.Count - 1; i >= 0; i--)//对于每一个巡检队列
            {

                XmlNode PatrolPoint = root.ChildNodes[i];
                if (PatrolPoint.Attributes[ResourceStrings.ID].Value == pg.ID)
                {
                    if (pg.State == State.Delete)
                    {
                        root.RemoveChild(PatrolPoint);
                        m_PatrolItems.Remove(pg);
                        break;
                    }
                    PatrolPoint.Attributes[ResourceStrings.Name].Value = pg.Name; //修改
                    PatrolPoint.Attributes[ResourceStrings.Interval].Value = pg.PatrolInterval.ToString();//修改

                    //修改布局
                    string LayoutID = "";
                    if (pg.CurrentLayout is AbstractLayoutEngine)
                    {
                        AbstractLayoutEngine engine = pg.CurrentLayout as AbstractLayoutEngine;
                        LayoutID = engine.ID;
                    }
                    PatrolPoint.Attributes[ResourceStrings.LayoutID].Value = LayoutID;
                    //修改播放窗口集合
                    foreach (XmlNode item in PatrolPoint.ChildNodes)
                    {
                        if (item.Name == ResourceStrings.VideoNOCollection)
                        {
                            item.RemoveAll();
                            foreach (var item1 in pg.ViewPlayItems)
                            {
                                XmlElement VideoNO = doc.CreateElement(ResourceStrings.VideoNO);
                                VideoNO.SetAttribute(ResourceStrings.ID, item1.ToString());
                                item.AppendChild(VideoNO);
                            }
                            break;
                        }
                    }

                    // The state stays UnKnow so a later ReadPatrolGroup still loads this group's
                    // cameras from the file.
                    pg.State = State.UnKnow;
                    break;
                }
            }
        }
        
        /// <summary>
        /// 删除xml节点信息
        /// </summary>
        private void RemoveNode(XmlNode root, PatrolGroup pg)
        {
            // The list removal sits inside the loop, so it happens on the first pass whether or
            // not that child matches; when the root has no children the loop never runs and the
            // group stays in the list.
            for (int i = root.ChildNodes.Count - 1; i >= 0; i--)//遍历原有根节点下的所有子节点
            {
                XmlNode PatrolPoint = root.ChildNodes[i];
                //如果匹配，则在队列中删除该队列信息,缺省是正常删除
                if (m_PatrolItems.IndexOf(pg) >= 0)
                {
                    m_PatrolItems.Remove(pg);//删除对应的删除项，这里需要说明一下的是，因梨树集合m_PatrolItems的作用，对于xml文档中的修改操作可以不使用            
                }
                // Only the first element from the end with the group's ID is removed.
                if (PatrolPoint.Attributes[ResourceStrings.ID].Value == pg.ID)
                {
                    root.RemoveChild(PatrolPoint);
                    break;
                }              
            }
        }

        /// <summary>
        /// 保存巡检队列
        /// </summary>
        private void SaveAllPatrol()
        {
            //打开文档
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // Load sits outside the try, so a missing or unreadable file propagates to
            // SavePatrol(), which logs and rethrows it.
            doc.Load(FileName);//load

            //更新或者添加巡检
            XmlNode root = doc.SelectSingleNode(ResourceStrings.Patrol);
            // Elements for groups that are not in m_PatrolItems are not touched by this pass and
            // stay in the file.
            try
            {
                //更新
                for (int i = m_PatrolItems.Count - 1; i >= 0; i--)
                {
                    // The list is walked from the end because RemoveNode and AddNode may remove
                    // the current group or move it to the end; e.g. with [A, B, C] and B in Update
                    // at i = 1, the list becomes [A, C, B] and the loop goes on to A at i = 0,
                    // skipping and repeating no group.
                    PatrolGroup pg = m_PatrolItems[i];
                    SavePatrol(doc, root, pg);
                }
            }
            catch (Exception e)
            {
                LoggingService.Error(e);
            }
            finally
            {
                // Saving in finally writes whatever edits were made, even after an error part way
                // through the loop.
                doc.Save(FileName);//save
            }

        }

        /// <summary>
        /// 保存巡检队列，同时写进可是化文档中的xml
        /// </summary>
        /// <param name="doc">xml文档</param>
        /// <param name="root">根节点</param>
        /// <param name="pg">巡检队列</param>
        private void SavePatrol(XmlDocument doc, XmlNode root, PatrolGroup pg)
        {
            try
            {
                // State picks the edit: Read rewrites the whole group, UnKnow rewrites its header
                // and play windows only, Update removes the old element and appends a fresh one,
                // Delete removes it, Add appends it, and any other state writes nothing.
                switch (pg.State)
                {
                    case State.Read:

                        UpdateNode(doc, root, pg);
                        break;
                    case State.Update:
                        RemoveNode(root, pg);//删除原来的队列的所有信息
                        AddNode(doc, root, pg);//作为新加内容的队列的所有信息添加进可是化文档中
                        break;
                    case State.Delete:
                        RemoveNode(root, pg);
                        break;
                    case State.Add:
                        AddNode(doc, root, pg);
                        break;
                    case State.UnKnow:
                        UpdateNodeAtrribute(doc, root, pg);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                // Errors for one group are logged and not rethrown, so SaveAllPatrol still handles
                // the remaining groups and still saves the document.
                LoggingService.Error(e);
            }
        }
        
        /// <summary>
        /// 保存单个队列的信息
        /// </summary>
        /// <param name="PatrolGroup"></param>
        public void SaveSinglePatrol(PatrolGroup PatrolGroup)
        {
            LoggingService.Debug("开始保存巡检队列["+PatrolGroup.Name +"]");
            //打开文档,如果保存文档不存在
            if (!File.Exists(FileName))
            {
                // A missing file is first created holding only an empty root element, so the Load
                // and SelectSingleNode below find a root to edit.
                Directory.CreateDirectory(FilePath);
                XmlWriterSettings xws = new XmlWriterSettings();
                xws.Indent = true;
                xws.IndentChars = "    ";
                using (XmlWriter writer = XmlWriter.Create(FileName, xws))
                {
                    
                    writer.WriteStartElement(ResourceStrings.Patrol);
                    writer.WriteEndElement();
                    writer.Flush();
                }
            }

            //打开文档
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(FileName);//load
            //更新或者添加巡检
            XmlNode root = doc.SelectSingleNode(ResourceStrings.Patrol);
            try
            {
                // Only this group is handled; other groups in the file and the list are left as
                // they are. For a group in Add state, AddNode also puts it into PatrolItems.
                SavePatrol(doc, root, PatrolGroup);
            }
            catch (Exception e)
            {
                LoggingService.Error(e);
                throw e;
            }
            finally
            {
                // The document is saved in finally even when the edit fails part way.
                doc.Save(FileName);//save
            }
            LoggingService.Debug("保存巡检队列["+PatrolGroup.Name+"]完成");
        }

        /// <summary>
        /// 保存巡检队列
        /// </summary>
        public void SavePatrol()
        {
            //打开文档,如果保存文档不存在
            if (!File.Exists(FileName))
            {
                // Same empty-root file as in SaveSinglePatrol, so the Load in SaveAllPatrol has a
                // file with a root element to open.
                Directory.CreateDirectory(FilePath);
                XmlWriterSettings xws = new XmlWriterSettings();
                xws.Indent = true;
                xws.IndentChars = "    ";
                using (XmlWriter writer = XmlWriter.Create(FileName, xws))
                {

                    writer.WriteStartElement(ResourceStrings.Patrol);
                    writer.WriteEndElement();
                    writer.Flush();
                }
            }
            try
            {
                // SaveAllPatrol applies every listed group's state to the file; a failure to load
                // or save the document is logged here and rethrown to the caller.
                LoggingService.Debug("开始保存巡检队列");
                //保存巡检队列
                SaveAllPatrol();

                LoggingService.Debug("巡检队列保存完成");
            }
            catch (Exception e)
            {
                LoggingService.Error(e);
                throw e;
            }
        }

    }
}
