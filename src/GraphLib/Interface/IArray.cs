/*
 * Indexed, read-write and enumerable sequence with item lookup; ISelection exposes its shapes
 * through it.
 */
using System.Collections.Generic;

namespace GraphLib.Interface
{
    public interface IArray<T> : System.Collections.Generic.IEnumerable<T>
    {
        int IndexOf(T item);

        int Count
        {
            get;
        }

        T this[int index]
        {
            get;
            set;
        }
    }
}
