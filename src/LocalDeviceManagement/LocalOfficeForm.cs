/*
 * Edit dialog for an office, built on LocalEditForm. The constructor shows the parent office's
 * name as a read-only label when there is one, plus a name box. Save writes the trimmed name back
 * to the same Office and saves it.
 */
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI.Base
{
    /// <summary>
    /// 新建或修改本地局站：局站名称。确定时保存到本地数据库。
    /// </summary>
    public class LocalOfficeForm : LocalEditForm
    {
        readonly Office m_Office;
        readonly System.Windows.Forms.TextBox m_Name;

        public LocalOfficeForm(Office office)
        {
            m_Office = office;
            this.Text = office.IsNew ? "新建局站" : "修改局站";
            if (office.ParentOffice != null)
            {
                AddRow("上级局站：", new System.Windows.Forms.Label()).Text = office.ParentOffice.Name;
            }
            m_Name = AddRow("局站名称：", new System.Windows.Forms.TextBox());
            m_Name.Text = office.Name;
            AddButtons();
        }

        /// <summary>
        /// Returns false without saving when CheckNotEmpty rejects the name, so the dialog stays
        /// open.
        /// </summary>
        protected override bool Save()
        {
            if (!CheckNotEmpty(m_Name, "局站名称"))
            {
                return false;
            }
            m_Office.Name = m_Name.Text.Trim();
            m_Office.Save();
            return true;
        }
    }
}
