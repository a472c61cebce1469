/*
 * Keeps the Encoder table of the user database in step with encoder objects. Creation assigns the
 * ID through LocalDeviceOperation and then inserts the row. Updates rewrite the shared columns,
 * plus the service and verification columns for LocalEncoder only. Deletion first collects the
 * encoder's cameras from the manager and removes their rows and the encoder's within one
 * connection. Only then does it detach those cameras from their offices.
 */
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.LocalDBService;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.NLMProxy
{
    /// <summary>
    /// 本地编码器（PU）在用户数据库中的新建、修改和删除。
    /// 新建和删除自己连接用户库，修改在调用者已经连接的库上执行。
    /// </summary>
    public class LocalEncoderOperation
    {
        static readonly LocalEncoderOperation m_Instance = new LocalEncoderOperation();

        public static LocalEncoderOperation Instance
        {
            get { return m_Instance; }
        }

        static string PUType(EncoderDevice ed)
        {
            // Stores the device type's ID, or an empty string when no device type is set.
            return ed.DeviceType == null ? "" : ed.DeviceType.ID;
        }

        /// <summary>
        /// 写入设备基本信息（给编码器新的ID并挂到局站下）和编码器信息。
        /// </summary>
        public void CreatePU(EncoderDevice ed)
        {
            // Must come before the insert, because it gives ed the new ID used as the key of the
            // Encoder row.
            LocalDeviceOperation.CreateDeviceBasicInfo(ed);

            LocalEncoder le = ed as LocalEncoder;
            LocalClientApplication.Instance.ConnectUserDBFile();
            try
            {
                // Null text fields become empty strings. For encoders that are not LocalEncoder,
                // DeviceService falls back to empty and IsVerification to 0.
                LocalDBApplocation.Instance.ExeCommandNoQuery(
                    "INSERT INTO Encoder (ID, IP, Port, UserName, UserPassword, PUType, DeviceService, IsVerification) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                    ed.ID, ed.IP ?? "", ed.ListenPort, ed.User ?? "", ed.PassWord ?? "", PUType(ed),
                    le == null ? "" : le.DeviceService ?? "", le != null && le.IsVerification ? 1 : 0);
            }
            finally
            {
                LocalClientApplication.Instance.CloseDBConnect();
            }
            LoggingService.Debug("本地数据库新建编码器，ID：" + ed.ID);
        }

        public void UpdatePU(EncoderDevice ed)
        {
            UpdatePU(ed, ed.ID);
        }

        /// <summary>
        /// 按给定的ID修改设备基本信息和编码器信息；只有本地编码器才有设备服务地址和验证方式。
        /// </summary>
        public void UpdatePU(EncoderDevice ed, string id)
        {
            LocalDeviceOperation.UpdateDeviceBasicInfo(ed, id);
            // These are the columns common to every encoder. The LocalEncoder-only columns follow
            // in a second statement, so updating a plain EncoderDevice leaves them unchanged.
            LocalDBApplocation.Instance.ExeCommandNoQuery(
                "UPDATE Encoder SET IP = @p0, Port = @p1, UserName = @p2, UserPassword = @p3, PUType = @p4 WHERE ID = @p5",
                ed.IP ?? "", ed.ListenPort, ed.User ?? "", ed.PassWord ?? "", PUType(ed), id);
            LocalEncoder le = ed as LocalEncoder;
            if (le != null)
            {
                LocalDBApplocation.Instance.ExeCommandNoQuery(
                    "UPDATE Encoder SET DeviceService = @p0, IsVerification = @p1 WHERE ID = @p2",
                    le.DeviceService ?? "", le.IsVerification ? 1 : 0, id);
            }
        }

        /// <summary>
        /// 删除编码器和它的摄像头的记录，并把这些摄像头从所在局站中移去。
        /// </summary>
        public void DeletePU(EncoderDevice ed)
        {
            List<CameraDevice> cameras = new List<CameraDevice>();
            // Cameras are matched by reference to ed among all loaded cameras, not by the stored
            // EncoderID; the SQL below also covers rows for cameras that are not loaded.
            foreach (CameraDevice cd in ModuleManager.Instance.GetAllItems<CameraDevice>())
            {
                if (cd.EncoderDevice == ed)
                {
                    cameras.Add(cd);
                }
            }

            LocalClientApplication.Instance.ConnectUserDBFile();
            try
            {
                foreach (CameraDevice cd in cameras)
                {
                    LocalDeviceRows.Delete(cd.ID);
                }
                // Removes the Device rows of any camera still pointing at this encoder, then those
                // Camera rows, and finally the encoder's own rows. Cameras already deleted above
                // no longer match.
                LocalDBApplocation.Instance.ExeCommandNoQuery("DELETE FROM Device WHERE ID IN (SELECT ID FROM Camera WHERE EncoderID = @p0)", ed.ID);
                LocalDBApplocation.Instance.ExeCommandNoQuery("DELETE FROM Camera WHERE EncoderID = @p0", ed.ID);
                LocalDeviceRows.Delete(ed.ID);
            }
            finally
            {
                LocalClientApplication.Instance.CloseDBConnect();
            }

            // Cameras are detached in memory only after the connection is closed, so a database
            // exception leaves the office trees unchanged.
            foreach (CameraDevice cd in cameras)
            {
                if (cd.ParentOffice != null)
                {
                    cd.ParentOffice.Items.Remove(cd);
                }
            }
        }
    }
}
