/*
 * Holds one process-wide public enterprise in a singleton. Setting PublicPrise raises
 * PublicPriseChanged with the new value every time, even when the same enterprise or null is
 * assigned again.
 */
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.AddIn
{
    public delegate void PublicPriseAdminChangDelegated(Enterprise prise);

    /// <summary>
    /// 专有（公共）企业：其管理员不在资源管理器的列表和搜索结果中显示。没有设置时为 null。
    /// </summary>
    public class PublicAdminPriseHelper
    {
        /// <summary>
        /// Created when the type is initialized, so Instance never returns null.
        /// </summary>
        private static PublicAdminPriseHelper s_Instance = new PublicAdminPriseHelper();
        private Enterprise m_PublicPrise;

        public static PublicAdminPriseHelper Instance
        {
            get { return s_Instance; }
        }

        public event PublicPriseAdminChangDelegated PublicPriseChanged;

        public Enterprise PublicPrise
        {
            get { return this.m_PublicPrise; }
            set
            {
                this.m_PublicPrise = value;
                if (this.PublicPriseChanged != null)
                {
                    this.PublicPriseChanged(value);
                }
            }
        }
    }
}
