namespace TORTAVIA.NetView.AddIn {
    using System.Windows.Forms;

    /// <summary>
    /// 设置对话框的接口
    /// </summary>
    public interface ISetting {
        /// <summary>
        /// 控件
        /// </summary>
        Control Control {
            // Get-only, so each implementation supplies its own Control. InitControl and
            // SetInformation both report success as a bool.
            get;
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        bool InitControl();

        string Title {
            get;
        }

        /// <summary>
        /// 给控件赋值
        /// </summary>
        bool SetInformation();

        /// <summary>
        /// true为已进行控件赋值
        /// </summary>
        bool Inited {
            get;
        }
    }
}
