/*
 * Shows a BaseItem in a property grid for editing and saves it when OK is pressed. Callers go
 * through IEditor: Init binds the item to the grid and sets the title and icon from its UIInfo,
 * ShowEditor runs the modal dialog, and UnInit clears the binding so the form can be reused for
 * another item. OK saves through the overridable SaveItem and closes only on success; an exception
 * is logged and shown, and the dialog stays open. A static constructor registers
 * IDNameListConverter for the reference types so their properties appear as drop-down lists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;

namespace TORTAVIA.NetView.Utility.DefaultEditor
{
    /// <summary>
    /// 实体的缺省编辑窗口：属性表列出实体可编辑的属性，确定时保存实体（新实体由此创建），
    /// 保存失败时显示错误并留在窗口中。各类型的编辑窗口由此派生。
    /// </summary>
    public class EntityEditForm : FormBase, IEditor
    {
        protected PropertyGrid propertyGrid;
        protected Button btnOK;
        protected Button btnCancel;
        protected Panel panelButtons;
        private BaseItem m_Item;

        static EntityEditForm()
        {
            // 设备类型、厂家、解码器的电视墙服务器在属性表中从列表中选择
            foreach (Type t in new Type[] { typeof(EncoderDevice.EncoderDeviceType), typeof(DecoderDevice.DecoderDeviceType), typeof(CameraDevice.CameraDeviceType), typeof(Manufacture), typeof(TVSServer) })
            {
                // TypeDescriptor.AddAttributes applies process-wide, so after this runs once,
                // every property of these types seen through TypeDescriptor uses the converter,
                // not just this form.
                TypeDescriptor.AddAttributes(t, new TypeConverterAttribute(typeof(IDNameListConverter)));
            }
        }

        public EntityEditForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 正在编辑的实体，未 Init 时为 null。
        /// </summary>
        public BaseItem Item
        {
            get { return this.m_Item; }
        }

        #region IEditor 成员

        public virtual void Init(BaseItem bi)
        {
            this.m_Item = bi;
            this.propertyGrid.SelectedObject = bi;
            UIInfo ui = UIInfo.GetUIInfo(bi);
            // A new item shows only its type name, while an existing item shows the type name, " -
            // " and its name.
            this.Text = bi.IsNew ? ui.TypeName : ui.TypeName + " - " + bi.Name;
            this.Icon = ui.Icon;
        }

        public virtual DialogResult ShowEditor()
        {
            this.DialogResult = DialogResult.None;
            // Mono 的 ShowDialog 禁用其它已打开的窗口，也禁用了本窗口上次打开过（隐藏着）的属性表下拉窗口，
            // 再次编辑时下拉列表就选不了值：下拉窗口显示时重新启用它
            foreach (Form f in this.OwnedForms)
            {
                // Removing before adding keeps exactly one handler on each drop-down, however many
                // times the form is shown again.
                f.VisibleChanged -= this.DropDown_VisibleChanged;
                f.VisibleChanged += this.DropDown_VisibleChanged;
            }
            return this.ShowDialog();
        }

        private void DropDown_VisibleChanged(object sender, EventArgs e)
        {
            ((Form)sender).Enabled = true;
        }

        public virtual void UnInit()
        {
            this.propertyGrid.SelectedObject = null;
            this.m_Item = null;
        }

        #endregion

        /// <summary>
        /// 保存正在编辑的实体，成功返回 true。
        /// </summary>
        protected virtual bool SaveItem()
        {
            // Save returns a status code, and only 0 counts as success; on any other value
            // btnOK_Click shows nothing and the dialog stays open.
            return this.m_Item.Save() == 0;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.m_Item != null && this.SaveItem())
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                MessageService.ShowError(ex.Message);
            }
        }

        private void InitializeComponent()
        {
            this.propertyGrid = new PropertyGrid();
            this.panelButtons = new Panel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = DockStyle.Fill;
            this.propertyGrid.HelpVisible = true;
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.TabIndex = 0;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.btnOK);
            this.panelButtons.Controls.Add(this.btnCancel);
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.Size = new Size(360, 40);
            this.panelButtons.Name = "panelButtons";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnOK.Location = new Point(196, 8);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(277, 8);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            // 
            // EntityEditForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(360, 420);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "EntityEditForm";
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
