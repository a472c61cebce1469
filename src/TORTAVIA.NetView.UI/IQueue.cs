/*
 * Queue contract over IPlay players: add, remove, clear, Head, and a lookup by number.
 */
using ICSharpCode.Core;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 队列的接口
    /// </summary>
    public interface IQueue
    {
        bool Add(IPlay ViewPlay);

        bool Remove(IPlay ViewPlay);

        void Clear();

        IPlay Head { get; }

        bool ContainsKey(int No);
    }
}
