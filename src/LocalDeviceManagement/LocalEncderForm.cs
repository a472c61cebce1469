/*
 * Builds an edit dialog for an encoder device on top of LocalEditForm. The constructor adds one
 * labeled row per field, filled from the encoder, and Save copies the rows back and stores the
 * encoder. The manufacturer list is loaded once, and each change of the selected manufacturer
 * calls FillTypes. FillTypes rebuilds the model list from the local-capable types and keeps the
 * previous choice when its ID is still listed. The device-service and verification rows exist only
 * when the encoder is a LocalEncoder, and Save touches them only under the same test.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI.Base
{
    /// <summary>
    /// 新建或修改本地编码器：名称、厂商、型号（只列本地支持的型号）、地址、端口、用户和密码；
    /// 本地编码器还有 ONVIF 设备服务路径和是否用户验证。确定时保存到本地数据库。
    /// </summary>
    public class LocalEncderForm : LocalEditForm
    {
        /// <summary>
        /// The entity being edited; Save writes the field values straight into this object before
        /// calling its Save.
        /// </summary>
        readonly EncoderDevice m_Encoder;
        readonly TextBox m_Name;
        readonly ComboBox m_Manufacture;
        readonly ComboBox m_Type;
        readonly TextBox m_IP;
        readonly NumericUpDown m_Port;
        readonly TextBox m_User;
        readonly TextBox m_Password;
        /// <summary>
        /// This field and m_Verification stay null unless the encoder passed in is a LocalEncoder.
        /// </summary>
        readonly TextBox m_DeviceService;
        readonly CheckBox m_Verification;

        public LocalEncderForm(EncoderDevice encoder)
        {
            m_Encoder = encoder;
            this.Text = encoder.IsNew ? "新建编码器" : "修改编码器";
            m_Name = AddRow("名称：", new TextBox());
            m_Name.Text = encoder.Name;

            m_Manufacture = AddRow("厂商：", new ComboBox());
            m_Manufacture.DropDownStyle = ComboBoxStyle.DropDownList;
            m_Manufacture.DisplayMember = "Name";
            foreach (Manufacture m in GetManufactures())
            {
                m_Manufacture.Items.Add(m);
            }
            m_Type = AddRow("型号：", new ComboBox());
            m_Type.DropDownStyle = ComboBoxStyle.DropDownList;
            m_Type.DisplayMember = "Name";
            // Hooked before the initial selection below, so setting SelectedIndex already fires
            // FillTypes and the explicit call afterwards may run it a second time. That second run
            // keeps the choice made by the first, because FillTypes reads the current selection
            // before clearing.
            m_Manufacture.SelectedIndexChanged += delegate { FillTypes(); };
            if (encoder.Manufacture != null)
            {
                // IndexOf uses the Manufacture type's equality; if the encoder's manufacturer is
                // not in the list it yields -1, and the fallback below picks the first entry.
                m_Manufacture.SelectedIndex = m_Manufacture.Items.IndexOf(encoder.Manufacture);
            }
            if (m_Manufacture.SelectedIndex < 0 && m_Manufacture.Items.Count > 0)
            {
                m_Manufacture.SelectedIndex = 0;
            }
            FillTypes();

            m_IP = AddRow("IP地址：", new TextBox());
            m_IP.Text = encoder.IP;
            m_Port = AddNumberRow("端口：", 0, 65535, encoder.ListenPort);
            m_User = AddRow("用户名：", new TextBox());
            m_User.Text = encoder.User;
            m_Password = AddRow("密码：", new TextBox());
            m_Password.UseSystemPasswordChar = true;
            m_Password.Text = encoder.PassWord;

            LocalEncoder le = encoder as LocalEncoder;
            if (le != null)
            {
                m_DeviceService = AddRow("设备服务：", new TextBox());
                m_DeviceService.Text = le.DeviceService;
                m_Verification = AddRow("用户验证：", new CheckBox());
                m_Verification.Checked = le.IsVerification;
            }
            AddButtons();
        }

        /// <summary>
        /// Returns the encoder-kind manufacturers. A failure to load them is logged and yields an
        /// empty list, so the manufacturer box is left empty but the form still opens.
        /// </summary>
        static ICollection<Manufacture> GetManufactures()
        {
            try
            {
                return Manufacture.GetManufacturesByType((int)DeviceKind.Encoder);
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                return new List<Manufacture>();
            }
        }

        /// <summary>
        /// 列出所选厂商的本地支持的型号（型号没有厂商时也列出）。
        /// </summary>
        void FillTypes()
        {
            Manufacture m = m_Manufacture.SelectedItem as Manufacture;
            // Read before Items.Clear, since clearing drops the selection. On the first call
            // nothing is selected yet, so the encoder's stored DeviceType is used.
            EncoderDevice.EncoderDeviceType current = m_Type.SelectedItem as EncoderDevice.EncoderDeviceType ?? m_Encoder.DeviceType;
            m_Type.Items.Clear();
            ICollection<EncoderDevice.EncoderDeviceType> types;
            try
            {
                // A failure to read the type catalogue is logged and treated as no types, which
                // leaves the model box empty so Save refuses with a warning.
                types = EncoderDevice.EncoderDeviceType.EncoderDeviceTypes;
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                types = new List<EncoderDevice.EncoderDeviceType>();
            }
            foreach (EncoderDevice.EncoderDeviceType t in types)
            {
                if (!LocalPUTypeHelper.IsPUTypeLocal(t.ID))
                {
                    continue;
                }
                // A type is kept when no manufacturer is selected, when its ManufactureID is empty
                // or "0", or when it equals the selected manufacturer's ID. For example, with
                // manufacturer ID "3" selected, types tagged "3", "0" or empty stay and a type
                // tagged "5" is skipped.
                if (m != null && !string.IsNullOrEmpty(t.ManufactureID) && t.ManufactureID != "0" && t.ManufactureID != m.ID)
                {
                    continue;
                }
                m_Type.Items.Add(t);
            }
            if (current != null)
            {
                // Matching is by ID rather than by reference. The loop does not stop at a match,
                // so with duplicate IDs the last matching item stays selected.
                foreach (EncoderDevice.EncoderDeviceType t in m_Type.Items)
                {
                    if (t.ID == current.ID)
                    {
                        m_Type.SelectedItem = t;
                    }
                }
            }
            // When the previous type is not offered for this manufacturer, the first listed type
            // is chosen instead.
            if (m_Type.SelectedIndex < 0 && m_Type.Items.Count > 0)
            {
                m_Type.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns false to keep the dialog open when validation fails, and true only after the
        /// encoder has been saved. Name, IP and device service are trimmed before they are stored,
        /// while user and password are kept exactly as typed.
        /// </summary>
        protected override bool Save()
        {
            if (!CheckNotEmpty(m_Name, "名称") || !CheckNotEmpty(m_IP, "IP地址"))
            {
                return false;
            }
            if (m_Type.SelectedItem == null)
            {
                MessageService.ShowWarning("请选择型号（设置中的本地编码器型号）。");
                return false;
            }
            m_Encoder.Name = m_Name.Text.Trim();
            // With no manufacturer listed, the encoder keeps its previous Manufacture instead of
            // being cleared.
            if (m_Manufacture.SelectedItem != null)
            {
                m_Encoder.Manufacture = (Manufacture)m_Manufacture.SelectedItem;
            }
            m_Encoder.DeviceType = (EncoderDevice.EncoderDeviceType)m_Type.SelectedItem;
            m_Encoder.IP = m_IP.Text.Trim();
            m_Encoder.ListenPort = (int)m_Port.Value;
            m_Encoder.User = m_User.Text;
            m_Encoder.PassWord = m_Password.Text;
            LocalEncoder le = m_Encoder as LocalEncoder;
            if (le != null)
            {
                le.DeviceService = m_DeviceService.Text.Trim();
                le.IsVerification = m_Verification.Checked;
            }
            // Exceptions from the entity's Save are not caught in this method.
            m_Encoder.Save();
            return true;
        }
    }
}
