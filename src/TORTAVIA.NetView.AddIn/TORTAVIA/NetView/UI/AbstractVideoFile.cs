/*
 * Base class for video file records. It stores camera, source position, destination name, creation
 * time, backup settings, size, ID and name, and tracks a playing flag. Callers change the flag
 * through UpdatePlayingState, which raises StateChanged. Subclasses may override ID and Name to
 * map them onto their own fields.
 */
using System;

using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// VideoFile抽象类 
    /// </summary>
    public class AbstractVideoFile : IVideoFileInfo, IIDName, IUpdatePlayingState
    {
        #region IVideoFileInfo 成员

        protected CameraDevice m_Camera;
        public CameraDevice Camera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }

        /// <summary>
        /// New records default to the store server location until told otherwise.
        /// </summary>
        protected FileStorePostion m_SourceFilePosition = FileStorePostion.OnStoreServer;
        public FileStorePostion SourceFilePosition
        {
            get { return m_SourceFilePosition; }
            set { m_SourceFilePosition = value; }
        }
        
        protected string m_DestinationFileName = String.Empty;
        public string DestinationFileName 
        {
            get { return m_DestinationFileName; }
            set { m_DestinationFileName = value; }
        }

        protected string m_FileCreateTime = String.Empty;
        public string FileCreateTime
        {
            get { return m_FileCreateTime; }
            set { m_FileCreateTime = value; }
        }

        private int m_BakType = 0;
        public int BakType
        {
            get { return m_BakType; }
            set { m_BakType = value; }
        } 	

        private bool m_IsN1Back = false;
        public bool IsN1Back
        {
            get { return m_IsN1Back; }
            set { m_IsN1Back = value; }
        }

        private int m_SourceFileSize = 0;
        public int SourceFileSize
        {
            get { return m_SourceFileSize; }
            set { m_SourceFileSize = value; }
        }
        #endregion

        #region IUpdatePlayingState 成员

        /// <summary>
        /// Writable only through UpdatePlayingState, so every change comes with a StateChanged
        /// event.
        /// </summary>
        private bool m_IsPlaying = false;

        public bool IsPlaying
        {
            get { return m_IsPlaying; }
        }

        protected void OnStateChanged(EventArgs e)
        {
            // Copying the delegate first means a handler removed between the check and the call
            // cannot cause a NullReferenceException.
            EventHandler handler = StateChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler StateChanged;

        #endregion

        #region IIDName 成员

        private string m_ID = string.Empty;
        public virtual string ID
        {
            get { return m_ID; }
            set
            {
                // The equality check only skips a same-value assignment; no event is raised either
                // way.
                if (m_ID != value)
                {
                    m_ID = value;
                }
            }
        }

        private string m_Name = string.Empty;
        public virtual string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                if (m_Name != value)
                {
                    m_Name = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Raises StateChanged on every call, even when the value is unchanged.
        /// </summary>
        public void UpdatePlayingState(bool playing)
        {
            m_IsPlaying = playing;
            OnStateChanged(EventArgs.Empty);
        }

    }
}
