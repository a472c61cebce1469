// Stand-in for the third-party TreeListView control (namespace System.Windows.Forms), written from the callers in
// this repository: a ListView in Details view whose rows form a tree. Each item holds its child items; the rows of
// expanded items are shown indented below them with a +/- box, which a click, a double-click on the row or the
// Left/Right keys toggle. Children are kept sorted by the Comparer's column and order; a column click sorts by that
// column. Label edits are raised as TreeListView label-edit events.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace System.Windows.Forms
{
    public enum TreeListViewExpandMethod
    {
        None,
        EntireItemDbleClick
    }

    public class TreeListViewLabelEditEventArgs : CancelEventArgs
    {
        public TreeListViewLabelEditEventArgs(TreeListViewItem item, int column, string label)
        {
            Item = item;
            ColumnIndex = column;
            Label = label;
        }

        public TreeListViewItem Item { get; private set; }
        public int ColumnIndex { get; private set; }
        /// <summary>The new text, or null when the text was left unchanged.</summary>
        public string Label { get; private set; }
    }

    public class TreeListViewBeforeLabelEditEventArgs : CancelEventArgs
    {
        public TreeListViewBeforeLabelEditEventArgs(TreeListViewItem item, int column)
        {
            Item = item;
            ColumnIndex = column;
        }

        public TreeListViewItem Item { get; private set; }
        public int ColumnIndex { get; private set; }
    }

    public delegate void TreeListViewLabelEditEventHandler(object sender, TreeListViewLabelEditEventArgs e);

    public delegate void TreeListViewBeforeLabelEditEventHandler(object sender, TreeListViewBeforeLabelEditEventArgs e);

    /// <summary>
    /// Items of one level: the top rows of a TreeListView, the children of an item, or a free list that does not
    /// change the parent of the items it holds.
    /// </summary>
    public class TreeListViewItemCollection : IEnumerable<TreeListViewItem>
    {
        /// <summary>Orders items by the text of one column.</summary>
        public class TreeListViewItemCollectionComparer : IComparer<TreeListViewItem>, IComparer
        {
            int column;
            SortOrder sortOrder = SortOrder.None;

            public int Column
            {
                get { return column; }
                set { column = value; }
            }

            public SortOrder SortOrder
            {
                get { return sortOrder; }
                set { sortOrder = value; }
            }

            static string Text(TreeListViewItem item, int column)
            {
                if (column < item.SubItems.Count) return item.SubItems[column].Text;
                return "";
            }

            public int Compare(TreeListViewItem x, TreeListViewItem y)
            {
                if (sortOrder == SortOrder.None) return 0;
                int c = string.Compare(Text(x, column), Text(y, column), StringComparison.CurrentCulture);
                return sortOrder == SortOrder.Descending ? -c : c;
            }

            int IComparer.Compare(object x, object y)
            {
                return Compare(x as TreeListViewItem, y as TreeListViewItem);
            }
        }

        readonly List<TreeListViewItem> list = new List<TreeListViewItem>();
        readonly TreeListView tree;
        readonly TreeListViewItem parent;
        readonly bool owned;

        /// <summary>A free list: adding an item here leaves it where it is in its tree.</summary>
        public TreeListViewItemCollection()
        {
        }

        internal TreeListViewItemCollection(TreeListView tree)
        {
            this.tree = tree;
            owned = true;
        }

        internal TreeListViewItemCollection(TreeListViewItem parent)
        {
            this.parent = parent;
            owned = true;
        }

        internal TreeListView Tree
        {
            get { return parent != null ? parent.TreeListView : tree; }
        }

        public int Count
        {
            get { return list.Count; }
        }

        public TreeListViewItem this[int index]
        {
            get { return list[index]; }
        }

        public bool Contains(TreeListViewItem item)
        {
            return list.Contains(item);
        }

        public int IndexOf(TreeListViewItem item)
        {
            return list.IndexOf(item);
        }

        public TreeListViewItem Add(string text)
        {
            return Add(new TreeListViewItem(text));
        }

        public TreeListViewItem Add(TreeListViewItem item)
        {
            if (!owned)
            {
                list.Add(item);
                return item;
            }
            if (item.OwnerCollection != null) item.OwnerCollection.Remove(item);
            int index = list.Count;
            TreeListView t = Tree;
            if (t != null && t.Comparer.SortOrder != SortOrder.None)
            {
                index = 0;
                while (index < list.Count && t.Comparer.Compare(list[index], item) <= 0) index++;
            }
            list.Insert(index, item);
            item.OwnerCollection = this;
            item.ParentItem = parent;
            item.RootTree = tree;
            Changed();
            return item;
        }

        public void AddRange(TreeListViewItemCollection items)
        {
            foreach (TreeListViewItem item in new List<TreeListViewItem>(items.list)) Add(item);
        }

        public void AddRange(TreeListViewItem[] items)
        {
            foreach (TreeListViewItem item in items) Add(item);
        }

        public void Remove(TreeListViewItem item)
        {
            if (!list.Remove(item) || !owned) return;
            item.OwnerCollection = null;
            item.ParentItem = null;
            item.RootTree = null;
            Changed();
        }

        public void RemoveAt(int index)
        {
            Remove(list[index]);
        }

        public void Clear()
        {
            if (owned)
            {
                foreach (TreeListViewItem item in list)
                {
                    item.OwnerCollection = null;
                    item.ParentItem = null;
                    item.RootTree = null;
                }
            }
            list.Clear();
            if (owned) Changed();
        }

        internal void Sort(TreeListViewItemCollectionComparer comparer)
        {
            if (comparer.SortOrder != SortOrder.None)
            {
                // A stable sort keeps the insertion order of equal items.
                List<KeyValuePair<int, TreeListViewItem>> keyed = new List<KeyValuePair<int, TreeListViewItem>>();
                for (int i = 0; i < list.Count; i++) keyed.Add(new KeyValuePair<int, TreeListViewItem>(i, list[i]));
                keyed.Sort(delegate(KeyValuePair<int, TreeListViewItem> a, KeyValuePair<int, TreeListViewItem> b)
                {
                    int c = comparer.Compare(a.Value, b.Value);
                    return c != 0 ? c : a.Key.CompareTo(b.Key);
                });
                for (int i = 0; i < keyed.Count; i++) list[i] = keyed[i].Value;
            }
            foreach (TreeListViewItem item in list) item.Items.Sort(comparer);
        }

        void Changed()
        {
            TreeListView t = Tree;
            if (t != null && (parent == null || parent.IsShownExpanded)) t.RefreshRows();
        }

        public IEnumerator<TreeListViewItem> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }

    /// <summary>The selected rows of a TreeListView.</summary>
    public class SelectedTreeListViewItemCollection : IEnumerable<TreeListViewItem>
    {
        readonly TreeListView tree;

        internal SelectedTreeListViewItemCollection(TreeListView tree)
        {
            this.tree = tree;
        }

        ListView.SelectedListViewItemCollection Base
        {
            get { return tree.BaseSelectedItems; }
        }

        public int Count
        {
            get { return Base.Count; }
        }

        public TreeListViewItem this[int index]
        {
            get { return Base[index] as TreeListViewItem; }
        }

        public bool Contains(TreeListViewItem item)
        {
            return Base.Contains(item);
        }

        public void Clear()
        {
            Base.Clear();
        }

        public IEnumerator<TreeListViewItem> GetEnumerator()
        {
            List<TreeListViewItem> items = new List<TreeListViewItem>();
            foreach (ListViewItem i in Base)
                if (i is TreeListViewItem) items.Add((TreeListViewItem)i);
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A row of a TreeListView with its child rows.</summary>
    public class TreeListViewItem : ListViewItem
    {
        TreeListViewItemCollection items;
        bool expanded;

        public TreeListViewItem()
        {
        }

        public TreeListViewItem(string text) : base(text)
        {
        }

        public TreeListViewItem(string text, int imageIndex) : base(text, imageIndex)
        {
        }

        internal TreeListViewItemCollection OwnerCollection { get; set; }
        internal TreeListViewItem ParentItem { get; set; }
        internal TreeListView RootTree { get; set; }

        public TreeListViewItemCollection Items
        {
            get
            {
                if (items == null) items = new TreeListViewItemCollection(this);
                return items;
            }
        }

        /// <summary>The parent row; null for a top row.</summary>
        public TreeListViewItem Parent
        {
            get { return ParentItem; }
        }

        /// <summary>The tree that holds this row, at any depth; null when the row is in no tree.</summary>
        public TreeListView TreeListView
        {
            get
            {
                TreeListViewItem i = this;
                while (i.ParentItem != null) i = i.ParentItem;
                return i.RootTree;
            }
        }

        public int Level
        {
            get
            {
                int level = 0;
                for (TreeListViewItem i = ParentItem; i != null; i = i.ParentItem) level++;
                return level;
            }
        }

        public bool HasChildren
        {
            get { return items != null && items.Count > 0; }
        }

        public bool IsExpanded
        {
            get { return expanded; }
        }

        /// <summary>True when this row is shown and expanded, so that its children are shown.</summary>
        internal bool IsShownExpanded
        {
            get
            {
                for (TreeListViewItem i = this; i != null; i = i.ParentItem)
                    if (!i.expanded) return false;
                return true;
            }
        }

        void SetExpanded(bool value)
        {
            if (expanded == value) return;
            expanded = value;
            TreeListView tree = TreeListView;
            if (tree != null && (ParentItem == null || ParentItem.IsShownExpanded) && HasChildren) tree.RefreshRows();
        }

        public void Expand()
        {
            SetExpanded(true);
        }

        public void Collapse()
        {
            SetExpanded(false);
        }

        public void Toggle()
        {
            SetExpanded(!expanded);
        }

        public void ExpandAll()
        {
            TreeListView tree = TreeListView;
            if (tree != null) tree.BeginUpdate();
            try
            {
                Expand();
                foreach (TreeListViewItem child in Items) child.ExpandAll();
            }
            finally
            {
                if (tree != null) tree.EndUpdate();
            }
        }

        public void CollapseAll()
        {
            foreach (TreeListViewItem child in Items) child.CollapseAll();
            Collapse();
        }

        void ExpandParents()
        {
            TreeListView tree = TreeListView;
            if (tree != null) tree.BeginUpdate();
            try
            {
                for (TreeListViewItem i = ParentItem; i != null; i = i.ParentItem) i.Expand();
            }
            finally
            {
                if (tree != null) tree.EndUpdate();
            }
        }

        /// <summary>Selecting a row expands its parents so that the row is shown.</summary>
        public new bool Selected
        {
            get { return base.Selected; }
            set
            {
                if (value) ExpandParents();
                base.Selected = value;
            }
        }

        public new void EnsureVisible()
        {
            ExpandParents();
            if (ListView != null) base.EnsureVisible();
        }
    }

    public class TreeListView : ListView
    {
        const int Indent = 16;
        readonly TreeListViewItemCollection items;
        readonly SelectedTreeListViewItemCollection selectedItems;
        TreeListViewItemCollection.TreeListViewItemCollectionComparer comparer = new TreeListViewItemCollection.TreeListViewItemCollectionComparer();
        TreeListViewExpandMethod expandMethod = TreeListViewExpandMethod.EntireItemDbleClick;
        int updateCount;
        bool rowsDirty;

        public TreeListView()
        {
            items = new TreeListViewItemCollection(this);
            selectedItems = new SelectedTreeListViewItemCollection(this);
            View = View.Details;
            FullRowSelect = true;
            OwnerDraw = true;
        }

        public new event TreeListViewLabelEditEventHandler AfterLabelEdit;
        public new event TreeListViewBeforeLabelEditEventHandler BeforeLabelEdit;

        /// <summary>The top rows.</summary>
        public new TreeListViewItemCollection Items
        {
            // Items gives only the top rows, unlike ListView.Items, which holds every row on
            // screen; the rows on screen are rebuilt into base.Items by RefreshRows from these
            // rows and the children of expanded rows.
            get { return items; }
        }

        public new SelectedTreeListViewItemCollection SelectedItems
        {
            get { return selectedItems; }
        }

        internal SelectedListViewItemCollection BaseSelectedItems
        {
            get { return base.SelectedItems; }
        }

        [Browsable(false)]
        public TreeListViewItemCollection.TreeListViewItemCollectionComparer Comparer
        {
            get { return comparer; }
            set
            {
                comparer = value ?? new TreeListViewItemCollection.TreeListViewItemCollectionComparer();
                Sort();
            }
        }

        /// <summary>The sort order of the Comparer; the rows keep their tree order.</summary>
        public new SortOrder Sorting
        {
            get { return comparer.SortOrder; }
            set
            {
                // Unlike ListView.Sorting, which orders all rows by their text, setting Sorting
                // here only sets the Comparer's order and sorts each level by the Comparer's
                // column, so children stay below their parent.
                comparer.SortOrder = value;
                Sort();
            }
        }

        public TreeListViewExpandMethod ExpandMethod
        {
            get { return expandMethod; }
            set { expandMethod = value; }
        }

        public new void Sort()
        {
            items.Sort(comparer);
            RefreshRows();
        }

        public new void BeginUpdate()
        {
            if (updateCount++ == 0) base.BeginUpdate();
        }

        public new void EndUpdate()
        {
            if (updateCount == 0) return;
            if (--updateCount == 0)
            {
                if (rowsDirty) RefreshRows();
                base.EndUpdate();
            }
        }

        /// <summary>Shows the top rows and, below each expanded row, its children.</summary>
        internal void RefreshRows()
        {
            if (updateCount > 0)
            {
                rowsDirty = true;
                return;
            }
            rowsDirty = false;
            List<ListViewItem> rows = new List<ListViewItem>();
            CollectRows(items, rows);
            List<ListViewItem> selected = new List<ListViewItem>();
            foreach (ListViewItem i in base.SelectedItems) selected.Add(i);
            ListViewItem focused = FocusedItem;
            base.BeginUpdate();
            try
            {
                base.Items.Clear();
                base.Items.AddRange(rows.ToArray());
                foreach (ListViewItem i in selected)
                    if (i.ListView == this) i.Selected = true;
                if (focused != null && focused.ListView == this) focused.Focused = true;
            }
            finally
            {
                base.EndUpdate();
            }
        }

        static void CollectRows(TreeListViewItemCollection level, List<ListViewItem> rows)
        {
            foreach (TreeListViewItem item in level)
            {
                rows.Add(item);
                if (item.IsExpanded) CollectRows(item.Items, rows);
            }
        }

        Rectangle GlyphBounds(TreeListViewItem item)
        {
            Rectangle row = item.Bounds;
            return new Rectangle(row.X + item.Level * Indent, row.Y, Indent, row.Height);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            ListViewHitTestInfo hit = HitTest(e.Location);
            TreeListViewItem item = hit.Item as TreeListViewItem;
            if (item != null && item.HasChildren && e.Button == MouseButtons.Left && e.Clicks == 1
                && GlyphBounds(item).Contains(e.Location))
                item.Toggle();
            base.OnMouseDown(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            TreeListViewItem item = HitTest(e.Location).Item as TreeListViewItem;
            if (expandMethod == TreeListViewExpandMethod.EntireItemDbleClick && item != null && item.HasChildren
                && !GlyphBounds(item).Contains(e.Location))
                item.Toggle();
            base.OnMouseDoubleClick(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            TreeListViewItem item = FocusedItem as TreeListViewItem;
            if (item != null)
            {
                if ((e.KeyCode == Keys.Right || e.KeyCode == Keys.Add) && item.HasChildren && !item.IsExpanded)
                {
                    item.Expand();
                    e.Handled = true;
                }
                else if ((e.KeyCode == Keys.Left || e.KeyCode == Keys.Subtract) && item.IsExpanded)
                {
                    item.Collapse();
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Left && item.Parent != null)
                {
                    base.SelectedItems.Clear();
                    item.Parent.Selected = true;
                    item.Parent.Focused = true;
                    e.Handled = true;
                }
            }
            if (!e.Handled) base.OnKeyDown(e);
        }

        /// <summary>
        /// A column click sorts here before the ColumnClick handlers run, unlike ListView, which
        /// does not sort on a column click by itself: a click on the sorted column flips Ascending
        /// and Descending, and a click on another column sorts it ascending.
        /// </summary>
        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            if (comparer.Column == e.Column)
                comparer.SortOrder = comparer.SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            else
            {
                comparer.Column = e.Column;
                comparer.SortOrder = SortOrder.Ascending;
            }
            Sort();
            base.OnColumnClick(e);
        }

        protected override void OnBeforeLabelEdit(LabelEditEventArgs e)
        {
            TreeListViewBeforeLabelEditEventArgs args = new TreeListViewBeforeLabelEditEventArgs(base.Items[e.Item] as TreeListViewItem, 0);
            args.Cancel = e.CancelEdit;
            if (BeforeLabelEdit != null) BeforeLabelEdit(this, args);
            e.CancelEdit = args.Cancel;
            base.OnBeforeLabelEdit(e);
        }

        protected override void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            TreeListViewLabelEditEventArgs args = new TreeListViewLabelEditEventArgs(base.Items[e.Item] as TreeListViewItem, 0, e.Label);
            args.Cancel = e.CancelEdit;
            if (AfterLabelEdit != null) AfterLabelEdit(this, args);
            e.CancelEdit = args.Cancel;
            base.OnAfterLabelEdit(e);
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            if (View != View.Details) e.DrawDefault = true;
            base.OnDrawItem(e);
        }

        /// <summary>The first column gets the indent, the +/- box and the icon; the others draw as usual.</summary>
        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            TreeListViewItem item = e.Item as TreeListViewItem;
            if (e.ColumnIndex != 0 || item == null)
            {
                e.DrawDefault = true;
                base.OnDrawSubItem(e);
                return;
            }
            Graphics g = e.Graphics;
            int width = Columns.Count > 0 ? Columns[0].Width : e.Bounds.Width;
            Rectangle cell = new Rectangle(e.Bounds.X, e.Bounds.Y, width, e.Bounds.Height);
            bool selected = item.Selected && (Focused || !HideSelection);
            Color back = selected ? (Focused ? SystemColors.Highlight : SystemColors.Control) : item.BackColor;
            Color fore = selected && Focused ? SystemColors.HighlightText : item.ForeColor;
            using (Brush b = new SolidBrush(back)) g.FillRectangle(b, cell);
            int x = cell.X + item.Level * Indent;
            if (item.HasChildren)
            {
                Rectangle box = new Rectangle(x + 3, cell.Y + (cell.Height - 9) / 2, 8, 8);
                g.FillRectangle(Brushes.White, box);
                g.DrawRectangle(Pens.Gray, box);
                int my = box.Y + 4;
                g.DrawLine(Pens.Black, box.X + 2, my, box.Right - 2, my);
                if (!item.IsExpanded) g.DrawLine(Pens.Black, box.X + 4, box.Y + 2, box.X + 4, box.Bottom - 2);
            }
            x += Indent;
            if (SmallImageList != null && item.ImageIndex >= 0 && item.ImageIndex < SmallImageList.Images.Count)
            {
                Size s = SmallImageList.ImageSize;
                g.DrawImage(SmallImageList.Images[item.ImageIndex], x, cell.Y + (cell.Height - s.Height) / 2, s.Width, s.Height);
                x += s.Width + 2;
            }
            Rectangle text = new Rectangle(x, cell.Y, Math.Max(cell.Right - x, 0), cell.Height);
            TextRenderer.DrawText(g, item.Text, item.Font ?? Font, text, fore,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            if (item.Focused && Focused) ControlPaint.DrawFocusRectangle(g, cell);
            base.OnDrawSubItem(e);
        }
    }
}
