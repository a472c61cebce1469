/*
 * Holds the editable connection settings (address, port, user, password, model) of one camera
 * device and exchanges them with the device service as XML protocol requests. Each remote
 * operation builds a "parameters" node keyed by the camera's encoder ID and port. It sends the
 * node with DataService.Proxy.AsyncProcess and keeps the returned handle so the matching Cancel
 * method can abort it. On completion it logs any error and raises the matching After event.
 * InternalRefresh fills the fields from the GetIPCamera reply, and the property setters mark the
 * bag dirty so that InternalUpdate sends ModifyIPCamera only after a change.
 * SaveExtendedProperties is the one blocking call.
 */
using System;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI.Base.DefaultEditor
{
    public class IPCameraPropertyBag: AbstratctPropertyBag
    {
        /// <summary>
        /// SaveExtendedProperties sends the state as its integer value, so Created, Online and
        /// Offline go out as 0, 1 and 2.
        /// </summary>
        public enum IPCameraSate
        {
            Created, //已创建，还未验证登陆
            Online,//已验证登陆成功
            Offline,//已验证登陆失败
        }

        private CameraDevice m_Camera;
        /// <summary>
        /// Any setter that receives a different value sets this flag; InternalUpdate sends
        /// ModifyIPCamera only while it is true, and no member of this class clears it.
        /// </summary>
        private bool m_IsDirty;
        private string m_IP;
        private int m_ListenPort;
        /// <summary>
        /// User and password start with preset values, which a GetIPCamera reply or a setter later
        /// overwrites.
        /// </summary>
        private string m_User = "admin";
        private string m_PassWord = "12345";
        private string m_Model;
        private IPCameraSate m_State;

        /// <summary>
        /// Handles of pending async requests, with -1 meaning none. The Cancel methods act only on
        /// a handle greater than zero, so both -1 and 0 count as nothing pending.
        /// </summary>
        private int m_HandleGet = -1;
        private int m_HandleModify = -1;
        private int m_HandleDelete = -1;
        private int m_HandleAdd = -1;
        private int m_HandleSynch = -1;

        /// <summary>
        /// The camera becomes the bag's Owner, and InternalInitialize later reads the camera back
        /// from Owner.
        /// </summary>
        public IPCameraPropertyBag(CameraDevice camera)
        {
            m_Camera = camera;
            this.Owner = (SubItem)m_Camera;
        }

        public string IP
        {
            get 
            {
                return m_IP; 
            }
            set 
            {
                // Skipping unchanged values means that assigning the same address again neither
                // dirties the bag nor re-runs validation. RuleBroken flags "IP" as broken whenever
                // ValidItem.IsValidIPAddress rejects the new value.
                if (m_IP != value)
                {
                    m_IP = value;
                    m_IsDirty = true;
                    RuleBroken("IP", !ValidItem.IsValidIPAddress(m_IP), "无效的IP地址");
                }
            }
        }

        public int ListenPort
        {
            get 
            {
                return m_ListenPort; 
            }
            set 
            {
                if (m_ListenPort != value)
                {
                    m_ListenPort = value;
                    m_IsDirty = true;
                }
            }
        }

        public string User
        {
            get 
            { 
                return m_User; 
            }
            set 
            {
                if (m_User != value)
                {
                    m_User = value;
                    m_IsDirty = true;
                }
            }
        }

        public string PassWord
        {
            get 
            { 
                return m_PassWord; 
            }
            set 
            {
                if (m_PassWord != value)
                {
                    m_PassWord = value;
                    m_IsDirty = true;
                }
            }
        }

        public string Model
        {
            get 
            { 
                return m_Model; 
            }
            set 
            {
                if (m_Model != value)
                {
                    m_Model = value;
                    m_IsDirty = true;
                }
            }
        }

        public IPCameraSate State
        {
            get 
            { 
                return m_State; 
            }
            // Unlike the other setters this one does not set m_IsDirty, so a change to State alone
            // never triggers ModifyIPCamera.
            set 
            {
                m_State = value;
            }
        }

        public event EventHandler<AsyncProcessCompletedEventArgs> AfterGetIPCamera;
        public event EventHandler<AsyncProcessCompletedEventArgs> AfterModifyIPCamera;
        public event EventHandler<AsyncProcessCompletedEventArgs> AfterDeleteIPCamera;
        public event EventHandler<AsyncProcessCompletedEventArgs> AfterAddIPCamera;
        public event EventHandler<AsyncProcessCompletedEventArgs> AfterSynchIPCameraNotify;

        #region implement virtual methods
        /// <summary>
        /// The refresh only starts the GetIPCamera request, so the fields are filled later; readers
        /// have to wait for AfterGetIPCamera.
        /// </summary>
        protected override void InternalInitialize()
        {
            m_Camera = this.Owner as CameraDevice;

            this.InternalRefresh();
        }

        protected override void InternalRefresh()
        {
            //GetIPCamera
            ProtocolBuilder builder = new ProtocolBuilder("GetIPCamera");
            ProtocolNode node = builder.CreateNode("parameters");
            // PuId is the encoder's ID and videoId is the camera's port as text; every request
            // here uses this pair to name the camera, and the encoder ID also selects the target
            // of AsyncProcess.
            node.CreateNode("PuId").Value = m_Camera.EncoderDevice.ID;
            node.CreateNode("videoId").Value = m_Camera.Port.ToString();
            
            m_HandleGet = DataService.Proxy.AsyncProcess(
                    m_Camera.EncoderDevice.ID, builder.GetXML(), null, OnAfterGetIPCamera);
        }

        private void OnAfterGetIPCamera(object sender, AsyncProcessCompletedEventArgs e)
        {
            // The handle is cleared first, so CancelGet does nothing once the reply has arrived.
            m_HandleGet = -1;

            if (e.Error != null)
            {
                LoggingService.Error("GetIPCamera协议报错：");
                LoggingService.Error(e.Error);
            }

            // Fields change only when there is no error and a "parameters" table has at least one
            // row; otherwise the earlier values stay. The event still fires with the same
            // arguments, so listeners see the error too.
            if (e.Error == null && e.DataSet != null && e.DataSet.Tables["parameters"] != null)
            {
                System.Data.DataTable dt = e.DataSet.Tables["parameters"];
                if (dt.Rows.Count > 0)
                {
                    // The fields are written directly rather than through the setters, so loaded
                    // values neither set m_IsDirty nor run address validation. Convert.ToInt32
                    // throws FormatException on an empty or non-numeric port cell. Address, port
                    // and model are trimmed, while user name and password are kept exactly as
                    // received.
                    m_IP = dt.Rows[0]["IPCameraIP"].ToString().Trim();
                    m_ListenPort = Convert.ToInt32(dt.Rows[0]["IPCameraPort"].ToString().Trim());
                    m_User = dt.Rows[0]["IPCUserName"].ToString();
                    m_PassWord = dt.Rows[0]["IPCPassword"].ToString();
                    m_Model = dt.Rows[0]["IPCameraModel"].ToString().Trim();
                }
            }

            if (this.AfterGetIPCamera != null)
            {
                this.AfterGetIPCamera(this, e);
            }
        }

        protected override void InternalUpdate()
        {
            // The handle is reset before the dirty check, so a clean bag leaves it at -1 and sends
            // nothing.
            m_HandleModify = -1;

            if (m_IsDirty)
            {
                // Every field goes out, including IPCameraID taken from the camera's ID, not only
                // the ones that changed.
                ProtocolBuilder builder = new ProtocolBuilder("ModifyIPCamera");
                ProtocolNode node = builder.CreateNode("parameters");
                node.CreateNode("PuId").Value = m_Camera.EncoderDevice.ID;
                node.CreateNode("videoId").Value = m_Camera.Port.ToString();
                node.CreateNode("IPCameraID").Value = m_Camera.ID;
                node.CreateNode("IPCameraIP").Value = m_IP;
                node.CreateNode("IPCameraPort").Value = m_ListenPort.ToString();
                node.CreateNode("IPCUserName").Value = m_User;
                node.CreateNode("IPCPassword").Value = m_PassWord;
                node.CreateNode("IPCameraModel").Value = m_Model;

                m_HandleModify = DataService.Proxy.AsyncProcess(
                        m_Camera.EncoderDevice.ID, builder.GetXML(), null, OnAfterModifyIPCamera);
            }
        }

        private void OnAfterModifyIPCamera(object sender, AsyncProcessCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                LoggingService.Error("ModifyIPCamera协议报错：");
                LoggingService.Error(e.Error);
            }

            if (this.AfterModifyIPCamera != null)
            {
                this.AfterModifyIPCamera(this, e);
            }
        }

        /// <summary>
        /// This call blocks in ProcessToDataSet until the reply arrives, and the returned data is
        /// ignored. Values travel as attributes of one node rather than as child nodes, and the
        /// state goes as an integer, so Offline sends 2.
        /// </summary>
        public void SaveExtendedProperties()
        {
            ProtocolBuilder builder = new ProtocolBuilder("55163");
            ProtocolNode node = builder.CreateNode("IE_D_CAMERA_EXTEND_SAVE");
            node.AddAttribute("camera_id", m_Camera.ID);
            node.AddAttribute("ip_address", m_IP);
            node.AddAttribute("listen_port", m_ListenPort);
            node.AddAttribute("user_name", m_User);
            node.AddAttribute("user_pwd", m_PassWord);
            node.AddAttribute("camera_model", m_Model);
            node.AddAttribute("camera_state", (int)m_State);

            DataService.Proxy.ProcessToDataSet(builder.GetXML());
        }

        /// <summary>
        /// Only the encoder ID and port name the camera to delete; none of the field values are
        /// sent.
        /// </summary>
        public void Delete()
        {
            ProtocolBuilder builder = new ProtocolBuilder("DeleteIPCamera");
            ProtocolNode node = builder.CreateNode("parameters");
            node.CreateNode("PuId").Value = m_Camera.EncoderDevice.ID;
            node.CreateNode("videoId").Value = m_Camera.Port.ToString();

            m_HandleDelete = DataService.Proxy.AsyncProcess(
                    m_Camera.EncoderDevice.ID, builder.GetXML(), null, OnAfterDeleteIPCamera);
        }

        private void OnAfterDeleteIPCamera(object sender, AsyncProcessCompletedEventArgs e)
        {
            m_HandleDelete = -1;

            if (e.Error != null)
            {
                LoggingService.Error("DeleteIPCamera协议报错：");
                LoggingService.Error(e.Error);
            }

            if (this.AfterDeleteIPCamera != null)
            {
                this.AfterDeleteIPCamera(this, e);
            }
        }

        /// <summary>
        /// The payload matches ModifyIPCamera but goes under AddIPCamera, and it is sent whether or
        /// not m_IsDirty is set.
        /// </summary>
        public void Add2NVR()
        {
            ProtocolBuilder builder = new ProtocolBuilder("AddIPCamera");
            ProtocolNode node = builder.CreateNode("parameters");
            node.CreateNode("PuId").Value = m_Camera.EncoderDevice.ID;
            node.CreateNode("videoId").Value = m_Camera.Port.ToString();
            node.CreateNode("IPCameraID").Value = m_Camera.ID;
            node.CreateNode("IPCameraIP").Value = m_IP;
            node.CreateNode("IPCameraPort").Value = m_ListenPort.ToString();
            node.CreateNode("IPCUserName").Value = m_User;
            node.CreateNode("IPCPassword").Value = m_PassWord;
            node.CreateNode("IPCameraModel").Value = m_Model;

            m_HandleAdd = DataService.Proxy.AsyncProcess(
                    m_Camera.EncoderDevice.ID, builder.GetXML(), null, OnAfterAddIPCamera);
        }

        private void OnAfterAddIPCamera(object sender, AsyncProcessCompletedEventArgs e)
        {
            m_HandleAdd = -1;

            if (e.Error != null)
            {
                LoggingService.Error("AddIPCamera协议报错：");
                LoggingService.Error(e.Error);
            }

            if (this.AfterAddIPCamera != null)
            {
                this.AfterAddIPCamera(this, e);
            }
        }

        /// <summary>
        /// Like Delete, only the encoder ID and port go into the request.
        /// </summary>
        public void SynchIPCameraNotify()
        {
            ProtocolBuilder builder = new ProtocolBuilder("SynchIPCameraNotify");
            ProtocolNode node = builder.CreateNode("parameters");
            node.CreateNode("PuId").Value = m_Camera.EncoderDevice.ID;
            node.CreateNode("videoId").Value = m_Camera.Port.ToString();

            m_HandleSynch = DataService.Proxy.AsyncProcess(
                    m_Camera.EncoderDevice.ID, builder.GetXML(), null, OnAfterSynchIPCameraNotify);
        }

        private void OnAfterSynchIPCameraNotify(object sender, AsyncProcessCompletedEventArgs e)
        {
            m_HandleSynch = -1;

            if (e.Error != null)
            {
                LoggingService.Error("SynchIPCameraNotify协议报错：");
                LoggingService.Error(e.Error);
            }

            if (this.AfterSynchIPCameraNotify != null)
            {
                this.AfterSynchIPCameraNotify(this, e);
            }
        }

        /// <summary>
        /// After cancelling, the handle returns to -1, so a second call does nothing.
        /// </summary>
        public void CancelGet()
        {
            if (m_HandleGet > 0)
            {
                DataService.Proxy.CancelAsync(m_HandleGet);
                m_HandleGet = -1;
            }
        }

        public void CancelModify()
        {
            if (m_HandleModify > 0)
            {
                DataService.Proxy.CancelAsync(m_HandleModify);
                m_HandleModify = -1;
            }
        }

        public void CancelDelete()
        {
            if (m_HandleDelete > 0)
            {
                DataService.Proxy.CancelAsync(m_HandleDelete);
                m_HandleDelete = -1;
            }
        }

        public void CancelAdd()
        {
            if (m_HandleAdd > 0)
            {
                DataService.Proxy.CancelAsync(m_HandleAdd);
                m_HandleAdd = -1;
            }
        }
        public void CancelSynch()
        {
            if (m_HandleSynch > 0)
            {
                DataService.Proxy.CancelAsync(m_HandleSynch);
                m_HandleSynch = -1;
            }
        }
        #endregion
    }
}
