/*
 * Builds the exception search form in code and turns its current values into a single condition
 * set whose keys are column names and whose values are strings. Combos and time pickers are laid
 * out left to right by a running x that AddCombo and AddTime advance, and the clearing time range
 * is sent only when its check box is ticked. Validation checks the time ranges, and reading
 * ExceptionsConditionsList does not check them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace SearchAddIns.ExceptionsSearch
{
    /// <summary>
    /// 异常查询条件：异常类型、异常状态、确认状态、级别、确认人和发生、清除、确认的时间段。
    /// 每次读 ExceptionsConditionsList 都按界面当前的值新建条件对象，调用者再为每个设备加上 device_id。
    /// </summary>
    public class ExceptionsSearchConditionsCtrl : UserControl
    {
        /// <summary>
        /// Used both to display the pickers and to format the condition values, so what is sent
        /// matches what is shown.
        /// </summary>
        public const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        private ComboBox cbType = new ComboBox();
        private ComboBox cbState = new ComboBox();
        private ComboBox cbConfirm = new ComboBox();
        private ComboBox cbLevel = new ComboBox();
        private ComboBox cbUser = new ComboBox();
        private DateTimePicker dtOccurBegin = new DateTimePicker();
        private DateTimePicker dtOccurEnd = new DateTimePicker();
        private CheckBox chkClear = new CheckBox();
        private DateTimePicker dtClearBegin = new DateTimePicker();
        private DateTimePicker dtClearEnd = new DateTimePicker();
        private Button btnSearch = new Button();

        /// <summary>
        /// 点击“查询”
        /// </summary>
        public event EventHandler OnSearchButtonClick;

        public ExceptionsSearchConditionsCtrl()
        {
            // First row, y 0: each combo takes 170 pixels, so the five fields start at x 6, 176,
            // 346, 516 and 686.
            int x = 6;
            AddCombo("异常类型", cbType, EnumTypeDatasource.ExceptionType(), ref x, 0);
            AddCombo("异常状态", cbState, EnumTypeDatasource.ExceptionState(), ref x, 0);
            AddCombo("确认状态", cbConfirm, EnumTypeDatasource.ConfirmState(), ref x, 0);
            AddCombo("级别", cbLevel, EnumTypeDatasource.ExceptionLevel(), ref x, 0);
            AddCombo("确认人", cbUser, EnumTypeDatasource.Customer(), ref x, 0);

            x = 6;
            // Second row: a 60-pixel label plus two 156-pixel pickers plus 8. The occurrence
            // pickers sit at 66 and 222, and x ends at 386, where the check box goes.
            AddTime("发生时间", dtOccurBegin, dtOccurEnd, ref x, 32);
            // The default occurrence range runs from midnight seven days ago through today at
            // 23:59:59.
            dtOccurBegin.Value = DateTime.Today.AddDays(-7);
            dtOccurEnd.Value = DateTime.Today.AddDays(1).AddSeconds(-1);
            chkClear.Text = "清除时间";
            chkClear.AutoSize = true;
            chkClear.Location = new Point(x, 34);
            // The clearing range pickers can be used only while the box is ticked.
            chkClear.CheckedChanged += delegate { dtClearBegin.Enabled = dtClearEnd.Enabled = chkClear.Checked; };
            Controls.Add(chkClear);
            x += 80;
            // x is 466 here, so the clearing pickers sit at 466 and 622 with no label of their
            // own.
            AddTime(null, dtClearBegin, dtClearEnd, ref x, 32);
            // The clearing range starts as a copy of the occurrence defaults.
            dtClearBegin.Value = dtOccurBegin.Value;
            dtClearEnd.Value = dtOccurEnd.Value;
            dtClearBegin.Enabled = dtClearEnd.Enabled = false;

            btnSearch.Text = "查询";
            btnSearch.Location = new Point(6, 62);
            btnSearch.Click += new EventHandler(btnSearch_Click);
            Controls.Add(btnSearch);
        }

        /// <summary>
        /// Binds the combo to a table with Text and Value columns, displaying Text and reading
        /// Value, then moves x on by 170. DropDownList blocks free typing, so a selected value
        /// always comes from the table.
        /// </summary>
        private void AddCombo(string text, ComboBox combo, DataTable source, ref int x, int y)
        {
            Label label = new Label();
            label.Text = text + ":";
            label.AutoSize = true;
            label.BackColor = Color.Transparent;
            label.Location = new Point(x, y + 6);
            Controls.Add(label);
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.DisplayMember = "Text";
            combo.ValueMember = "Value";
            combo.DataSource = source;
            combo.Location = new Point(x + 60, y + 2);
            combo.Width = 100;
            Controls.Add(combo);
            x += 170;
        }

        private void AddTime(string text, DateTimePicker begin, DateTimePicker end, ref int x, int y)
        {
            if (text != null)
            {
                Label label = new Label();
                label.Text = text + ":";
                label.AutoSize = true;
                label.BackColor = Color.Transparent;
                label.Location = new Point(x, y + 6);
                Controls.Add(label);
                x += 60;
            }
            // Each picker moves x on by 156, and 8 more pixels separate the group from what
            // follows.
            foreach (DateTimePicker picker in new DateTimePicker[] { begin, end })
            {
                picker.Format = DateTimePickerFormat.Custom;
                picker.CustomFormat = TimeFormat;
                picker.Width = 150;
                picker.Location = new Point(x, y + 2);
                Controls.Add(picker);
                x += 156;
            }
            x += 8;
        }

        private static string Value(ComboBox combo)
        {
            // No selection reads as an empty string rather than null.
            return combo.SelectedValue == null ? "" : combo.SelectedValue.ToString();
        }

        /// <summary>
        /// 开始时间不能晚于结束时间
        /// </summary>
        public bool Validation()
        {
            // The clearing range is checked only while it is enabled. Equal start and end times
            // pass.
            if (dtOccurBegin.Value > dtOccurEnd.Value || (chkClear.Checked && dtClearBegin.Value > dtClearEnd.Value))
            {
                MessageService.ShowMessage("开始时间不能晚于结束时间");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 按界面当前的值新建的查询条件（不含设备）
        /// </summary>
        internal List<ExceptionConditions> ExceptionsConditionsList
        {
            // Each read builds a new object from the current controls, so changing a returned
            // object does not affect later reads.
            get
            {
                ExceptionConditions conditions = new ExceptionConditions();
                conditions.Add("exception_type", Value(cbType));
                conditions.Add("exception_state", Value(cbState));
                conditions.Add("affirm_state", Value(cbConfirm));
                conditions.Add("exception_level", Value(cbLevel));
                conditions.Add("confirm_user", Value(cbUser));
                conditions.Add("occur_time", dtOccurBegin.Value.ToString(TimeFormat));
                conditions.Add("occurend_time", dtOccurEnd.Value.ToString(TimeFormat));
                // When the box is unticked, the clearing bounds are sent as empty strings. The
                // confirmation time bounds are always sent empty.
                conditions.Add("clear_time", chkClear.Checked ? dtClearBegin.Value.ToString(TimeFormat) : "");
                conditions.Add("clearend_time", chkClear.Checked ? dtClearEnd.Value.ToString(TimeFormat) : "");
                conditions.Add("confirm_time", "");
                conditions.Add("confirmend_time", "");
                List<ExceptionConditions> list = new List<ExceptionConditions>();
                list.Add(conditions);
                return list;
            }
        }

        void btnSearch_Click(object sender, EventArgs e)
        {
            // Copying the delegate first keeps the null check and the call on the same handler
            // list.
            EventHandler handler = OnSearchButtonClick;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
