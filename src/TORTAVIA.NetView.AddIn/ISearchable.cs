namespace TORTAVIA.NetView.AddIn {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Summary of ISearchable.
    /// </summary>
    public interface ISearchable
    {
        /// <summary>
        /// The settings dlg's visible property.
        /// </summary>
        bool Visible {
            get;
            set;
        }

        #region dlg
        /// <summary>
        /// when setting dlg Visbile changed this event is raised.
        /// </summary>
        event EventHandler<EventArgs> VisibleChanged;
        #endregion

        /// <summary>
        /// Do search operation.
        /// </summary>
        /// <param name="searchText">The text to search.</param>
        /// <returns>SearchedObject to append in LargeList.</returns>
        IList<SearchedObject> DoSearch(string searchText);

        /// <summary>
        /// Select the needed role.
        /// </summary>
        /// <param name="item">SearchedObject which record the needed selected object.</param>
        void Select(SearchedObject item);

        /// <summary>
        /// Takes the same search text as DoSearch but returns only a bool instead of SearchedObject
        /// entries.
        /// </summary>
        bool UpdateTreeView(string searchText);

        void OldAddTreeView();

        void FiltrationTreeView();
    }
}
