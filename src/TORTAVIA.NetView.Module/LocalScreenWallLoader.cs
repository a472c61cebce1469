/*
 * Loads screen walls and decoders from the local database and attaches them to their offices.
 */
using System.Collections.Generic;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    internal class LocalScreenWallLoader
    {
        internal static void LoadLocal(LocalDBRoute r)
        {
            IList<Device> swList = LocalDeviceLoginLoader.Load(Device.DEVICE_TYPES.SCREENWALL);
            IList<Device> ddList = LocalDeviceLoginLoader.Load(Device.DEVICE_TYPES.DECODER_DEVICE);
            // Decoders are refreshed, start connecting in the background and are attached before
            // any screen wall is processed, even though screen walls were queried first.
            if (ddList != null)
            {
                foreach (Device t in ddList)
                {
                    if (t is LocalDecoderDevice)
                    {
                        (t as LocalDecoderDevice).Refresh(false, true);
                        (t as LocalDecoderDevice).BeginAsynConnect();
                        t.ParentOffice.Items.Add(t);
                    }
                }
            }

            //创建大屏带入库中来.
            if (swList != null)
            {
                foreach (Device t in swList)
                {
                    // Each screen wall is refreshed before it is added to its office; objects of
                    // other types are skipped.
                    if (t is LocalScreenWall)
                    {
                        (t as LocalScreenWall).Refresh(false, true);
                        t.ParentOffice.Items.Add(t);
                    }
                }
            }
        }
    }
}
