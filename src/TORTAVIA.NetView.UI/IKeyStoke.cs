using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 快捷键接口
    /// </summary>
    public interface IKeyStoke
    {
        /// <summary>
        /// 快捷键组合描述
        /// </summary>
        string KeyCollection { get; }

        string KeysDescription { get; }

        /// <summary>
        /// 快捷键名称
        /// </summary>
        string KeyID { get; }

        ViewPlayManager Owner { get; }

        /// <summary>
        /// Run starts an action and Stop ends it. Shortcuts that act once per press leave Stop
        /// empty.
        /// </summary>
        void Run();

        void Stop();

    }
}
