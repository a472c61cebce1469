namespace TORTAVIA.NetView.AddIn {
    using System;

    /// <summary>
    /// Summary of Nmhdr.
    /// </summary>
    public struct Nmhdr {
        /// <summary>
        /// Nmhdr's HWndFrom.
        /// </summary>
        public IntPtr HWndFrom;

        /// <summary>
        /// Nmhdr's IdFrom.
        /// </summary>
        public UIntPtr IdFrom;

        /// <summary>
        /// Nmhdr's Code.
        /// </summary>
        public int Code;
    }
}
