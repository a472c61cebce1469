/*
 * Builds the 16x16 image lists for tree nodes and maps an item's type and state to an index in
 * them. ImageList16X16 builds a base list whose leading entries follow Office.SubItemTypes order
 * and records its length in m_BaseImageCount. GetImageListWithState appends four overlaid copies
 * of that base block, so a state is chosen by adding a multiple of m_BaseImageCount to a base
 * index. The static constructor builds both lists and rebuilds them on login, and
 * UpdateTreeViewIcon applies the arithmetic to TreeNodes. ImageService2.BuildImage draws the
 * badges onto the icons.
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
    public static class ImageListHelper
    {
        #region Feilds
        /// <summary>
        /// 小图标列表
        /// </summary>
        private static ImageList m_ImageList16X16 = null;
        /// <summary>
        /// 带状态的小图标（正常状态、中断状态、挂起状态）
        /// </summary>
        private static ImageList m_ImageList16X16WithState = null;
        /// <summary>
        /// 大图标列表
        /// </summary>
        private static ImageList m_ImageList32X32 = null;

        /// <summary>
        /// Size of the most recently built base list; every state offset is a multiple of it. It is
        /// written as a side effect of each ImageList16X16 read.
        /// </summary>
        private static int m_BaseImageCount = 0;
        /// <summary>
        /// Route icon loaded once and shared by both Route entries of every base list.
        /// </summary>
        private static Image routeImage = (Image)ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Route");
        #endregion

        #region Methods

        #region Properties
        /// <summary>
        /// 获取根表16x16图标的总数
        /// </summary>
        public static int Image16x16Count
        {
            get
            {
                // Counts the whole last base build, including the Route and keyed subtype entries,
                // not only SubItemTypes.Count.
                return m_BaseImageCount;
            }
        }
        /// <summary>
        /// 小图标列表
        /// </summary>
        public static ImageList ImageList16X16
        {
            // Each read builds and returns a new list and overwrites m_BaseImageCount, so an
            // earlier list or count can differ from it after Office.SubItemTypes changes.
            get
            {
                ImageList List16 = new ImageList();
                List16.ColorDepth = ColorDepth.Depth32Bit;

                //	初始化ImageList16X16

                foreach (Type t in Office.SubItemTypes)
                {
                    // One unkeyed image per type, in SubItemTypes order, so a type's position in
                    // that list is its image index; GetImageIndex16X16 relies on this.
                    List16.Images.Add(UIInfo.GetUIInfo(t).Image);
                }

                // Keyed so route lookups can use IndexOfKey; with N types, "Route" sits at index
                // N.
                List16.Images.Add("Route", routeImage);
                // A second copy, keyed by Route's GUID plus "Route", matching the GUID-plus-key
                // naming used for subtype images below.
                List16.Images.Add(typeof(Route).GUID+ "Route", routeImage);

                //把所有的图例添加到小图例列表
                try
                {
                    foreach (Type t in Office.SubItemTypes)
                    {
                        UIInfo info = UIInfo.GetUIInfo(t);
                        if (info.Images != null)
                        {
                            for (int i = 0; i < info.Images.Count; i++)
                            {
                                // Keys are the type's GUID string followed by the UIInfo key,
                                // which GetImageIndex16X16(Type, string) rebuilds to find them.
                                // These entries fall inside m_BaseImageCount, so they also get
                                // state overlays.
                                List16.Images.Add(t.GUID.ToString() + info.Images.Keys[i], info.Images[i]);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure stops adding subtype images, but the list is still counted and
                    // returned with whatever was already added.
                    LoggingService.Error("ImageListHelper.ImageList16X16 create subtype image error:" + ex);
                }

                // Example: 10 types, 2 route entries and 12 subtype images give a base count of
                // 24.
                m_BaseImageCount = List16.Images.Count;
                return List16;
            }
        }

        /// <summary>
        /// 大图标列表
        /// </summary>
        public static ImageList ImageList32X32
        {
            get
            {
                return m_ImageList32X32;
            }
        }
        #endregion

        #region private methods
        #region 取得创建16X16 已添加状态图片的ImageList
        public static ImageList GetImageListWithState()
        {
            // Starts from a fresh base build, so its first m_BaseImageCount indexes match
            // m_ImageList16X16 when both are built from the same type list.
            ImageList List16 = ImageList16X16;

            //根据16X16 imagelist 为断链
            Image deviceDisconnectImage = (Image)ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.DeviceDisconnect");
            // Block 1 (disconnect badge, used for ConnectionState.Error and for NoVideo alarms):
            // entry i lands at i + m_BaseImageCount. Overlays are unkeyed and are reached only by
            // offset.
            for (int i = 0; i < m_BaseImageCount; i++)
            {
                List16.Images.Add(ImageService2.BuildImage(List16.Images[i], deviceDisconnectImage, ContentAlignment.BottomRight));
            }
            Image deviceAlarmImage = (Image)ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.Device.Alarm");
            // Block 2 (alarm badge) puts entry i at i + 2 × m_BaseImageCount.
            for (int i = 0; i < m_BaseImageCount; i++)//创建有告警的图片，并根据16X16 imagelist 重画上去
            {
                List16.Images.Add(ImageService2.BuildImage(List16.Images[i], deviceAlarmImage, ContentAlignment.BottomRight));
            }

            Image suspendImage = (Image)ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.Suspend");
            // Block 3 (suspend badge, top left) puts entry i at i + 3 × m_BaseImageCount;
            // UpdateTreeViewIcon does not select it.
            for (int i = 0; i < m_BaseImageCount; i++)//创建挂起图片，并根据16X16 imagelist 重画上去
            {
                List16.Images.Add(ImageService2.BuildImage(List16.Images[i], suspendImage, ContentAlignment.TopLeft));
            }

            Image offlineImage = (Image)ResourceService.GetBitmap("TORTAVIA.NetView.Offline");
            // Block 4 (offline) puts entry i at i + 4 × m_BaseImageCount. With a base of 24, a
            // type at index 3 shows normal 3, disconnect 27, alarm 51, suspend 75 and offline 99.
            for (int i = 0; i < m_BaseImageCount; i++)//创建Offline图片，并根据16X16 imagelist 重画上去
            {
                List16.Images.Add(ImageService2.BuildImage(List16.Images[i], offlineImage, ContentAlignment.BottomRight));
            }

            Image openImage = (Image)ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.Open");
            // Keyed extras follow the four blocks and are found by key, not offset. GetImage16X16
            // reads m_ImageList16X16, so that field must already be set; the static constructor
            // assigns it first.
            List16.Images.Add("OpenDO",
                ImageService2.BuildImage(ImageListHelper.GetImage16X16(typeof(DODevice)), openImage, ContentAlignment.TopLeft));

            //打开的摄像图片的创建
            Image cameraOpenImage = (Image)ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.CameraDeviceOpen");
            List16.Images.Add("CameraOpen", cameraOpenImage);
            //打开的摄像机并有告警的图片的创建
            cameraOpenImage = ImageService2.BuildImage((Image)ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.CameraDeviceOpen"), (Image)ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.Device.Alarm"), ContentAlignment.BottomRight);
            List16.Images.Add("CameraOpenAlarm", cameraOpenImage);

            //打开的摄像机并无视频的图片的创建
            cameraOpenImage = ImageService2.BuildImage((Image)ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.CameraDeviceOpen"), (Image)ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.DeviceDisconnect"), ContentAlignment.BottomRight);
            List16.Images.Add("CameraOpenNoVideo", cameraOpenImage);

            // Looked up under this exact key by GetRouteDisconnectImageIndex16X16.
            Image routeDisconnectedImage = ImageService2.BuildImage((Image)ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Route"), (Image)ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.DeviceDisconnect"), ContentAlignment.BottomRight);
            List16.Images.Add("RouteDisconneced", routeDisconnectedImage);

            return List16;
        }

        #endregion

        #region 链路状态改变刷新图片
        /// <summary>
        /// 链路状态改变刷新图片
        /// </summary>
        /// <param name="node"></param>
        public static void UpdateTreeViewIcon(TreeNode node)
        {
            TreeView tv = node.TreeView;

            #region 设备和图元
            SubItem subitem = node.Tag as SubItem;
            if (subitem != null)
            {
                // Base index from the item's type; the state offsets below are added to it.
                int imgIndex = GetImageIndex16X16(subitem.GetType());

                if (subitem is IConnectionState)//并没有全部实现，只有几个设备实现了
                {
                    // Error uses block 1 and Offline uses block 4. Any state other than these and
                    // Connected leaves the node's previous ImageIndex unchanged.
                    if ((subitem as IConnectionState).ConnectionState == ConnectionState.Error)
                        node.ImageIndex = imgIndex + m_BaseImageCount;
                    else if ((subitem as IConnectionState).ConnectionState == ConnectionState.Offline)
                        node.ImageIndex = imgIndex + m_BaseImageCount * 4;//离线状态
                    else if ((subitem as IConnectionState).ConnectionState == ConnectionState.Connected)
                        node.ImageIndex = imgIndex;
                }
                else
                {
                    node.ImageIndex = imgIndex;
                }

                // Encoder child devices then override the connection-state result according to
                // their alarms.
                if (subitem is EncoderChildrenDevice)
                {
                    Device device = subitem as Device;
                    if(subitem is CameraDevice)
                    {
                        CameraDevice camera = subitem as CameraDevice;
                        // Cameras use the key lookup, so a camera whose DeviceType ID matches a
                        // keyed subtype image gets that image's index, and the offsets below land
                        // on that image's overlays. A null DeviceType falls back to the type
                        // index.
                        imgIndex = GetImageIndex16X16(typeof(CameraDevice),
                            camera.DeviceType == null ? null : camera.DeviceType.ID);
                        node.ImageIndex = imgIndex;
                    }
                    if (device.Alarms.Count > 0)
                    {
                        // Any alarm selects block 2.
                        node.ImageIndex = imgIndex + m_BaseImageCount * 2;
                    }
                    foreach (Alarm item in device.Alarms)
                    {
                        // A NoVideo alarm beats the general alarm image and selects block 1; the
                        // loop stops at the first one.
                        if (item.Fault == Alarm.NoVideo)
                        {
                            node.ImageIndex = imgIndex + m_BaseImageCount;
                            break;
                        }
                    }
                }
                // The selected state shows the same image, since no separate selected set is
                // built.
                node.SelectedImageIndex = node.ImageIndex;
            }

            #endregion
            #region 路由
            else
            {
                // Tags that are neither SubItem nor Route keep their current images.
                if (node.Tag is Route)
                {
                    Route route = node.Tag as Route;
                    // Only Connected and Logined count as up; every other RouteState shows the
                    // disconnected route icon.
                    if (route.RouteState == RouteState.Connected || route.RouteState == RouteState.Logined)
                    {
                        // Index taken from the base list, which equals the with-state index
                        // because both lists share the same leading entries.
                        node.ImageIndex = GetRouteImageIndex16X16();
                    }
                    else
                    {
                        node.ImageIndex = GetRouteDisconnectImageIndex16X16();
                    }

                    node.SelectedImageIndex = node.ImageIndex;
                }
            }

            #endregion

        }
        #endregion

        #endregion


        #region Constructor
        static ImageListHelper()
        {
            // Order matters, because GetImageListWithState calls GetImage16X16, which reads
            // m_ImageList16X16.
            m_ImageList16X16 = ImageList16X16;
            m_ImageList16X16WithState = GetImageListWithState();

            //数据库连接成功后才会更新SubItemTypes，此处需要重新设置值
            ModuleManager.Instance.Logined += new EventHandler<EventArgs>(Instance_Logined);
        }

        /// <summary>
        /// Rebuilds both lists, and with them m_BaseImageCount and every offset, so indexes
        /// computed before login may point elsewhere afterwards.
        /// </summary>
        static void Instance_Logined(object sender, EventArgs e)
        {
            m_ImageList16X16 = ImageList16X16;
            m_ImageList16X16WithState = GetImageListWithState();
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
            // A type listed in Office.SubItemTypes uses its position. Otherwise, if its base type
            // still derives from SubItem, the lookup recurses on it; failing that, Route maps to
            // its keyed entry, and anything else stays -1.
            int i = Office.SubItemTypes.IndexOf(t);
            if (i < 0)
            {
                if (t.BaseType.IsSubclassOf(typeof(SubItem)))
                    i = GetImageIndex16X16(t.BaseType);
                else if (t == typeof(Route))
                    i = GetRouteImageIndex16X16();
            }

            return i;
        }

        public static int GetImageIndex16X16(Type t,string key)
        {
            // A non-empty key is tried first as the exact type's GUID plus key in the with-state
            // list, with no base-type climbing. A missing entry, or a null or empty key, falls
            // back to the plain type index.
            if(!String.IsNullOrEmpty(key))
            {
                int imgIndex = -1;
                string imageName = t.GUID.ToString() + key;
                if(m_ImageList16X16WithState.Images.ContainsKey(imageName))
                {
                    imgIndex = m_ImageList16X16WithState.Images.IndexOfKey(imageName);
                }
                else
                {
                    imgIndex = GetImageIndex16X16(t);
                }

                return imgIndex;
            }
            else
            {
                return GetImageIndex16X16(t);
            }
        }

        /// <summary>
        /// 获取图标列表中的位置（图片数组中不一样）  
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        [Obsolete("不用选中的图片集合")]
        public static int GetSelectedImageIndex16X16(Type t)
        {
            // Offsets by the type count, not by m_BaseImageCount.
            return GetImageIndex16X16(t) + Office.SubItemTypes.Count;
        }

        /// <summary>
        /// 获取大图标的参数（暂时未用）
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static int GetImageIndex32X32(Type t)
        {
            return 0;
        }

        /// <summary>
        /// 获取小图标
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static Image GetImage16X16(Type t)
        {
            // An unknown type resolves to -1, which the collection indexer rejects.
            return m_ImageList16X16.Images[GetImageIndex16X16(t)];
        }

        /// <summary>
        /// 获取小图标
        /// </summary>
        /// <param name="t"></param>
        /// <param name="key">类型</param>
        /// <returns></returns>
        public static Image GetImage16X16(Type t, string key)
        {
            // Reads the with-state list, where keyed subtype images can be found.
            return m_ImageList16X16WithState.Images[GetImageIndex16X16(t, key)];
        }
        /// <summary>
        /// 获取路由图标
        /// </summary>
        /// <returns></returns>
        public static Image GetRouteImage16X16()
        {
            return m_ImageList16X16.Images["Route"];
        }

        /// <summary>
        /// 获取路由图片序号
        /// </summary>
        /// <returns></returns>
        public static int GetRouteImageIndex16X16()
        {
            return m_ImageList16X16.Images.IndexOfKey("Route");
        }
        /// <summary>
        /// 获取断链的路由图片序号
        /// </summary>
        /// <returns></returns>
        public static int GetRouteDisconnectImageIndex16X16()
        {
            // The key exists only in the with-state list, so this index is meant for that list.
            return m_ImageList16X16WithState.Images.IndexOfKey("RouteDisconneced");
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// 图片创建工具方法（使用Graphic类）
    /// </summary>
    public class ImageService2
    {
        /// <summary> 
        /// 创建带小图片的大图标 
        /// </summary> 
        /// <param name="bigImage">大图</param> 
        /// <param name="smallImage">小图</param> 
        /// <param name="imageAlign">小图在大图中的位置</param> 
        /// <returns></returns> 
        public static Image BuildImage(Image bigImage, Image smallImage, ContentAlignment imageAlign)
        {
            #region 创建带小图片的大图标

            // The result always has bigImage's size; smallImage is drawn unscaled at an offset
            // chosen by imageAlign.
            Image src = bigImage; //大图片 
            int srcWidth = src.Width;
            int srcHeigth = src.Height;
            // Format32bppRgb has no alpha channel, so bigImage is first drawn onto an opaque
            // canvas.
            Bitmap image = new Bitmap(srcWidth, srcHeigth, PixelFormat.Format32bppRgb);

            // Mono gives ImageList images a resolution of 0, which SetResolution refuses.
            if (src.HorizontalResolution > 0)
                image.SetResolution(src.HorizontalResolution, src.VerticalResolution);
            Graphics graphics = Graphics.FromImage(image);

            Image target = smallImage; //小图片 
            int targetWidth = target.Width;
            int targetHeigth = target.Height;
            graphics.DrawImage(src,//为了保证输出图片的质量，重新替换掉了图片大小固定为大图片大小（例如32X32） 
              new Rectangle(0, 0, srcWidth, srcHeigth), 0, 0, srcWidth, srcHeigth, GraphicsUnit.Pixel);
            // The copy, not the canvas, receives MakeTransparent and the badge, and it is what
            // gets returned.
            Bitmap bitmap = new Bitmap(image);
            if (src.HorizontalResolution > 0)
                bitmap.SetResolution(src.HorizontalResolution, src.VerticalResolution);
            // Runs before the badge is drawn, so only the icon's pixels are made transparent, not
            // the badge's.
            bitmap.MakeTransparent();
            Graphics graphics1 = Graphics.FromImage(bitmap);
            // Empty attributes, so the badge is drawn with no color adjustment.
            ImageAttributes attr = new ImageAttributes();
            int destX = 0; //目标偏移量 
            int destY = 0; //目标偏移量 
            int imgWidth = smallImage.Width;
            int imgHeight = smallImage.Height;
            // TopLeft and any unlisted value keep (0,0). Example: a 16x16 icon with an 8x8 badge
            // gives (8,8) for BottomRight and (4,4) for MiddleCenter. A badge larger than the icon
            // gives negative offsets.
            if (imageAlign == ContentAlignment.TopCenter)
                destX = (src.Size.Width - imgWidth) / 2;
            else if (imageAlign == ContentAlignment.TopRight)
                destX = src.Size.Width - imgWidth;
            else if (imageAlign == ContentAlignment.MiddleLeft)
                destY = (src.Size.Height - imgHeight) / 2;
            else if (imageAlign == ContentAlignment.MiddleCenter)
            {
                destX = (src.Size.Width - imgWidth) / 2;
                destY = (src.Size.Height - imgHeight) / 2;
            }
            else if (imageAlign == ContentAlignment.MiddleRight)
            {
                destX = src.Size.Width - imgWidth;
                destY = (src.Size.Height - imgHeight) / 2;
            }
            else if (imageAlign == ContentAlignment.BottomLeft)
                destY = src.Size.Height - imgHeight;
            else if (imageAlign == ContentAlignment.BottomCenter)
            {
                destX = (src.Size.Width - imgWidth) / 2;
                destY = src.Size.Height - imgHeight;
            }
            else if (imageAlign == ContentAlignment.BottomRight)
            {
                destX = src.Size.Width - imgWidth;
                destY = src.Size.Height - imgHeight;
            }

            // The source rectangle is the whole badge and the destination has the same size, so no
            // scaling happens.
            graphics1.DrawImage(target, new Rectangle(
                destX, destY, target.Width, target.Height),
                0, 0, targetWidth, targetHeigth, GraphicsUnit.Pixel, attr);

            src = bitmap;
            graphics.Dispose();
            graphics1.Dispose();

            return src;
            #endregion
        }
    }

}
