/*
 * Settings page for the encoder types and manufacturers accepted locally, each kept in
 * PropertyService as a |-separated ID string. When logged in, a checked list of known encoder
 * types mirrors the type text box: checking or unchecking an item adds or removes its ID in the
 * text. SaveValue normalizes both strings and saves them through LocalPUTypeHelper. Under central
 * login it also writes the encoder types to the common local database.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace LocalDeviceManagement
{
    /// <summary>
    /// 本地编码器接入限制的设置页：本地模式下可以接入的编码器型号和厂商（以“|”分隔的ID）。
    /// 中心登录时保存，还把中心的编码器型号和厂商写入本地公共库，供本地登录时使用。
    /// </summary>
    public class ConfigControl : UserControl
    {
        const string PUTypeKey = "LocalSupportedPUTypeList";
        const string ManufactureKey = "LocalSupportedManufactureList";

        readonly CheckedListBox m_Types;
        readonly TextBox m_PUTypes;
        readonly TextBox m_Manufactures;

        public ConfigControl()
        {
            Label l1 = new Label();
            l1.Text = "本地支持的编码器型号（ID，以|分隔）：";
            l1.SetBounds(10, 10, 400, 20);
            m_PUTypes = new TextBox();
            m_PUTypes.SetBounds(10, 32, 400, 22);
            // Taken from saved settings, with a built-in list used when none is stored.
            m_PUTypes.Text = PropertyService.Get<string>(PUTypeKey, "8195|8474|8533");

            Label l2 = new Label();
            l2.Text = "本地支持的厂商（ID，以|分隔）：";
            l2.SetBounds(10, 64, 400, 20);
            m_Manufactures = new TextBox();
            m_Manufactures.SetBounds(10, 86, 400, 22);
            m_Manufactures.Text = PropertyService.Get<string>(ManufactureKey, "3501");

            Label l3 = new Label();
            l3.Text = "已知的编码器型号（勾选即加入上面的型号）：";
            l3.SetBounds(10, 118, 400, 20);
            m_Types = new CheckedListBox();
            m_Types.SetBounds(10, 140, 400, 180);
            m_Types.CheckOnClick = true;
            // Filled before the ItemCheck handler is attached, so the initial check marks don't
            // rewrite the text box.
            FillKnownTypes();
            m_Types.ItemCheck += Types_ItemCheck;

            this.Controls.AddRange(new Control[] { l1, m_PUTypes, l2, m_Manufactures, l3, m_Types });
            this.Size = new Size(430, 330);
        }

        class TypeItem
        {
            public readonly string ID;
            readonly string m_Text;

            public TypeItem(string id, string name)
            {
                ID = id;
                m_Text = id + "  " + name;
            }

            public override string ToString()
            {
                return m_Text;
            }
        }

        /// <summary>
        /// 登录后列出已知的编码器型号，未登录或取不到时列表为空。
        /// </summary>
        void FillKnownTypes()
        {
            // Without login no known types are listed, and the list stays empty.
            if (ModuleManager.Instance.Context.LoginState != LoginState.Logined)
            {
                return;
            }
            try
            {
                string[] selected = SplitIDs(m_PUTypes.Text);
                foreach (EncoderDevice.EncoderDeviceType t in EncoderDevice.EncoderDeviceType.EncoderDeviceTypes)
                {
                    // An item starts checked when its ID is already in the text box.
                    m_Types.Items.Add(new TypeItem(t.ID, t.Name), Array.IndexOf(selected, t.ID) >= 0);
                }
            }
            catch (Exception ex)
            {
                LoggingService.Warn(ex);
            }
        }

        static string[] SplitIDs(string text)
        {
            // Empty pieces are dropped: "10||20|" gives ["10", "20"].
            return text.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        }

        void Types_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            string id = ((TypeItem)m_Types.Items[e.Index]).ID;
            System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>(SplitIDs(m_PUTypes.Text));
            // Removing first avoids adding a second copy, and a checked ID is appended at the end.
            // For example, "10|20" plus 30 gives "10|20|30", and unchecking 10 then gives "20|30".
            ids.Remove(id);
            if (e.NewValue == CheckState.Checked)
            {
                ids.Add(id);
            }
            m_PUTypes.Text = string.Join("|", ids.ToArray());
        }

        /// <summary>
        /// 保存型号和厂商的设置；中心登录时再把编码器型号和厂商写入本地公共库。
        /// </summary>
        public bool SaveValue()
        {
            // Spaces are stripped and empty entries dropped before saving, so " 10 | |20" becomes
            // "10|20".
            LocalPUTypeHelper.SaveConfig(string.Join("|", SplitIDs(m_PUTypes.Text.Replace(" ", ""))),
                string.Join("|", SplitIDs(m_Manufactures.Text.Replace(" ", ""))));
            // The local settings are saved whatever the login state. The database write happens
            // only under central login.
            if (ModuleManager.Instance.Context.LoginState == LoginState.Logined && !ModuleManager.Instance.IsLocalLogin)
            {
                try
                {
                    Manufacture.GetManufacturesByType((int)DeviceKind.Encoder);
                    LocalClientApplication.Instance.SavePUTypeCollection();
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                    MessageService.ShowError("编码器型号和厂商没有保存到本地数据库：" + ex.Message);
                    // False tells the caller the database write failed; the settings above are
                    // already saved.
                    return false;
                }
            }
            return true;
        }
    }
}
