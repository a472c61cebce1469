/*
 * Plain holder for a connection line's name and colour, with no validation.
 */
namespace TORTAVIA.NetView.AddIn
{
    class RelationInfo
    {
        private string m_Name;
        /// <summary>
        /// 连接线的名称
        /// </summary>
        public string Name
        {
            set { m_Name = value; }
            get { return m_Name; }
        }

        /// <summary>
        /// Stays the default empty Color until set.
        /// </summary>
        private System.Drawing.Color m_Color;
        /// <summary>
        /// 连接线的颜色
        /// </summary>
        public System.Drawing.Color Color
        {
            set { m_Color = value; }
            get { return m_Color; }
        }
    }
}
