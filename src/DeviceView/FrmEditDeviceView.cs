/*
 * Edits a device's description, locality and picture. Init shows the name, alarm count and
 * position from the device, and the other fields from the local device XML. The picture button
 * only records the chosen path. Save merges the edits into the XML, copies a newly chosen picture
 * into the devices folder under the device ID, writes the XML and, when an FTP server was given,
 * uploads the XML and the picture. Init must run before Save; otherwise Save returns at once.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace DeviceView
{
    /// <summary>
    /// 编辑设备信息（描述、位置、图片）：保存到本地设备XML，并上传到图片服务器（FTP）
    /// </summary>
    public class FrmEditDeviceView : Form
    {
        private UCDeviceView ucDevice;
        private Panel panelButtons;
        private Button btnPicture;
        private Button btnSave;
        private Button btnClose;

        private Device device;
        private FTPServer ftp;
        /// <summary>
        /// 新选择的图片文件，保存时复制到设备目录
        /// </summary>
        private string newPicture;

        /// <summary>
        /// Registers the string resources once, before any instance is created.
        /// </summary>
        static FrmEditDeviceView()
        {
            ResourceService.RegisterStrings("DeviceView.StringResources", typeof(FrmEditDeviceView).Assembly);
        }

        public FrmEditDeviceView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.ucDevice = new UCDeviceView();
            this.panelButtons = new Panel();
            this.btnPicture = new Button();
            this.btnSave = new Button();
            this.btnClose = new Button();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // ucDevice
            // 
            this.ucDevice.Dock = DockStyle.Fill;
            this.ucDevice.Name = "ucDevice";
            this.ucDevice.ReadOnly = false;
            // 
            // btnPicture
            // 
            this.btnPicture.Location = new Point(8, 8);
            this.btnPicture.Size = new Size(90, 23);
            this.btnPicture.Text = "选择图片...";
            this.btnPicture.Click += new EventHandler(this.btnPicture_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(190, 8);
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.Text = "保存";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(271, 8);
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.Text = "关闭";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.btnPicture);
            this.panelButtons.Controls.Add(this.btnSave);
            this.panelButtons.Controls.Add(this.btnClose);
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.Height = 40;
            // 
            // FrmEditDeviceView
            // 
            this.ClientSize = new Size(360, 400);
            this.Controls.Add(this.ucDevice);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "设备信息";
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 显示设备及其本地设备XML中的信息；ftp 为空时保存后不上传
        /// </summary>
        public void Init(Device device, FTPServer ftp)
        {
            this.device = device;
            this.ftp = ftp;
            // The pending picture is cleared so that a reused form does not copy a picture chosen
            // for an earlier device.
            this.newPicture = null;
            this.Text = "设备信息 - " + device.Name;
            ucDevice.DeviceName = device.Name;
            ucDevice.AlarmCount = device.Alarms.Count.ToString();
            // The location is shown as "X,Y", for example "120,45".
            ucDevice.LocationStr = device.Location.X.ToString() + "," + device.Location.Y.ToString();
            DeviceXml deviceXml = new DeviceXml();
            if (deviceXml.ReadXml(device.ID))
            {
                ucDevice.Locality = deviceXml.Locality;
                ucDevice.Describe = deviceXml.Describe;
                // The emptiness test uses PicName, but the value shown is PictureName.
                ucDevice.PictureName = string.IsNullOrEmpty(deviceXml.PicName) ? "" : deviceXml.PictureName;
            }
            else
            {
                ucDevice.Locality = "";
                ucDevice.Describe = "";
                ucDevice.PictureName = "";
            }
        }

        private void btnPicture_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "|*.jpg;*.jpeg;*.jpe;*.jfif;*.bmp;*.png;*.gif";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Only the path is kept; the file is copied at Save, so closing without saving
                    // discards the choice.
                    newPicture = dialog.FileName;
                    ucDevice.PictureName = newPicture;
                }
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (device == null)
            {
                return;
            }
            this.Cursor = Cursors.WaitCursor;
            try
            {
                DeviceXml deviceXml = new DeviceXml();
                // The read result is ignored. When an XML file exists, fields this form does not
                // edit keep their stored values; when none exists, a fresh object is filled from
                // the form.
                deviceXml.ReadXml(device.ID);
                deviceXml.ID = device.ID;
                deviceXml.Name = device.Name;
                deviceXml.Describe = ucDevice.Describe;
                deviceXml.Locality = ucDevice.Locality;
                if (newPicture != null)
                {
                    // 图片以设备ID命名复制到设备目录
                    string target = Application.StartupPath + "\\AddIns\\Misc\\DeviceView\\Devices\\" + device.ID + Path.GetExtension(newPicture);
                    // Full paths are compared so that re-choosing the file already in the devices
                    // folder is not copied onto itself. For example, ID D01 with a chosen file
                    // C:\pics\a.png gives the target ...\Devices\D01.png.
                    if (Path.GetFullPath(target) != Path.GetFullPath(newPicture))
                    {
                        File.Copy(newPicture, target, true);
                    }
                    deviceXml.PictureName = target;
                    // Cleared after the copy so that a second save does not copy the file again.
                    newPicture = null;
                }
                else if (deviceXml.PicName == null)
                {
                    // With no new picture, an existing picture name is kept; only a missing one is
                    // set to empty.
                    deviceXml.PictureName = "";
                }
                deviceXml.SaveXml(device.ID);

                if (ftp != null)
                {
                    try
                    {
                        // The XML (device ID + ".xml") is uploaded first, then the picture by its
                        // PicName. The picture is skipped when PicName is empty.
                        ftp.UploadFile(device.ID + ".xml");
                        if (!string.IsNullOrEmpty(deviceXml.PicName))
                        {
                            ftp.UploadFile(deviceXml.PicName);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An upload failure only logs a warning and shows a message. The local XML
                        // has already been saved, and the form still closes.
                        LoggingService.Warn(device.Name + "上传设备信息到图片服务器失败", ex);
                        MessageService.ShowWarning(ex.Message);
                    }
                }
                // This line is reached only after the local save succeeds. Any earlier exception
                // keeps the form open and shows the error.
                this.Close();
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                MessageService.ShowError(ex.Message);
            }
            finally
            {
                // The cursor is restored on every path, including failures.
                this.Cursor = Cursors.Default;
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
