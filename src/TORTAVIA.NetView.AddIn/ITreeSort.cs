namespace TORTAVIA.NetView.AddIn {
    using System.Collections;
    using System.Windows.Forms;

    /// <summary>
    /// 用于指定某种排序方式的接口，该接口主要目的是为了简化tree型控件的排序功能。
    /// </summary>
    public interface ITreeSort {
        /// <summary>
        /// 获取进行排序的组件
        /// </summary>
        IComparer Comparer {
            // Non-generic IComparer, so Compare receives items as object and must cast them.
            get;
        }

        /// <summary>
        /// 该项是否checked
        /// </summary>
        bool Checked {
            get;
            set;
        }

        /// <summary>
        /// 排序项名称
        /// </summary>
        string Name {
            get;
            set;
        }
    }
}
