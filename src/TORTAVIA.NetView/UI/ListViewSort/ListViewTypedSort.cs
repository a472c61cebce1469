/*
 * Supplies IComparer implementations that order ListView rows by the text of a single sub-item
 * column. The base class reads both cells, deals with missing and empty cells itself, and passes
 * only two non-empty strings to the virtual OnCompare. Subclasses override just that step to
 * compare as case-insensitive text, dates, 32-bit or 64-bit integers, or doubles. Sort direction
 * is applied afterwards by negating the result, so every override compares in ascending order.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Globalization;

namespace TORTAVIA.NetView.UI.ListViewSort
{
	/// <summary>
	/// A generic comparer for typed values.
	/// </summary>
    public class ListViewTextSort:IComparer
    {
        #region Members
        private int m_column;
        private bool m_ascending;
        #endregion

        #region Constructor
        public ListViewTextSort(int sortColumn, bool ascending)
        {
            m_column = sortColumn;
            m_ascending = ascending;
        }
        #endregion

        #region Implement IComparer
        /// <summary>
        /// Arguments that are not ListViewItem compare as equal. A column index past the item's
        /// SubItems count reads as an empty string; for example, column 3 on an item with two
        /// sub-items gives "".
        /// </summary>
        public int Compare(object lhs, object rhs)
        {
            ListViewItem l=lhs as ListViewItem;
            ListViewItem r=rhs as ListViewItem;
            if(l==null||r==null)
                return 0;
            ListViewItem.ListViewSubItemCollection l_items = l.SubItems;
            ListViewItem.ListViewSubItemCollection r_items = r.SubItems;
            string l_str = (l_items.Count > m_column) ? l_items[m_column].Text : string.Empty;
            string r_str = (r_items.Count > m_column) ? r_items[m_column].Text : string.Empty;
            int result = 0;
            // When either cell is empty, a plain string comparison decides, so empty cells sort
            // before filled ones in ascending order, and the parsing overrides never receive empty
            // text.
            if (l_str.Length == 0 || r_str.Length == 0)
            {
                result = l_str.CompareTo(r_str);
            }
            else
            {
                result = this.OnCompare(l_str, r_str);
            }
            // Descending order negates the ascending result: 5 against 9 gives a negative value,
            // which becomes positive.
            if (!m_ascending)
            {
                result = -result;
            }
            return result;
        }
        #endregion

        #region Implement protected methods
        /// <summary>
        /// By default the comparison is culture-sensitive and case-sensitive.
        /// </summary>
        protected virtual int OnCompare(string lhs, string rhs)
        {
            return string.Compare(lhs, rhs);
        }
        #endregion
    }

    /// <summary>
    /// Compare strings case-insensitive using String.Compare(string, string)
    /// </summary>
    public class ListViewTextCaseInsensitiveSort : ListViewTextSort
    {
        #region Constructor
        public ListViewTextCaseInsensitiveSort(int sortColumn, bool ascending)
            : base(sortColumn, ascending)
        { }
        #endregion

        #region Override methods
        protected override int OnCompare(string lhs, string rhs)
        {
            return string.Compare(lhs, rhs, true);
        }
        #endregion
    }

    /// <summary>
    /// Compare dates using DateTime.CompareTo(DateTime)
    /// </summary>
    /// <remarks>
    /// Note that if date formatting is incorrect then
    /// comparisons may not work correctly (or at all).
    /// </remarks>
    public class ListViewDateSort : ListViewTextSort
    {

        #region Constructor
        public ListViewDateSort(int sortColumn, bool ascending)
            : base(sortColumn, ascending)
        { }
        #endregion

        #region Override methods
        protected override int OnCompare(string lhs, string rhs)
        {
            // DateTime.Parse uses the current culture, and text it cannot read throws
            // FormatException out of Compare.
            DateTime lhsDateTime = System.DateTime.Parse(lhs);
            DateTime rhsDateTime = System.DateTime.Parse(rhs);
            return lhsDateTime.CompareTo(rhsDateTime);
        }
        #endregion
    }

    /// <summary>
    /// Compare integers using Int32.Parse(String)
    /// </summary>
    /// <remarks>
    /// Note: this comparer will throw an exception if the
    /// values specified are not valid integer strings.
    /// </remarks>
    public class ListViewInt32Sort : ListViewTextSort
    {
        #region Constructor
        public ListViewInt32Sort(int sortColumn, bool ascending)
            : base(sortColumn, ascending)
        {
        }
        #endregion

        #region Implement methods
        /// <summary>
        /// NumberStyles.Number accepts thousands separators, a sign and surrounding whitespace. For
        /// example, "1,200" against "950" gives 1200 - 950 = 250, so the first row sorts later.
        /// </summary>
        protected override int OnCompare(string lhs, string rhs)
        {
            int lhsInt = Int32.Parse(lhs, NumberStyles.Number);
            int rhsInt = Int32.Parse(rhs, NumberStyles.Number);
            return lhsInt - rhsInt;
        }
        #endregion
    }

    /// <summary>
    /// Compare long integers using Int64.Parse(String)
    /// </summary>
    /// <remarks>
    /// Note: this comparer will throw an exception if the
    /// values specified are not valid integer strings.
    /// </remarks>
    public class ListViewInt64Sort : ListViewTextSort
    {
        #region Constructor
        public ListViewInt64Sort(int sortColumn, bool ascending)
            : base(sortColumn, ascending)
        {
        }

        #endregion

        #region Implement methods
        protected override int OnCompare(string lhs, string rhs)
        {
            Int64 lhsInt = Int64.Parse(lhs, NumberStyles.Number);
            Int64 rhsInt = Int64.Parse(rhs, NumberStyles.Number);
            // CompareTo yields the ordering directly, without subtracting.
            return lhsInt.CompareTo(rhsInt);
        }
        #endregion
    }

    /// <summary>
    /// Compare doubles using Double.Parse(String)
    /// </summary>
    public class ListViewDoubleSort : ListViewTextSort
    {
        #region Constructor
        public ListViewDoubleSort(int sortColumn, bool ascending)
            : base(sortColumn, ascending)
        { }
        #endregion

        #region Implement methods
        /// <summary>
        /// Double.Parse uses the current culture. The sign of the difference maps to 1, -1 or 0;
        /// for example, 2.5 against 3.0 gives -0.5, which returns -1.
        /// </summary>
        protected override int OnCompare(string lhs, string rhs)
        {
            Double lhsDouble = Double.Parse(lhs);
            Double rhsDouble = Double.Parse(rhs);
            Double a = lhsDouble - rhsDouble;
            return a > 0 ? 1 : (a < 0 ? -1 : 0);
        }
        #endregion
    }
}
