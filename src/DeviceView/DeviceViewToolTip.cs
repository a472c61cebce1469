/*
 * Shows a device's details in a semi-transparent 360x360 drop-down that hosts a UCDeviceView. Init
 * fills the view from the Device and from its locally read DeviceXml, and starts a background
 * picture download when the local picture file is missing. The first Show also calls Reflesh,
 * which downloads the device's XML by FTP on a worker thread and fetches the picture again when
 * the new update time is later than the local one or either time fails to parse. UI work from the
 * workers goes back through tsdd.Invoke. When shown against a control, a 100 ms timer hides the
 * drop-down once the pointer has left both that control and the view.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using System.ComponentModel;
using ICSharpCode.Core;
using System.Drawing.Imaging;

namespace DeviceView
{
    public class DeviceViewToolTip
    {
        private ToolStripControlHost tsch;
        private ToolStripDropDown tsdd;
        /// <summary>
        /// Holds the data last read by GetXmlData; its UpdateTime is the local time that
        /// backWork_DoWork compares against, so Init must run before Reflesh.
        /// </summary>
        private DeviceXml deviceXml;
        private Device device;
        private FTPServer ftp;
        private UCDeviceView ucDevice;
        private Timer timer1 = new Timer();
        /// <summary>
        /// Makes Show start Reflesh only on its first call.
        /// </summary>
        private bool isFirst = true;
        /// <summary>
        /// Control the drop-down was last shown against; null means it was shown at a screen point,
        /// and then the timer never hides it.
        /// </summary>
        private Control parentControl = null;

        /// <summary>
        /// Registers this assembly's string resources with ResourceService once, before any
        /// instance exists.
        /// </summary>
        static DeviceViewToolTip()
        {
            ICSharpCode.Core.ResourceService.RegisterStrings("DeviceView.StringResources", typeof(DeviceViewToolTip).Assembly);
        }

        public DeviceViewToolTip(Device device, FTPServer ftp)
            :this()
        {
            Init(device, ftp);
        }

        /// <summary>
        /// The timer only ticks after Show starts it for an anchored display.
        /// </summary>
        public DeviceViewToolTip()
        {
            timer1.Interval = 100;
            timer1.Tick +=new EventHandler(timer1_Tick);
        }

        /// <summary>
        /// Throws on a null device. Only a missing or disposed drop-down, view or host is rebuilt,
        /// so calling Init again for another device reuses the same controls and overwrites their
        /// fields. Returns whether the local XML could be read.
        /// </summary>
        public bool Init(Device device, FTPServer ftp)
        {
            if (device == null)
            {
                throw new Exception("device can't be null");
            }
            this.device = device;
            this.ftp = ftp;

            if (tsdd == null || tsdd.IsDisposed)
            {
                this.tsdd = new ToolStripDropDown();
                this.tsdd.AutoSize = false;
                this.tsdd.Size = new System.Drawing.Size(360, 360);
                this.tsdd.Opacity = 0.8;
            }

            if (this.ucDevice == null || this.ucDevice.IsDisposed)
            {
                ucDevice = new UCDeviceView();
                ucDevice.Size = tsdd.Size;
                ucDevice.Location = Point.Empty;
                ucDevice.Dock = DockStyle.Fill;
            }

            if (tsch == null || tsch.IsDisposed)
            {
                tsch = new ToolStripControlHost(ucDevice);
                tsch.AutoSize = false;
                tsch.Size = tsdd.Size;
                // Clearing first keeps a rebuilt host from sitting beside an earlier one in the
                // drop-down.
                tsdd.Items.Clear();
                tsdd.Items.Add(tsch);
            }

            return GetData();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Hides only when the pointer is over neither the anchor control nor the view.
            // Stopping the timer means the next anchored Show must start it again.
            if (parentControl != null && !IsCapture(parentControl) && !IsCapture(ucDevice))
            {
                Hide();
                timer1.Stop();
            }
        }

        /// <summary>
        /// On success the fields are copied into the view, and the PictureName setter loads the
        /// image if that file exists. On failure every field is set to "", which also clears any
        /// shown picture. Returns whether the read succeeded.
        /// </summary>
        private bool GetXmlData(UCDeviceView ucDevice)
        {
            deviceXml = new DeviceXml();
            if (deviceXml.ReadXml(device.ID))
            {
                ucDevice.Locality = deviceXml.Locality;
                ucDevice.Describe = deviceXml.Describe;
                ucDevice.PictureName = deviceXml.PictureName;
                //下载图片，但是不对台图片展示，由刷新方法中进行图片展示
                if (!System.IO.File.Exists(deviceXml.PictureName))
                {
                    // After a successful download, picWork_DoWork calls GetXmlData again on the UI
                    // thread.
                    DownLoadPic(deviceXml.PicName);
                }
                return true;
            }
            else
            {
                ucDevice.Locality = "";
                ucDevice.Describe = "";
                ucDevice.PictureName = "";
                return false;
            }
        }

        private void GetDeviceData(UCDeviceView ucDevice)
        {
            ucDevice.ReadOnly = true;
            ucDevice.DeviceName = device.Name;
            ucDevice.AlarmCount = this.device.Alarms.Count.ToString();
            // Coordinates are joined as "X,Y", e.g. a location of (30, 90) gives "30,90".
            ucDevice.LocationStr = device.Location.X.ToString() + "," + device.Location.Y.ToString();
        }

        private bool GetData()
        {
            GetDeviceData(ucDevice);
            return GetXmlData(ucDevice);
        }

        /// <summary>
        /// Each call creates its own worker, which the shared completed handler disposes.
        /// </summary>
        public void Reflesh()
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(backWork_DoWork);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backWork_RunWorkerCompleted);
            bw.RunWorkerAsync(this.ucDevice);
        }

        private void backWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
           BackgroundWorker bw = sender as BackgroundWorker;
           if (bw != null)
           {
               bw.Dispose();
           }
        }

        private void backWork_DoWork(object sender, DoWorkEventArgs e)
        {
            //检查配置文件是否可以校验。存在并且修改时间大于本地修改时间，说明需要更新配置，
            //已经要更新配置，图片重新下载
            if (ftp != null && ftp.CanFtpUse())
            {
                bool isDownload = false;
                try
                {
                    // A failed download is only logged, and isDownload stays false, so nothing
                    // further happens.
                    isDownload = ftp.DownLoadFile(device.ID + ".xml");
                }
                catch
                {
                    LoggingService.Warn(device.Name + "不存在信息配置文件");
                }

                UCDeviceView ucDevice = e.Argument as UCDeviceView;

                // Invoke needs the drop-down's handle, so nothing is marshalled before the
                // drop-down has been created.
                if (isDownload && ucDevice != null && tsdd.Created)
                {
                    tsdd.Invoke(new EventHandler(
                        delegate(object send, EventArgs ee)
                        {
                            DeviceXml deviceXmlTmp = new DeviceXml();
                            if (deviceXmlTmp.ReadXml(device.ID))
                            {
                                DateTime ftpTime = DateTime.MinValue;
                                DateTime localTime = DateTime.MinValue;
                                bool b = DateTime.TryParse(deviceXmlTmp.UpdateTime, out ftpTime);
                                // If either time fails to parse, b is false and the picture is
                                // downloaded anyway. Otherwise it is downloaded only when the
                                // downloaded time is strictly later than the local one.
                                b = b && DateTime.TryParse(deviceXml.UpdateTime, out localTime);
                                if (!b || ftpTime.CompareTo(localTime) > 0)
                                {
                                    DownLoadPic(deviceXmlTmp.PicName);
                                }
                            }
                        }
                    ));
                }
            }
        }

        /// <summary>
        /// A null or empty name starts no worker.
        /// </summary>
        private void DownLoadPic(string picName)
        {
            if (!string.IsNullOrEmpty(picName))
            {
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(picWork_DoWork);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backWork_RunWorkerCompleted);
                bw.RunWorkerAsync(picName);
            }
        }

        private void picWork_DoWork(object sender, DoWorkEventArgs e)
        {
            if (ftp != null && ftp.CanFtpUse())
            {
                bool isDownload = false;
                string name = e.Argument.ToString();
                try
                {
                    isDownload = ftp.DownLoadFile(name);
                }
                catch
                {
                    LoggingService.Warn(device.Name + "不存在指定的图片--" + name);
                }

                if (isDownload && tsdd.Created)
                {
                    tsdd.Invoke(new EventHandler(
                        delegate(object send, EventArgs ee)
                        {
                            // Re-reads the XML into the view on the UI thread so that the fields
                            // and picture name are refreshed.
                            GetXmlData(ucDevice);
                        }
                    ));
                }
            }
        }

        /// <summary>
        /// parentControl is cleared first so the timer does nothing until a new anchor is set. A
        /// null control shows the drop-down at a screen point, and then no timer is started.
        /// </summary>
        public void Show(Control control, Point point)
        {
            parentControl = null;
            if(isFirst)
            {
                Reflesh();
            }
            isFirst = false;
            if (control == null)
            {
                this.tsdd.Show(point);
            }
            else
            {
                this.tsdd.Show(control, point);
                parentControl = control;
                this.timer1.Start();
            }
        }

        /// <summary>
        /// Skips hiding while the pointer is over the view, so moving from the anchor into the
        /// drop-down keeps it open.
        /// </summary>
        public void Hide()
        {
            if (this.tsdd != null)
            {
                if (!IsCapture(ucDevice))
                {
                    if (this.tsdd.Visible)
                    {
                        this.tsdd.Hide();
                    }
                }
            }
        }

        /// <summary>
        /// c.Bounds is in the parent's client coordinates, so it is converted to screen coordinates
        /// before being tested against Control.MousePosition. Returns false for a control that has
        /// no handle or no parent.
        /// </summary>
        private bool IsCapture(Control c)
        {
            if (c.Created && c.Parent != null)
            {
                return c.Parent.RectangleToScreen(c.Bounds).Contains(Control.MousePosition);
            }
            return false;
        }
    }
}
