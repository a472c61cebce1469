using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 时间片视频文件类
    /// </summary>
    public class VideoFileTimeslice : AbstractVideoFile
    {
        /// <summary>
        /// 录像片段开始时间
        /// </summary>
        private string m_BeginTime = "";
        /// <summary>
        /// 录像片段启止时间
        /// </summary>
        private string m_EndTime = "";
        /// <summary>
        /// 录像片段名称
        /// <para> 录像段文件名，用于回传服务器进行对齐操作 </para>
        /// </summary>
        private string m_FileName = "";
        
        #region IIDName 成员
        
        /// <summary>
        /// Name has no setter here, so the file name can only come from a constructor. The
        /// three-argument overload leaves it empty.
        /// </summary>
        public override string Name
        {
            get { return m_FileName; }
        }

        #endregion

        /// <summary>
        /// 录像片段开始时间
        /// </summary>
        public string BeginTime
        {
            get { return m_BeginTime; }
        }


        /// <summary>
        /// 录像片段启止时间
        /// </summary>
        public string EndTime
        {
            get { return m_EndTime; }
        }

        #region 构造函数

        /// <summary>
        /// 初始化构造函数（录像片段）
        /// </summary>
        /// <param name="Camera">摄像机</param>
        /// <param name="BeginTime">录像片段开始时间</param>
        /// <param name="EndTime">录像片段截止时间</param>
        public VideoFileTimeslice(CameraDevice Camera, string BeginTime, string EndTime)
        {
            // Times are kept as the strings passed in. Nothing parses them or checks that begin
            // precedes end.
            m_Camera = Camera;
            m_BeginTime = BeginTime;
            m_EndTime = EndTime;
            // The create time defaults to the begin time, so every overload has one even without a
            // separate creation time.
            m_FileCreateTime = m_BeginTime;
        }

        /// <summary>
        /// 初始化构造函数（录像片段）
        /// </summary>
        /// <param name="Camera">摄像机</param>
        /// <param name="BeginTime">录像片段开始时间</param>
        /// <param name="EndTime">录像片段截止时间</param>
        public VideoFileTimeslice(CameraDevice Camera, string FileName, string BeginTime, string EndTime) : this(Camera, BeginTime, EndTime)
        {
            m_FileName = FileName;
        }

        /// <summary>
        /// 初始化构造函数（录像片段）
        /// </summary>
        /// <param name="Camera">摄像机</param>
        /// <param name="FileName">录像段文件名</param>
        /// <param name="BeginTime">录像片段开始时间</param>
        /// <param name="EndTime">录像片段截止时间</param>
        /// <param name="FileStorePosition">文件存放位置</param>
        /// <param name="DesFileName">目标文件名</param>
        public VideoFileTimeslice(CameraDevice Camera, string FileName, string BeginTime, string EndTime, FileStorePostion FileStorePosition, string DesFileName) : this(Camera, FileName, BeginTime, EndTime)
        {
            // Without this overload, position stays OnStoreServer and the destination name stays
            // empty.
            m_SourceFilePosition = FileStorePosition;
            m_DestinationFileName = DesFileName;
        }

        /// <summary>
        /// 初始化构造函数（录像片段）
        /// </summary>
        /// <param name="Camera">摄像机</param>
        /// <param name="FileName">录像段文件名</param>
        /// <param name="SourceFileCreateTime">录像片段产生时间</param>
        /// <param name="BeginTime">录像片段开始时间</param>
        /// <param name="EndTime">录像片段截止时间</param>
        /// <param name="FileStorePosition">文件存放位置</param>
        /// <param name="DesFileName">目标文件名</param>
        public VideoFileTimeslice(CameraDevice Camera, string FileName, string SourceFileCreateTime, string BeginTime, string EndTime, FileStorePostion FileStorePosition, string DesFileName)
            : this(Camera, FileName, BeginTime, EndTime, FileStorePosition, DesFileName)
        {
            // Runs after the chained constructors, so it replaces the begin time copied in
            // earlier.
            m_FileCreateTime = SourceFileCreateTime;
        }
        #endregion
    }
}
