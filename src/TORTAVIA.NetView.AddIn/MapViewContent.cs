/*
 * A view content that wraps a MapViewControl and records the most recently constructed instance in
 * a static field, which Dispose clears again. Assigning Office passes the office on to the control
 * for display.
 */
using System.Windows.Forms;

using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Controls;
using TORTAVIA.NetView.AddIn.DisplayBinding;

namespace TORTAVIA.NetView.AddIn
{
    class MapViewContent : AbstractViewContent
    {
        private MapViewControl mvc = new MapViewControl();
        private Office m_Office;

        /// <summary>
        /// 当前选中域对象
        /// </summary>
        public Office Office
        {
            get { return m_Office; }
            set 
            {
                m_Office = value;
                mvc.ShowOffice(m_Office);
            }
        }

        /// <summary>
        /// Holds only one instance. Constructing another one replaces it, and disposing any
        /// instance sets it to null, even when a newer instance exists.
        /// </summary>
        private static MapViewContent m_Instance = null;

        public static MapViewContent Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// 视图窗口控件
        /// </summary>
        public override Control Control
        {
            get { return mvc; }
        }

        public MapViewContent()
        {
            m_Instance = this;
            this.TitleName = "电子地图(Test)";
        }
        public override void Dispose()
        {
            mvc.Dispose();
            m_Instance = null; 
        }
    }
}
