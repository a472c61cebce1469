/*
 * Exposes one shared LocalDBService, created when the class is first used, so all callers share
 * its single connection and its lock.
 */
namespace TORTAVIA.NetView.LocalDBService
{
    /// <summary>
    /// 程序中唯一的本地数据库连接。公共库和用户库轮流使用它：连接一个文件，执行命令，再 Terminate。
    /// </summary>
    public static class LocalDBApplocation
    {
        static readonly LocalDBService m_Instance = new LocalDBService();

        public static LocalDBService Instance
        {
            get { return m_Instance; }
        }
    }
}
