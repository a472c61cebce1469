/*
 * Contract for moving an item to another Office with a bool result, plus Changing and Changed
 * events.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    using System;

    public interface IParentOfficeChangeable : IIDName
    {
        bool MoveToOffice(Office o);

        Office ParentOffice { get; }

        event EventHandler<EventArgs> ParentOfficeChanged;

        event EventHandler<EventArgs> ParentOfficeChanging;
    }
}
