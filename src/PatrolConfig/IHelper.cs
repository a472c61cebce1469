/*
 * Helper contract that holds a patrol group and raises preview and next events.
 */
using System;

namespace PatrolConfig
{
    /// <summary>
    /// 助手接口
    /// </summary>
    public interface IHelper
    {
        PatrolGroup PatrolGroup { get; set; }

        event EventHandler DOPreview;

        event EventHandler DONext;
    }
}
