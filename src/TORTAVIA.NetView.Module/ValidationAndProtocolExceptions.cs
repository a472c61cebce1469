/*
 * Exceptions of the module, all derived from TORTAVIAException. The validation exception carries
 * the BaseItem that failed. ProtocalException marks a failed protocol request, and its 50339
 * subclass tags itself with ExceptionID -50339. The return-protocol exception uses a fixed message
 * for a reply that does not match the protocol document.
 */
using TORTAVIA.NetView.Module.Entity;
namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 配置对象的验证异常，记录出错的对象。
    /// </summary>
    public class TORTAVIAValidationException : TORTAVIAException
    {
        private BaseItem m_BaseItem;

        /// <summary>
        /// 对应子类需要处理此对象。
        /// </summary>
        public BaseItem BaseItem
        {
            get { return m_BaseItem; }
        }
        /// <summary>
        /// 构造函数。
        /// </summary>
        public TORTAVIAValidationException(BaseItem bi, string str)
            : base(str)
        {
            m_BaseItem = bi;
        }
    }

    public class TORTAVIA50339Exception : ProtocalException
    {
        /// <summary>
        /// The negative of the protocol number identifies this failure through ExceptionID.
        /// </summary>
        public static readonly int ProtocolError50339 = -50339;

        public TORTAVIA50339Exception(string message)
            : base(message)
        {
            // Sets the inherited ExceptionID so catchers can tell a 50339 failure apart from other
            // protocol failures.
            ExceptionID = ProtocolError50339;
        }
    }

    /// <summary>
    /// 协议请求失败（如设备详细信息查询没有得到结果）。
    /// </summary>
    public class ProtocalException : TORTAVIAException
    {
        public ProtocalException(string message)
            : base(message)
        {
        }
    }

    //返回协议与协议文档不符
    public class TORTAVIAReturnProtocolException : TORTAVIAException
    {
        public TORTAVIAReturnProtocolException()
            : base("返回协议不符合协议文档.")
        {
        }
    }
}
