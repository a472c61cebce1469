/*
 * Abstract base for direction shortcut keys: it forwards the Ctrl and Shift flags, key code and
 * description to AbstractKeyStoke.
 */
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 方向类快捷键的抽象基类
    /// </summary>
    abstract class AbstrackDirection : AbstractKeyStoke
    {
        public AbstrackDirection(
            bool Ctrl,
            bool Shift,
            Keys KeyCode,
            string KeyDestription)
            : base(Ctrl, Shift, KeyCode, KeyDestription)
        {

        }

        /// <summary>
        /// Run has an empty body, so a direction key does nothing unless a subclass overrides it.
        /// </summary>
        public override void Run()
        {

        }
    }
}
