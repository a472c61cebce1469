/*
 * Camera entity that is stored in the local database rather than on a center server. Saving and
 * deleting go through LocalCameraOperation and also keep the in-memory parent and office links in
 * step. It carries the RTSP URL and profile chosen for the camera, which
 * LocalClientApplication.SaveOneCamera2 writes into the insert command. The list of available
 * profiles can be queried live from the owning LocalEncoder.
 */
using System.Collections.Generic;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;
using System.Data;
using TORTAVIA.NetView.NLMProxy;
using TORTAVIA.NetView.LocalDBService;

namespace TORTAVIA.NetView.Module
{
    public class LocalCamera : CameraDevice
    {
        public LocalCamera()
        {
            // Every local camera starts with the same fixed PrivilegeFlag string, whichever
            // constructor is used.
            this.PrivilegeFlag = "1111111";
        }

        public LocalCamera(EncoderDevice ed)
        {
            this.EncoderDevice = ed;
            // Inherits the encoder's office, so ed must be non-null and should already have its
            // ParentOffice set.
            this.ParentOffice = ed.ParentOffice;
            this.PrivilegeFlag = "1111111";
        }

        protected internal override string InternalSave()
        {
            // Only the update branch opens the user database file here and closes it afterwards;
            // the create branch calls LocalCameraOperation with no connection handling in this
            // method.
            if (IsNew)
            {
                LocalCameraOperation.Instance.CreateCamera(this);
            }
            else
            {
                LocalClientApplication.Instance.ConnectUserDBFile();
                LocalCameraOperation.Instance.UpdateCamera(this);
                LocalClientApplication.Instance.CloseDBConnect();
            }

            return base.ID;
        }

        protected internal override void InternalDelete()
        {
            // The database row is removed first; after that the object is detached from each
            // parent device's child list, its own children are cleared and it leaves its office.
            LocalCameraOperation.Instance.DeleteCamera(this);

            foreach (IDeviceRelation pr in this.Parents)
            {
                pr.ParentDevice.Children.Remove(pr);
            }
            this.Children.Clear();
            if (ParentOffice != null)
            {
                ParentOffice.Items.Remove(this);
                ParentOffice = null;
            }

            LoggingService.Info(this.GetType().Name + ":" + this.Name + " InternalDelete.");
        }

        protected override DataRow InternalInitProperties()
        {
            return null;
        }

        /// <summary>
        /// These stay empty unless set, and an empty string is what gets stored for a camera with
        /// no chosen stream.
        /// </summary>
        string m_SelectedRTSPURL = "";
        string m_SelectedProfile = "";

        public string SelectedRTSPURL
        {
            get { return m_SelectedRTSPURL; }
            set { m_SelectedRTSPURL = value; }
        }

        public string SelectedProfile
        {
            get { return m_SelectedProfile; }
            set { m_SelectedProfile = value; }
        }

        List<LocalClientApplication.ProfileAndRTSTURL> m_ListRTSPURL = new List<LocalClientApplication.ProfileAndRTSTURL>();

        public List<LocalClientApplication.ProfileAndRTSTURL> ListRTSPURL
        {
            get
            {
                // Reading this property can trigger a network query: it happens only when the
                // encoder's DeviceType ID is "8533" and the encoder is a LocalEncoder. Any value
                // assigned through the setter is then replaced by the fresh result. EncoderDevice
                // must be set before this is read.
                if (this.EncoderDevice.DeviceType != null && this.EncoderDevice.DeviceType.ID == "8533" && this.EncoderDevice is LocalEncoder)
                {
                    LocalEncoder i = this.EncoderDevice as LocalEncoder;
                    // Builds the device service address from the http scheme, the encoder's IP and
                    // ListenPort, with DeviceService as the path.
                    string url = string.Format("http://{0}:{1}/{2}", i.IP, i.ListenPort, i.DeviceService);
                    // A failed query returns an empty list, not null, so callers can always
                    // iterate the result.
                    m_ListRTSPURL = LocalClientApplication.Instance.GetProfileRtspUrl(url, i.User, i.PassWord, i.IsVerification, null);
                }
                return m_ListRTSPURL;
            }
            set { m_ListRTSPURL = value; }
        }
    }
}
