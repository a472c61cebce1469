/*
 * Disposable tree contract: get or set the selected patrol group, step preview or next, and raise
 * after-select.
 */
using System;

namespace PatrolConfig
{
    public interface ITreeExplorer: IDisposable
    {
        event EventHandler<SelectPatrolGroupEventArgs> AfterSelect;

        PatrolGroup SelectedPatrolGroup { get; set; }

        bool DoPreview();
        bool DoNext();
    }
}
