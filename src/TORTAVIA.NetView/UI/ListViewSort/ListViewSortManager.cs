/*
 * Sorts a ListView by whichever column header is clicked. For that column it creates a comparer by
 * reflection, passing the column index and direction, and then sorts. Clicking the same column
 * again flips the direction, and a new column starts ascending. Columns past the end of the
 * comparers array use ListViewTextSort.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI.ListViewSort
{
    /// <summary>
    /// 点击列头时按该列排序：每列用构造时给出的比较器类型（ListViewTextSort 及其派生类，
    /// 构造参数为列号和是否升序），再次点击同一列则反向排序。
    /// </summary>
    public class ListViewSortManager
    {
        private ListView m_ListView;
        private Type[] m_Comparers;
        /// <summary>
        /// -1 means no column has been sorted yet, so the first click on any column is ascending.
        /// </summary>
        private int m_Column = -1;
        private bool m_Ascending = true;

        /// <summary>
        /// comparers must not be null, because Sort reads its Length outside the try block.
        /// </summary>
        public ListViewSortManager(ListView listView, Type[] comparers)
        {
            this.m_ListView = listView;
            this.m_Comparers = comparers;
            this.m_ListView.ColumnClick += new ColumnClickEventHandler(ListView_ColumnClick);
        }

        private void ListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == this.m_Column)
            {
                this.m_Ascending = !this.m_Ascending;
            }
            else
            {
                this.m_Column = e.Column;
                this.m_Ascending = true;
            }
            this.Sort();
        }

        private void Sort()
        {
            // Example: with two comparer types, a click on column 3 uses ListViewTextSort.
            Type t = this.m_Column < this.m_Comparers.Length ? this.m_Comparers[this.m_Column] : typeof(ListViewTextSort);
            try
            {
                // Each type needs a constructor taking (int, bool). Otherwise CreateInstance
                // throws and the catch below sorts by text instead.
                this.m_ListView.ListViewItemSorter = (IComparer)Activator.CreateInstance(t, this.m_Column, this.m_Ascending);
                this.m_ListView.Sort();
            }
            catch (Exception ex)
            {
                // 无法解析的单元格（如日期列中的非日期文字）时改按文字排序。
                ICSharpCode.Core.LoggingService.Warn("ListViewSortManager.Sort", ex);
                this.m_ListView.ListViewItemSorter = new ListViewTextSort(this.m_Column, this.m_Ascending);
                this.m_ListView.Sort();
            }
        }
    }
}
