/*
 * Keeps the user's patrol groups and pairs each group that has been started with one
 * IntervalPatrol, which the view play manager runs across a set of video windows. Group edits go
 * through the DataManager's PatrolItems list. Removed groups are only flagged as State.Delete, and
 * PatrolGroups leaves them out. Starting a group reloads it, copies its nodes, interval and window
 * numbers into a new or reused IntervalPatrol, and hands that patrol to
 * ViewPlayManager.PlayPatrol. Started and stopped notifications go through OnStartedpatrol and
 * OnStoppedPatrol, which keep each group's IsPatroling flag in step before the public events fire.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

using TORTAVIA.NetView.UI;
using SixteenVideo;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility;
using ICSharpCode.Core;



namespace PatrolConfig
{
    /// <summary>
    /// 轮巡统一管理类
    /// </summary>
    public class PatrolManager
    {
        #region 成员变量

        /// <summary>
        /// Can be set by the constructor, but StartPatrol and PureStartPatrol replace it with
        /// VideoViewContent.Instance.ViewGroup.Manager on every call, so that manager is the one
        /// patrols actually play on.
        /// </summary>
        private ViewPlayManager m_ViewPlayManager;
        /// <summary>
        /// Holds at most one IntervalPatrol per group key, found through the key's own equality.
        /// The start methods reuse an existing entry, so handlers are attached only once per group.
        /// Clear empties it.
        /// </summary>
        private IDictionary<BasicPatrolGroup, IntervalPatrol> m_Patrolors =
            new Dictionary<BasicPatrolGroup, IntervalPatrol>(); //轮巡组对应的轮巡对象字典(重要)        

        /// <summary>
        /// Backing delegates for the public events declared below; the On... methods check them for
        /// null before invoking.
        /// </summary>
        private event EventHandler StartedpatrolEvent; 
        private event EventHandler StopedpatrolEvent; 
        private event EventHandler<EditPatrolGroupArgs> AddedPatrolGroupEvent;  
        private event EventHandler<EditPatrolGroupArgs> RemovedPatrolGroupEvent;
        private event EventHandler<EditPatrolGroupArgs> EditPatrolGroupEvent;  
        private event EventHandler OnLoadedEvent;
        private event EventHandler OnSavedEvent;
        /// <summary>
        /// 用户所有的轮巡组
        /// </summary>
        private DataManager m_UserPatrolGroup;

        #endregion

        #region 成员事件

        /// <summary>
        /// 开始轮巡事件
        /// </summary>
        public event EventHandler StartedPatrol
        {
            // Each public event accessor only forwards the handler to its private backing field.
            add
            {
                this.StartedpatrolEvent += value;
            }
            remove
            {
                this.StartedpatrolEvent -= value;
            }
        }

        /// <summary>
        /// 停止轮巡事件
        /// </summary>
        public event EventHandler StoppedPatrol
        {
            add
            {
                this.StopedpatrolEvent += value;
            }
            remove
            {
                this.StopedpatrolEvent -= value;
            }
        }
        /// <summary>
        /// 添加轮巡组事件
        /// </summary>
        public event EventHandler<EditPatrolGroupArgs> AddedPatrolGroup
        {
            add
            {
                this.AddedPatrolGroupEvent += value;
            }
            remove
            {
                this.AddedPatrolGroupEvent -= value;
            }
        }
        /// <summary>
        /// 移除轮巡组事件
        /// </summary>
        public event EventHandler<EditPatrolGroupArgs> RemovedPatrolGroup
        {
            add
            {
                this.RemovedPatrolGroupEvent += value;
            }
            remove
            {
                this.RemovedPatrolGroupEvent -= value;
            }
        }
        /// <summary>
        /// 修改轮巡组事件
        /// </summary>
        public event EventHandler<EditPatrolGroupArgs> EditPatrolGroup
        {
            add
            {
                this.EditPatrolGroupEvent += value;
            }
            remove
            {
                this.EditPatrolGroupEvent -= value;
            }
        }
        /// <summary>
        /// 读入用户轮巡数据事件
        /// </summary>
        public event EventHandler Loaded
        {
            add
            {
                this.OnLoadedEvent += value;
            }
            remove
            {
                this.OnLoadedEvent -= value;
            }
        }
        /// <summary>
        /// 保存轮巡数据事件
        /// </summary>
        public event EventHandler Saved
        {
            add
            {
                this.OnSavedEvent += value;
            }
            remove
            {
                this.OnSavedEvent -= value;
            }
        }

     

        #endregion


        #region 构造函数

        /// <summary>
        /// PatrolManager构造函数
        /// </summary>
        public PatrolManager()
        {
            // The data is read as soon as the manager is built, so PatrolGroups has content
            // without a separate LoadData call; the result of ReadPatrol is ignored here.
            m_UserPatrolGroup = new DataManager();
            m_UserPatrolGroup.ReadPatrol();
        }

        /// <summary>
        /// PatrolManager构造函数
        /// </summary>
        /// <param name="Manager">窗口管理器</param>
        public PatrolManager(ViewPlayManager Manager):this()
        {
            // Chains to the parameterless constructor first, so the stored data is already loaded
            // when the manager is assigned.
            this.m_ViewPlayManager = Manager;
        }

     
       
        #endregion

        #region 公有方法

        /// <summary>
        /// 添加轮巡组
        /// </summary>
        /// <param name="Item">轮巡组对象</param>
        public void AddPatrolGroup(PatrolGroup Item)
        {
            // The < comparison binds tighter than ==, so this reads true == (IndexOf(Item) < 0)
            // and passes only when this exact object is not yet in the list.
            if (true == m_UserPatrolGroup.PatrolItems.IndexOf(Item) < 0)
            {
                // A different object that carries an ID already in the list is rejected silently,
                // with no event. For example, adding a new group with ID 5 when a listed group has
                // ID 5 returns here.
                foreach (PatrolGroup patrolGroup in m_UserPatrolGroup.PatrolItems)
                {
                    if (patrolGroup.ID == Item.ID) return;
                }
                // Marking the group State.Add before it joins the list tags it as new for whatever
                // DataManager does with the state.
                Item.State = State.Add;
                m_UserPatrolGroup.PatrolItems.Add(Item);
                OnAddedPatrolGroup(this, new EditPatrolGroupArgs(Item));
            }
        }

        /// <summary>
        /// 移除轮巡组
        /// </summary>
        /// <param name="Item">轮巡组对象</param>
        public void RemovePatrolGroup(PatrolGroup Item)
        {
            // Reads false == (IndexOf(Item) < 0), so this passes only when the object is in the
            // list.
            if (false == m_UserPatrolGroup.PatrolItems.IndexOf(Item) < 0)
            {
                // The group stays in PatrolItems. It is only flagged, which hides it from
                // PatrolGroups; it is not stopped here, and any dictionary entry for it is kept.
                Item.State = State.Delete;
                OnRemovedPatrolGroup(this, new EditPatrolGroupArgs(Item));
            }
        }

        /// <summary>
        /// 将所有的修改存储到文件中
        /// </summary>
        public void SaveAllPatrol()
        {
            // Saved fires only when SavePatrol returns normally. An exception from it propagates
            // and the event is skipped.
            m_UserPatrolGroup.SavePatrol();
            OnSaved(this, EventArgs.Empty);
        }

        /// <summary>
        /// 保存一个轮巡组的修改
        /// </summary>
        /// <param name="PatrolGroup"></param>
        public void SaveSinglePatrol(PatrolGroup PatrolGroup)
        {
            try
            {
                // Unlike SaveAllPatrol, failures are logged and swallowed, and no Saved event is
                // raised.
                m_UserPatrolGroup.SaveSinglePatrol(PatrolGroup);
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
        }
        /// <summary>
        /// 加载用户数据
        /// </summary>
        /// <returns>加载数据成功</returns>
        public bool LoadData()
        {
            // The list is emptied before reading so that ReadPatrol does not add to stale entries.
            // Loaded is raised whether or not the read succeeded, and the read result is returned
            // afterwards.
            m_UserPatrolGroup.PatrolItems.Clear();
            bool Result = m_UserPatrolGroup.ReadPatrol();
            OnLoaded(this, EventArgs.Empty);
            return Result;
        }

        /// <summary>
        /// 从文件读用户轮询计划
        /// </summary>
        /// <param name="PatrolGroup">轮巡组对象</param>
        /// <returns>加载数据成功</returns>
        public bool ReadPatrol(BasicPatrolGroup PatrolGroup)
        {
            return m_UserPatrolGroup.ReadPatrolGroup(PatrolGroup);
        }

       /// <summary>
       /// 清空用户配置
       /// </summary>
        public void Clear()
        {
            // Running groups are stopped first, because Stoppatrol finds their IntervalPatrol
            // through m_Patrolors. Clearing the dictionary before this loop would make every stop
            // return false.
            foreach (PatrolGroup patrolGroup in m_UserPatrolGroup.PatrolItems)
            {
                if (patrolGroup.IsPatroling)
                {
                    Stoppatrol(patrolGroup);
                }
                // Every group in the list, including ones already deleted, is flagged Delete, so
                // PatrolGroups becomes empty.
                patrolGroup.State = State.Delete;
            }
            m_Patrolors.Clear();
        }

        /// <summary>
        /// 根据轮巡组ID启动轮巡
        /// </summary>
        /// <param name="PatrolGroup">轮巡组对象</param>
        /// <returns></returns>
        public bool StartPatrol(PatrolGroup PatrolGroup)
        {
            // The current view manager is fetched again on every start, so a manager passed to the
            // constructor is not the one used here.
            m_ViewPlayManager = VideoViewContent.Instance.ViewGroup.Manager;
            if(m_ViewPlayManager.IsFliping)
            {
                // While the view is flipping pages the user must confirm; choosing Cancel aborts
                // the start with false.
                if(DialogResult.Cancel==MessageBox.Show(ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.PageModeTip"),ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.Confirm"),MessageBoxButtons.OKCancel,MessageBoxIcon.Question))
                {
                    return false;
                }
            }


            // Each alarm window number minus one is looked up among the group's ViewPlayItems. For
            // example, alarm window 3 matches view item 2. On a match, answering yes skips the
            // remaining alarm windows and continues, and answering no aborts with false.
            foreach (int alarmWindow in AlarmPlayers.Instance.AlarmWindows)
            {
                if (PatrolGroup.ViewPlayItems.Contains(alarmWindow - 1))
                {
                    //选取的轮巡窗口包含报警播放窗口
                    if(MessageService.AskQuestion(ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.BrowseAndAlarmWindow.PatrolWhenConflict")))
                    {
                        break;
                    }
                    return false;
                }
            }

            // The group goes through ReadPatrolGroup before its Items, PatrolInterval and
            // ViewPlayItems are copied, so the copies reflect whatever that call sets; its return
            // value is ignored.
            m_UserPatrolGroup.ReadPatrolGroup(PatrolGroup);

            PatrolGroup p = PatrolGroup;
            IntervalPatrol patrol = null;
            //轮询列表 用于AbstractPatrol参数
            List<PatrolNode> pltmp = new List<PatrolNode>();
            //复制元素
            foreach (BasicPatrolNode pn in p.Items)
            {
                // New PatrolNode objects are built from each node's camera and preset position, so
                // the IntervalPatrol gets its own list rather than the group's nodes.
                pltmp.Add(new PatrolNode(pn.Camera, pn.PreSetPosition));
            }
            //轮询间隔
            int itmp = p.PatrolInterval;

            // Window numbers are copied into a separate list that the constructor below receives.
            List<int> vp = new List<int>();
            for (int i = 0; i < p.ViewPlayItems.Count; i++)
            {
                vp.Add(p.ViewPlayItems[i]);
            }

            try
            {
                // The first start of a group creates and registers its patrol and attaches the
                // handlers once. Later starts take the else branch and refresh that same object,
                // so the handlers are never attached twice.
                if (false == m_Patrolors.ContainsKey(p))
                {
                    //没有这个组合

                    patrol = new IntervalPatrol(pltmp, itmp, vp);
                    patrol.StartedPatrol += new EventHandler<EventArgs>(m_Patrol_StartedPatrol);
                    patrol.StopedPatrol += new EventHandler<EventArgs>(m_Patrol_StopedPatrol);
                    patrol.Name = p.Name;
                    m_Patrolors.Add(new KeyValuePair<BasicPatrolGroup, IntervalPatrol>(p, patrol));

                }
                else
                {
                    //已经存在
                    patrol = m_Patrolors[p];
                    patrol.Name = p.Name;
                    patrol.PatrolInterval = itmp;

                    // The existing lists are cleared and refilled in place rather than replaced,
                    // so the reused patrol picks up the group's current nodes and windows.
                    patrol.PatrolList.Clear();
                    foreach (BasicPatrolNode pn in p.Items)
                    {
                        patrol.PatrolList.Add(new PatrolNode(pn.Camera, pn.PreSetPosition));
                    }

                    patrol.VideoNOList.Clear();
                    for (int i = 0; i < vp.Count; i++)
                    {
                        patrol.VideoNOList.Add(vp[i]);
                    }
                }
                // Only a successful PlayPatrol marks the group as patrolling, raises
                // StartedPatrol, opens the sixteen-window view and applies the layout. A false
                // result returns false with the patrol still registered.
                if (m_ViewPlayManager.PlayPatrol(patrol))
                {
                    PatrolGroup.IsPatroling = true;//设置轮询组轮训标志
                    // The patrol is passed as the sender because OnStartedpatrol maps it back to
                    // its group through m_Patrolors; the entry was added above, so that lookup
                    // finds it.
                    OnStartedpatrol(patrol, EventArgs.Empty);
                    SixteenVideoViewContentHelper.Open();

                    //此组所配的布局应有相应的布局支持该模式。例如租中配置的布局是纵列而布局试全屏或其他，此时应请布局同一
                    if ((null != PatrolGroup.CurrentLayout) && PatrolGroup.CurrentLayout is AbstractLayoutEngine)
                    {
                        // When the group carries an AbstractLayoutEngine, the view's layout is
                        // switched to the one its Register returns, so the window arrangement fits
                        // the group's window numbers.
                        AbstractLayoutEngine currentLayout = PatrolGroup.CurrentLayout as AbstractLayoutEngine;
                        SixteenVideoViewContentHelper.CurrentLayout = (LayoutEngine)currentLayout.Register.GetLayout();
                    }



                    return true;
                }
                return false;
            }
            catch (PatrolException Ex)
            {
                // The exception is logged here and then passed on to the caller.
                LoggingService.Error(Ex);
                throw Ex;
            }

        }

        /// <summary>
        /// 停止一轮巡组的轮询
        /// </summary>
        /// <param name="PatrolGroup">轮巡组对象</param>
        /// <returns>操作是否成功</returns>
        public bool Stoppatrol(PatrolGroup PatrolGroup)
        {
            // Stopping needs a registered patrol, so a group that was never started returns false
            // at once.
            PatrolGroup p = PatrolGroup;
            //含有PatrolGroup
            if (false == m_Patrolors.ContainsKey(p))
            {
                return false;
            }


            IntervalPatrol patrol = m_Patrolors[p];
            // A key stored with a null value is treated like a missing one.
            if (null == patrol)
            {
                return false;
            }
            // The group is marked idle and StoppedPatrol fires only when the patrol itself reports
            // a successful stop.
            if (patrol.StopPatrol())
            {
                PatrolGroup.IsPatroling = false;
                OnStoppedPatrol(patrol, EventArgs.Empty);
                return true;
            }
            return false;

        }

        /// <summary>
        /// 启动轮巡(启动最近一次停止的计划)
        /// </summary>
        /// <returns>启动是否成功</returns>
        public bool StartAllPatrol()
        {
            // While pages are being browsed no patrol is started at all; the user is told why and
            // false is returned.
            if (BrowseInPages.Instance.IsBrowsing)
            {
                MessageService.ShowMessage(ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.BrowseAndAlarmWindow.PatrolWhenBrowsing"));
                return false;
            }
            // Collects the patrols whose start threw a PatrolException, read from the exception,
            // so their names can be reported together.
            List<IntervalPatrol> anonymousPatrol = new List<IntervalPatrol>();
            foreach (PatrolGroup pg in this.PatrolGroups)
            {
                try
                {
                    // A false result from PureStartPatrol, such as a group with no windows or no
                    // nodes, is not collected or reported; only exceptions are.
                    PureStartPatrol(pg);
                }
                catch (PatrolException ex)
                {
                    anonymousPatrol.Add(ex.IntervalPatrol);
                }
            }
            if (anonymousPatrol.Count > 0)
            {
                // Builds the resource text, a newline, then the names joined by semicolons with a
                // closing period. For example, failed patrols A and B give "...\nA;B.".
                string message = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.StartAllResultMessage") + "\n";
                message += anonymousPatrol[0].Name;
                for (int i = 1; i < anonymousPatrol.Count; i++)
                {
                    message += ";" + anonymousPatrol[i].Name;
                }
                message += ".";
                MessageService.ShowMessage(message);
            }

            // The view is opened and true is returned even when some or all groups failed to
            // start.
            SixteenVideoViewContentHelper.Open();
            return true;
        }

        /// <summary>
        ///  停止轮巡(停止前面启动的计划)
        /// </summary>
        /// <returns>停止是否成功</returns>
        /// 
        public bool StopAllPatrol()
        {
            // Only groups flagged as patrolling are stopped, and Stoppatrol results are ignored,
            // so this always returns true.
            foreach (PatrolGroup m_PatrolGroup in this.PatrolGroups)
            {
                if (m_PatrolGroup.IsPatroling)
                {
                    Stoppatrol(m_PatrolGroup);
                }
            }
            return true;
        }

        /// <summary>
        /// 根据轮巡组ID启动轮巡
        /// </summary>
        /// <param name="PatrolGroup">轮巡组对象</param>
        /// <returns>true:成功，false:不成功</returns>
        public bool  PureStartPatrol(PatrolGroup PatrolGroup)
        {
            // Unlike StartPatrol, there is no flipping prompt, no alarm-window check, no view
            // opening and no layout change, so StartAllPatrol can start groups without asking each
            // time.
            m_UserPatrolGroup.ReadPatrolGroup(PatrolGroup);
            // A group needs at least one window and one node; otherwise it is skipped with false
            // and nothing is registered.
            if (PatrolGroup.ViewPlayItems.Count == 0)
            {
                return false;
            }
            if (PatrolGroup.Items.Count == 0)
            {
                return false;
            }

            PatrolGroup p = PatrolGroup;
            IntervalPatrol patrol = null;
            //轮询列表 用于AbstractPatrol参数
            List<PatrolNode> pltmp = new List<PatrolNode>();
            //复制元素
            foreach (BasicPatrolNode pn in p.Items)
            {
                pltmp.Add(new PatrolNode(pn.Camera, pn.PreSetPosition));
            }
            //轮询间隔
            int itmp = p.PatrolInterval;
            //窗口列表
            List<int> vp = new List<int>();
            for (int i = 0; i < p.ViewPlayItems.Count; i++)
            {
                vp.Add(p.ViewPlayItems[i]);
            }

            // Same create-or-reuse rule as in StartPatrol: one IntervalPatrol per group, with
            // handlers attached only on creation.
            if (false == m_Patrolors.ContainsKey(p))
            {
                //没有这个组合
                patrol = new IntervalPatrol(pltmp, itmp, vp);
                patrol.StartedPatrol += new EventHandler<EventArgs>(m_Patrol_StartedPatrol);
                patrol.StopedPatrol += new EventHandler<EventArgs>(m_Patrol_StopedPatrol);
                patrol.Name = p.Name;
                m_Patrolors.Add(new KeyValuePair<BasicPatrolGroup, IntervalPatrol>(p, patrol));

            }
            else
            {
                //已经存在
                patrol = m_Patrolors[p];
                patrol.Name = p.Name;
                patrol.PatrolInterval = itmp;

                patrol.PatrolList.Clear();
                foreach (BasicPatrolNode pn in p.Items)
                {
                    patrol.PatrolList.Add(new PatrolNode(pn.Camera, pn.PreSetPosition));
                }

                patrol.VideoNOList.Clear();
                for (int i = 0; i < vp.Count; i++)
                {
                    patrol.VideoNOList.Add(vp[i]);
                }
            }



            // The manager is fetched only after the patrol is built, just before PlayPatrol needs
            // it.
            m_ViewPlayManager = VideoViewContent.Instance.ViewGroup.Manager;
            if (m_ViewPlayManager.PlayPatrol(patrol))
            {
                PatrolGroup.IsPatroling = true;//设置轮询组轮训标志
                OnStartedpatrol(patrol, EventArgs.Empty);
                return true;
            }
            else return false;
        }



        /// <summary>
        /// 获取轮巡组对应的轮巡对象
        /// </summary>
        /// <param name="PG"></param>
        /// <returns></returns>
        public IntervalPatrol GetPatrolByPatrolGroup(PatrolGroup PG)
        {
            // Returns null for a group that has never been started, or after Clear has emptied the
            // dictionary.
            if (m_Patrolors.ContainsKey(PG))
            {
                return m_Patrolors[PG];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取轮巡对象对应的轮巡组
        /// </summary>
        /// <param name="Patrol"></param>
        /// <returns></returns>
        public PatrolGroup GetPatrolGroupByPatrol(IntervalPatrol Patrol)
        {
            // Linear search by reference over the values. The result is null when no entry holds
            // this patrol, or when the matching key is a BasicPatrolGroup that is not a
            // PatrolGroup.
            foreach (KeyValuePair<BasicPatrolGroup, IntervalPatrol> p in m_Patrolors)
            {
                if (p.Value == Patrol) return p.Key as PatrolGroup;
            }
            return null;
        }

        #endregion

        #region 事件处理

        /// <summary>
        /// 用户设置加载用户数据完成
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        protected virtual void OnLoaded(object sender, EventArgs e)
        {
            // Raised with whatever sender the caller passes; LoadData passes the manager itself.
            if(null!=this.OnLoadedEvent)
            {
                this.OnLoadedEvent(sender,e);
            }
        }
        /// <summary>
        /// 用户设置保存完成
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        protected virtual void OnSaved(object sender, EventArgs e)
        {
            if (null != this.OnSavedEvent)
            {
                this.OnSavedEvent(sender, e);
            }
        }
        /// <summary>
        /// 添加了巡组响应事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        protected virtual void OnAddedPatrolGroup(object sender, EditPatrolGroupArgs e)
        {
            if (null != this.AddedPatrolGroupEvent)
            {
                this.AddedPatrolGroupEvent(sender, e);
            }
        }

        /// <summary>
        /// 删除巡组响应事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        protected virtual void OnRemovedPatrolGroup(object sender, EditPatrolGroupArgs e)
        {
            if (null != this.RemovedPatrolGroupEvent )
            {
                this.RemovedPatrolGroupEvent(sender, e);
            }
        }

        /// <summary>
        /// 开始轮巡事件的处理
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        protected virtual void OnStartedpatrol(object sender, EventArgs e)
        {
            // The sender must be an IntervalPatrol that is a value in m_Patrolors, because the
            // group found from it has IsPatroling set before subscribers are told.
            IntervalPatrol patrol = sender as IntervalPatrol;
            PatrolGroup g = this.GetPatrolGroupByPatrol(patrol);
            g.IsPatroling = true;

            if (null != this.StartedpatrolEvent)
            {
                this.StartedpatrolEvent(sender, e);
            }
        }
        /// <summary>
        /// 停止轮巡事件的处理
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        protected virtual void OnStoppedPatrol(object sender, EventArgs e)
        {
            // Same precondition as OnStartedpatrol: the sender must map back to a registered
            // group, which is then marked as not patrolling.
            IntervalPatrol patrol = sender as IntervalPatrol;
            PatrolGroup g = this.GetPatrolGroupByPatrol(patrol);
            g.IsPatroling = false;

            if (null != this.StopedpatrolEvent)
            {
                this.StopedpatrolEvent(sender, e);
            }
        }

        /// <summary>
        /// Stop notifications raised by an IntervalPatrol land here. Any exception from the group
        /// lookup or from subscribers is discarded, so it never reaches the patrol that raised the
        /// event.
        /// </summary>
        private void m_Patrol_StopedPatrol(object sender, EventArgs e)
        {
            try
            {
                OnStoppedPatrol(sender, e);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Start notifications raised by an IntervalPatrol land here. Unlike the stop handler,
        /// exceptions are not caught and reach the patrol that raised the event.
        /// </summary>
        private void m_Patrol_StartedPatrol(object sender, EventArgs e)
        {
            OnStartedpatrol(sender, e);
        }

        #endregion

        #region 属性
        /// <summary>
        /// 获取轮巡组对应轮巡字典
        /// </summary>
        public IDictionary<BasicPatrolGroup, IntervalPatrol> Patrolors
        {
            // Exposes the live dictionary itself, so changes made by callers affect how groups are
            // found later.
            get { return m_Patrolors; }
        }

        /// <summary>
        /// 轮巡组列表
        /// </summary>
        public IList<PatrolGroup> PatrolGroups
        {
            get
            {
                // A new list is built on every read, so adding to or removing from the result does
                // not change the stored groups. It holds every group not flagged State.Delete, in
                // stored order.
                IList<PatrolGroup> IResultGroup = new List<PatrolGroup>();
                foreach (PatrolGroup patrol in m_UserPatrolGroup.PatrolItems)
                {
                    if (patrol.State != State.Delete)
                    {
                        IResultGroup.Add(patrol);
                    }
                }
                return IResultGroup;
            }
        }

        /// <summary>
        /// 轮巡播放框
        /// </summary>
        public ViewPlayManager PatrolOwner
        {
            get
            {
                // Fetched lazily from the view content when no manager has been set by the
                // constructor or an earlier start.
                if (null == m_ViewPlayManager)
                {
                    m_ViewPlayManager = VideoViewContent.Instance.ViewGroup.Manager;
                }
                return m_ViewPlayManager;
            }
        }
        #endregion
    }

    /// <summary>
    /// 编辑轮巡组事件参数类
    /// </summary>
    public class EditPatrolGroupArgs : EventArgs
    {
        #region 成员

        /// <summary>
        /// The group that was added or removed, given to handlers of AddedPatrolGroup and
        /// RemovedPatrolGroup.
        /// </summary>
        private PatrolGroup m_PatrolGroup;

        #endregion

        #region 构造

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="PG">轮巡组对象</param>
        public EditPatrolGroupArgs(PatrolGroup PG)
        {
            this.m_PatrolGroup = PG;
        }

        #endregion

        #region 属性

        /// <summary>
        /// 轮巡组对象
        /// </summary>
        public PatrolGroup PatrolGroup
        {
            get { return m_PatrolGroup; }
        }
        #endregion
    }
}
