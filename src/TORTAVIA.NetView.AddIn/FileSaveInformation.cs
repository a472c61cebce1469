/*
 * Holds what is needed to name a saved file: the camera, the file's start time as text, and
 * whether the file lies on the storage server or elsewhere. The constructors chain, so each longer
 * overload reuses the shorter one and sets only its extra field.
 */
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.AddIn
{
    public class FileSaveInformation
    {
        public FileSaveInformation(CameraDevice Camera)
        {
            m_Camera = Camera;
        }
        public FileSaveInformation(CameraDevice Camera, string FileStartTime):this(Camera)
        {
            m_FileStartTime = FileStartTime;
        }
        public FileSaveInformation(CameraDevice Camera, string FileStartTime, FileStorePostion StorePosition)
            : this(Camera,FileStartTime)
        {
            m_StorePosition = StorePosition;
        }
        private CameraDevice m_Camera;
        /// <summary>
        /// Defaults used when no value is given: an empty start time and OnStoreServer.
        /// </summary>
        private string m_FileStartTime = string.Empty;
        private FileStorePostion m_StorePosition = FileStorePostion.OnStoreServer;

        public CameraDevice Camera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }
        public string FileStartTime
        {
            get { return m_FileStartTime; }
            set { m_FileStartTime = value; }
        }
        public FileStorePostion StorePosition
        {
            get { return m_StorePosition; }
            set { m_StorePosition = value; }
        }
    }
}
