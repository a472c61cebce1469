/*
 * Encoder entity kept in the local database; it always reports itself as online. Saving and
 * deleting go through LocalEncoderOperation and keep the in-memory parent and office links in
 * step. Its device service path and verification flag feed the ONVIF address built in
 * LocalCamera.ListRTSPURL and the insert in LocalClientApplication.SaveOnePU2.
 */
using System.Collections.Generic;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;
using System.Data;
using ConnectionState = TORTAVIA.NetView.Module.Entity.ConnectionState;
using TORTAVIA.NetView.NLMProxy;
using TORTAVIA.NetView.LocalDBService;

namespace TORTAVIA.NetView.Module
{
    public class LocalEncoder : EncoderDevice
    {
        public LocalEncoder()
        {
            this.PrivilegeFlag = "1111111";
        }

        public LocalEncoder(Office o)
        {
            this.ParentOffice = o;
            this.PrivilegeFlag = "1111111";
        }

        #region override
        public override ConnectionState ConnectionState
        {
            get
            {
                // This is a fixed value; the device itself is never contacted to work it out.
                return ConnectionState.Online;
            }
        }
        #endregion

        protected internal override string InternalSave()
        {
            // Only the update branch opens and closes the user database file here.
            if (IsNew)
            {
                LocalEncoderOperation.Instance.CreatePU(this);
            }
            else
            {
                LocalClientApplication.Instance.ConnectUserDBFile();
                LocalEncoderOperation.Instance.UpdatePU(this);
                LocalClientApplication.Instance.CloseDBConnect();
            }
            // WebPage is set from IP after the database call has finished.
            this.WebPage = this.IP;
            return base.ID;
        }

        protected internal override void InternalDelete()
        {
            // The database row goes first; after that the in-memory links to parent devices,
            // children and the office are cut.
            LocalEncoderOperation.Instance.DeletePU(this);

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

        #region 代码无用
        protected override DataRow InternalInitProperties()
        {
            return null;
        }
        #endregion


        /// <summary>
        /// Default path, matching the one SaveOnePU2 writes for encoders that are not local.
        /// </summary>
        private string m_DeviceService = "onvif/device_service";

        public string DeviceService
        {
            get { return m_DeviceService; }
            set { m_DeviceService = value; }
        }

        /// <summary>
        /// When true, GetProfileRtspUrl is called with a username token built from User and
        /// PassWord.
        /// </summary>
        private bool m_IsVerification = false;

        public bool IsVerification
        {
            get { return m_IsVerification; }
            set { m_IsVerification = value; }
        }
    }
}
