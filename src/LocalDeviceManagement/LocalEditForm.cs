/*
 * Base for the local entity edit dialogs. Rows of right-aligned labels and 240-pixel controls are
 * stacked downward from m_Top. AddButtons, called last, puts OK and Cancel under the rows and
 * sizes the window to fit. OK runs the subclass's Save, and the dialog closes only when Save
 * returns true; any exception is logged and shown instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI.Base
{
    /// <summary>
    /// 本地局站、编码器、摄像头编辑对话框的共同部分：按行排列的标签和输入控件，底部的确定、取消按钮。
    /// 确定时调用 Save 保存实体，保存出错时显示错误并留在对话框中。
    /// </summary>
    public abstract class LocalEditForm : Form
    {
        /// <summary>
        /// Y of the next row; each row adds 30.
        /// </summary>
        int m_Top = 12;

        protected LocalEditForm()
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
        }

        protected T AddRow<T>(string label, T control) where T : Control
        {
            Label l = new Label();
            l.Text = label;
            l.AutoSize = false;
            l.TextAlign = ContentAlignment.MiddleRight;
            l.SetBounds(10, m_Top, 110, 22);
            control.SetBounds(126, m_Top, 240, 22);
            this.Controls.Add(l);
            this.Controls.Add(control);
            m_Top += 30;
            return control;
        }

        protected NumericUpDown AddNumberRow(string label, int min, int max, int value)
        {
            NumericUpDown n = AddRow(label, new NumericUpDown());
            n.Minimum = min;
            n.Maximum = max;
            // Clamped because NumericUpDown refuses a Value outside Minimum..Maximum. For example,
            // a value of 300 with a max of 256 shows 256.
            n.Value = Math.Max(min, Math.Min(max, value));
            return n;
        }

        protected void AddButtons()
        {
            Button ok = new Button();
            ok.Text = "确定";
            ok.SetBounds(200, m_Top + 6, 78, 26);
            ok.Click += delegate
            {
                try
                {
                    if (Save())
                    {
                        this.DialogResult = DialogResult.OK;
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                    MessageService.ShowError(ex.Message);
                }
            };
            Button cancel = new Button();
            cancel.Text = "取消";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(288, m_Top + 6, 78, 26);
            this.Controls.Add(ok);
            this.Controls.Add(cancel);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
            // The height follows the rows: three rows leave m_Top at 102, so the buttons sit at
            // 108 and the client height is 146.
            this.ClientSize = new Size(380, m_Top + 44);
        }

        /// <summary>
        /// 检查输入，写入实体并保存；返回 false 时对话框不关闭。
        /// </summary>
        protected abstract bool Save();

        protected static bool CheckNotEmpty(TextBox t, string name)
        {
            if (t.Text.Trim().Length == 0)
            {
                MessageService.ShowWarning("请输入" + name + "。");
                // Focus moves to the empty box so the user can type straight away.
                t.Focus();
                return false;
            }
            return true;
        }
    }
}
