/*
 * Holds the element and attribute names used to read and write the patrol configuration XML, plus
 * the prompt and caption texts the plugin shows. All of them are compile-time constants, so
 * renaming one changes every reader and writer at once. A renamed element then no longer matches
 * files that were saved with the old name.
 */
namespace PatrolConfig
{
    /// <summary>
    /// 轮巡配置文件（PatrolConfig.xml）的元素和属性名，以及本插件的提示文字。
    /// </summary>
    internal static class ResourceStrings
    {
        #region 配置文件的元素和属性名
        /// <summary>
        /// 根元素
        /// </summary>
        public const string Patrol = "Patrol";
        /// <summary>
        /// 一个轮巡组
        /// </summary>
        public const string PatrolInfo = "PatrolInfo";
        /// <summary>
        /// ID and Name are attributes of a patrol group; ID is also the attribute that the VideoNO
        /// and Camera comments refer to for a window index or a camera.
        /// </summary>
        public const string ID = "ID";
        public const string Name = "Name";
        /// <summary>
        /// 轮巡间隔（秒）
        /// </summary>
        public const string Interval = "Interval";
        public const string PatrolNodeCount = "PatrolNodeCount";
        public const string LayoutID = "LayoutID";
        /// <summary>
        /// 播放窗口集合及其中的一个窗口（ID 为从 0 起的窗口序号）
        /// </summary>
        public const string VideoNOCollection = "VideoNOCollection";
        public const string VideoNO = "VideoNO";
        /// <summary>
        /// 摄像机集合及其中的一个摄像机（ID 为摄像机 ID）
        /// </summary>
        public const string CameraCollection = "CameraCollection";
        public const string Camera = "Camera";
        /// <summary>
        /// 摄像机的预置位 ID，没有预置位时为空
        /// </summary>
        public const string PreSetPosition = "PreSetPosition";
        #endregion

        #region 提示文字
        /// <summary>
        /// Validation messages, shown when the group name or its nodes are missing or when the
        /// interval is not above zero.
        /// </summary>
        public const string NotNull = "轮巡组名称和巡视节点不能为空";
        public const string NotBlowZero = "轮巡间隔必须大于0";
        public const string Info = "提示";
        public const string RemoveSelectedNode = "确定要删除选中的轮巡组吗?";
        public const string RemoveSelectedItem = "确定要删除选中的轮巡组吗?";
        public const string AddPatrol = "添加轮巡组";
        public const string PatrolRoot = "轮巡组";
        #endregion
    }
}
