/*
 * Holds one process-wide flag in a single, eagerly created instance. The flag starts false, and
 * callers read and set it so that shared resources are registered only once.
 */
namespace SearchAddIns
{
    /// <summary>
    /// 本插件的字符串和图片资源是否已注册（各命令共用，只注册一次）
    /// </summary>
    public class JudgeResourceRegistered
    {
        private static JudgeResourceRegistered m_Instance = new JudgeResourceRegistered();
        private bool m_Registered;

        private JudgeResourceRegistered()
        {
        }

        public static JudgeResourceRegistered Instance
        {
            get { return m_Instance; }
        }

        public bool Registered
        {
            get { return m_Registered; }
            set { m_Registered = value; }
        }
    }
}
