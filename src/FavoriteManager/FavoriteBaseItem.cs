/*
 * Abstract base for every node in the favorites tree: it declares the ID, name and parent group,
 * memento save and restore through Properties, and disposal. Its Remove method detaches the node
 * from its parent's item list and then disposes it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORTAVIA.NetView.Module;
using ICSharpCode.Core;
namespace FavoriteManager
{
    public abstract class FavoriteBaseItem : IIDName,IMementoCapable,IDisposable
    {
        #region IIDName 成员

        public abstract string ID
        {
            get;
            internal set;

        }

        public abstract string Name
        {
            get;
            internal set;

        }

        #endregion

        #region IMementoCapable 成员

        public abstract Properties CreateMemento();

        public abstract void SetMemento(Properties memento);

        #endregion
        #region 树操作
        /// <summary>
        /// 父节点
        /// </summary>
        public abstract FavoriteGroup Parent
        {
            get;
            internal set;
        }
        #endregion
        #region IDisposable 成员

        public virtual void Dispose()
        { 
        }

        #endregion

        /// <summary>
        /// 删除节点
        /// </summary>
        public virtual void Remove()
        {
            // A node with no parent is the root. Removing it throws a localized exception before
            // Dispose is reached, so the root is never disposed through this method.
            if (Parent != null)
            {
                Parent.Items.Remove(this);
            }
            else
            {//如果父组件不存在
                throw new Exception(ResourceService.GetString("TORTAVIA.NetView.AddIns.FavoriteManager.RootNodeDelete"));
            }
            Dispose();//释放节点资源
        }
    }
}
