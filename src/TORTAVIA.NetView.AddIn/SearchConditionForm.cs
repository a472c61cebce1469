/*
 * A small tool window that finds every SubItem whose name or ID contains the typed text, ignoring
 * case and surrounding spaces. It brings the first open EntitiesManagerViewContent to the front
 * and hands the matches to it for display. The Instance property reuses one form and creates a new
 * one only after the old one has been disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.Base;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 资源管理器的快速查找窗口（单例）：按名称或 ID 的一部分查找对象，结果显示在打开的资源管理器中。
    /// </summary>
    public class SearchConditionForm : Form
    {
        private static SearchConditionForm s_Instance;
        private TextBox tbText;
        private Button btnSearch;

        public static SearchConditionForm Instance
        {
            get
            {
                // Once disposed, a form cannot be shown again, so a fresh one replaces it. The
                // constructor is private, so this property is the only way to get the form.
                if (s_Instance == null || s_Instance.IsDisposed)
                {
                    s_Instance = new SearchConditionForm();
                }
                return s_Instance;
            }
        }

        private SearchConditionForm()
        {
            this.tbText = new TextBox();
            this.btnSearch = new Button();
            this.tbText.Location = new Point(8, 10);
            this.tbText.Width = 200;
            this.btnSearch.Text = "查找";
            this.btnSearch.Location = new Point(214, 8);
            this.btnSearch.Click += new EventHandler(btnSearch_Click);
            this.Controls.Add(this.tbText);
            this.Controls.Add(this.btnSearch);
            // Pressing Enter in the text box runs the search.
            this.AcceptButton = this.btnSearch;
            this.ClientSize = new Size(296, 40);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.ShowInTaskbar = false;
            this.Text = "查找";
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // An empty or all-blank entry becomes "", and Contains("") is true, so every SubItem
            // is returned.
            string text = this.tbText.Text.Trim().ToLower();
            List<SubItem> found = new List<SubItem>();
            foreach (SubItem si in ModuleManagerHelper.GetItems<SubItem>())
            {
                // Both name and ID are lowered before matching. A SubItem with a null Name or ID
                // would throw here.
                if (si.Name.ToLower().Contains(text) || si.ID.ToLower().Contains(text))
                {
                    found.Add(si);
                }
            }
            // Only the first open manager view gets the results. If none is open, the search still
            // runs, but nothing is shown and the method just ends.
            foreach (IViewContent content in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (content is EntitiesManagerViewContent)
                {
                    content.WorkbenchWindow.SelectWindow();
                    (content as EntitiesManagerViewContent).ShowExpressSearchResult(found);
                    return;
                }
            }
        }
    }
}
