/*
 * Keeps one process-wide VirtualDecoderService whose SelecetdDecoder records the chosen decoder,
 * and null means none is chosen. VirtualDecoder carries only the IsLocalPlay flag. Both properties
 * are plain fields with no checks or change events, so callers read and set them directly.
 */
namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 虚拟解码器服务: 记录选中的本机解码器. 选中的解码器在本机拉流时, 录像文件在它的分屏上回放;
    /// 没有选中时(SelecetdDecoder 为 null)文件在播放窗口中回放.
    /// </summary>
    public class VirtualDecoderService
    {
        /// <summary>
        /// Created eagerly on first use of the class, and the private constructor leaves this as
        /// the only instance.
        /// </summary>
        private static readonly VirtualDecoderService m_Instance = new VirtualDecoderService();
        private VirtualDecoder m_SelecetdDecoder;

        private VirtualDecoderService()
        {
        }

        public static VirtualDecoderService Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// 选中的解码器
        /// </summary>
        public VirtualDecoder SelecetdDecoder
        {
            get { return m_SelecetdDecoder; }
            set { m_SelecetdDecoder = value; }
        }
    }

    /// <summary>
    /// 虚拟解码器
    /// </summary>
    public class VirtualDecoder
    {
        private bool m_IsLocalPlay;

        /// <summary>
        /// 是否在本机拉流播放
        /// </summary>
        public bool IsLocalPlay
        {
            get { return m_IsLocalPlay; }
            set { m_IsLocalPlay = value; }
        }
    }
}
