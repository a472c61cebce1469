/*
 * Pairs a display text with the object it stands for. ToString returns the text, so list controls
 * show the text while Item still gives back the object.
 */
namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// ISearchable 查找到的一项：显示的文字与所对应的对象。
    /// </summary>
    public class SearchedObject
    {
        private string m_Text;
        private object m_Item;

        public SearchedObject(string text, object item)
        {
            this.m_Text = text;
            this.m_Item = item;
        }

        public string Text
        {
            get { return this.m_Text; }
        }

        public object Item
        {
            get { return this.m_Item; }
        }

        public override string ToString()
        {
            return this.m_Text;
        }
    }
}
