/*
 * Callback handler for protocol 50607, which tells the client why it lost or contested control of
 * a camera. From the first row of IE_CAMERAID it finds the camera, turns error_code into a
 * KickType, and updates the camera's Locked and Captured flags for that reason. It then raises the
 * camera's kicked event with a GhostRole carrying the other user's name.
 */
using System;
using TORTAVIA.NetView.Proxy;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;

namespace TORTAVIA.NetView.Module.Entity
{
    public class Protocol50607Register:ICallBackProtocolRegister
    {
        public string ProtocolID
        {
            get { return "50607"; }
        }
        public void ProcessProtocol(DataSet ds)
        {
            LoggingService.Debug(ds.GetXml());
            if (ds != null)
			{
                DataTable dt = ds.Tables["IE_CAMERAID"];
                if (dt != null)
				{
                    CameraDevice camera = GetCameraDevice(dt.Rows[0]["camera_id"].ToString());
					if (camera != null)
					{
						string error = dt.Rows[0]["error_code"].ToString();
						// The text is parsed as an integer and cast, so a code with no matching
						// KickType member still passes through as an unnamed value.
						KickType kickType = (KickType)Convert.ToInt32(error);

						Role role = new GhostRole();
						// Only these two reasons involve another user, so only they read
						// user_name; all other reasons leave the name empty.
						if ((kickType == KickType.CapturedByOther) || (kickType == KickType.NotifyControlContest))
						{
							role.Name = dt.Rows[0]["user_name"].ToString();
						}
						else
						{
							role.Name = string.Empty;
						}


						// CapturedByOther clears both flags and TimeOverdue clears only Captured;
						// every other reason leaves the camera's state unchanged.
						if (kickType == KickType.CapturedByOther)
						{
							camera.Locked = false;
							camera.Captured = false;
						}
						else if (kickType == KickType.TimeOverdue)
						{
							camera.Captured = false;
						}
						bool isKicked = true;

						// A contest notice only warns the user, so it is not counted as a kick.
						if (kickType == KickType.NotifyControlContest)
						{
							isKicked = false;
						}

						KickedEventArgs e = new KickedEventArgs(kickType, role, isKicked);
                        camera.RaiseKickedEvent(e);
					}
				}
			}
        }

        private CameraDevice GetCameraDevice(string id)
        {
            string finalId = id;
            string[] temp = id.Split('@');
            if (temp.Length == 2)
            {
                string strIp = temp[1];
                string[] ipTempArray = strIp.Split('.');
                if (ipTempArray.Length == 1)
                {
                    finalId = temp[0];
                }
            }
            // Offices are searched in order and the first camera found wins; null when no office
            // holds it.
            foreach (Office office in ModuleManager.Instance.Offices)
            {
                CameraDevice camera = office.Items.SingleOf<CameraDevice>(finalId) as CameraDevice;
                if (camera != null)
                {
                    return camera;
                }
            }
            return null;
        }
    }
}
