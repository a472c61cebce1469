namespace TORTAVIA.NetView.AddIn {
    /// <summary>
    /// Summary of NmIPAddress.
    /// </summary>
    public struct NmIPAddress {
        /// <summary>
        /// NmIPAddress's NMHDR.
        /// </summary>
        public Nmhdr Hdr;

        /// <summary>
        /// NmIPAddress's Field.
        /// </summary>
        public int Field;

        /// <summary>
        /// NmIPAddress's Value.
        /// </summary>
        public int Value;
    }
}
