/*
 * Holds the named permission strings and an indexer that asks an IAuthorityControl whether a given
 * permission is granted. The indexer returns false when there is no control object or when the
 * check throws. PermisionLevel1 and PermisionLevel2 only pass the control object to the base
 * constructor.
 */
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    public class Permission
    {
        /// <summary>
        /// 浏览权限
        /// </summary>
        public static readonly string Browse = "browse";
        /// <summary>
        /// 远程控制权限
        /// </summary>
        public static readonly string Control = "control";
        /// <summary>
        /// 查询权限
        /// </summary>
        public static readonly string Query = "query";
        /// <summary>
        /// 文件下载权限
        /// </summary>
        public static readonly string DownLoad = "download";
        /// <summary>
        /// 配置权限
        /// </summary>
        public static readonly string Config = "config";
        /// <summary>
        /// 高级配置
        /// </summary>
        public static readonly string AdvConfig = "advconfig";
        private IAuthorityControl m_AuthorityControl;
        /// <summary>
        /// Protected internal, so only this assembly and subclasses can create instances. Each
        /// instance is tied to one IAuthorityControl.
        /// </summary>
        protected internal Permission(IAuthorityControl ac)
        {
            m_AuthorityControl = ac;
        }

        public bool this[string permission]
        {
            get
            {
                try
                {
                    // Without a control object, every permission reads as denied.
                    if (m_AuthorityControl == null)
                    {
                        return false;
                    }
                    return m_AuthorityControl.GetAuthorityByString(permission);
                }
                catch
                {
                    // Any exception from the check is treated as denial rather than passed to the
                    // caller.
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// 编码设备权限
    /// </summary>
    public class PermisionLevel1 : Permission
    {
        protected internal PermisionLevel1(IAuthorityControl ac)
            : base(ac)
        {
        }
    }

    /// <summary>
    /// 解码设备权限
    /// </summary>
    public class PermisionLevel2 : Permission
    {
        protected internal PermisionLevel2(IAuthorityControl ac)
            : base(ac)
        {
        }
    }
}
