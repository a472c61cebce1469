/*
 * Validity contract exposing the current IsValid state plus Invalided and Valided events.
 * Bindable(false) marks each of these members as not meant for data binding.
 */
namespace TORTAVIA.NetView.Module
{
    using System;
    using System.ComponentModel;
    using TORTAVIA.NetView.Module.Entity;

    public interface IValidChecker
    {
        [Bindable(false)]
        bool IsValid { get; }

        [Bindable(false)]
        event EventHandler<ValidationEventArgs> Invalided;

        [Bindable(false)]
        event EventHandler<EventArgs> Valided;
    }
}
