/*
 * Pairs a display name with a value of any type, so list controls show the name through ToString.
 */
namespace Alarms
{
    internal class DisplayBinding<T>
    {
        private string m_Name;
        private T m_Value;

        public DisplayBinding(string name,T state)
        {
            this.m_Name = name;
            this.m_Value = state;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public T Value
        {
            get { return m_Value; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
