/*
 * Abstract holder that exposes a TreeView; each derived class decides which tree instance is
 * returned.
 */
using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 可检索的树形视图：检索框（TreeViewSearchBox）在TreeView中查找
    /// </summary>
    public abstract class TreeViewSearchable
    {
        public abstract TreeView TreeView
        {
            get;
        }
    }
}
