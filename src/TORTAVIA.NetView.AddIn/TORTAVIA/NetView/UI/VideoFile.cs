/*
 * Concrete video file identified by its source file name. The Name override and the obsolete
 * SourceFileName property both read and write the same field, so the base class's name field is
 * unused here. Constructors chain from the fullest down to the camera-only one, and each adds one
 * or two fields.
 */
using System;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 视频文件类
    /// </summary>
    public class VideoFile : AbstractVideoFile
    {
        /// <summary>
        /// 源文件名
        /// </summary>
        private string m_SourceFileName = "";
        /// <summary>
        /// 源文件名
        /// </summary>
        [Obsolete]
        public string SourceFileName
        {
            set
            {
                if (m_SourceFileName != value)
                {
                    m_SourceFileName = value;
                }
            }
            get
            {
                return m_SourceFileName;
            }
        }

        #region INameable 成员

        /// <summary>
        /// Unlike the base, the setter assigns without comparing first; the result is the same.
        /// </summary>
        public override string Name
        {
            get
            {
                return m_SourceFileName;
            }
            set
            {
                m_SourceFileName = value;
            }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// 初始化构造函数
        /// </summary>
        /// <param name="Camera">摄像机</param>
        public VideoFile(CameraDevice Camera)
        {
            // Every other constructor reaches this one first, so the camera is set before any
            // other field.
            m_Camera = Camera;
        }

        /// <summary>
        /// 初始化构造函数
        /// </summary>
        /// <param name="Camera">摄像机</param>
        /// <param name="SourceFileName">源文件名</param>
        /// <param name="SourceFilePosition">源文件位置</param>
        /// <param name="SourceFileSize">源文件大小</param>
        public VideoFile(CameraDevice Camera, string SourceFileName, FileStorePostion SourceFilePosition, int SourceFileSize) : this(Camera)
        {
            m_SourceFileName = SourceFileName;
            m_SourceFilePosition = SourceFilePosition;
            // SourceFileSize goes through the property while the other fields are set directly;
            // both paths end in a plain field assignment.
            this.SourceFileSize = SourceFileSize;
        }

        /// <summary>
        /// 初始化构造函数
        /// </summary>
        /// <param name="Camera">摄像机</param>
        /// <param name="SourceFileName">源文件名</param>
        /// <param name="SourceFilePosition">源文件位置</param>
        /// <param name="SourceFileSize">源文件大小</param>
        /// <param name="DestinationFileName">目标文件名</param>
        public VideoFile(CameraDevice Camera, string SourceFileName, FileStorePostion SourceFilePosition, int SourceFileSize, string DestinationFileName) : this(Camera, SourceFileName, SourceFilePosition, SourceFileSize)
        {
            // Fields that are not passed in keep the base defaults, for example an empty creation
            // time and BakType 0.
            m_DestinationFileName = DestinationFileName;
        }

        /// <summary>
        /// 初始化构造函数
        /// </summary>
        /// <param name="Camera">摄像机</param>
        /// <param name="SourceFileName">源文件名</param>
        /// <param name="SourceFileCreateTime">源文件产生时间</param>
        /// <param name="SourceFilePosition">源文件位置</param>
        /// <param name="SourceFileSize">源文件大小</param>
        /// <param name="DestinationFileName">目标文件名</param>
        public VideoFile(CameraDevice Camera, string SourceFileName, string SourceFileCreateTime, FileStorePostion SourceFilePosition, int SourceFileSize, string DestinationFileName) : this(Camera, SourceFileName, SourceFilePosition, SourceFileSize, DestinationFileName)
        {
            // Example: new VideoFile(cam, "a.dat", "t0", pos, 10, "b.dat") sets the camera, then
            // name "a.dat", the position and size 10, then destination "b.dat", and last the
            // creation time "t0".
            m_FileCreateTime = SourceFileCreateTime;
        }
        #endregion
    }
}
