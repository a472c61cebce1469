using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// Receives alarm raise, confirm and clear notifications for the pop-up. IsFine reports whether
    /// it is in the normal state.
    /// </summary>
    public interface IAlarmPopupService
    {
        /// <summary>
        /// 获取单实例对象
        /// </summary>
        IAlarmPopupService GetSingleInstance();
        /// <summary>
        /// 有新出现告警传递
        /// </summary>
        void RaiseNewAlarm(Alarm a);

        /// <summary>
        /// 一个告警被确认要传递
        /// </summary>
        void AffirmOneAlarm(Alarm a);

        /// <summary>
        /// 一个告警被清除传递
        /// </summary>
        void ReleaseOneAlarm(Alarm a);

        /// <summary>
        /// 处于正常状态，
        /// </summary>
        bool IsFine();
    }
}
