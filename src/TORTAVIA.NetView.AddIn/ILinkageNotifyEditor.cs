using System.Windows.Forms;
using TORTAVIA.NetView.Module;


namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// Editor for a linkage notification. Init comes before showing the editor, and UnInit releases
    /// it afterwards.
    /// </summary>
    public interface ILinkageNotifyEditor
    {       
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="bi">联动通知</param> 
        void Init(ILinkageNotify bi);

        /// <summary>
        /// 显示编辑界面
        /// </summary>
        DialogResult ShowEditor();

        /// <summary>
        /// 在指定位置显示窗口
        /// </summary>
        void ShowEditor(System.Drawing.Point Location);
        /// <summary>
        /// 注销函数
        /// </summary>
        void UnInit();
    }
}
