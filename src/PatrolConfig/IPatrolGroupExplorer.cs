/*
 * Disposable group-list contract: refresh the list, read the selection, step preview or next, and
 * raise enter and selection events.
 */
using System;

namespace PatrolConfig
{
    public interface IPatrolGroupExplorer: IDisposable
    {
        event EventHandler<EnterPatrolGroupEventArgs> EnterPatrolGroup;

        event EventHandler SelectedChanged;

        void RefreshList();

        PatrolGroup SelectedPatrolGroup { get; }

        bool DoPreview();
        bool DoNext();
    }
}
