namespace TORTAVIA.NetView.UI
{
    using System.Collections.Generic;
    using AxNETVIEWPLAYERADVLib;
    using TORTAVIA.NetView.Module;

    /// <summary>
    ///状态管理类
    /// </summary>
    internal class StateManager
    {
        /// <summary>
        /// 当前播放状态
        /// </summary>
        private ViewPlayStates m_CurrentState;

        /// <summary>
        /// 相应的播放控件
        /// </summary>
        private ViewPlay m_Owner;

        private bool m_IsShowMenu = true;

        /// <summary>
        /// Holds one menu state per playback mode. Only RealPlay, PatrolPlay and FilePlayBack are
        /// added, so indexing with any other value throws KeyNotFoundException.
        /// </summary>
        private IDictionary<ViewPlayStates, AbstractState> States = new Dictionary<ViewPlayStates, AbstractState>();

        /// <summary>
        /// 构造方法
        /// </summary>
        public StateManager(ViewPlay Owner, ViewPlayStates State)
        {
            m_CurrentState = State;
            m_Owner = Owner;

            //将状态标志接口放入字典中
            States.Add(ViewPlayStates.RealPlay, new RealPlayMenuState(m_Owner));
            States.Add(ViewPlayStates.PatrolPlay, new PatrolPlayMenuState(m_Owner));

            States.Add(ViewPlayStates.FilePlayBack, new RealPlayMenuState(m_Owner));

            //运行默认状态的菜单方法
            m_CurrentState = State;

            //判断是否需要显示菜单方法,如果不需要则不运行
            if (m_Owner.IsAutoContextMenu)
            {
                // Runs only when the owner has automatic context menus turned on.
                States[m_CurrentState].Run();
            }
        }

        /// <summary>
        /// Uses RealPlay as the starting state.
        /// </summary>
        public StateManager(ViewPlay Owner)
            : this(Owner, ViewPlayStates.RealPlay)
        {
        }

        /// <summary>
        /// 播放状态
        /// </summary>
        public ViewPlayStates State
        {
            get { return m_CurrentState; }
            // The change event fires only when the value actually changes. The menu state runs on
            // every assignment; it keeps its menu while that is still the window's.
            set
            {
                //判断是否已经改变
                if (m_CurrentState != value)
                {
                    //保存当前状态
                    m_CurrentState = value;

                    //触发播放状态改变事件
                    m_Owner.OnPlayStateChanged(m_Owner, new PlayStateChangedEventArgs(value));
                }
                //默认菜单状态运行菜单方法
                if (m_IsShowMenu && m_Owner.IsAutoContextMenu)
                {
                    States[m_CurrentState].Run();
                }
            }
        }
    }
}
