/*
 * Lets callers edit any entity through one call order: Init with the item, ShowEditor for the
 * result, then UnInit.
 */
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Utility.DefaultEditor
{
    /// <summary>
    /// 实体编辑器：Init 绑定要编辑的实体，ShowEditor 显示并返回结果，UnInit 解除绑定。
    /// </summary>
    public interface IEditor
    {
        void Init(BaseItem bi);

        DialogResult ShowEditor();

        void UnInit();
    }
}
