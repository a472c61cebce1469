/*
 * Holds a patrol group's name, its interval in seconds, an ordered list of camera nodes and a
 * change state; nodes carry the same State values (Add, Update, Delete). Each constructor calls
 * the previous one before it runs, so the earlier checks happen first and any failure throws
 * before the later fields are set. The Name and PatrolInterval setters report changes through
 * OnPropertyChanged. Add, Remove and Clear change the list without raising the event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.UI;
using ICSharpCode.Core;

namespace PatrolConfig
{
    /// <summary>
    /// 基本的巡视组类型。该类型维护巡视组的名称、巡视间隔以及它所包含的巡视节点的列表。
    /// <seealso cref="BasicPatrolNode"/>
    /// </summary>
    public class BasicPatrolGroup
    {
        #region 私有和受保护的


        /// <summary>
        /// Change marker for the whole group. It keeps the default value of State unless the
        /// four-argument constructor, the Name setter or the State setter assigns it.
        /// </summary>
        protected State m_State;
        #endregion

        /// <summary>
        /// 某巡视组相关属性发生改变时发生，其目的是为了及时的保存最新的巡视组数据，以便下次引用避免每次都进行
        /// 数据库访问。
        /// </summary>
        public event EventHandler PropertyChanged;


        /// <summary>
        /// 某巡视组的标识。默认为构造当前类对象的时间加一个当前系统时间的毫秒值。在当前版本中可以不用到。
        /// </summary>
        protected internal string m_GroupID = "";

        /// <summary>
        /// 某巡视组的名称
        /// </summary>
        protected string m_GroupName = "";
        /// <summary>
        /// 某巡视组的巡视间隔（单位：秒）
        /// </summary>
        protected int m_PatrolInterval = 15;
        /// <summary>
        /// 表示某巡视组所拥有的巡视节点的列表。每个节点由摄像机（<seealso cref="CameraDevice"/>）
        /// 以及预置位（<seealso cref="PreSetPosition"/>）组成。</summary>
        protected List<BasicPatrolNode> m_Nodes = new List<BasicPatrolNode>();

        /// <summary>
        /// 构造一个基本的巡视组对象
        /// </summary>
        /// <param name="GroupName">要构造的巡视组的名称</param>
        public BasicPatrolGroup(string GroupName)
        {
            if (GroupName != null)
            {
                m_GroupName = GroupName;
                // Appends the millisecond count, unpadded, to a 14-digit timestamp: millisecond 7
                // adds one digit and 123 adds three. The clock is read in two separate calls.
                m_GroupID = DateTime.Now.ToString("yyyyMMddHHmmss") + 
                    DateTime.Now.Millisecond.ToString();
            }
            else
            {
                throw new Exception(ResourceStrings.NotNull);
            }
        }
        /// <summary>
        /// 构造一个基本的巡视组对象
        /// </summary>
        /// <param name="GroupName">要构造的巡视组的名称</param>
        /// <param name="PatrolInterval">巡视时间间隔，该参数一定要大于0</param>
        public BasicPatrolGroup(string GroupName, int PatrolInterval)
            : this(GroupName)
        {
            // Zero or a negative interval throws, so the default of 15 is used only by the
            // name-only constructor.
            if (PatrolInterval > 0)
            {
                m_PatrolInterval = PatrolInterval;
            }
            else
            {
                throw new Exception(ResourceStrings.NotBlowZero);
            }
        }

        /// <summary>
        /// 构造一个基本的巡视组对象
        /// </summary>
        /// <param name="GroupName">要构造的巡视组的名称</param>
        /// <param name="PatrolInterval">巡视时间间隔，该参数一定要大于0</param>
        /// <param name="PatrolNodes">要构造的巡视组对象所包含的巡视节点</param>
        public BasicPatrolGroup(string GroupName, int PatrolInterval, List<BasicPatrolNode> PatrolNodes)
            : this(GroupName, PatrolInterval) 
        {
            if (PatrolNodes != null)
            {
                // Stores the caller's list itself rather than a copy, so nodes added or removed
                // through either reference are seen by both. Node states and step numbers are kept
                // as given.
                m_Nodes = PatrolNodes;
            }
            else 
            {
                throw new Exception(ResourceStrings.NotNull);
            }
        }

        public BasicPatrolGroup(string GroupName, int PatrolInterval, List<BasicPatrolNode> PatrolNodes, State State)
            : this(GroupName, PatrolInterval, PatrolNodes) 
        {
            this.m_State = State;
        }

        /// <summary>
        /// 构造并返回巡视组对象的标识，该标识在当前版本中并未使用
        /// </summary>
        public string ID
        {
            get { return m_GroupID; }
        }

        /// <summary>
        /// 获取或设置巡视组的名称
        /// </summary>
        public string Name
        {
            set {
                // Every assignment, even of the same name, marks the group as Update and raises
                // PropertyChanged, because there is no equality check here.
                m_State = State.Update;
                m_GroupName = value;
                OnPropertyChanged(EventArgs.Empty); 
            }
            get { return m_GroupName; }
        }
        /// <summary>
        /// 获取或设置巡视组的巡视间隔，以秒为单位，且该值要大于0
        /// </summary>
        public int PatrolInterval
        {
            set
            {
                // Setting the current value returns without validating or raising the event. This
                // setter never changes the group state.
                if (m_PatrolInterval != value)
                {
                    if (value > 0)
                    {
                        m_PatrolInterval = value;
                        OnPropertyChanged(EventArgs.Empty);
                    }
                    else
                    {
                        throw new Exception(ResourceStrings.NotBlowZero);
                    }
                }
            }
            get { return m_PatrolInterval; }
        }

        /// <summary>
        /// 获取巡视组所包含的巡视节点的集合
        /// </summary>
        public IList<BasicPatrolNode> Items
        {
            // Returns the live list, so callers can change nodes directly and skip the duplicate
            // checks, state marking and numbering done by Add.
            get { return m_Nodes; }
        }

        public State State
        {
            get { return m_State; }
            set
            {
                if (m_State != value) 
                {
                    m_State = value;
                }
            }
        }

        /// <summary>
        /// Node count used only while the list is empty. After setting 5 on an empty group the
        /// getter returns 5; once one node is added it returns 1, and later writes are ignored.
        /// </summary>
        private int m_PatrolNodeCount;
        public int PatrolNodeCount 
        {
            get 
            {
                if (m_Nodes.Count <= 0)
                {
                    return m_PatrolNodeCount;
                }
                else
                { 
                    return this.m_Nodes.Count; 
                }
            }
            set 
            {
                if (m_Nodes.Count <= 0) 
                {
                    m_PatrolNodeCount = value; 
                }
            }
        }
        /// <summary>
        /// 向巡视组里添加指定摄像机的巡视节点。具体地说，就是构造了一个巡视节点对象（<seealso cref="BasicPatrolNode"/>）
        /// 并将其添加到集合<seealso cref="m_Nodes"/>里面
        /// </summary>
        /// <param name="Camera">要添加巡视节点的摄像机</param>
        public void Add(CameraDevice Camera)
        {
            // Returns without adding if any node already uses this camera by ==, including a node
            // marked Delete.
            foreach (BasicPatrolNode Node in m_Nodes)
            {
                if (Node.Camera == Camera) 
                {
                    return;
                }
            }
            BasicPatrolNode NewNode = new BasicPatrolNode(Camera);
            NewNode.State = State.Add;
            // Numbers steps from 1 by the list size at the time of adding: with two nodes present,
            // the new node gets step 3. Remove does not renumber the nodes that remain.
            NewNode.StepNO = m_Nodes.Count + 1;
            m_Nodes.Add(NewNode);
        }

        /// <summary>
        /// 根据给定的巡视节点向巡视组里添加相应的巡视节点
        /// </summary>
        /// <param name="Node">要添加的巡视节点</param>
        public void Add(BasicPatrolNode Node)
        {
            // IndexOf uses Equals, which BasicPatrolNode does not override, so only the same
            // object counts as a duplicate. A second node for an already listed camera is still
            // added, and its StepNO is left unchanged.
            if (m_Nodes.IndexOf(Node) < 0)
            {
                Node.State = State.Add;
                m_Nodes.Add(Node);
            }
        }
        /// <summary>
        /// 根据指定的巡视节点从巡视组里删除相应的巡视节点
        /// </summary>
        /// <param name="Node">要删除的巡视节点</param>
        public void Remove(BasicPatrolNode Node)
        {
            // A null node, or one not in the list, is ignored. A found node is taken out of the
            // list rather than marked with State.Delete.
            if (Node == null)
            { return;}
            else 
            {
                if (m_Nodes != null)
                {
                    if (m_Nodes.IndexOf(Node) >= 0)
                    {
                        m_Nodes.Remove(Node);
                    }
                }
            }
        }

        /// <summary>
        /// 根据指定的摄像机得到要该摄像机的巡视节点的集合
        /// </summary>
        /// <param name="Camera">相应的巡视节点所对应的摄像机</param>
        /// <returns>摄像机的巡视节点的集合。如果该摄像机暂时还未添加相应的巡视节点，则返回一个空的集合</returns>
        public IList<BasicPatrolNode> GetNodeByCamera(CameraDevice Camera)
        {
            List<BasicPatrolNode> Nodes = new List<BasicPatrolNode>();

            foreach (BasicPatrolNode Node in m_Nodes)
            {
                // Leaves out nodes marked Delete and returns every other node for this camera in
                // list order. There can be several, because the node overload of Add does not
                // check cameras.
                if ((Node.State != State.Delete) && (Node.Camera == Camera))
                {
                    Nodes.Add(Node);
                }
            }
            return Nodes;
        }

        /// <summary>
        /// 清空巡视组所包含的巡视节点
        /// </summary>
        public void Clear()
        {
            // Raises no PropertyChanged and does not mark the nodes for deletion. The stored count
            // goes too, so an emptied group reports no nodes.
            m_Nodes.Clear();
            m_PatrolNodeCount = 0;
        }

        protected virtual void OnPropertyChanged(EventArgs e)
        {
            // Copying the handler first means a subscriber that unsubscribes between the null
            // check and the call cannot cause a null dereference.
            EventHandler h = PropertyChanged;
            if (h != null) {
                h(this, e);
            }
        }
    }
}
