/*
 * Read-only localized texts for the location configuration UI. Each property does a fresh
 * ResourceService.GetString lookup of a fixed key on every read, so nothing is cached. The keys
 * resolve against the string resources registered in ConfigurationCommand's static constructor.
 */
using System.Text;
using System.Windows.Forms;
using System.Data;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;
using LocationConfiguration.Properties;

namespace LocationConfiguration
{
    public static class LocationConfigurationString 
    {
        /// <summary>
        /// Text of the root node Nodes[0] in ProvinceTreeView.
        /// </summary>
        public static string AllProvince
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.LocationConfiguration.AllProvince"); }
        }
        /// <summary>
        /// Warning shown when deleting a province that still has cities.
        /// </summary>
        public static string CannotDeleteProvince
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.LocationConfiguration.CannotDeleteProvince"); }
        }
        public static string CreateCity
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.LocationConfiguration.CreateCity"); }
        }
        public static string CreateProvince
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.LocationConfiguration.CreateProvince"); }
        }
        public static string LocationConfiguration
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.LocationConfiguration.LocationConfiguration"); }
        }
        public static string Close
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.LocationConfiguration.Close"); }
        }
        /// <summary>
        /// Default label of a node added by ProvinceTreeView.CreateProvince; if that edit is
        /// cancelled, the province is created under this name.
        /// </summary>
        public static string NewProvince
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.LocationConfiguration.NewProvince"); }
        }
        public static string NewCity
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.LocationConfiguration.NewCity"); }
        }
        public static string Name
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.LocationConfiguration.Name"); }
        }
        public static string RenameCity
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.LocationConfiguration.RenameCity"); }
        }
        public static string RenameProvince
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.LocationConfiguration.RenameProvince"); }
        }
    }
}
