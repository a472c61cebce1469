/*
 * Menu commands that create a new entity inside the currently selected office, open the item
 * editor for it, and remove it again if the editor is not confirmed. The office and the selected
 * row come from the command's Owner: either a TreeListView hosted in a TreeListViewControl, or the
 * sub-item view's create drop-down. Each subclass names the entity type and may link the new item
 * to the selected row in PreShowEditor (encoder, parent device, input or dispatch server).
 * CancelShowEditor undoes those links after a cancel.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using System.Windows.Forms;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Utility.Base;
namespace TORTAVIA.NetView.AddIn
{
    //新建
    public abstract class NewEntityCommand : AbstractMenuCommand
    {
        /// <summary>
        /// Type passed to Office.Create; each subclass returns one entity class.
        /// </summary>
        protected abstract Type GetEntityType();

        /// <summary>
        /// 获取当前选中办公室
        /// </summary>
        protected Office SelectedOffice
        {
            get
            {
                // The list's grandparent must be a TreeListViewControl; any other nesting gives
                // null and the command does nothing.
                if (this.Owner is TreeListView)
                {
                    TreeListView lv = this.Owner as TreeListView;
                    if (lv.Parent != null && lv.Parent.Parent != null && lv.Parent.Parent is TreeListViewControl)
                    {
                        TreeListViewControl control = lv.Parent.Parent as TreeListViewControl;
                        return control.SelectedOffice;
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (this.Owner is CreateSubItemCommand && SubItemViewContent.Instance != null)
                {
                    // From the sub-item view's "create" drop-down: the office it shows.
                    return SubItemViewContent.Instance.Owner as Office;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// SelectedOffice is re-resolved from Owner on every access here, so it gives the same
        /// office throughout only while the owner's selection does not change.
        /// </summary>
        public override void Run()
        {
            if (SelectedOffice != null)
            {
                // The sub-item view's ItemCreating listener would show and save the editor before
                // PreShowEditor has set the links: while creating, this command shows it itself.
                SubItemViewContent view = SubItemViewContent.Instance;
                if (view != null)
                {
                    // Unsubscribing before Create and resubscribing in finally keeps the view's
                    // handler attached even if Create throws.
                    ModuleManager.Instance.ItemCreating -= view.Instance_ItemCreating;
                }
                SubItem item;
                try
                {
                    item = SelectedOffice.Create(GetEntityType());
                }
                finally
                {
                    if (view != null)
                    {
                        ModuleManager.Instance.ItemCreating += view.Instance_ItemCreating;
                    }
                }
                try
                {
                    // Exceptions from linking are swallowed, so the editor still opens with the
                    // item unlinked.
                    PreShowEditor(item);
                }
                catch
                {
                }
                // Any result other than OK, including Cancel or closing the dialog, removes the
                // new item from the office and lets the subclass clear the links it set.
                if (DialogResult.OK != DefaultItemEditor.Show(item))
                {
                    SelectedOffice.Items.Remove(item);
                    CancelShowEditor(item);
                }
            }
        }

        protected virtual void PreShowEditor(SubItem si)
        {

        }
        protected virtual void CancelShowEditor(SubItem si)
        {

        }
        /// <summary>
        /// Returns the first selected row's Tag as a SubItem. It returns null when the owner is not
        /// a TreeListView or the sub-item view's drop-down, no row is selected, or the Tag is not a SubItem.
        /// </summary>
        protected SubItem GetSelectedItem()
        {
            if (this.Owner is TreeListView)
            {
                TreeListView lv = this.Owner as TreeListView;
                if (lv.SelectedItems.Count > 0)
                {
                    if (lv.SelectedItems[0].Tag != null)
                    {
                        return lv.SelectedItems[0].Tag as SubItem;
                    }
                }
            }
            else if (this.Owner is CreateSubItemCommand && SubItemViewContent.Instance != null)
            {
                // From the sub-item view's "create" drop-down: the row selected in its list.
                ListView lv = (SubItemViewContent.Instance.Control as SubItemViewControl).listView;
                if (lv.SelectedItems.Count > 0)
                {
                    return lv.SelectedItems[0].Tag as SubItem;
                }
            }
            return null;
        }
    }
    //办公室
    public class NewOfficeCommand : NewEntityCommand
    {
        protected override Type GetEntityType()
        {
            return typeof(Office);
        }

        /// <summary>
        /// A new office starts with the province and city of the office it is created in.
        /// </summary>
        protected override void PreShowEditor(SubItem si)
        {
            if (SelectedOffice != null)
            {
                Office o = si as Office;
                if (o != null)
                {
                    o.Province = SelectedOffice.Province;
                    o.City = SelectedOffice.City;
                }
            }
        }

        protected override void CancelShowEditor(SubItem si)
        {
        }
    }
    //平台用户
    public class NewPlatformUserCommand : NewEntityCommand
    {
        protected override Type GetEntityType()
        {
            return typeof(PlatformUser);
        }
    }
    public class NewDIDeviceCommand : NewEntityCommand
    {
        protected override Type GetEntityType()
        {
            return typeof(DIDevice);
        }

        /// <summary>
        /// Links the new device to the selected row only when that row is an EncoderDevice;
        /// otherwise it stays unlinked. The new item is used as an EncoderChildrenDevice.
        /// </summary>
        protected override void PreShowEditor(SubItem si)
        {
            EncoderDevice encoderDevice = GetSelectedItem() as EncoderDevice;
            if (encoderDevice != null)
            {
                EncoderChildrenDevice ecdevice = si as EncoderChildrenDevice;
                ecdevice.EncoderDevice = encoderDevice;
            }
        }

        /// <summary>
        /// Clears the encoder link set in PreShowEditor after the editor is cancelled.
        /// </summary>
        protected override void CancelShowEditor(SubItem si)
        {
            DIDevice dev = si as DIDevice;
            if (dev != null)
            {
                EncoderChildrenDevice cdev = dev as EncoderChildrenDevice;
                cdev.EncoderDevice = null;
            }
        }
    }
    public class NewAIDeviceCommand : NewEntityCommand
    {
        protected override Type GetEntityType()
        {
            return typeof(AIDevice);
        }

        /// <summary>
        /// A parent device is set only when the selected row is a Device that
        /// AIDevice.IsParentDeviceType accepts.
        /// </summary>
        protected override void PreShowEditor(SubItem si)
        {
            Device device = GetSelectedItem() as Device;
            if (device != null && AIDevice.IsParentDeviceType(device))
            {
                AIDevice aidevice = si as AIDevice;
                aidevice.ParentDevice = device;
            }
        }

        protected override void CancelShowEditor(SubItem si)
        {
            AIDevice aidevice = si as AIDevice;
            if (aidevice != null)
            {
                aidevice.ParentDevice = null;
            }
        }
    }
    public class NewDODeviceCommand : NewEntityCommand
    {
        protected override Type GetEntityType()
        {
            return typeof(DODevice);
        }
        /// <summary>
        /// Same encoder linking as for DI devices.
        /// </summary>
        protected override void PreShowEditor(SubItem si)
        {
            EncoderDevice encoderDevice = GetSelectedItem() as EncoderDevice;
            if (encoderDevice != null)
            {
                EncoderChildrenDevice ecdevice = si as EncoderChildrenDevice;
                ecdevice.EncoderDevice = encoderDevice;
            }
        }

        protected override void CancelShowEditor(SubItem si)
        {
            DODevice dev = si as DODevice;
            if (dev != null)
            {
                EncoderChildrenDevice cdev = dev as EncoderChildrenDevice;
                cdev.EncoderDevice = null;
            }
        }
    }
    // 数据采集服务
    public class NewDataCollectorCommand : NewEntityCommand
    {
        protected override Type GetEntityType()
        {
            return typeof(DataCollectorDevice);
        }
        /// <summary>
        /// Same encoder linking as for DI devices.
        /// </summary>
        protected override void PreShowEditor(SubItem si)
        {
            EncoderDevice encoderDevice = GetSelectedItem() as EncoderDevice;
            if (encoderDevice != null)
            {
                EncoderChildrenDevice ecdevice = si as EncoderChildrenDevice;
                ecdevice.EncoderDevice = encoderDevice;
            }
        }

        protected override void CancelShowEditor(SubItem si)
        {
            DataCollectorDevice dev = si as DataCollectorDevice;
            if (dev != null)
            {
                dev.EncoderDevice = null;
            }
        }
    }
    public class NewEncoderDeviceCommand : NewEntityCommand
    {
        protected override Type GetEntityType()
        {
            return typeof(EncoderDevice);
        }
        /// <summary>
        /// Both checks run independently: a selected InputServer sets InputServer, a selected
        /// DispatchServer sets DispatchServer, and any other row leaves both unset.
        /// </summary>
        protected override void PreShowEditor(SubItem si)
        {
            SubItem item = GetSelectedItem();
            if (item is InputServer)
            {
                EncoderDevice encoderDevice = si as EncoderDevice;
                encoderDevice.InputServer = item as InputServer;
            }
            if (item is DispatchServer)
            {
                EncoderDevice encoderDevice = si as EncoderDevice;
                encoderDevice.DispatchServer = item as DispatchServer;
            }
        }

        /// <summary>
        /// Clears both server links, whichever one was set.
        /// </summary>
        protected override void CancelShowEditor(SubItem si)
        {
            EncoderDevice dev = si as EncoderDevice;
            if (dev != null)
            {
                dev.InputServer = null;
                dev.DispatchServer = null;
            }
        }
    }
    // 媒体解码器
    public class NewDecoderDeviceCommand : NewEntityCommand
    {
        protected override Type GetEntityType()
        {
            return typeof(DecoderDevice);
        }
        /// <summary>
        /// New decoders start with listen port 8000.
        /// </summary>
        protected override void PreShowEditor(SubItem si)
        {
            DecoderDevice decoderDevice = si as DecoderDevice;
            decoderDevice.ListenPort = 8000;
        }

        protected override void CancelShowEditor(SubItem si)
        {

        }
    }
}
