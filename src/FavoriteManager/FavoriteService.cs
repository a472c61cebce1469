/*
 * Holds the logged-in user's favorites tree and persists it to Favorite.xml in that user's config
 * directory. The FavoriteGroup property builds the root lazily on first access while logged in and
 * calls Load. Load reads the file, creating it through Save if it is missing, and restores the
 * root from its "RootGroup" memento with events suppressed. On logout the tree is saved unless an
 * existing file failed to load, then it is dropped so the next access reloads it. Item created,
 * deleted and updated events are raised through internal helpers, and only while CanRaisedEvent is
 * true.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;
using TORTAVIA.NetView.Module;
using System.Security.Cryptography;
using System.Windows.Forms;
using TORTAVIA.NetView.UI;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility;
using SixteenVideo;
namespace FavoriteManager
{
    /// <summary>
    /// 收藏项的事件
    /// </summary>
    public class FavoriteItemEventArgs : EventArgs
    {
        private FavoriteBaseItem m_Item;
        public FavoriteBaseItem Item
        {
            get
            {
                return m_Item;
            }
        }
        public FavoriteItemEventArgs(FavoriteBaseItem item)
        {
            m_Item = item;
        }
    }
    /// <summary>
    /// 收藏夹管理服务类
    /// </summary>
    public static class FavoriteService
    {
        #region object
        /// <summary>
        /// Runs on the first use of the class, so the logout handler exists only once something has
        /// touched FavoriteService.
        /// </summary>
        static FavoriteService()
        {
            ModuleManager.Instance.Logined += new EventHandler<EventArgs>(Instance_Logined);
            ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
        }
        /// <summary>
        /// Starts false, so no item events fire before the first Load finishes. Load clears it
        /// while restoring, and its finally block sets it back to true even when loading fails.
        /// </summary>
        internal static bool CanRaisedEvent = false;
        #endregion
        #region 事件
        #region ItemCreated
        static event EventHandler<FavoriteItemEventArgs> _ItemCreated;

        public static event EventHandler<FavoriteItemEventArgs> ItemCreated
        {
            // Synchronized on a static accessor locks on the type, so concurrent subscribes and
            // unsubscribes cannot lose each other's handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _ItemCreated += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _ItemCreated -= value;
            }
        }
        internal static void RaiseItemCreatedEvent(FavoriteItemEventArgs e)
        {
            if (CanRaisedEvent)
            {
                // Copying the delegate to a local first means a concurrent unsubscribe between the
                // null check and the call cannot leave it null.
                EventHandler<FavoriteItemEventArgs> handler = _ItemCreated;
                if (handler != null)
                {
                    // The service is static, so the sender is null and handlers must take the item
                    // from e.
                    handler(null, e);
                }
            }
        }
        #endregion
        #region ItemDeleted
        /// <summary>
        /// 删除事件
        /// </summary>
        static event EventHandler<FavoriteItemEventArgs> _ItemDeleted;
        public static event EventHandler<FavoriteItemEventArgs> ItemDeleted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _ItemDeleted += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _ItemDeleted -= value;
            }
        }
        internal static void RaiseItemDeletedEvent(FavoriteItemEventArgs e)
        {
            if (CanRaisedEvent)
            {
                // Uses the same guard and local copy as RaiseItemCreatedEvent.
                EventHandler<FavoriteItemEventArgs> handler = _ItemDeleted;
                if (handler != null)
                {
                    handler(null, e);
                }
            }
        }
        #endregion
        #region ItemUpdated
        static event EventHandler<FavoriteItemEventArgs> _ItemUpdated;
        public static event EventHandler<FavoriteItemEventArgs> ItemUpdated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _ItemUpdated += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _ItemUpdated -= value;
            }
        }
        internal static void RaiseItemUpdatedEvent(FavoriteItemEventArgs e)
        {
            if (CanRaisedEvent)
            {
                // Uses the same guard and local copy as RaiseItemCreatedEvent.
                EventHandler<FavoriteItemEventArgs> handler = _ItemUpdated;
                if (handler != null)
                {
                    handler(null, e);
                }
            }
        }
        #endregion
        #endregion
        #region 收藏项的节点保存
        static readonly string FileName = "Favorite.xml";
        #endregion
        #region 登录注销事件
        /// <summary>
        /// 注销事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void Instance_Logouted(object sender, EventArgs e)
        {
            try
            {
                // A group whose existing file failed to load is not written back over that file.
                if (!m_LoadFailed)
                {
                    Save();
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error("收藏夹保存出错.", ex);
            }
            // Clearing both fields makes the next FavoriteGroup access after a new login rebuild
            // the tree and reload the file for that user.
            m_LoadFailed = false;
            m_FavoriteGroup = null;
        }
        /// <summary>
        /// 登录事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void Instance_Logined(object sender, EventArgs e)
        {
        }
        #endregion
        #region 对外方法和操作
        static FavoriteGroup m_FavoriteGroup;
        static bool m_LoadFailed = false;
        /// <summary>
        /// 收藏夹组
        /// </summary>
        public static FavoriteGroup FavoriteGroup
        {
            get
            {
                if (m_FavoriteGroup == null)
                {
                    // When not logged in, nothing is cached and null is returned, so an access
                    // after login tries again.
                    if (ModuleManager.Instance.Context.LoginState == LoginState.Login)
                    {
                        // Assigned before Load runs because Load, and Save through it, reach the
                        // tree back through this property. Assigning it afterwards would re-enter
                        // this branch.
                        m_FavoriteGroup = new FavoriteGroup();
                        //这是加载收藏夹的节点
                        try
                        {
                            Load();
                        }
                        catch
                        {
                            // The flag is true only if the file exists, which keeps an unreadable
                            // existing file from being overwritten at logout. If the file is
                            // absent, the tree may still be saved later.
                            m_LoadFailed = System.IO.File.Exists(FileUtility.Combine(ModuleManager.Instance.Context.User.PropertyService.ConfigDirectory, FileName));
                        }
                        finally
                        {
                            //如果加载结果无效,则置为缺省值
                            if (string.IsNullOrEmpty(m_FavoriteGroup.Name))
                            {
                                // Runs after both success and failure, so the root ends up with a
                                // display name whenever the loaded data left it without one.
                                m_FavoriteGroup.Name = ResourceService.GetString("TORTAVIA.NetView.AddIns.FavoriteManager.Favorite");
                            }
                        }
                    }
                }
                return m_FavoriteGroup;
            }
        }
        public static void Save()
        {
            Properties p = new Properties();
            // The root memento is stored under the "RootGroup" key, the same key Load reads back.
            p.Set<Properties>("RootGroup", FavoriteGroup.CreateMemento());
            p.Save(FileUtility.Combine(ModuleManager.Instance.Context.User.PropertyService.ConfigDirectory, FileName));
        }
        public static void Load()
        {
            CanRaisedEvent = false;//这里加载,不需要触发事件
            try
            {
                if (!System.IO.File.Exists(FileUtility.Combine(ModuleManager.Instance.Context.User.PropertyService.ConfigDirectory, FileName)))
                {
                    // On first use this writes the current still-empty tree, so the read below
                    // always has a file to open.
                    Save();//收藏夹文件不存在时,先创建空的收藏夹文件
                }
                Properties properties=Properties.Load(FileUtility.Combine(ModuleManager.Instance.Context.User.PropertyService.ConfigDirectory, FileName));
                // A file without a "RootGroup" entry restores from an empty Properties instead of
                // failing.
                Properties rootMemento = properties.Get<Properties>("RootGroup", new Properties());
                FavoriteGroup.SetMemento(rootMemento);
            }
            catch (Exception ex)
            {
                LoggingService.Error("读取收藏夹文件失败.", ex);
                // The original exception is only logged. Callers get a TORTAVIAException carrying
                // just the message.
                throw new TORTAVIAException("读取收藏夹文件失败.");
            }
            finally
            {
                CanRaisedEvent = true;
            }
        }
        #endregion

        public static IList<FavoriteGroup> GetFavoriteGroup(IIDName idname)
        {
            IList<FavoriteGroup> list = new List<FavoriteGroup>();
            return list;
        }
    }
}
