/*
 * Loads a camera's preset positions from the server, one PreSetPosition per row. Each position
 * takes its ID from preset and its name from description.
 */
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Proxy;
using System.Data;

namespace TORTAVIA.NetView.Module.Entity
{
    public class PreSetPositionCollection:IDNameCollection<PreSetPosition>,ICanRefresh
    {
        CameraDevice m_CameraDevice;
        CameraDevice CameraDevice
        {
            get
            {
                return m_CameraDevice;
            }
        }

        public PreSetPositionCollection(CameraDevice camera)
        {
            m_CameraDevice = camera;
        }

        #region ICanRefresh 成员

        /// <summary>
        /// The parameterless refresh does nothing. Loading happens only through Refresh(true).
        /// </summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// Does nothing for a new camera or when force is false. A forced refresh clears the
        /// collection before the request, so a null reply or a missing PRESET table leaves it
        /// empty.
        /// </summary>
        public void Refresh(bool force)
        {
            if (CameraDevice.IsNew)
            {
                return;
            }
            if (force)
            {
                Clear();
                ProtocolBuilder protocolBuilder = new ProtocolBuilder("50803");
                ProtocolNode cameraInfoNode = protocolBuilder.CreateNode("READ_CAMERA_PRESET");
                cameraInfoNode.AddAttribute("camera_id", CameraDevice.ID);
                DataSet set = DataService.Proxy.ProcessToDataSet(protocolBuilder.GetXML());
                if (set != null)
                {
                    if (set.Tables["PRESET"] != null)
                    {
                        DataTable table = set.Tables["PRESET"];

                        foreach (DataRow row in table.Rows)
                        {
                            PreSetPosition pos = new PreSetPosition(CameraDevice);

                            pos.ID = row["preset"].ToString();
                            pos.Name = row["description"].ToString();
                            Add(pos);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
