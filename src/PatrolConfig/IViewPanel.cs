/*
 * Internal panel contract with a boolean state, a matching change event and a settable number.
 */
using System;

namespace PatrolConfig
{
    internal interface IViewPanel
    {
        bool State { get; set; }

        int NO { get; set; }

        event EventHandler StateChanged;
    }
}
