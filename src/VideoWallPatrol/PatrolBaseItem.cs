/*
 * Base for nodes in the patrol tree: it adds a parent node, the screen wall the node belongs to
 * and a numeric parent type, which defaults to 1, to BaseItem.
 */
using TORTAVIA.NetView.Module.Entity;

namespace VideoWallPatrol
{
    /// <summary>
    /// 浏览视频模块自定义节点基类
    /// </summary>
    public abstract class PatrolBaseItem : BaseItem
    {
        #region 属性
        private BaseItem parent;
        /// <summary>
        /// 获取或设置父节点
        /// </summary>
        public BaseItem Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        private ScreenWall wall;
        /// <summary>
        /// 获取或设置拼接屏
        /// </summary>
        public ScreenWall ScreenWall
        {
            get { return wall; }
            set { wall = value; }
        }

        /// <summary>
        /// SelectedItemTypeCondition treats -1 as marking a root node when its checkroot attribute
        /// is true.
        /// </summary>
        private int parentType = 1;
        /// <summary>
        /// 获取或设置父节点的类型
        /// </summary>
        public int ParentType
        {
            get { return parentType; }
            set { parentType = value; }
        }
        #endregion

    }
}
