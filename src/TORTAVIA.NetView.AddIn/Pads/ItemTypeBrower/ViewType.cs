namespace TORTAVIA.NetView.AddIn.Pads.ItemTypeBrower {
    /// <summary>
    /// item type 的显示模式
    /// </summary>
    enum ViewType {
        /// <summary>
        /// 局用类型
        /// </summary>
        Office = 0,
        /// <summary>
        /// 设备类型
        /// </summary>
        Type = 1
    }
}
