/*
 * Dialog that edits a CameraDevice using LocalEditForm rows. Save writes the input back into the
 * camera and then calls the camera's own Save. For a LocalCamera it adds an editable RTSP address
 * box and a button that fills it with the addresses from ListRTSPURL, each paired with a profile.
 * Save keeps the stored URL and profile consistent: a listed address brings its profile, and a
 * typed one clears it.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI.Base
{
    /// <summary>
    /// 新建或修改本地摄像头：名称、通道、云台控制（端口、地址码、协议、串口参数）；
    /// 本地摄像头还可选 RTSP 地址（ONVIF 编码器的地址向设备查询，也可手填）。确定时保存到本地数据库。
    /// </summary>
    public class LocalCameraForm : LocalEditForm
    {
        readonly CameraDevice m_Camera;
        readonly TextBox m_Name;
        readonly NumericUpDown m_Port;
        readonly CheckBox m_IsControl;
        readonly NumericUpDown m_ControlPort;
        readonly NumericUpDown m_AddressCode;
        readonly ComboBox m_Protocol;
        readonly TextBox m_PortParam;
        readonly ComboBox m_RTSPURL;

        public LocalCameraForm(CameraDevice camera)
        {
            m_Camera = camera;
            this.Text = camera.IsNew ? "新建摄像头" : "修改摄像头";
            if (camera.EncoderDevice != null)
            {
                // Read-only row showing the parent encoder's name. It has no field because nothing
                // is saved from it.
                AddRow("编码器：", new Label()).Text = camera.EncoderDevice.Name;
            }
            m_Name = AddRow("名称：", new TextBox());
            m_Name.Text = camera.Name;
            // Number rows clamp the camera's current value into range, so an out-of-range stored
            // value appears as the nearest limit.
            m_Port = AddNumberRow("通道（0为自动）：", 0, 256, camera.Port);
            m_IsControl = AddRow("可控制云台：", new CheckBox());
            m_IsControl.Checked = camera.IsControl;
            m_ControlPort = AddNumberRow("控制端口：", 1, 64, camera.ControlPort);
            m_AddressCode = AddNumberRow("地址码：", 0, 255, camera.AddressCode);
            m_Protocol = AddRow("控制协议：", new ComboBox());
            m_Protocol.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (CameraDevice.ProtocolType p in Enum.GetValues(typeof(CameraDevice.ProtocolType)))
            {
                m_Protocol.Items.Add(p);
            }
            // If the stored protocol is not in the list, no item is selected, so the first
            // protocol is chosen. This lets Save always cast SelectedItem.
            m_Protocol.SelectedItem = camera.ControlProtocolType;
            if (m_Protocol.SelectedIndex < 0)
            {
                m_Protocol.SelectedIndex = 0;
            }
            m_PortParam = AddRow("串口参数：", new TextBox());
            m_PortParam.Text = camera.ControlPortParam;

            LocalCamera lc = camera as LocalCamera;
            if (lc != null)
            {
                // Left as an editable DropDown, so an address can be typed as well as picked.
                m_RTSPURL = AddRow("RTSP地址：", new ComboBox());
                m_RTSPURL.Text = lc.SelectedRTSPURL;
                Button query = new Button();
                query.Text = "查询设备的RTSP地址";
                // AddRow returns the button, so the handler is attached to the same control placed
                // in the row.
                AddRow("", query).Click += delegate { QueryRTSPURL(lc); };
            }
            AddButtons();
        }

        /// <summary>
        /// 向 ONVIF 编码器查询各 Profile 的 RTSP 地址，列在下拉框中。
        /// </summary>
        void QueryRTSPURL(LocalCamera lc)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                m_RTSPURL.Items.Clear();
                // Reading ListRTSPURL performs the query. The wait cursor covers it and is
                // restored in finally, even if the query throws.
                foreach (LocalClientApplication.ProfileAndRTSTURL p in lc.ListRTSPURL)
                {
                    m_RTSPURL.Items.Add(new RtspItem(p));
                }
                if (m_RTSPURL.Items.Count > 0)
                {
                    m_RTSPURL.SelectedIndex = 0;
                }
                else
                {
                    MessageService.ShowWarning("没有查询到RTSP地址（只有ONVIF型号的本地编码器可以查询）。");
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        class RtspItem
        {
            public readonly LocalClientApplication.ProfileAndRTSTURL Value;

            public RtspItem(LocalClientApplication.ProfileAndRTSTURL value)
            {
                Value = value;
            }

            public override string ToString()
            {
                return Value.RTSPURL;
            }
        }

        protected override bool Save()
        {
            if (!CheckNotEmpty(m_Name, "名称"))
            {
                return false;
            }
            m_Camera.Name = m_Name.Text.Trim();
            m_Camera.Port = (int)m_Port.Value;
            m_Camera.IsControl = m_IsControl.Checked;
            m_Camera.ControlPort = (int)m_ControlPort.Value;
            m_Camera.AddressCode = (int)m_AddressCode.Value;
            m_Camera.ControlProtocolType = (CameraDevice.ProtocolType)m_Protocol.SelectedItem;
            m_Camera.ControlPortParam = m_PortParam.Text.Trim();
            LocalCamera lc = m_Camera as LocalCamera;
            if (lc != null)
            {
                RtspItem item = m_RTSPURL.SelectedItem as RtspItem;
                // A listed item counts only if the text still equals its URL. Editing the text
                // after picking an item falls through to the next branch.
                if (item != null && item.Value.RTSPURL == m_RTSPURL.Text)
                {
                    lc.SelectedRTSPURL = item.Value.RTSPURL;
                    lc.SelectedProfile = item.Value.Profile;
                }
                else if (lc.SelectedRTSPURL != m_RTSPURL.Text.Trim())
                {
                    lc.SelectedRTSPURL = m_RTSPURL.Text.Trim();
                    lc.SelectedProfile = "";
                }
            }
            // Exceptions from saving reach LocalEditForm's OK handler, which shows them and keeps
            // the dialog open.
            m_Camera.Save();
            return true;
        }
    }
}
