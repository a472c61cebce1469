/*
 * Describes a video file record tied to a camera: its source store position, destination name,
 * creation time, size, a BakType number, an IsN1Back flag and whether it is playing. StateChanged
 * lets listeners follow it.
 */
namespace TORTAVIA.NetView.UI {
    using System;
    using TORTAVIA.NetView.AddIn;
    using TORTAVIA.NetView.Module;
    using TORTAVIA.NetView.Module.Entity;

    public interface IVideoFileInfo : IIDName, IUpdatePlayingState {
        event EventHandler StateChanged;

        CameraDevice Camera {
            set;
            get;
        }

        FileStorePostion SourceFilePosition {
            get;
            set;
        }

        string DestinationFileName {
            get;
            set;
        }

        string FileCreateTime {
            get;
            set;
        }

        int SourceFileSize {
            get;
            set;
        }

        bool IsPlaying {
            get;
        }

        int BakType {
            get;
            set;
        }

        bool IsN1Back {
            get;
            set;
        }
    }

    /// <summary>
    /// Adds begin and end times to a file record. Like FileCreateTime, they are kept as strings.
    /// </summary>
    public interface IVideoFileTimesliceInfo : IVideoFileInfo {
        string BeginTime {
            get;
            set;
        }

        string EndTime {
            get;
            set;
        }
    }
}
