/*
 * Disposable property-editor contract for a patrol group, with an enable flag and a dirty event.
 */
using System;

namespace PatrolConfig
{
    public interface IPropertyExplorer : IDisposable
    {
        PatrolGroup PatrolGroup { get; set; }

        bool Enabled { get; set; }

        event EventHandler Dirty;
    }
}
