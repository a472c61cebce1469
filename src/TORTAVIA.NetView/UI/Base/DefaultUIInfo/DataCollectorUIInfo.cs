/*
 * Supplies the display name, icon, image and property editor for the data collector device type,
 * keeping them in static fields shared by every instance. The static constructor loads them once
 * when the type is first used. It then subscribes to language changes. Only the name is reloaded
 * on a language change, so the icon and image keep their first-loaded values. Each property
 * returns its cached field without querying resources.
 */
using System;
using System.Drawing;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;
using TORTAVIA.NetView.Utility.DefaultEditor;

namespace TORTAVIA.NetView.UI.Base.DefaultUIInfo
{
	public class DataCollectorUIInfo : UIInfo
	{
		//读取类型名称时若每次都重新查询资源文件，是比较耗时
		//增加多语言处理语句，在语言发生变化时刷新变量值，读取类型名称时的运行效率明显提高
        #region 数据

        private static string m_typeName;//设备类型
        private static Icon m_icon;//设备默认图标
        private static Image m_image;//设备默认图片
        private static DataCollectorEditForm editor;
        #endregion

        #region 构造函数
        /// <summary>
        /// 静态构造函数
        /// </summary>
        static DataCollectorUIInfo()
        {
            m_typeName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DataCollectorDevice.Name");
            m_icon = ResourceService.GetIcon("Icons.16x16.TORTAVIA.Device.DataCollectorDevice");//图标
            m_image = ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.DataCollectorDevice");//图片
            // One editor form is created here and handed out by every instance's DefaultEditor, so
            // any state it holds is shared across all data collector devices.
            editor = new DataCollectorEditForm();
            // Without this subscription TypeName would keep the text of whatever language was
            // active when the class was first touched.
            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
        }

        /// <summary>
        /// Re-reads only the type name with the same key as the static constructor.
        /// </summary>
        private static void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            m_typeName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DataCollectorDevice.Name");
        }

        #endregion

        #region DefaUIInfoInterface 成员

        /// <summary>
        /// 设备类型
        /// </summary>
        public override string TypeName
        {
            // Returns the cached string, so reads cost no resource lookup and reflect the last
            // language change.
            get { return m_typeName; }
        }

        /// <summary>
        /// 设备默认图标
        /// </summary>
        public override Icon Icon
        {
            get { return m_icon; }
        }

        /// <summary>
        /// 设备默认图片
        /// </summary>
        public override Image Image
        {
            get { return m_image; }
        }

        /// <summary>
        /// 设备的默认属性设置窗体
        /// </summary>
        public override TORTAVIA.NetView.Utility.DefaultEditor.IEditor DefaultEditor
        {
            get { return editor; }
        }

        #endregion        
    }
}
