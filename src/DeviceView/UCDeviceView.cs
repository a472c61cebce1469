/*
 * A user control showing a device's name, alarm count, coordinates, locality, description and
 * picture. The owner pushes strings in through write-only properties. The constructor builds the
 * designer layout, then replaces the heading labels' text with resource strings. The picture is
 * reloaded only when PictureName changes.
 */
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using System.IO;

namespace DeviceView
{
    public partial class UCDeviceView : UserControl
    {
        private string pictureName = "";

        public UCDeviceView()
        {
            InitializeComponent();
            InitText();
        }

        /// <summary>
        /// Write-only. Read-only boxes lose their border, and editable ones get a 3D border.
        /// </summary>
        public bool ReadOnly
        {
            set
            {
                rtbDescribe.ReadOnly = value;
                rtbLocality.ReadOnly = value;
                if (value)
                {
                    rtbDescribe.BorderStyle = BorderStyle.None;
                    rtbLocality.BorderStyle = BorderStyle.None;
                }
                else
                {
                    rtbDescribe.BorderStyle = BorderStyle.Fixed3D;
                    rtbLocality.BorderStyle = BorderStyle.Fixed3D;
                }
            }
        }

        private void InitText()
        {
            lblNa.Text = ResourceService.GetString("FrmEditDeviceView.DeviceName");
            lblAl.Text = ResourceService.GetString("FrmEditDeviceView.AlarmCount");
            label1.Text = ResourceService.GetString("FrmEditDeviceView.Location");
            label2.Text = ResourceService.GetString("FrmEditDeviceView.LocationStr");
            label3.Text = ResourceService.GetString("FrmEditDeviceView.DeviceInfo");
        }

        public string DeviceName
        {
            set { lblName.Text = value; }
        }

        public string Describe
        {
            get { return this.rtbDescribe.Text; }
            set { this.rtbDescribe.Text = value; }
        }

        public string Locality
        {
            get { return this.rtbLocality.Text; }
            set { this.rtbLocality.Text = value; }
        }

        public string LocationStr
        {
            set { this.lblLocation.Text = value; }
        }

        public string AlarmCount
        {
            set { this.lblAlarm.Text = value; }
        }

        public string PictureName
        {
            get { return pictureName; }
            set
            {
                // Setting the same name again does not reload the file. Setting "" clears the
                // image, because SetPicture finds no file by that name.
                if (pictureName != value)
                {
                    pbDevice.Image = null;
                    SetPicture(value);
                    this.pictureName = value;
                }
            }
        }

        /// <summary>
        /// Clears the image first, so the box stays empty when the file is missing or any step
        /// throws, since the catch swallows every exception.
        /// </summary>
        public void SetPicture(string picName)
        {
            pbDevice.Image = null;
            try
            {
                if (File.Exists(picName))
                {
                    // Processes pending window messages before the file is read.
                    Application.DoEvents();
                    FileStream fs = new FileStream(picName, FileMode.Open, FileAccess.Read, FileShare.Read);

                    int byteLength = (int)fs.Length;
                    byte[] fileBytes = new byte[byteLength];
                    fs.Read(fileBytes, 0, byteLength);
                    fs.Close();
                    // The image is built from a copy of the bytes in memory, so the file is
                    // already closed and not held open while the image is shown.
                    Image image = Image.FromStream(new MemoryStream(fileBytes));
                    this.pbDevice.Image = image;
                }
            }
            catch
            {
            }
        }
    }
}
