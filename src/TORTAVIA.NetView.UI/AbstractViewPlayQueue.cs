using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// ViewPlay队列基抽象类
    /// </summary>
    public abstract class AbstractViewPlayQueue : IQueue
    {
        /// <summary>
        /// SortedList keeps entries in ascending key order and holds each key at most once.
        /// </summary>
        public SortedList<int, IPlay> m_Queue = new SortedList<int, IPlay>();

        protected AbstractViewPlayQueue()
        {

        }

        /// <summary>
        /// 插入一组数据
        /// </summary>
        /// <param name="ViewPlayAdd"></param>
        /// <returns></returns>
        public abstract bool Add(IPlay ViewPlayAdd);

        /// <summary>
        /// 删除一组数据
        /// </summary>
        /// <param name="ViewPlayDel"></param>
        /// <returns></returns>
        public abstract bool Remove(IPlay ViewPlayDel);

        /// <summary>
        /// 获取等待队列头第一个元素
        /// </summary>
        /// <returns></returns>
        public abstract IPlay Head { get; }

        /// <summary>
        /// 清空队列
        /// </summary>
        /// <returns></returns>
        public void Clear()
        {
            m_Queue.Clear();
        }

        /// <summary>
        /// 替换队列中的成员
        /// </summary>
        /// <param name="k"></param>
        public void RePlace(int k, IPlay play)
        {
            // Only an existing key is replaced; an unknown key is ignored rather than added.
            if (m_Queue.ContainsKey(k))
            {
                m_Queue[k] = play;
            }
        }

        /// <summary>
        /// 根据键查找
        /// </summary>
        /// <param name="No"></param>
        /// <returns></returns>
        public bool ContainsKey(int No)
        {
            // Looks only at keys, never at the stored windows.
            if (m_Queue.ContainsKey(No))
            {
                return true;
            }
            return false;
        }

    }
}
