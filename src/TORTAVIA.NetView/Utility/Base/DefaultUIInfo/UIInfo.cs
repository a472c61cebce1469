/*
 * Provides display data for each entity type: name, images, icon and editor. One UIInfo is cached
 * per Type. GetUIInfo reads the DefaultUIInfo attribute and creates the named class by reflection.
 * It falls back to the plain base class when there is no attribute or creation fails. It then
 * stores the Type on the result, so the default members can build names and resource keys from it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.DefaultEditor;

namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
	/// <summary>
	/// 实体类型的界面信息：类型名称、图标和缺省编辑器。
	/// 具体类型的界面信息由实体类上的 DefaultUIInfo 属性指定，没有指定的类型使用本类的缺省值。
	/// </summary>
	public class UIInfo
	{
		/// <summary>
		/// Read and written only inside the lock in GetUIInfo, and entries are never removed.
		/// </summary>
		private static readonly Dictionary<Type, UIInfo> s_Cache = new Dictionary<Type, UIInfo>();
		private Type m_Type;

		/// <summary>
		/// 本界面信息所描述的实体类型，由 GetUIInfo 设置。
		/// </summary>
		public Type Type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}

		/// <summary>
		/// 类型名称，缺省为类型的类名。
		/// </summary>
		public virtual string TypeName
		{
			get { return m_Type == null ? string.Empty : m_Type.Name; }
		}

		public virtual Image Image
		{
			// The key is the prefix plus the class name; for example, a type named Camera gives
			// Icons.16x16.TORTAVIA.Device.Camera.
			get { return ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device." + (m_Type == null ? "" : m_Type.Name)); }
		}

		/// <summary>
		/// 选中（打开）时的图标，缺省与 Image 相同。
		/// </summary>
		public virtual Image SelectedImage
		{
			get { return this.Image; }
		}

		/// <summary>
		/// 同一类型的其它图标（按键名），没有时为 null。
		/// </summary>
		public virtual ImageList.ImageCollection Images
		{
			get { return null; }
		}

		public virtual Icon Icon
		{
			get { return ResourceService.GetIcon("Icons.16x16.TORTAVIA.Device." + (m_Type == null ? "" : m_Type.Name)); }
		}

		/// <summary>
		/// 缺省编辑器，没有时为 null。
		/// </summary>
		public virtual IEditor DefaultEditor
		{
			get { return null; }
		}

		/// <summary>
		/// 取得类型的界面信息，从不返回 null。
		/// </summary>
		public static UIInfo GetUIInfo(Type t)
		{
			if (t == null)
			{
				// A null type gets a fresh, uncached instance with a null Type, so TypeName is
				// empty.
				return new UIInfo();
			}
			lock (s_Cache)
			{
				UIInfo info;
				if (!s_Cache.TryGetValue(t, out info))
				{
					DefaultUIInfoAttribute att = Attribute.GetCustomAttribute(t, typeof(DefaultUIInfoAttribute)) as DefaultUIInfoAttribute;
					if (att != null && att.UIInfoType != null)
					{
						try
						{
							info = Activator.CreateInstance(att.UIInfoType) as UIInfo;
						}
						catch (Exception ex)
						{
							// info stays null here, and also when the created object is not a
							// UIInfo. The base UIInfo is then cached for this type, so creation is
							// not retried.
							LoggingService.Error("Create UIInfo for " + t.FullName + " failed: " + ex);
						}
					}
					if (info == null)
					{
						info = new UIInfo();
					}
					info.Type = t;
					s_Cache[t] = info;
				}
				return info;
			}
		}

		/// <summary>
		/// 取得实体对象的界面信息，从不返回 null。
		/// </summary>
		public static UIInfo GetUIInfo(BaseItem item)
		{
			return GetUIInfo(item == null ? null : item.GetType());
		}
	}
}
