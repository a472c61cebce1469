/*
 * Immutable event data pairing a recording's file name with its CameraDevice; the constructor
 * takes the camera first and the name second, and neither can change afterwards.
 */
using System;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI
{
    public class RecordEventArgs : EventArgs
    {
        private String m_RecordName = String.Empty;

        public String RecordName
        {
            get { return m_RecordName; }
        }
        private CameraDevice m_Camera;
        public CameraDevice Camera
        {
            get { return m_Camera; }
        }
        public RecordEventArgs(CameraDevice Camera, String FileName)
        {
            m_Camera = Camera;
            m_RecordName = FileName;
        }
    }
}
