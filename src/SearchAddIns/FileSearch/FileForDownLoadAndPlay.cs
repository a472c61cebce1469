/*
 * Holds the details of one found recording file as plain settable properties: camera, server ID,
 * begin and end times, size, paths and a few flags. Every property simply wraps its field except
 * FileName, whose setter passes the value through PathAndNameValid.ReplaceFileName, so the stored
 * name never holds characters the platform rejects in file names. Nothing here checks that the
 * fields agree with each other, and callers fill in only what they need.
 */
namespace SearchAddIns.FileSearch
{
    using TORTAVIA.NetView.Module.Entity;

    public class FileForDownLoadAndPlay
    {
        private int m_BakType;
        /// <summary>
        /// Times are kept exactly as the strings assigned. Nothing here parses them or checks that
        /// BeginTime comes before EndTime.
        /// </summary>
        private string m_BeginTime;
        private TORTAVIA.NetView.Module.Entity.CameraDevice camera;
        /// <summary>
        /// DownLoadPath and FileFullName are stored unchanged, unlike fileName, so they may still
        /// contain path separators.
        /// </summary>
        private string downLoadPath;
        private string farward;
        private string fileFullName;
        private string fileName;
        /// <summary>
        /// Size is kept as text, with no unit or numeric form enforced.
        /// </summary>
        private string fileSize;
        private bool isCombination;
        private bool m_IsN1Bak;
        private string m_EndTime;
        private string m_Server_ID;

        public int BakType
        {
            get
            {
                return this.m_BakType;
            }
            set
            {
                this.m_BakType = value;
            }
        }

        public string BeginTime
        {
            get
            {
                return this.m_BeginTime;
            }
            set
            {
                this.m_BeginTime = value;
            }
        }

        public TORTAVIA.NetView.Module.Entity.CameraDevice Camera
        {
            get
            {
                return this.camera;
            }
            set
            {
                this.camera = value;
            }
        }

        public string DownLoadPath
        {
            get
            {
                return this.downLoadPath;
            }
            set
            {
                this.downLoadPath = value;
            }
        }

        public string EndTime
        {
            get
            {
                return this.m_EndTime;
            }
            set
            {
                this.m_EndTime = value;
            }
        }

        public string Farward
        {
            get
            {
                return this.farward;
            }
            set
            {
                this.farward = value;
            }
        }

        public string FileFullName
        {
            get
            {
                return this.fileFullName;
            }
            set
            {
                this.fileFullName = value;
            }
        }

        public string FileName
        {
            get
            {
                return this.fileName;
            }
            // Cleaning happens on assignment, so the getter returns the cleaned name. On Windows,
            // for example, "cam:1/rec.mp4" is stored as "cam-1-rec.mp4". A null value throws,
            // because ReplaceFileName calls Replace on it.
            set
            {
                this.fileName = PathAndNameValid.ReplaceFileName(value);
            }
        }

        public string FileSize
        {
            get
            {
                return this.fileSize;
            }
            set
            {
                this.fileSize = value;
            }
        }

        public bool IsCombination
        {
            get
            {
                return this.isCombination;
            }
            set
            {
                this.isCombination = value;
            }
        }

        public bool IsN1Bak
        {
            get
            {
                return this.m_IsN1Bak;
            }
            set
            {
                this.m_IsN1Bak = value;
            }
        }

        public string Server_ID
        {
            get
            {
                return this.m_Server_ID;
            }
            set
            {
                this.m_Server_ID = value;
            }
        }
    }
}
