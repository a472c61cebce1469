/*
 * Command entry points for the location configuration add-in. ConfigurationCommand opens the
 * configuration dialog. The province commands act only when their Owner is a TreeView, and the
 * city commands only when it is a ListView; each passes the selected node or items to static
 * helpers on ProvinceTreeView or CityListView. An Owner of any other type makes the command do
 * nothing. The static constructor of ConfigurationCommand registers this assembly's string and
 * image resources, which the resource lookups elsewhere in the add-in read.
 */
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;
using LocationConfiguration.Properties;

namespace LocationConfiguration
{
    /// <summary>
    /// 架构配置配置入口函数
    /// </summary>
    public class ConfigurationCommand : CatchedExceptionCommand 
    {
        /// <summary>
        /// Runs once, before the first ConfigurationCommand is created, so the resources are
        /// registered before the dialog and its tree look up text or bitmaps.
        /// </summary>
        static ConfigurationCommand()
        {
            ResourceService.RegisterStrings("LocationConfiguration.StringResources", typeof(ConfigurationCommand).Assembly);
            ResourceService.RegisterImages("LocationConfiguration.BitmapResources",typeof(ConfigurationCommand).Assembly);
        }

        protected override void InternalRun()
        {
            ConfigurationForm cf = new ConfigurationForm();
            // ShowDialog blocks until the dialog closes, and a form shown modally is not disposed
            // when it closes, hence the explicit Dispose.
            cf.ShowDialog();
            cf.Dispose();
        }
    }

    /// <summary>
    /// 创建省份
    /// </summary>
    public class CreateProvinceCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (this.Owner is TreeView)
            {
                TreeView tv = this.Owner as TreeView;
                // A selection is required, though CreateProvince always adds the new node under
                // Nodes[0] whatever node is selected.
                if(tv != null && tv.SelectedNode != null)
                {
                    ProvinceTreeView.CreateProvince(tv);
                }
                
            }
        }
    }

    /// <summary>
    /// 重命名省份
    /// </summary>
    public class RenameProvinceCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (this.Owner is TreeView)
            {
                TreeView tv = this.Owner as TreeView;
                // Nodes[0] is the root node for all provinces, and it cannot be renamed.
                if (tv != null && tv.SelectedNode != null && tv.SelectedNode != tv.Nodes[0] )
                {
                    ProvinceTreeView.RenameProvince(tv.SelectedNode);
                }

            }
        }
    }

    /// <summary>
    /// 删除省份
    /// </summary>
    public class DeleteProvinceCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (this.Owner is TreeView)
            {
                TreeView tv = this.Owner as TreeView;
                // The root is not excluded here, but DeleteProvince ignores any node whose Tag is
                // not a Province, and the root has no Tag.
                if (tv != null && tv.SelectedNode != null)
                {
                    ProvinceTreeView.DeleteProvince(tv.SelectedNode);
                }

            }
        }
    }

    /// <summary>
    /// 创建城市
    /// </summary>
    public class CreateCityCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (this.Owner is ListView)
            {
                ListView lv = this.Owner as ListView;
                if (lv != null)
                {
                    CityListView.CreateCity(lv);
                }

            }
        }
    }

    /// <summary>
    /// 重命名城市
    /// </summary>
    public class RenameCityCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (this.Owner is ListView)
            {
                ListView lv = this.Owner as ListView;
                // Only the first selected item is renamed.
                if (lv != null && lv.SelectedItems.Count != 0 && lv.SelectedItems[0] != null)
                {
                    CityListView.RenameCity(lv.SelectedItems[0]);
                }

            }
        }
    }

    /// <summary>
    /// 删除城市
    /// </summary>
    public class DeleteCityCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (this.Owner is ListView)
            {
                ListView lv = this.Owner as ListView;
                if (lv != null && lv.SelectedItems != null )
                {
                    // All selected items are passed, then InitCities is called on the same list.
                    CityListView.DeleteCity(lv.SelectedItems);
                    CityListView.InitCities(lv);
                }

            }
        }
    }
}
