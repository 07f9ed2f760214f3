/*
 * Raises SumChanged when its total changes; the event carries no extra data.
 */
using System;

namespace IXRIVAN.Interfaces
{
    internal interface ITotalSum
    {
        event EventHandler SumChanged;
    }
}
