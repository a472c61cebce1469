/*
 * Backs the alarm delay settings list with the inherited list view. DialogPanel's Load message
 * runs Load, and its OK message runs Save.
 */
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.UI.Controls.ListView;
using TORTAVIA.NetView.SPLibrary.Configuration;
using TORTAVIA.NetView.UI.Controls;
using TORTAVIA.NetView.SPLibrary.Data;
using TORTAVIA.NetView.UI.Controls.Behaviors.Interfaces;

using ICSharpCode.Core;

namespace AlarmDelay
{
	// 配置的控件列表 ListItemView
	/// <summary>
	/// 将Tools菜单下的配置类与ListView相结合显示出来。
	/// </summary>
	internal class ListItemView:ListView,IEditListView
	{
		public ListItemView() : base()
		{}
		
		/// <summary>
		/// Loads the items under the AlarmDelay key, then sets the title column. If loading fails,
		/// it returns false before the title is set.
		/// </summary>
		public bool Load()
		{
			// 以主菜名字关键字AlarmDelay载入所有相关的配置
			if(!LoadItems("AlarmDelay")) return false;
			// 设置标题栏显示的内容
			SetAlarmDelayItmes("标题", Key.func_title);
			return true;
		}

		/// <summary>
		/// Returns only whether the inherited SaveItems succeeded.
		/// </summary>
		public bool Save()
		{
			// 保存当前所有项目
			if(!SaveItems()) return false;
			return true;
		}

		#region IEditListView 成员

		// 当编辑ListView上的项目
		public void EditItem(object sender,  ListViewEventArgs e)
		{}

		// 删除ListView上的内容
		public void RemoveItem(object sender, ListViewEventArgs e)
		{}
		
		// 双击ListView的项目
		public void MouseDoubleClick(object sender, ListViewEventArgs e)
		{}

		#endregion
	}
}
