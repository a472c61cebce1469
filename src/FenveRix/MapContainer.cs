/*
 * Shows an office's map picture with one clickable layer per device or sub-office, and keeps the
 * layers and saved positions of that picture in step with editing, alarms and camera playback.
 * Setting Office builds a new OfficeMap and loads it from local storage or the server; the map
 * image and ItemLocation table become the picture and the layer list. Editing works on the layers,
 * and Save writes their positions back into ItemLocation before persisting. A history list records
 * visited offices for back and forward moves. Alarm and camera events redraw the affected layers,
 * and selections are reported to listeners and to the enclosing ViewControl.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Utility;

using ICSharpCode.Core;
using ImageMapControl;
using SixteenVideo;

namespace FenveRix
{
    /// <summary>
    /// MapContainer 的摘要说明。
    /// </summary>
    public class MapContainer : AbstractWorkAreaControl
    {
        private IContainer components;
        private ImageMapControl.ImageMapControl imageControl;
        /// <summary>
        /// FTP helper created per user in the constructor; it is passed to the tooltip and edit
        /// form, and IsInited gates the local fallback in LoadDeviceItems and MapContainer_Load.
        /// </summary>
        internal DeviceView.FTPServer ftp;
        private DeviceView.DeviceViewToolTip deviceToolTip;
        private DeviceView.FrmEditDeviceView frmED;
        /// <summary>
        /// Passed to every UCLayer as its ImageHeight in CreateLayer.
        /// </summary>
        private const int ImgHeight = 21;

        #region 组件设计器生成的代码
        private void InitializeComponent()
        {
            this.imageControl = new ImageMapControl.ImageMapControl();
            ((ISupportInitialize)(this.imageControl)).BeginInit();
            this.SuspendLayout();
            // 
            // imageControl
            // 
            this.imageControl.Dock = DockStyle.Fill;
            this.imageControl.AllowDrop = true;
            this.imageControl.IsUseRectangleSelect = false;
            this.imageControl.Location = new Point(0, 0);
            this.imageControl.Name = "imageControl";
            this.imageControl.Size = new Size(331, 356);
            this.imageControl.TabIndex = 1;
            this.imageControl.TabStop = false;
            // 
            // MapContainer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.imageControl);
            this.Name = "MapContainer";
            this.Size = new Size(331, 356);
            this.Load += new EventHandler(this.MapContainer_Load);
            ((ISupportInitialize)(this.imageControl)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region 事件
        /// <summary>
        /// Backing delegates for the three events; the rest of the class raises them directly after
        /// a null check.
        /// </summary>
        private EventHandler<IDNameEventArgs> setOfficeChange;
        private EventHandler<IDNameEventArgs> setDeviceChange;
        private EventHandler deviceTreeVisableChanged;

        public event EventHandler<IDNameEventArgs> SetOfficeChange
        {
            // Synchronized accessors lock on this instance, so adding and removing handlers from
            // several threads cannot lose a subscription.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { setOfficeChange += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { setOfficeChange -= value; }
        }

        public event EventHandler<IDNameEventArgs> SetDeviceChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { setDeviceChange += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { setDeviceChange -= value; }
        }

        public event EventHandler DeviceTreeVisableChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { deviceTreeVisableChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { deviceTreeVisableChanged -= value; }
        }
        #endregion

        #region Constructor
        static MapContainer()
        {
            // Registering the add-in's string and bitmap resources once per type makes the
            // GetString and GetBitmap keys used below resolvable before any instance exists.
            ResourceService.RegisterStrings("FenveRix.StringResources", typeof(MapContainer).Assembly);
            ResourceService.RegisterImages("FenveRix.BitmapResources", typeof(MapContainer).Assembly);
        }

        public MapContainer()
        {
            // 该调用是 Windows.Forms 设计器所必需的。
            InitializeComponent();
            // IsLocal is fixed here from the shared server settings and later decides whether
            // LoadOffice, Editable and saving go to local storage or the server.
            IsLocal = MapPictureServerInfo.Instance.IsLocalLoad;
            ftp = new DeviceView.FTPServer(ModuleManager.Instance.Context.User.ID);
            if (!MapPictureServerInfo.Instance.IsLocalLoad)
            {
                // On the server path IsInited turns true only when the FTP settings have been read
                // and this handler runs.
                ftp.ReadedFtpInfoServer += new EventHandler(ftp_ReadedFtpInfoServer);
                ftp.ReadServer(true); //加载设置信息
            }
            else
            {
                if (MapPictureServerInfo.Instance.IsGetFromFtp)
                {
                    ftp.ReadLocal();
                }else
                {
                    // Local loading without FTP needs no settings, so the helper is marked ready
                    // at once.
                    ftp.IsInited = true;
                }
            }
            this.DoubleBuffered = true;

            IImageMapControl imc = imageControl;
            imc.ExportLog += new ExportLogEventHandler(MapContainer_ExportLog);
            imc.LayersSelectedChanged += new EventHandler(iimage_LayersSelectedChanged);
            imc.LayersDoubleClick += new EventHandler(iimage_LayersDoubleClick);
            imc.LayersMouseHover += new EventHandler(iimage_LayersMouseHover);
            imageControl.DragEnter += new DragEventHandler(imageControl_DragEnter);
            imageControl.PreviewKeyDown += new PreviewKeyDownEventHandler(imageControl_PreviewKeyDown);
            imc.RefleshMaped += new EventHandler(iimage_RefleshMaped);
            // Toolbar and menu are built from the add-in tree, and handlers look up resources
            // registered in the static constructor.
            CreateToolBar();
            CreateContextMenu();
            // Subscribes to a process-wide alarm source; Dispose removes this handler again,
            // otherwise the singleton would keep the control alive.
            ModuleManager.Instance.AlarmRaised += new EventHandler<AlarmEventArgs>(Instance_AlarmRaised);
            #region 本地加载
            // m_Office is set directly, not through the Office property, so no map is loaded and
            // no history entry is made here; MapContainer_Load performs the first load.
            m_Office = ModuleManager.Instance.RootOffice;
            if (ModuleManager.Instance.IsLocalLogin)
                m_Office = ((Route)ModuleManager.Instance.DBRoute).RootOffice;
            #endregion
        }

        
        void iimage_RefleshMaped(object sender, EventArgs e)
        {
            // Only the local flag is cleared; imageControl.IsEditAble is left as it is, and the
            // Editable getter still reports false because it needs both.
            editable = false;
        }

        #endregion
        #region Dispose
        protected override void Dispose(bool disposing)
        {
            // Leaving edit mode through the property can ask the user whether to save pending
            // changes before the control goes away.
            if (Editable)
                Editable = false;
            ModuleManager.Instance.AlarmRaised -= new EventHandler<AlarmEventArgs>(Instance_AlarmRaised);
            // The cameras on the map outlive it as well, so their PlayingChanged handlers go too.
            if (imageControl.Layers != null)
                foreach (IMapLayer layer in imageControl.Layers)
                    if (layer.LayerInfo is CameraDevice)
                        (layer.LayerInfo as CameraDevice).PlayingChanged -= new EventHandler<EventArgs>(MapContainer_PlayingChanged);
            // Handlers above are detached whether or not disposing is true; only owned components
            // depend on it.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        void imageControl_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Delete removes only the most recently selected layer, and only after Delete's own
            // edit-mode check and confirmation.
            if (e.KeyData == Keys.Delete)
                if (imageControl.SelectedControls.Count > 0)
                    Delete(imageControl.SelectedControls[imageControl.SelectedControls.Count - 1]);
        }

        #region 告警
        /// <summary>
        /// Finds the first layer whose device is the alarm's device, flashes it to its new image
        /// and refreshes its tooltip; an encoder alarm also redraws every camera on that encoder.
        /// Errors are logged at debug level and not shown.
        /// </summary>
        void Instance_AlarmRaised(object sender, AlarmEventArgs e)
        {
            try
            {
                if (imageControl != null && imageControl.Layers != null)//加载设备
                {
                    Device device;
                    foreach (IMapLayer layer in imageControl.Layers)
                    {
                        device = layer.LayerInfo as Device;
                        if (device != null && e.Alarm.Device == device)
                        {
                            FlashAndUpdateImage(layer);
                            if (e.Alarm.Device is EncoderDevice)
                                SetEncoderChildPic(e.Alarm.Device as EncoderDevice);
                            layer.ToolTipText = GetDeviceToolTip(device);
                            // One device has at most one layer (DragEnter refuses duplicates), so
                            // the search stops at the first match.
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingService.Debug(ex);
            }

        }

        /// <summary>
        /// Redraws each camera layer whose EncoderDevice equals the given encoder, since a camera's
        /// icon depends on its encoder's connection state.
        /// </summary>
        private void SetEncoderChildPic(EncoderDevice ed)
        {
            CameraDevice cameraDevice;
            foreach (IMapLayer layer in imageControl.Layers)
            {
                cameraDevice = layer.LayerInfo as CameraDevice;
                if (cameraDevice != null && cameraDevice.EncoderDevice.Equals(ed))
                    FlashAndUpdateImage(layer);
            }
        }
        #endregion
        #region 拖拽

        /// <summary>
        /// The drag data text is read as a sub-item ID of the current office. The drop is accepted
        /// with Copy only if the item is not already in the saved ItemLocation table, belongs to
        /// this office, the map is editable, and no existing layer has the same ID; the ready-made
        /// layer is then put into the drag data for the map control to place.
        /// </summary>
        void imageControl_DragEnter(object sender, DragEventArgs e)
        {
            string id = Convert.ToString(e.Data.GetData(DataFormats.Text));
            SubItem item = m_Office.Items[id];
            if (item != null)
            {
                // The layer is built before the checks, at an empty location; the control sets the
                // real position on drop.
                IMapLayer layer = CreateLayer(item, PointF.Empty);

                ImageMapControl.IImageMapControl imc = imageControl;
                if (!m_OfficeMap.ItemLocation.ContainsKey(item) && m_Office.Items.Contains(item)&& imc.IsEditAble)
                {
                    bool insert = true;
                    SubItem iitem;
                    foreach (IMapLayer layers in imc.Layers)
                    {
                        iitem = layers.LayerInfo as SubItem;
                        if (iitem.ID == item.ID)
                        {
                            insert = false;
                            break;
                        }
                    }
                    if (insert)
                    {
                        e.Data.SetData(layer);
                        e.Effect = DragDropEffects.Copy;
                        return;
                    }
                }
            }
            // Any failed check, including an unknown ID, ends here and refuses the drop.
            e.Effect = DragDropEffects.None;
        }        
        #endregion
        #region 设备选取、双击、鼠标悬浮
        /// <summary>
        /// Tooltip window is created lazily and reused; it is shown only when Init accepts the
        /// device.
        /// </summary>
        void iimage_LayersMouseHover(object sender, EventArgs e)
        {
            if ((sender as IMapLayer).LayerInfo is Device)
            {
                if (deviceToolTip == null)
                    deviceToolTip = new DeviceView.DeviceViewToolTip();

                if (deviceToolTip.Init((sender as IMapLayer).LayerInfo as Device, ftp))
                {
                    Control c = sender as Control;
                    // Point(c.Size) places the tooltip at the layer's bottom-right corner in the
                    // layer's own coordinates.
                    deviceToolTip.Show(c, new Point(c.Size));
                }
            }
        }

        /// <summary>
        /// Double-clicking an office layer drills into that office, but only outside edit mode; a
        /// camera layer instead starts video playback for that layer.
        /// </summary>
        void iimage_LayersDoubleClick(object sender, EventArgs e)
        {
            IMapLayer layer = sender as IMapLayer;
            if (layer.LayerInfo is Office)
            {
                if (!editable)
                {
                    Office item = layer.LayerInfo as Office;
                    if (item != null)
                        Office = item;
                }
            }
            else if (layer.LayerInfo is CameraDevice)
            {
                PlayVideoCommand command = new PlayVideoCommand();
                command.Owner = layer;
                command.Run();
            }
        }

        /// <summary>
        /// The last entry of SelectedControls counts as the current selection; it is reported to
        /// SetDeviceChange listeners and, when the control sits four parents below a ViewControl,
        /// selected in the explorer too.
        /// </summary>
        void iimage_LayersSelectedChanged(object sender, EventArgs e)
        {
            if (imageControl.SelectedControls.Count > 0)
            {
                IMapLayer layer = imageControl.SelectedControls[imageControl.SelectedControls.Count - 1];
                SubItem item = layer.LayerInfo as SubItem;
                if (setDeviceChange != null)
                    setDeviceChange(this, new IDNameEventArgs(item));
                // Relies on a fixed nesting depth of hosting controls; any other depth skips the
                // explorer update.
                if (this.Parent.Parent.Parent.Parent is ViewControl)
                    (this.Parent.Parent.Parent.Parent as ViewControl).Explorer.SelectedViewContent.SelectItem(item);
            }
        }
        #endregion
        #region ImageMapControl
        void MapContainer_ExportLog(object sender, LogLever lever, object log)
        {
            LoggingService.Debug(log);
        }
        #endregion
        #region ftp
        /// <summary>
        /// Raised once the server FTP settings are read (see the constructor); marks the helper
        /// ready so later loads skip the local fallback.
        /// </summary>
        void ftp_ReadedFtpInfoServer(object sender, EventArgs e)
        {
            ftp.IsInited = true;
        }

        #endregion
        #region CreateToolbar、ContextMenu
        Timer m_Timer;
        ToolStrip m_ToolStrip;

        /// <summary>
        /// Only the first toolbar from the add-in path is used, and a 500 ms timer keeps its
        /// buttons' enabled and checked states current.
        /// </summary>
        private void CreateToolBar()
        {
            string toolbarpath = "/Zxvnms/Workbench/FenveRix/Toolbar";
            if (AddInTree.ExistsTreeNode(toolbarpath))
            {
                ToolStrip[] array = ToolbarService.CreateToolbars(this, toolbarpath);
                if (array != null)
                {
                    m_ToolStrip = array[0];
                    this.Controls.Add(m_ToolStrip);
                    m_Timer = new Timer();
                    m_Timer.Interval = 500;
                    m_Timer.Tick += new EventHandler(m_Timer_Tick);
                    m_Timer.Enabled = true;
                }
            }
        }

        void m_Timer_Tick(object sender, EventArgs e)
        {
            ToolbarService.UpdateToolbar(m_ToolStrip);
        }
        /// <summary>
        /// 右键菜谱
        /// </summary>
        private void CreateContextMenu()
        {
            // The menu is attached only when the add-in tree yields at least one item, so an empty
            // tree leaves the control without a context menu.
            string path = "/Zxvnms/Workbench/FenveRix/ContainerContextMenu";
            if (AddInTree.ExistsTreeNode(path))
            {
                ContextMenuStrip menu = MenuService.CreateContextMenu(this, path);
                if (menu != null && menu.Items.Count > 0)
                    ContextMenuStrip = menu;
            }


        }
        #endregion
        #region 加载地图图片
        //选择
        public void SelectMap()
        {
            // Picked images are copied into the local picture directory and the map path points at
            // that copy. A file already in the directory is used in place; a different file whose
            // name already exists there is refused with a warning, and nothing is changed.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = ResourceService.GetString("TORTAVIA.NetView.FenveRix.SelectMap");

            dialog.InitialDirectory = PictureFileManager.Instance.LocalPictureDirectory;
            dialog.Filter = "|*.jpg;*.jpeg;*.jpe;*.jfif;*.bmp;*.png";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string fileName = dialog.FileName;
                try
                {
                    // Example: picking C:\pics\floor.png gives the directory path plus floor.png;
                    // if that equals the picked path, the else branch loads it without copying.
                    string targetFileName = PictureFileManager.Instance.LocalPictureDirectory + new FileInfo(fileName).Name;
                    if (targetFileName != fileName)
                    {
                        if (File.Exists(targetFileName))                        
                            MessageService.ShowWarning(ResourceService.GetString("TORTAVIA.NetView.FenveRix.PictureNameErr"));                        
                        else
                        {
                            File.Copy(fileName, targetFileName);
                            Image image = new Bitmap(targetFileName);
                            InitImage(image);
                            // Only the in-memory OfficeMap path changes here; it is persisted by a
                            // later save.
                            m_OfficeMap.MapPath = targetFileName;
                        }
                    }
                    else
                    {
                        Image image = new Bitmap(targetFileName);
                        InitImage(image);
                        m_OfficeMap.MapPath = targetFileName;
                    }                                        
                }
                catch (Exception x)
                {
                    LoggingService.Error(x);
                    MessageService.ShowError(x.Message);
                }
            }
        }

        /// <summary>
        /// Setting Map to null, as LoadMap does when no picture is found, leaves the control
        /// without a background image.
        /// </summary>
        private void InitImage(Image image)
        {
            imageControl.Map = image;

        }
        /// <summary>
        /// 设置图片服务器信息
        /// </summary>
        public void SetServerInfo()
        {
            // Delegates to the shared picture file manager.
            PictureFileManager.Instance.SetServerInfo();
        }


        #region 设备树
        private bool isDeviceTreeVisable = true;

        /// <summary>
        /// Setting the value always raises DeviceTreeVisableChanged, even when it is unchanged.
        /// </summary>
        public bool IsDeviceTreeVisable
        {
            get { return isDeviceTreeVisable; }
            set
            {
                isDeviceTreeVisable = value;
                if (deviceTreeVisableChanged != null)
                    deviceTreeVisableChanged(this, new EventArgs());
            }
        }
        #endregion
        #region 加载设备图层

        /// <summary>
        /// 生产设备图层
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private IMapLayer CreateLayer(SubItem item, PointF layerLocation)
        {
            // Builds one map layer for an item: icon from GetDeviceImage, name, tooltip, per-layer
            // context menu, and the item stored as LayerInfo so handlers can find it again.
            IMapLayer layer = new UCLayer();
            if (item is CameraDevice)
            {
                // Detaching first keeps a camera laid out again, or dragged in again, at one handler.
                (item as CameraDevice).PlayingChanged -= new EventHandler<EventArgs>(MapContainer_PlayingChanged);
                (item as CameraDevice).PlayingChanged += new EventHandler<EventArgs>(MapContainer_PlayingChanged);
            }
            //获取设备名称位置
            (layer as UCLayer).ImageHeight = ImgHeight;

            layer.LayerImage = GetDeviceImage(item);
            layer.LayerLocation = layerLocation;
            layer.LayerName = item.Name;
            layer.ToolTipText = GetDeviceToolTip(item);
            layer.CreateContextMenu(GetDeviceMenu(layer as Control));
            layer.LayerInfo = item;
            layer.LayerLocationChanged += new EventHandler(layer_LayerLocationChanged);
            return layer;
        }

        void layer_LayerLocationChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds all layers from the saved ItemLocation table and hands them to the control in
        /// one assignment; the FTP helper falls back to local settings if it is still not ready.
        /// </summary>
        private void LoadDeviceItems()
        {
            List<IMapLayer> layers = new List<IMapLayer>();
            if (!ftp.IsInited)
            {
                ftp.InitFtpLocal();
            }
            foreach (KeyValuePair<SubItem, Point> sl in m_OfficeMap.ItemLocation)
                layers.Add(CreateLayer(sl.Key, new PointF(sl.Value.X, sl.Value.Y)));
            imageControl.Layers = layers;
        }

        /// <summary>
        /// A camera's playback state changed: the matching layer is flashed to its recomputed icon.
        /// Handlers are detached in Dispose and re-attached once per CreateLayer.
        /// </summary>
        void MapContainer_PlayingChanged(object sender, EventArgs e)
        {
            foreach (IMapLayer layer in imageControl.Layers)
            {
                CameraDevice cameraDevice = layer.LayerInfo as CameraDevice;
                if (sender == cameraDevice)
                {
                    FlashAndUpdateImage(layer);
                    break;
                }
            }
        }

        /// <summary>
        /// The old image is read before the new one is computed so that Flash gets both; the new
        /// image then stays as the layer's icon.
        /// </summary>
        private void FlashAndUpdateImage(IMapLayer layer)
        {
            Image orginImage = layer.LayerImage;
            Image newImage = GetDeviceImage(layer.LayerInfo as SubItem);
            (layer as UCLayer).Flash(orginImage, newImage);
            layer.LayerImage = newImage;
        }

        /// <summary>
        /// Icon choice, each later rule overriding the earlier one: the item's 16x16 image-list
        /// icon if it has one, the office bitmap for offices, then for a camera whose encoder state
        /// is not None either the disconnect or the offline image. Example: a camera on an encoder
        /// in DeviceDisconnect shows the image keyed "CameraDeviceDeviceDisconnect"; any other
        /// non-None state shows "CameraDeviceOffline". A null item or no match gives null.
        /// </summary>
        private Image GetDeviceImage(SubItem item)
        {
            Image img = null;
            if (item != null)
            {
                int ImageIndex;
                ImageIndex = ImageListHelperEx.GetImageIndex16X16(item);
                if (ImageIndex != -1)
                {
                    img = ImageListHelperEx.ImageList16X16.Images[ImageIndex];
                    img.Tag = ImageIndex;
                }
                if (item is Office)
                    img = ResourceService.GetBitmap("TORTAVIA.NetView.AddIns.FenveRix.office");

                //摄像机是否在线
                if (item is CameraDevice)
                {
                    CameraDevice cd = item as CameraDevice;
                    if (cd.EncoderDevice.ConnectionState != ConnectionState.None)
                    {
                        if (cd.EncoderDevice.ConnectionState == ConnectionState.DeviceDisconnect)
                        {
                            ImageIndex = ImageListHelperEx.ImageList16X16.Images.Keys.IndexOf("CameraDeviceDeviceDisconnect");
                        }
                        else
                        {
                            ImageIndex = ImageListHelperEx.ImageList16X16.Images.Keys.IndexOf("CameraDeviceOffline");
                        }
                        // If the state key is missing from the image list the camera keeps its
                        // normal icon.
                        if (ImageIndex != -1)
                        {
                            img = ImageListHelperEx.ImageList16X16.Images[ImageIndex];
                        }
                    }
                }
            }
            return img;
        }

        /// <summary>
        /// Tooltip is the item's name, followed by a colon and each current alarm's fault name.
        /// Example: a device "Cam1" with faults "F1" and "F2" gives "Cam1: F1 F2". A null item
        /// gives an empty string.
        /// </summary>
        private string GetDeviceToolTip(SubItem item)
        {
            string tip = "";
            if (item != null)
            {
                tip = item.Name;
                Device device = item as Device;
                if (device != null && device.Alarms.Count > 0)
                {
                    tip += ":";
                    foreach (Alarm alarm in device.Alarms)
                        tip += " " + alarm.Fault.Name;
                }
            }
            return tip;
        }

        /// <summary>
        /// 创建设备图层的右键菜谱
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private ContextMenuStrip GetDeviceMenu(Control c)
        {
            // Each layer gets its own menu built from the add-in tree with the layer control as
            // owner, so menu commands see which layer they came from.
            string path = "/Zxvnms/Workbench/FenveRix/ItemContextMenu";
            ContextMenuStrip menu = MenuService.CreateContextMenu(c, path);
            return menu;
        }
        #endregion
        /// <summary>
        /// Persists locally, leaves edit mode through the field only, redraws the map and reports
        /// success; failures are not caught here.
        /// </summary>
        public void LocalSave()
        {
            Save();
            editable = false;
            imageControl.RefreshMap();

            MessageService.ShowMessage(ResourceService.GetString("TORTAVIA.NetView.FenveRix.SaveSuccess"));
        }

        /// <summary>
        /// Rebuilds ItemLocation from the layers now on the map, so removed layers drop out and
        /// moved ones get their new places, then writes locally.
        /// </summary>
        private void Save()
        {
            // Cleared first so a following change of Editable does not ask again about the changes
            // being saved.
            imageControl.IsEdited = false;

            m_OfficeMap.ItemLocation.Clear();

            foreach (IMapLayer layer in imageControl.Layers)
                if (layer.LayerInfo != null)
                {
                    SubItem item = layer.LayerInfo as SubItem;
                    if (item != null)
                    {
                        // The item's own Location rounds up while the saved table truncates.
                        // Example: a layer at (10.4, 7.6) gives Location (11, 8) but a stored
                        // point of (10, 7).
                        item.Location = Point.Ceiling(layer.LayerLocation);
                        m_OfficeMap.ItemLocation.Add(item, new Point((int)layer.LayerLocation.X, (int)layer.LayerLocation.Y));
                    }
                }
            m_OfficeMap.LocalSave();
        }
        /// <summary>
        /// 从服务器加载
        /// </summary>
        public void ServerLoad()
        {
            // Loads the office map from the server and then draws it; any failure is logged and
            // shown to the user, and the previous picture stays.
            try
            {
                m_OfficeMap.ServerLoad();
                LoadMap();
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                MessageService.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// Turns the office map into what is on screen: resolves the picture path, loads the image,
        /// builds device layers and initialises the map. A missing or empty path or an unreadable
        /// file only logs, and the map is still set up with no picture and its layers.
        /// </summary>
        private void LoadMap()
        {
            Image image = null;
            if (m_OfficeMap.MapPath.Length > 0)
            {
                // A stored relative path is made absolute under the application folder, and the
                // OfficeMap keeps the absolute path from then on.
                if (!m_OfficeMap.MapPath.Contains(Application.StartupPath))
                    m_OfficeMap.MapPath = Application.StartupPath + m_OfficeMap.MapPath;
                if (File.Exists(m_OfficeMap.MapPath))
                {
                    
                    try
                    {
                        // The file is copied into memory and the image is built from a
                        // MemoryStream, so the picture file is not held open after loading.
                        FileStream fs = new FileStream(m_OfficeMap.MapPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                        int n = (int)fs.Length;
                        byte[] b = new byte[n];
                        fs.Read(b, 0, n);
                        fs.Close();
                        MemoryStream ms = new MemoryStream(b);
                        image = Image.FromStream(ms);
                    }
                    catch (System.Exception ex)
                    {
                        LoggingService.Error(ex);
                    }
                }
                else
                    LoggingService.Warn(string.Format("the path of office {0} is not exists", m_Office.Name));
            }
            else
                LoggingService.Warn(string.Format("the path of office{0} is empty", m_Office.Name));
            InitImage(image);
            LoadDeviceItems();
            imageControl.InitMap();
        }

        /// <summary>
        /// Same steps as LocalSave but persisted to the server; the wait cursor is restored in
        /// finally even when saving throws.
        /// </summary>
        public void ServerSave()
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                Save();
                m_OfficeMap.ServerSave();
                editable = false;
                imageControl.RefreshMap();

                MessageService.ShowMessage(ResourceService.GetString("TORTAVIA.NetView.FenveRix.SaveSuccess"));
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                MessageService.ShowMessage(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
        #endregion
        #region 定位并选中
        public void GoTo(SubItem si)
        {
            // Only items of the office now shown can be located; for them exactly the matching
            // layer ends up selected and every other layer is deselected.
            if (si.ParentOffice == m_Office && imageControl.Layers != null)
            {
                foreach (IMapLayer layer in imageControl.Layers)
                    if (layer.LayerInfo != null)
                    {
                        SubItem item = layer.LayerInfo as SubItem;
                        layer.IsSelected = item == si;
                    }
            }

        }
        #endregion
        #region 删除
        /// <summary>
        /// 删除图层
        /// </summary>
        /// <param name="layer"></param>
        public void Delete(IMapLayer layer)
        {
            // Removal needs edit mode, a layer that is on the map and the user's confirmation; the
            // table entry goes too, so the next Save persists the removal.
            if (Editable)
            {
                if (imageControl.Layers.Contains(layer))
                {
                    SubItem dev = layer.LayerInfo as SubItem;
                    if (dev != null && MessageService.AskQuestion(string.Format(ResourceService.GetString("TORTAVIA.NetView.FenveRix.DelMessage"), dev.Name)))
                    {
                        imageControl.RemoveLayer(layer);
                        if (m_OfficeMap != null)
                            m_OfficeMap.ItemLocation.Remove(dev);
                    }
                }
            }
        }
        /// <summary>
        /// 删除所有已选定的图层
        /// </summary>
        /// <returns></returns>
        public bool DeleteSelected()
        {
            // Returns true only when two or more layers are selected, whether or not the user
            // confirms; with one or none selected it removes nothing and returns false.
            if (Editable)
            {
                int n = 0;
                for (int i = 0; i < imageControl.Layers.Count; i++)
                {
                    IMapLayer layer = imageControl.Layers[i];
                    if (layer.IsSelected)
                    {
                        n++;
                        // Counting stops at two because only "more than one" matters.
                        if (n > 1)
                            break;
                    }
                }
                if (n > 1)
                {
                    if (MessageService.AskQuestion(ResourceService.GetString("TORTAVIA.NetView.FenveRix.DelAllMessage")))
                    {
                        int i = 0;
                        // The index only advances past layers that stay, because removing a layer
                        // moves the next one into the same position.
                        while (i < imageControl.Layers.Count)
                        {
                            IMapLayer layer = imageControl.Layers[i];
                            SubItem dev = layer.LayerInfo as SubItem;
                            if (layer.IsSelected && dev != null)
                            {
                                imageControl.RemoveLayer(layer);
                                if (m_OfficeMap != null)
                                    m_OfficeMap.ItemLocation.Remove(dev);
                            }
                            else
                                i++;
                        }
                    }
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        public void Clear()
        {
            // Unlike Delete and DeleteSelected this asks only for confirmation and does not check
            // edit mode.
            if (MessageService.AskQuestion(ResourceService.GetString("TORTAVIA.NetView.FenveRix.ClearAllDeviceMessage")))
            {
                int i = 0;
                // The index never advances, so the loop relies on RemoveLayer shrinking Layers
                // each time to reach the end.
                while (i < imageControl.Layers.Count)
                {
                    IMapLayer layer = imageControl.Layers[i];
                    imageControl.RemoveLayer(layer);
                }
                if (m_OfficeMap != null)
                    m_OfficeMap.ItemLocation.Clear();
            }
        }
        #endregion

        public void GotoVideo()
        {
            // Only marks this work area as not active; OnExplorerSelected ignores office
            // selections while it is inactive.
            IsActive = false;
        }

        #region Refresh
        /// <summary>
        /// Assigning null and then the same office forces the setter to reload, since assigning an
        /// unchanged value does nothing. It has no effect in edit mode, and neither step adds a
        /// history entry.
        /// </summary>
        public void Refresh()
        {
            Office o = m_Office;
            Office = null;
            Office = o;

        }

        #endregion
        #region 到上一个颈部

        /// <summary>
        /// Visited offices in order, with roolBackIndex pointing at the one shown; the Office
        /// setter maintains both.
        /// </summary>
        List<Office> roolBackOffices = new List<Office>();
        int roolBackIndex;

        public void RoolBackOffice()
        {
            if (CanRoolBack)
            {
                // The index is moved before SelectOffice assigns Office, so the setter finds the
                // office equal to the current history entry and leaves the history unchanged.
                // Example: [A, B, C] at index 2 goes back to index 1 and shows B, keeping C for
                // ForwardOffice.
                roolBackIndex--;
                SelectOffice();
            }
        }

        public bool CanRoolBack
        {
            get { return roolBackIndex > 0; }
        }
        #endregion

        #region 到前一个颈部
        public bool CanForwardOffice
        {
            // True only when an entry exists after the current one, e.g. index 0 of [A, B].
            get { return roolBackIndex < roolBackOffices.Count - 1 && roolBackOffices.Count > 1; }
        }

        public void ForwardOffice()
        {
            if (CanForwardOffice)
            {
                roolBackIndex++;
                SelectOffice();
            }
        }

        private void SelectOffice()
        {
            // Editing is ended first because the Office setter ignores changes while editing;
            // leaving edit mode may ask to save.
            Editable = false;
            Office = roolBackOffices[roolBackIndex];
            if (setDeviceChange != null)
                setDeviceChange(this, new IDNameEventArgs(m_Office));
            //设置选项卡中的选定设备
            if (this.Parent.Parent.Parent.Parent is ViewControl)
                (this.Parent.Parent.Parent.Parent as ViewControl).Explorer.SelectedViewContent.SelectItem(m_Office);
        }
        #endregion

        #region 到根局部
        internal void GoRootOffice()
        {
            // The root office of the current office's route; it is recorded in history like any
            // other move.
            Office = Office.IncludedRoute.RootOffice;
            if (setDeviceChange != null)
                setDeviceChange(this, new IDNameEventArgs(m_Office));
            if (this.Parent.Parent.Parent.Parent is ViewControl)
                (this.Parent.Parent.Parent.Parent as ViewControl).Explorer.SelectedViewContent.SelectItem(m_Office);
        }
        #endregion

        #region ILookupViewContent

        /// <summary>
        /// First real load: the constructor only stored the office, and the setter loads only once
        /// the control is created.
        /// </summary>
        void MapContainer_Load(object sender, EventArgs e)
        {
            LoadOffice(m_Office);
            this.DoubleBuffered = true;
            if (!ftp.IsInited)
            {
                ftp.InitFtpLocal();
            }

        }

        public override string TitleName
        {
            get
            {
                return ResourceService.GetString("TORTAVIA.NetView.FenveRix.BitMap");
            }
        }

        public override void OnExplorerDoAction(object sender, IDNameEventArgs e)
        {
        }

        public override void OnExplorerSelected(object sender, IDNameEventArgs e)
        {

            // An explorer office selection replaces the shown office only outside edit mode and
            // while this area is active; any sub-item selection is also located on the map unless
            // rectangle selection is on.
            if (!editable && this.IsActive && e.Item is Office)
            {
                Office = e.Item as Office;
            }
            if (e.Item is SubItem && !imageControl.IsUseRectangleSelect)
                GoTo(e.Item as SubItem);
        }

        #endregion
        #region IDeviceView 成员

        /// <summary>
        /// One edit form is reused until it is closed and disposed; it opens only for device
        /// layers, owned by this control's form.
        /// </summary>
        public void EditDeviceInfo(IMapLayer layer)
        {
            if (frmED == null || frmED.IsDisposed)
                frmED = new DeviceView.FrmEditDeviceView();

            Device dev = layer.LayerInfo as Device;

            if (dev != null)
            {
                frmED.Init(dev, ftp);
                frmED.Show(FindForm());
            }

        }
        #endregion
        #region Office
        private Office m_Office = null;

        public Office Office
        {
            get { return m_Office; }
            set
            {
                // Ignored while editing and when the office is unchanged. Otherwise the old map
                // data is dropped, the new office is loaded if the control is already created,
                // history is updated and SetOfficeChange is raised, also for null.
                if (!editable && m_Office != value)
                {
                    m_Office = value;
                    m_OfficeMap = null;
                    if (Created)
                    {
                        LoadOffice(m_Office);

                        // Navigation history: a new office is appended after the current index,
                        // and any forward entries are dropped first. Example: history [A, B, C] at
                        // index 1 (B); going to D gives [A, B, D] at index 2.
                        // Refresh assigns null first: that step is not recorded.
                        if (m_Office != null && roolBackOffices.Count == 0)
                        {
                            roolBackOffices.Add(m_Office);
                            roolBackIndex = roolBackOffices.Count - 1;
                        }
                        else
                            if (m_Office != null && !m_Office.Equals(roolBackOffices[roolBackIndex]))
                            {
                                if (roolBackOffices.Count > roolBackIndex + 1)
                                    roolBackOffices.RemoveRange(roolBackIndex + 1, roolBackOffices.Count - roolBackIndex - 1);
                                roolBackOffices.Add(m_Office);
                                roolBackIndex = roolBackOffices.Count - 1;
                            }
                    }
                    if (setOfficeChange != null)
                        setOfficeChange.Invoke(this, new IDNameEventArgs(m_Office));
                }
            }
        }

        private OfficeMap m_OfficeMap;

        /// <summary>
        /// A null office disables the control; otherwise a fresh OfficeMap is loaded from local
        /// storage or the server according to IsLocal.
        /// </summary>
        private void LoadOffice(Office office)
        {
            if (office != null)
            {
                this.Enabled = true;

                m_OfficeMap = new OfficeMap(office);
                if (IsLocal)
                {
                    LocalLoadMapPicture();
                }
                else
                {
                    ServerLoad();
                }
            }
            else
                this.Enabled = false;
        }
        #endregion
        #region Editable
        private bool editable;
        /// <summary>
        /// 当前编辑区是否可编辑
        /// </summary>
        public bool Editable
        {
            // True only when both the control's flag and the local flag are set, so clearing
            // either one ends editing as far as callers can tell.
            get { return imageControl.IsEditAble && editable; }
            set
            {
                // Both flags are set before the check, so the save methods below then clear
                // editable again. Pending edits are saved after a yes, and a no redraws the map.
                imageControl.IsEditAble = value;
                editable = value;
                if (imageControl.IsEdited)
                {
                    if (MessageService.AskQuestion(ResourceService.GetString("TORTAVIA.NetView.FenveRix.IgnoreChanges")))
                    {
                        if (IsLocal)
                            LocalSave();
                        else
                            ServerSave();
                    }
                    else
                        imageControl.RefreshMap();
                }
            }
        }

        #endregion
        #region Selected
        public bool IsRectangleSelected
        {
            get { return imageControl.IsRectangleSelected; }
        }

        public bool IsUseRectangleSelect
        {
            get { return imageControl.IsUseRectangleSelect; }
            set { imageControl.IsUseRectangleSelect = value; }
        }

        /// <summary>
        /// One entry per selected layer; layers whose info is not a SubItem give null entries.
        /// </summary>
        public List<SubItem> SelectControl
        {
            get
            {
                List<SubItem> list = new List<SubItem>();
                if (imageControl.SelectedControls != null)
                    foreach (IMapLayer uc in imageControl.SelectedControls)
                        list.Add(uc.LayerInfo as SubItem);
                return list;
            }
        }
        #endregion


        #region local
        /// <summary>
        /// Set once in the constructor from the server settings; chooses local or server loading
        /// and saving.
        /// </summary>
        public bool IsLocal;
        /// <summary>
        /// 从本地加载
        /// </summary>
        public void LocalLoadMapPicture()
        {
            // Needs m_OfficeMap, which LoadOffice creates just before calling this.
            m_OfficeMap.LocalLoad();
            LoadMap();
        }
        #endregion
    }
}
