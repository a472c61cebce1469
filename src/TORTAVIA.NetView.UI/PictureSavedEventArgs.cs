/*
 * Event data pairing a saved picture's name with the CameraDevice it came from; the constructor
 * fills both and the properties stay writable afterwards.
 */
using System;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.UI
{
    public class PictureSavedEventArgs : EventArgs
    {
        #region 欲监听属性
        private String m_FullName = String.Empty;

        public String FullName
        {
            get { return m_FullName; }
            set { m_FullName = value; }
        }
        private CameraDevice m_Camera;

        public CameraDevice Camera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }
        #endregion

        /// <summary>
        /// 定义了事件发生的时候附带的附带的pictureName参数的EventArgs类构造函数
        /// </summary>
        /// <param name="PictureName">程序需要返回该事件发生的时候的程序相关参数</param>
        public PictureSavedEventArgs(String PictureName, CameraDevice Camera)
        {
            m_Camera = Camera;
            // PictureName is stored as given, so a null argument leaves FullName null despite the
            // empty-string initializer.
            m_FullName = PictureName;
        }
    }
}
