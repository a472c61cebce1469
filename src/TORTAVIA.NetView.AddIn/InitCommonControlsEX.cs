namespace TORTAVIA.NetView.AddIn {
    /// <summary>
    /// Summary of InitCommonControlsEX.
    /// </summary>
    public struct InitCommonControlsEX {
        /// <summary>
        /// InitCommonControlsEX's Size.
        /// </summary>
        public int Size;

        /// <summary>
        /// InitCommonControlsEX's Icc.
        /// </summary>
        public int Icc;
    }
}
