/*
 * Base for keyboard shortcuts on the video view. Each instance carries a key-combination string, a
 * description and an identifier, and derived classes supply Run and Stop. The combination string
 * is built from the Ctrl flag, the Shift flag and the key code, so equal strings mean the same
 * chord. Owner links a shortcut to a ViewPlayManager, and Player and IsControlable both read that
 * manager's SelectedItem, so Owner has to be set before either is read.
 */
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 概要:视频播放控件，键盘快捷键。
    /// </summary>
    public abstract class AbstractKeyStoke : IKeyStoke
    {
        /// <summary>
        /// Reached only through the public constructor, which formats the chord before passing it
        /// here.
        /// </summary>
        private AbstractKeyStoke(string Keys, string Keysdescription)
        {
            // Example: Ctrl pressed, Shift not, key F gives the string "TrueFalseF".
            m_KeyCollection = Keys;
            m_KeysDescription = Keysdescription;
        }
        /// <summary>
        /// 参数分别为 ctrl shift 按键名称（例如“全屏”）
        /// </summary>
        /// <param name="Ctrl">ctrl是否按下</param>
        /// <param name="Shift">shift是否按下</param>
        /// <param name="KeyCode">KeyCode</param>
        /// <param name="KeyDescription">按键说明（例如“全屏”）</param>
        public AbstractKeyStoke(bool Ctrl, bool Shift, Keys KeyCode, string KeyDescription) : this(Ctrl.ToString() + Shift.ToString() + KeyCode.ToString(), KeyDescription) { }
        /// <summary>
        /// 按键组合。
        /// </summary>
        private string m_KeyCollection;
        /// <summary>
        /// 对像某个播放控件
        /// </summary>
        protected IPlay Player
        {
            get
            {
                // Returns null when the selection is not a ControlViewPlay, including when nothing
                // is selected, so derived Run and Stop get null in that case.
                if (Owner.SelectedItem is ControlViewPlay)
                {
                    return (Owner.SelectedItem as ControlViewPlay).Player;
                }
                return null;
            }
        }
        /// <summary>
        /// 当前点击的视频窗口是否是受控对像
        /// </summary>
        protected bool IsControlable
        {
            get
            {
                // The type check comes first so that the "as" cast cannot yield null before
                // IsIControlableViewPlay is read.
                return (Owner.SelectedItem is ControlViewPlay && (Owner.SelectedItem as ControlViewPlay).IsIControlableViewPlay);
            }
        }

        #region IKeyStoke 成员
        /// <summary>
        /// 按键组合。
        /// </summary>
        public string KeyCollection
        {
            get
            {
                return m_KeyCollection;
            }
            internal set
            {
                // Assembly code can overwrite the chord after construction, and the new value need
                // not follow the Ctrl/Shift/KeyCode format.
                m_KeyCollection = value;
            }
        }
        /// <summary>
        /// 按键说明
        /// </summary>
        private string m_KeysDescription;
        /// <summary>
        /// 按键说明
        /// </summary>
        public string KeysDescription
        {
            get
            {
                return m_KeysDescription;
            }
            internal set
            {
                m_KeysDescription = value;
            }
        }
        /// <summary>
        /// 标识
        /// </summary>
        private string m_KeyID;
        /// <summary>
        /// 标识
        /// </summary>
        public string KeyID
        {
            get
            {
                return m_KeyID;
            }
            internal set
            {
                // The constructors never set KeyID, so it stays null until assembly code assigns
                // it.
                m_KeyID = value;
            }
        }
        /// <summary>
        /// 宿主视频播放管理器
        /// </summary>
        private ViewPlayManager m_Owner;
        /// <summary>
        /// 宿主视频播放管理器
        /// </summary>
        public ViewPlayManager Owner
        {
            get
            {
                return m_Owner;
            }
            internal set
            {
                if (this.m_Owner != value)
                {
                    this.m_Owner = value;
                }
            }
        }
        /// <summary>
        /// 概要：执行按键对应的操作
        /// </summary>
        public abstract void Run();
        /// <summary>
        /// 概要：停止按键对应的操作
        /// </summary>
        public abstract void Stop();
        #endregion
    }
}
