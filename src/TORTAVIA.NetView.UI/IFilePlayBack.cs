using System;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.AddIn;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 文件播放的接口
    /// </summary>
    public interface IFilePlayBack : IPlay
    {
        /// <summary>
        /// 获取 文件播放器的状态
        /// </summary>
        FilePlayBackState FilePlayState { get; }

        /// <summary>
        /// 获取 文件播放的进度
        /// </summary>
        double FilePlayPercent { get; }

        /// <summary>
        /// 获取或设置 文件播放速度
        /// </summary>
        PlayFileSpeed Speed { get; set; }

        /// <summary>
        /// 获取 要播放的文件信息
        /// </summary>
        AbstractVideoFile VideoFile { get; }

        /// <summary>
        /// 获取 正在播放的文件信息
        /// </summary>
        AbstractVideoFile LastVideoFile { get; }

        /// <summary>
        /// 打开视频文件
        /// </summary>
        /// <param name="Camera">摄像机</param>
        /// <param name="srcFileName">文件名</param>
        /// <param name="srcFilePosition">文件目录</param>
        /// <param name="FileCreateTime">文件创建时间</param>
        /// <param name="desFullFileName">下载文件时目标文件名</param>
        /// <param name="srcFileSize">文件大小。对于多段文件打开后可以通过属性VideoFile.FileSize查看文件大小</param>
        /// <returns>打开文件是否成功</returns>
        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        bool OpenVideoFile(CameraDevice Camera, string srcFileName, string FileCreateTime, Int32 srcFileSize, FileStorePostion srcFilePosition, string desFullFileName);
        /// <summary>
        /// 打开视频文件
        /// </summary>
        /// <param name="Camera">摄像机</param>
        /// <param name="srcFileName">文件名</param>
        /// <param name="srcFileSize">文件大小。对于多段文件打开后可以通过属性VideoFile.FileSize查看文件大小</param>
        /// <param name="srcPosition">文件目录</param>
        /// <param name="desFullFileName">下载文件时目标文件名</param>
        /// <returns></returns>
        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        bool OpenVideoFile(CameraDevice Camera, string srcFileName, Int32 srcFileSize, FileStorePostion srcFilePosition, string desFullFileName);

        /// <summary>
        /// 打开视频文件
        /// </summary>
        /// <param name="VideoFile">视频文件信息</param>
        /// <returns>打开文件是否成功</returns>
        bool OpenVideoFile(VideoFile VideoFile);

        /// <summary>
        /// 播放文件
        /// </summary>
        /// <returns>播放文件是否成功</returns>
        bool Play();

        /// <summary>
        /// 播放文件---断点续播
        /// </summary>
        /// <param name="Camera">摄像机</param>
        /// <param name="SrcFileCreateTime">文件创建时间</param>
        /// <param name="BeginTime">开始播放时间</param>
        /// <param name="EndTime">结束播放时间</param>
        /// <param name="srcPosition">文件位置</param>
        /// <returns>播放文件是否成功</returns>
        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        bool PlayWithTime(CameraDevice Camera, string SrcFileCreateTime, string BeginTime, string EndTime, FileStorePostion srcPosition);

        /// <summary>
        /// 按时间段播放录像文件
        /// </summary>
        /// <param name="VideoFileInformation">视频文件时间片</param>
        /// <returns>播放文件是否成功</returns>
        bool PlayWithTime(VideoFileTimeslice VideoFileInformation);

        /// <summary>
        /// 播放文件---断点续播
        /// </summary>
        /// <param name="Camera">摄像机</param>
        /// <param name="BeginTime">开始播放时间</param>
        /// <param name="EndTime">结束播放时间</param>
        /// <param name="srcPosition">文件位置</param>
        /// <returns>播放文件是否成功</returns>
        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        bool PlayWithTime(CameraDevice Camera, string BeginTime, string EndTime, FileStorePostion srcPosition);

        /// <summary>
        /// 暂停播放
        /// </summary>
        /// <returns>暂停播放是否成功</returns>
        bool Pause();

        /// <summary>
        /// 停止播放
        /// </summary>
        /// <returns>停止播放是否成功</returns>
        bool Stop();

        /// <summary>
        /// 移动播放点到指定的位置
        /// </summary>
        /// <param name="OffSet">播放位置,范围是0到100</param>
        /// <returns>移动位置是否成功</returns>
        bool MoveTo(int OffSet);

        /// <summary>
        /// 按时间段下载录像文件
        /// </summary>
        /// <param name="Camera">摄像机</param>
        /// <param name="SrcFileCreateTime">原始文件的创建时间</param>
        /// <param name="BeginTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        /// <param name="srcPosition">原始文件存储位置</param>
        /// <param name="desFileName">目标文件名</param>
        /// <returns>下载文件是否成功</returns>
        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        bool DownLoadWithTime(CameraDevice Camera, string SrcFileCreateTime, string BeginTime, string EndTime, FileStorePostion srcPosition, string desFileName);

        /// <summary>
        /// 按时间段下载录像文件
        /// </summary>
        /// <param name="Camera">摄像机</param>
        /// <param name="BeginTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        /// <param name="srcPosition">原始文件存储位置</param>
        /// <param name="desFileName">目标文件名</param>
        /// <returns>下载文件是否成功</returns>
        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        bool DownLoadWithTime(CameraDevice Camera, string BeginTime, string EndTime, FileStorePostion srcPosition, string desFileName);

        /// <summary>
        /// 按时间段下载录像文件
        /// </summary>
        /// <param name="FileInformation">待下载的文件时间片信息</param>
        /// <returns>下载文件是否成功</returns>
        bool DownLoadWithTime(VideoFileTimeslice FileInformation);

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="Camera">摄像机</param>
        /// <param name="srcFileName">原始文件名</param>
        /// <param name="SrcFileCreateTime">原始文件的创建时间</param>
        /// <param name="srcFilePosition">原始文件存储位置</param>
        /// <param name="desFullFileName">目标文件名,包含目录信息</param>
        /// <param name="srcFileSize">文件大小。对于多段文件打开后可以通过属性VideoFile.FileSize查看文件大小</param>
        /// <returns>下载文件是否成功</returns>
        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        bool DownLoad(CameraDevice Camera, string srcFileName, string SrcFileCreateTime, Int32 srcFileSize, FileStorePostion srcFilePosition, string desFullFileName);

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="VideoFile">视频文件信息</param>
        /// <returns>下载文件是否成功</returns>
        bool DownLoad(VideoFile VideoFile);

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="Camera">摄像机</param>
        /// <param name="srcFileName">原始文件名</param>
        /// <param name="srcPosition">原始文件存储位置</param>
        /// <param name="desFullFileName">目标文件名</param>
        /// <param name="srcFileSize">文件大小</param>
        /// <returns></returns>
        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        bool DownLoad(CameraDevice Camera, string srcFileName, Int32 srcFileSize, FileStorePostion srcPosition, string desFullFileName);

        /// <summary>
        /// 视频File播放时发。用户可以根据进度条更新自已的表现形式
        /// </summary>
        event EventHandler<PlayFilePercentArgs> FilePlayingPercent;
        /// <summary>
        /// 视频File下载状态发送。
        /// </summary>
        event EventHandler<FileDownloadingParatArgs> FileDownloadingPara;
        /// <summary>
        /// 文件实时播放时发送
        /// </summary>
        event EventHandler FilePlayBack;
        /// <summary>
        /// 文件暂停播放时发送
        /// </summary>
        event EventHandler PauseFilePlayBack;
        /// <summary>
        /// 文件停止播放时发送
        /// </summary>
        event EventHandler StopFilePlayBack;

        /// <summary>
        /// 文件拖动进度条时发送
        /// </summary>
        event EventHandler<MoveToOffsetArgs> MoveToOffset;
        /// <summary>
        /// 文件播放状态发生变化时发送,两次状态相同时,不发送
        /// </summary>
        event EventHandler<FilePlayStateChangedArgs> FilePlayStateChanged;
    }
}
