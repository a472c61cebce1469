/*
 * Writes local camera records to the user database through one shared instance. CreateCamera first
 * has LocalDeviceOperation write the basic device row and assign the ID, then inserts the Camera
 * row. UpdateCamera rewrites both rows for the ID it is given. DeleteCamera clears the ID from
 * every device table through LocalDeviceRows.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.LocalDBService;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.NLMProxy
{
    /// <summary>
    /// 本地摄像头在用户数据库中的新建、修改和删除。
    /// 新建和删除自己连接用户库，修改在调用者已经连接的库上执行。
    /// </summary>
    public class LocalCameraOperation
    {
        static readonly LocalCameraOperation m_Instance = new LocalCameraOperation();

        public static LocalCameraOperation Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// 写入设备基本信息（给摄像头新的ID并挂到编码器所在的局站下）和摄像头信息。
        /// 摄像头没有厂商时用编码器的厂商。
        /// </summary>
        public void CreateCamera(CameraDevice cd)
        {
            // EncoderDevice must be set: a camera without its own manufacturer takes the
            // encoder's, and the insert below reads the encoder ID.
            if (cd.Manufacture == null)
            {
                cd.Manufacture = cd.EncoderDevice.Manufacture;
            }
            // Must run before the insert, because it assigns cd.ID, which becomes @p0 of the
            // Camera row.
            LocalDeviceOperation.CreateDeviceBasicInfo(cd);

            LocalCamera lc = cd as LocalCamera;
            LocalClientApplication.Instance.ConnectUserDBFile();
            try
            {
                // For non-local cameras, RTSPURL and Profile are stored as empty. Null strings are
                // stored as empty, IsControl as 1 or 0, and Protocol as the enum's number in text.
                LocalDBApplocation.Instance.ExeCommandNoQuery(
                    "INSERT INTO Camera (ID, EncoderID, Port, ControlPort, AddressCode, IsControl, Protocol, SerialPortParam, RTSPURL, Profile) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                    cd.ID, cd.EncoderDevice.ID, cd.Port, cd.ControlPort, cd.AddressCode, cd.IsControl ? 1 : 0,
                    ((int)cd.ControlProtocolType).ToString(), cd.ControlPortParam ?? "",
                    lc == null ? "" : lc.SelectedRTSPURL ?? "", lc == null ? "" : lc.SelectedProfile ?? "");
            }
            finally
            {
                LocalClientApplication.Instance.CloseDBConnect();
            }
            LoggingService.Debug("本地数据库新建摄像头，ID：" + cd.ID);
        }

        public void UpdateCamera(CameraDevice cd)
        {
            // Keeps the camera's current ID and encoder ID; the three-argument overload lets a
            // caller target a different row or encoder.
            UpdateCamera(cd, cd.ID, cd.EncoderDevice.ID);
        }

        /// <summary>
        /// 按给定的ID修改设备基本信息和摄像头信息；只有本地摄像头才有选定的RTSP地址和Profile。
        /// </summary>
        public void UpdateCamera(CameraDevice cd, string id, string encoderID)
        {
            // The basic device info is written first, then the Camera columns. If no row has the
            // given ID, the updates change nothing.
            LocalDeviceOperation.UpdateDeviceBasicInfo(cd, id);
            LocalDBApplocation.Instance.ExeCommandNoQuery(
                "UPDATE Camera SET EncoderID = @p0, Port = @p1, ControlPort = @p2, AddressCode = @p3, IsControl = @p4, Protocol = @p5, SerialPortParam = @p6 WHERE ID = @p7",
                encoderID, cd.Port, cd.ControlPort, cd.AddressCode, cd.IsControl ? 1 : 0,
                ((int)cd.ControlProtocolType).ToString(), cd.ControlPortParam ?? "", id);
            LocalCamera lc = cd as LocalCamera;
            if (lc != null)
            {
                // This second statement runs only for LocalCamera, so updating a plain
                // CameraDevice leaves the stored RTSPURL and Profile as they were.
                LocalDBApplocation.Instance.ExeCommandNoQuery(
                    "UPDATE Camera SET RTSPURL = @p0, Profile = @p1 WHERE ID = @p2",
                    lc.SelectedRTSPURL ?? "", lc.SelectedProfile ?? "", id);
            }
        }

        public void DeleteCamera(CameraDevice cd)
        {
            LocalClientApplication.Instance.ConnectUserDBFile();
            try
            {
                // Deletes this ID from Screens, Camera, Encoder, Decoder, ScreenWall and Device;
                // the camera object in memory is not changed.
                LocalDeviceRows.Delete(cd.ID);
            }
            finally
            {
                LocalClientApplication.Instance.CloseDBConnect();
            }
        }
    }
}
