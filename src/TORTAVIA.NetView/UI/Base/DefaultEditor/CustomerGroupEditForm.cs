using TORTAVIA.NetView.Utility.DefaultEditor;

namespace TORTAVIA.NetView.UI.Base.DefaultEditor
{
    /// <summary>
    /// 客户组的编辑窗口，编辑方式见 EntityEditForm。
    /// </summary>
    public class CustomerGroupEditForm : EntityEditForm
    {
    }
}
