/*
 * Only calls AlarmListShowFilterService.Init, keeping no state, so it can run on every login.
 */
using ICSharpCode.Core;

namespace Alarms
{
    /// <summary>
    /// 登录完成后启动告警列表显示过滤服务（插件树路径/Zxvnms/Login/Logined）。
    /// 服务在注销时取消全部订阅，所以每次登录都要重新启动。
    /// </summary>
    public class AlarmListShowFilterInitCommand : AbstractCommand
    {
        public override void Run()
        {
            AlarmListShowFilterService.Init();
        }
    }
}
