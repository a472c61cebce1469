/*
 * Extends Device with a list of Annunciate items that is created when first read, plus Browse and
 * Control permission flags. The flags are read from fixed positions of the inherited
 * PrivilegeFlag.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    #region using...
    using System.Collections.Generic;
    using TORTAVIA.NetView.Module.Collection;
    using TORTAVIA.NetView.Module.Entity;
    using TORTAVIA.NetView.Proxy;
    using TORTAVIA.NetView.Module.Validation;
    using ICSharpCode.Core;
    #endregion

    public class AnnunciateDevice:Device
    {
        IList<Annunciate> m_AnnunciateList;
        /// <summary>
        /// Created on first read, so the getter never returns null; there is no setter, so callers
        /// fill the list in place.
        /// </summary>
        public IList<Annunciate> AnnunciateList
        {
            get
            {
                if (m_AnnunciateList == null)
                {
                     m_AnnunciateList= new List<Annunciate>();
                }
                return m_AnnunciateList;
            }
        }

        #region Private method

        /// <summary>
        /// 获取权限字符串里的权限
        /// </summary>
        /// <param name="index">位置索引0-9表示十种权限</param>
        /// <returns>是否有权限</returns>
        private bool GetAuthorityByString(int index)
        {
            // Any exception while reading the flag is swallowed and reported as no permission.
            // Example: with PrivilegeFlag "10", index 0 gives true, index 1 gives false, and index
            // 5 is out of range, so it is caught and gives false.
            bool canDo = false; //此处的值表示数据库里的值
            try
            {
                canDo = (PrivilegeFlag[index] == '1')?true:false;
            }
            catch { }
            return canDo;
        }

        #endregion

        #region Public Property

        /// <summary>
        /// 该告警设备是否有浏览权限
        /// </summary>
        public bool Browse
        {
            get
            {
                return GetAuthorityByString(0);
            }
        }




        /// <summary>
        /// 是否有控制权
        /// <remarks>控制权：拖放（发到终端、到解码器）、预览、回放、查询邮件列表</remarks>
        /// </summary>
        public bool Control
        {
            get
            {
                return GetAuthorityByString(1);
            }
        }

        

        #endregion
    }
}
