/*
 * Contract for a property set bound to an Owner SubItem, with Initialize, Refresh and Save
 * operations and Initialized, Refreshed and Updated events.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    using System;

    public interface IPropertyBag
    {
        void Initialize();

        void Refresh();

        void Save();

        SubItem Owner { get; set; }

        event EventHandler<EventArgs> Initialized;

        event EventHandler<EventArgs> Refreshed;

        event EventHandler<EventArgs> Updated;
    }
}
