/*
 * Keeps one lazily built 16x16 image list in which every entry is found by a string key made of a
 * type's Name plus a state suffix, so objects map to indexes by key lookup instead of offsets. The
 * list is built on the first access to ImageList16X16 and never rebuilt here.
 * GetImageIndex16X16(object) picks the key from connection state, alarms, camera play state and
 * route state. It then lets CameraSubItemPictureSelect override the result for camera device
 * types, which may add entries to this same list. CameraControlOpenPicture supplies the
 * playing-camera base image.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;

namespace TORTAVIA.NetView.Utility
{
	/// <summary>
	/// Summary description for ImageListHelper.
	/// </summary>
	public class ImageListHelperEx
	{
		#region Feilds
		/// <summary>
		/// 小图标列表
		/// </summary>
		private static ImageList m_ImageList16X16 = null ;
        private static Image routeImage = (Image)ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Route");
		#endregion

		#region Methods

		#region Properties
		/// <summary>
		/// 小图标列表
		/// </summary>
		public static ImageList ImageList16X16
		{
			get
			{
				// Built once, so later changes to Office.SubItemTypes are not reflected.
				if(m_ImageList16X16 == null)
				{
					//	创建小图标列表
					m_ImageList16X16 = new ImageList();
					m_ImageList16X16.ColorDepth = ColorDepth.Depth32Bit;
					
					//	初始化ImageList16X16
					foreach (Type t in Office.SubItemTypes )
					{
						// Keyed by the type's short Name, so two types with the same Name share a
						// key and IndexOf finds the first.
						m_ImageList16X16.Images.Add(t.Name, Base.DefaultUIInfo.UIInfo.GetUIInfo(t).Image);
					}

					// typeof(Route).Name is "Route", the key used later for connected routes.
					m_ImageList16X16.Images.Add(typeof(Route).Name, routeImage);
					
					#region 添加自定义设备和图元小图标
                    CameraControlOpenPicture c = new CameraControlOpenPicture();
                    // Adds the key "CameraDeviceOpen", which takes part in the overlay loops
                    // below.
                    m_ImageList16X16.Images.Add(c.DeviceType, c.DeviceImage);

					// Fixes the loop bound before the list grows, so only the entries present now
					// get overlays. Each copy is keyed by the original key plus a suffix; for
					// example, "Route" gives "RouteDeviceDisconnect" and "CameraDeviceOpen" gives
					// "CameraDeviceOpenAlarm".
					int length = m_ImageList16X16.Images.Count;
					Image deviceDisconnectImage = (Image)ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.DeviceDisconnect");
					for(int i=0;i<length;i++)
					{
						m_ImageList16X16.Images.Add(m_ImageList16X16.Images.Keys[i] + "DeviceDisconnect" , ImageService2.BuildImage(m_ImageList16X16.Images[i],deviceDisconnectImage,ContentAlignment.BottomRight));
					}
					Image deviceAlarmImage = (Image)ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.Device.Alarm");
					for(int i=0;i<length;i++)
					{
						m_ImageList16X16.Images.Add(m_ImageList16X16.Images.Keys[i] + "Alarm" , ImageService2.BuildImage(m_ImageList16X16.Images[i],deviceAlarmImage,ContentAlignment.BottomRight));
					}

					Image suspendImage = (Image)ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.Suspend");
					for(int i=0;i<length;i++)
					{
						m_ImageList16X16.Images.Add(m_ImageList16X16.Images.Keys[i] + "Suspend" , ImageService2.BuildImage(m_ImageList16X16.Images[i],suspendImage,ContentAlignment.TopLeft));
					}

					Image offlineImage = (Image)ResourceService.GetBitmap("TORTAVIA.NetView.Offline");
					for(int i=0;i<length;i++)
					{
						m_ImageList16X16.Images.Add(m_ImageList16X16.Images.Keys[i] + "Offline" , ImageService2.BuildImage(m_ImageList16X16.Images[i],offlineImage,ContentAlignment.BottomRight));
					}

					Image openImage = (Image)ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.Open");
					// The key is "DODeviceOpen". Reading ImageListHelper here runs that class's
					// static construction if it has not run yet.
					m_ImageList16X16.Images.Add(typeof(DODevice).Name + "Open",
						ImageService2.BuildImage(ImageListHelper.GetImage16X16(typeof(DODevice)),openImage,ContentAlignment.TopLeft));


					#endregion
				}
				
				return m_ImageList16X16;
			}
		}

		#endregion

		#region Methods
		/// <summary>
		/// 获取图标列表中的位置（图片数组中不一样）
		/// </summary>
		/// <param name="t"></param>
		/// <returns></returns>
		public static int GetImageIndex16X16(Type t)
		{
			// Touching ImageList16X16 ensures the list exists. Unknown names climb base types
			// while those derive from SubItem, and anything else gives -1.
			int i = ImageList16X16.Images.Keys.IndexOf(t.Name);
			if(i < 0 && t.BaseType.IsSubclassOf(typeof(SubItem)))
				i = GetImageIndex16X16(t.BaseType);

			return i;
		}
		/// <summary>
		/// 获取图标列表中的位置（图片数组中不一样）
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		public static int GetImageIndex16X16(object o)
		{	
			// This call is outside the try block, so a null argument throws here; it also ensures
			// m_ImageList16X16 is built for the direct field reads below.
			int imgIndex = GetImageIndex16X16(o.GetType());

			try
			{
				if(o is SubItem)
				{
					if(o is IConnectionState)
					{
						// Error and Offline use exact-type keys with no base-type fallback; any
						// other state keeps the type index found above.
						if((o as IConnectionState).ConnectionState == ConnectionState.Error)
							imgIndex = m_ImageList16X16.Images.Keys.IndexOf(o.GetType().Name + "DeviceDisconnect");
						else if((o as IConnectionState).ConnectionState == ConnectionState.Offline)
							imgIndex = m_ImageList16X16.Images.Keys.IndexOf(o.GetType().Name + "Offline");
						else if((o as IConnectionState).ConnectionState == ConnectionState.Connected)
						{
							imgIndex = m_ImageList16X16.Images.Keys.IndexOf(o.GetType().Name);
							if(imgIndex < 0)	//	如果取不到，就使用基类
							{
								Type t = o.GetType();
								if(t.BaseType.IsSubclassOf(typeof(SubItem)))
									imgIndex = m_ImageList16X16.Images.Keys.IndexOf(t.BaseType.Name);
							}
						}
					}
					else
					{
						Type t = o.GetType();
						imgIndex = m_ImageList16X16.Images.Keys.IndexOf(t.Name);
						if(imgIndex < 0 && t.BaseType.IsSubclassOf(typeof(SubItem)))
							imgIndex = GetImageIndex16X16(t.BaseType);
					}
					
					// for Video & Camera
					if (o is EncoderChildrenDevice)
					{
						// 摄像机和视频的图片窗口批量更新操作的时候调优
						EncoderChildrenDevice device = o as EncoderChildrenDevice;
						// The alarm key uses the exact type Name.
						if (device.Alarms.Count > 0)
							imgIndex = m_ImageList16X16.Images.Keys.IndexOf(device.GetType().Name + "Alarm");
						// Checked regardless of alarm count: any CameraDevice whose index is still
						// -1 here takes the CameraDeviceAlarm entry.
						if (imgIndex == -1 && device is CameraDevice)
						{
							imgIndex = m_ImageList16X16.Images.Keys.IndexOf(typeof(CameraDevice).Name + "Alarm");
						}
						if (o is CameraDevice)
						{
							CameraDevice camera = o as CameraDevice;
							// A playing camera replaces the earlier choice with the open image, or
							// its alarm variant when alarms exist.
							if (camera.IsPlaying)
							{
								imgIndex = m_ImageList16X16.Images.Keys.IndexOf("CameraDeviceOpen");
								if (device.Alarms.Count > 0)
								{
									imgIndex = m_ImageList16X16.Images.Keys.IndexOf("CameraDeviceOpenAlarm");
									foreach (Alarm alarm in camera.Alarms)
									{
									}
								}
							}
						}
					}
				}
				else if(o is Route)
				{
					Route route = o as Route;
					if(route.RouteState == RouteState.Connected || route.RouteState == RouteState.Logined)
					{
						imgIndex = m_ImageList16X16.Images.Keys.IndexOf("Route");
					}
					else
					{
						// Uses the disconnect copy generated for the "Route" entry.
						imgIndex = m_ImageList16X16.Images.Keys.IndexOf("RouteDeviceDisconnect");
					}
				}

                CameraSubItemPictureSelect cpback = new CameraSubItemPictureSelect();
                // Runs for every object and returns imgIndex unchanged except for cameras whose
                // DeviceType ID it handles.
                imgIndex = cpback.SelectImageIndex(o, imgIndex);
			}
			catch (Exception ex)
			{
				// Failures are logged at debug level, and the index reached so far is returned.
				LoggingService.Debug(ex.ToString());
			}
			return imgIndex;
		}
		#endregion

		
		#endregion
	}

    //用于控制摄像视频开窗口被点击时的显示
    public class CameraControlOpenPicture : IDevicePicture
    {
        private string m_DeviceType;
        private Image m_DeviceImage;
        public string DeviceType
        {
            get 
            {
                // Gives "CameraDeviceOpen", the key that ImageList16X16 adds and
                // GetImageIndex16X16 looks up.
                return typeof(CameraDevice).Name +"Open";
            }
        }

        public Image DeviceImage
        {
            get 
            {
                // Fetched from resources on each read.
                return ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.CameraDeviceOpen");
            }
        }
        
    }

}
