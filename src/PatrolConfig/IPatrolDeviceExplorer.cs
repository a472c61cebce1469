/*
 * Disposable explorer contract whose only member is a settable patrol group.
 */
using System;

namespace PatrolConfig
{
    public interface IPatrolDeviceExplorer : IDisposable
    {
        PatrolGroup PatrolGroup { get; set; }
    }
}
