using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI
{
    #region IVideoFileInfo interface

    /// <summary>
    /// 视频文件信息 
    /// </summary>
    public interface IVideoFileInfo : IIDName
    {

        /// <summary>
        /// 摄像机
        /// </summary>
        CameraDevice Camera
        {
            // Every member is read-write, so implementers must expose setters even for values
            // normally fixed at construction.
            set;
            get;
        }
 
        /// <summary>
        /// 源文件存放位置
        /// </summary>
        FileStorePostion SourceFilePosition
        {
            set;
            get;
        }

        /// <summary>
        /// 目标文件名
        /// </summary>
        string DestinationFileName
        {
            set;
            get;
        }

        /// <summary>
        /// 源文件产生时间
        /// </summary>
        string FileCreateTime
        {
            // Kept as a string. The shown implementations neither parse nor validate it.
            set;
            get;
        }

        /// <summary>
        /// Nebak类型
        /// </summary>
        int BakType{set;get;}

        /// <summary>
        /// 是否是N备1备份
        /// </summary>
        bool IsN1Back { set; get; }

        /// <summary>
        /// 源文件大小
        /// </summary>
        int SourceFileSize { set; get; }
    }

    #endregion
}
